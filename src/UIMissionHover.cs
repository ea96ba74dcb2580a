/*
 * Runs a hover panel that shows details for one item: a story (encargo), a network condition, a
 * life objective, a narrative objective or a mission. Each fill method writes the shared text
 * fields and switches the accept, cancel, assign, objectives and rewards boxes on or off.
 * FillStory alone records the item in storyShowing. AcceptStory, AssignStory and CancelStory act
 * on that stored story, clear it and then close the panel through Out. In subscribes the input
 * handlers that trigger assign and cancel, and OnDisable removes them.
 */
using DAO;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIMissionHover : UIGenericScreen
{
	public Text window_title;

	public Text title;

	public Text rewardCash;

	public Text rewardXP;

	public Text description;

	public Text objective;

	public Text progress;

	public GameObject boxAccept;

	public GameObject boxCancel;

	public GameObject boxAssign;

	public GameObject boxObjectives;

	public GameObject boxRewards;

	public Transform rewardCashObj;

	public Transform rewardXPObj;

	/// <summary>
	/// Story last shown by FillStory. The accept, assign and cancel actions set it back to null, so
	/// a later call only closes the panel.
	/// </summary>
	private Story storyShowing;

	/// <summary>
	/// Mirrors In: OnCancel is removed only under gamepad control, which is the same condition
	/// under which In added it.
	/// </summary>
	public override void OnDisable()
	{
		base.OnDisable();
		if (InputEventManager.IsGamePadControlled)
		{
			InputEventManager.OnCancel -= CancelStory;
		}
		InputEventManager.OnAlt2 -= AssignStory;
	}

	/// <summary>
	/// A cinema-party story returns early and leaves the cash and XP icons as the previous fill
	/// left them. For other stories, each icon is shown only when its amount is above zero; for
	/// example, Money 0 with Experience 50 hides cash and shows XP.
	/// </summary>
	private void FillStoryRewards(Story s)
	{
		if (s is StoryEventCinemaParty)
		{
			return;
		}
		if (s is StoryMakeVideoOutside || s is StoryMakeVideoCocinaOutside)
		{
			UnityEngine.Debug.Log("IS VIDEO OUTSIDE");
			boxRewards.SetActive(value: true);
		}
		else if (s is StoryEventConcert)
		{
			boxRewards.SetActive(value: true);
		}
		else if (s is StoryEventDesafioCocina)
		{
			boxRewards.SetActive(value: true);
		}
		if (rewardCashObj != null)
		{
			rewardCashObj.gameObject.SetActive(s.data.Money > 0);
		}
		if (rewardXPObj != null)
		{
			rewardXPObj.gameObject.SetActive(s.data.Experience > 0);
		}
	}

	/// <summary>
	/// Chooses the factory method for the title and description by finding the Story_data row whose
	/// Id equals s.data.Type and comparing that row's Name with the EStoryType names. If no name
	/// matches, both texts stay empty. The lookup expects at least one row, because rows[0] is read
	/// directly.
	/// </summary>
	public void FillStory(Story s, bool isAccepted = true)
	{
		if (base.gameObject == null)
		{
			return;
		}
		if (boxRewards == null)
		{
			return;
		}
		base.gameObject.SetActive(value: true);
		boxRewards.SetActive(value: true);
		boxAssign.SetActive(value: false);
		FillStoryRewards(s);
		window_title.text = LocaleManager.getLiteral("_encargos");
		Story_datas rows = new Story_datas();
		rows.FillData(new Predicate<Story_data>((Story_data o) => o.Id == s.data.Type));
		string title = string.Empty;
		string desc = string.Empty;
		long paramThumbnail = s.data.Param2;
		if (rows[0].Name == StoryDAO.EStoryType.MakeVideoGaming.ToString())
		{
			Engine.Get().storyFactory.FillStoryMakeVideoGaming(s.data, out title, out desc);
			// Assign is offered for gaming, music and cocina videos when there is more than one
			// collaborator and Param2 is not 16. The accepted branch or the outside-house check
			// below can still hide it.
			boxAssign.SetActive(Engine.Get().collaborators.Get().Count > 1 && paramThumbnail != 16);
		}
		else if (rows[0].Name == StoryDAO.EStoryType.EventPresentation.ToString())
		{
			Engine.Get().storyFactory.FillStoryEventPresentation(s.data, rows[0], out title, out desc);
		}
		else if (rows[0].Name == StoryDAO.EStoryType.MakeVideoOutside.ToString())
		{
			Engine.Get().storyFactory.FillStoryMakeVideoOutside(out title, out desc);
		}
		else if (rows[0].Name == StoryDAO.EStoryType.ConcertTelonero.ToString())
		{
			Engine.Get().storyFactory.FillStoryConcertTelonero(out title, out desc);
		}
		else if (rows[0].Name == StoryDAO.EStoryType.ConcertPublico.ToString())
		{
			Engine.Get().storyFactory.FillStoryConcertPublico(s.data, rows[0], out title, out desc);
		}
		else if (rows[0].Name == StoryDAO.EStoryType.MakeVideoMusic.ToString())
		{
			Engine.Get().storyFactory.FillStoryMakeVideoMusic(s.data, out title, out desc);
			boxAssign.SetActive(Engine.Get().collaborators.Get().Count > 1 && paramThumbnail != 16);
		}
		else if (rows[0].Name == StoryDAO.EStoryType.MakeVideoCocina.ToString())
		{
			Engine.Get().storyFactory.FillStoryMakeVideoCocina(s.data, out title, out desc);
			boxAssign.SetActive(Engine.Get().collaborators.Get().Count > 1 && paramThumbnail != 16);
		}
		else if (rows[0].Name == StoryDAO.EStoryType.MakeVideoCocinaOutside.ToString())
		{
			Engine.Get().storyFactory.FillStoryMakeVideoCocinaOutside(out title, out desc);
		}
		else if (rows[0].Name == StoryDAO.EStoryType.DesafioCocina.ToString())
		{
			Engine.Get().storyFactory.FillStoryDesafioCocina(s.data, out title, out desc);
		}
		this.title.text = title;
		description.text = desc;
		// Money is cast to int before formatting, and both rewards get a leading plus sign.
		rewardCash.text = "+" + LocaleManager.formatMoney((int)s.data.Money, 0);
		rewardXP.text = "+" + LocaleManager.formatNumberShort(s.data.Experience, 0);
		if (isAccepted)
		{
			objective.text = LocaleManager.getLiteral("_time_remaining");
			// Remaining time is Finish_date minus the current day, with a floor of zero. For
			// example, a finish of 12.5 on day 10 shows 2.5, while day 14 shows 0.
			float left = s.data.Finish_date - Game.instance.GetEngine().current_day;
			if (left > 0f)
			{
				progress.text = LocaleManager.formatTime(left);
			}
			else
			{
				progress.text = LocaleManager.formatTime(0f);
			}
			boxAccept.SetActive(value: false);
			boxCancel.SetActive(value: false);
			boxAssign.SetActive(value: false);
			boxObjectives.SetActive(value: true);
		}
		else
		{
			// A story that is not yet accepted offers accept and cancel and keeps whatever Assign
			// state its type branch set.
			boxAccept.SetActive(value: true);
			boxCancel.SetActive(value: true);
			boxObjectives.SetActive(value: false);
		}
		storyShowing = s;
		// Outside the house, Assign is always hidden, whatever the earlier steps decided.
		if (!Loader.IsInHouse())
		{
			boxAssign.SetActive(value: false);
		}
	}

	/// <summary>
	/// Accepts the shown story and removes the alert sign from each story NPC friend whose npcStory
	/// is that same story, then closes the panel.
	/// </summary>
	public void AcceptStory()
	{
		if (storyShowing != null)
		{
			storyShowing.AcceptStory();
			if (Game.instance != null && Game.instance.friends != null)
			{
				foreach (PlayerStateManager friend in Game.instance.friends)
				{
					if (friend.isStoryNPC && friend.npcStory == storyShowing)
					{
						friend.HideAlertSign();
					}
				}
			}
			storyShowing = null;
		}
		Out();
	}

	/// <summary>
	/// In binds this to OnAlt2, so it can fire from input as well as from a button. With no story
	/// shown, it logs an error but still closes.
	/// </summary>
	public void AssignStory()
	{
		if (storyShowing != null)
		{
			UIController.instance.assignEncargo.Fill(storyShowing);
			storyShowing = null;
		}
		else
		{
			UnityEngine.Debug.LogError("Encargo to assign NULL!");
		}
		Out();
	}

	/// <summary>
	/// Does nothing when GamepadGUIController.InItem returns true for this panel's object. Only a
	/// story that is not active is cancelled; an active one is left as it is and the panel just
	/// closes.
	/// </summary>
	public void CancelStory()
	{
		if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(base.gameObject))
		{
			return;
		}
		if (storyShowing != null && !storyShowing.active)
		{
			storyShowing.CancelStory();
			storyShowing = null;
		}
		Out();
	}

	/// <summary>
	/// NetworkCondition picks which monthly counter is compared with its target: 0 is views, 1 is
	/// events, 2 is encargos. For example, 1200 views against a target of 5000 shows both values in
	/// short form with a slash between them. Any other value leaves the progress text unchanged.
	/// </summary>
	public void fillNetWork(DAO.Network net, Network_user member)
	{
		switch (NetworkDAO.NetworkCondition(net))
		{
		case 0:
			progress.text = LocaleManager.formatNumberShortDigits(member.Month_views, 0, 5) + " / " + LocaleManager.formatNumberShortDigits(net.Cond_views_month, 0, 5);
			break;
		case 1:
			progress.text = LocaleManager.formatNumberShortDigits(member.Month_events, 0, 5) + " / " + LocaleManager.formatNumberShortDigits(net.Cond_events_month, 0, 5);
			break;
		case 2:
			progress.text = LocaleManager.formatNumberShortDigits(member.Month_encargos, 0, 5) + " / " + LocaleManager.formatNumberShortDigits(net.Cond_encargos_month, 0, 5);
			break;
		}
		title.text = NetworkDAO.getTitle(net);
		description.text = NetworkDAO.getDesc(net);
		objective.text = NetworkDAO.getProgress(net);
		rewardCashObj.gameObject.SetActive(value: false);
		rewardXPObj.gameObject.SetActive(value: false);
		boxAccept.SetActive(value: false);
		boxCancel.SetActive(value: false);
		boxAssign.SetActive(value: false);
		boxObjectives.SetActive(value: true);
	}

	/// <summary>
	/// Scans myObjectives for the key that equals id_lifeobj and skips it if it has no count
	/// record. If nothing matches, the texts keep their earlier content, but the completion sound
	/// still plays when _completed is set.
	/// </summary>
	public void FillLifeObjective(string id_lifeobj, bool _completed = false)
	{
		window_title.text = LocaleManager.getLiteral("_misiones");
		boxRewards.SetActive(value: true);
		LifeObjectivesDAO lifeObjectives = Game.instance.GetEngine().lifeObjectives;
		Dictionary<string, Mission_life_data> objectives = lifeObjectives.myObjectives;
		foreach (KeyValuePair<string, Mission_life_data> item in objectives)
		{
			if (!(item.Key == id_lifeobj))
			{
				continue;
			}
			Life_objective_count mission = lifeObjectives.GetObjectiveCount(item.Key);
			if (mission == null)
			{
				continue;
			}
			title.text = LocaleManager.getLiteral(item.Value.Type + "_title");
			description.text = LocaleManager.getLiteral(item.Value.Type + "_desc");
			objective.text = LocaleManager.getLiteral(item.Value.Type + "_progress");
			rewardCash.text = string.Empty;
			rewardCashObj.gameObject.SetActive(value: false);
			// This hides the XP text object itself, while the cash reward is hidden through its
			// container.
			rewardXP.gameObject.SetActive(value: false);
			int milestone = Game.instance.GetEngine().lifeObjectives.getMilestone(item.Value);
			// Rasgo 2 formats progress and milestone as money; every other value formats them as
			// plain numbers.
			if (item.Value.Rasgo == 2)
			{
				progress.text = LocaleManager.formatMoneyShortDigits(mission.Progress, 0, 5) + " / " + LocaleManager.formatMoneyShortDigits(milestone, 0, 5);
			}
			else
			{
				progress.text = LocaleManager.formatNumberShortDigits(mission.Progress, 0, 5) + " / " + LocaleManager.formatNumberShortDigits(milestone, 0, 5);
			}
			boxAccept.SetActive(value: false);
			boxCancel.SetActive(value: false);
			boxAssign.SetActive(value: false);
			boxObjectives.SetActive(value: true);
		}
		UnityEngine.Debug.Log("FILL MISSION " + _completed);
		if (_completed)
		{
			SoundManager.playSound("mission_complete", 0.3f);
		}
	}

	/// <summary>
	/// Only two narrative objectives show a counter. Every other objective clears the objective and
	/// progress texts and hides the objectives box. Rewards are always hidden here.
	/// </summary>
	public void FilObjective(Narrativa.EObjetivo o)
	{
		window_title.text = LocaleManager.getLiteral("_objectives");
		title.text = Engine.Get().narrativa.GetObjectiveTitle(o);
		description.text = Engine.Get().narrativa.GetObjectiveDesc(o);
		rewardCash.text = string.Empty;
		rewardXP.text = string.Empty;
		boxAccept.SetActive(value: false);
		boxCancel.SetActive(value: false);
		boxAssign.SetActive(value: false);
		boxRewards.SetActive(value: false);
		DAO.Channel ch = ChannelDAO.getChannel();
		if (o == Narrativa.EObjetivo.Casa3Colaborador_5videos)
		{
			boxObjectives.SetActive(value: true);
			objective.text = LocaleManager.getLiteral(o.ToString() + "_objetivo");
			int probe3 = 0;
			// Counts the channel's videos made with collaborators and shows that count against a
			// fixed 5.
			List<Video> videos = VideoMaker.GetVideosDoneFromCollaborators(ch.Id, Engine.Get().youtuber.GetID());
			if (videos != null)
			{
				probe3 = videos.Count;
			}
			progress.text = probe3 + "/5";
		}
		else if (o == Narrativa.EObjetivo.Casa3NuevoPC_10videos)
		{
			boxObjectives.SetActive(value: true);
			objective.text = LocaleManager.getLiteral(o.ToString() + "_objetivo");
			int probe = 0;
			// Counting starts from the date of paso 19, or paso 21 for Cocina and Music channels.
			// Videos made since that date are shown against a fixed 10.
			int pasoIdx = 19;
			if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina)
			{
				pasoIdx = 21;
			}
			else if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
			{
				pasoIdx = 21;
			}
			float dateCalc = Engine.Get().narrativa.GetDateOfPaso(pasoIdx);
			List<Video> videos2 = VideoMaker.GetVideosDoneSinceDate(ch.Id, dateCalc);
			if (videos2 != null)
			{
				probe = videos2.Count;
			}
			progress.text = probe + "/10";
		}
		else
		{
			boxObjectives.SetActive(value: false);
			objective.text = string.Empty;
			progress.text = string.Empty;
		}
	}

	/// <summary>
	/// Texts come from the mission's data record, keyed by its Objective.
	/// </summary>
	public void FillData(Mission mission, bool _completed = false)
	{
		window_title.text = LocaleManager.getLiteral("_misiones");
		base.gameObject.SetActive(value: true);
		boxRewards.SetActive(value: true);
		if (mission != null)
		{
			Mission_data data = MissionDAO.GetMissionData(mission.Id_mission);
			title.text = LocaleManager.getLiteral(data.Objective + "_title");
			description.text = LocaleManager.getLiteral(data.Objective + "_details");
			objective.text = LocaleManager.getLiteral(data.Objective + "_objective");
			int milestone = (int)mission.Milestone;
			// A Milestone of 0 falls back to the data's Value_min as the target.
			if (milestone == 0)
			{
				milestone = (int)data.Value_min;
			}
			progress.text = LocaleManager.formatNumberShort(mission.Progress, 0) + " / " + LocaleManager.formatNumberShort(milestone, 0);
			rewardCashObj.gameObject.SetActive(value: false);
			// The XP reward is a percentage of the XP gap to the next level. For example, a gap of
			// 1000 with Rewardxp_perc 25 gives 250. Integer division drops any fraction.
			long current = YoutuberController.getExperienciePerLevel(Engine.Get().youtuber.GetLevel() + 1) - YoutuberController.getExperienciePerLevel(Engine.Get().youtuber.GetLevel());
			current = current * data.Rewardxp_perc / 100;
			rewardXP.text = LocaleManager.formatNumberShort(current, 0);
			boxAccept.SetActive(value: false);
			boxCancel.SetActive(value: false);
			boxAssign.SetActive(value: false);
			boxObjectives.SetActive(value: true);
			UnityEngine.Debug.Log("FILL MISSION " + _completed);
			if (_completed)
			{
				SoundManager.playSound("mission_complete", 0.3f);
			}
		}
		else
		{
			// A null mission only logs a warning, after the window title and rewards box have
			// already been set.
			UnityEngine.Debug.LogWarning("LA MISSION ES NULA!!! wtf:");
		}
	}

	/// <summary>
	/// Subscribes cancel (gamepad only) and assign to input, then makes the Cancel button the first
	/// gamepad selection, so boxCancel must have a Button component.
	/// </summary>
	public override void In(UIGenericScreen.delegate_InFinished callback = null)
	{
		base.In();
		if (InputEventManager.IsGamePadControlled)
		{
			InputEventManager.OnCancel += CancelStory;
		}
		InputEventManager.OnAlt2 += AssignStory;
		GamepadGUIController.instance.SetFirstItem(boxCancel.GetComponent<Button>());
	}

	/// <summary>
	/// In the house, the missions HUD is told the hover closed. If that HUD is null, the method
	/// returns before base.Out, so the panel is not closed.
	/// </summary>
	public override void Out(UIGenericScreen.delegate_OutFinished callback = null)
	{
		if (Loader.IsInHouse())
		{
			UIHUDMissions missions = UIController.instance.uiGame.uiBoxMissions;
			if (missions == null)
			{
				return;
			}
			missions.uiMissionHoverClosed();
		}
		base.Out(callback);
	}
}
