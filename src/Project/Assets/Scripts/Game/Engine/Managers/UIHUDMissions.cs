/*
 * Shows the game's objective HUD as a fixed pool of child UIHUDMissionsBox objects, each tagged
 * with a BoxType and filled with a mission, life objective, story, network, narrativa objective or
 * exam. Init collects the boxes once, fills each type from the DAOs and the Engine, and only then
 * sets initialized, which most event handlers check before acting. While enabled the component
 * listens on EventMessagingManager and Engine events, and either forwards each event to every box
 * or runs coroutines that animate boxes out, swap their content and animate them back in. Those
 * coroutines share the missionBoxes list and the waits in animationtimes.
 */
using DAO;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIHUDMissions : MonoBehaviour
{
	/// <summary>
	/// Per-category colors, editable in the Inspector because the class is Serializable. The
	/// defaults use full alpha (byte.MaxValue); mission, exam and week share one default, and
	/// history and personality share another.
	/// </summary>
	[Serializable]
	public class ColorsDefinition
	{
		public Color objectiveColor = new Color32(byte.MaxValue, (byte)167, 0, byte.MaxValue);

		public Color historyColor = new Color32(0, 149, 53, byte.MaxValue);

		public Color missionColor = new Color32(0, 183, byte.MaxValue, byte.MaxValue);

		public Color examColor = new Color32(0, 183, byte.MaxValue, byte.MaxValue);

		public Color weekColor = new Color32(0, 183, byte.MaxValue, byte.MaxValue);

		public Color personalityColor = new Color32(0, 149, 53, byte.MaxValue);
	}

	/// <summary>
	/// Per-category icons with no initializer, so each one is whatever is assigned in the
	/// Inspector.
	/// </summary>
	[Serializable]
	public class SpritesDefinition
	{
		public Sprite objectiveIcon;

		public Sprite historyIcon;

		public Sprite missionIcon;

		public Sprite examIcon;

		public Sprite weekIcon;

		public Sprite personalityIcon;
	}

	/// <summary>
	/// Waits in seconds used by the coroutines below: entryNew after a box animates in,
	/// exitCompleteOK after a success exit, extiFail after a fail exit and between mission swaps,
	/// and exitNormal for network boxes. Callers of HideStoryBox add 5 to exitCompleteOK, so with
	/// the default of 5 a completed box stays for 10 seconds.
	/// </summary>
	[Serializable]
	public class AnimationTimes
	{
		public float entryNew = 2f;

		public float exitCompleteOK = 5f;

		public float extiFail = 2f;

		public float exitNormal = 2f;
	}

	/// <summary>
	/// Each box carries one of these values, and Init and the handlers pick their target boxes by
	/// comparing box.type or box.data.type against it.
	/// </summary>
	public enum BoxType
	{
		None,
		Story,
		Mission,
		LifeObjective,
		Network,
		Narrativa,
		Exam
	}

	/// <summary>
	/// Activated by Init and Show and deactivated by Hide, so the box list follows the HUD's in/out
	/// state.
	/// </summary>
	public GameObject verticalGameobject;

	public ColorsDefinition boxTypeColors;

	public SpritesDefinition boxTypeSprites;

	public AnimationTimes animationtimes;

	/// <summary>
	/// Fetched in Init. EvaluateVisibility skips its work while this is null, but Show and Hide use
	/// it directly.
	/// </summary>
	private Animator _animator;

	/// <summary>
	/// Every UIHUDMissionsBox under this object, including inactive ones, gathered once in Init.
	/// Boxes are never created or destroyed here, only re-initialised with new content.
	/// </summary>
	private List<UIHUDMissionsBox> missionBoxes;

	/// <summary>
	/// Becomes true at the end of Init, so the gated handlers ignore events until every box type
	/// has been filled.
	/// </summary>
	private bool initialized;

	private void OnEnable()
	{
		// Each listener added here is removed in OnDisable, so a disabled HUD receives none of
		// these events.
		EventMessagingManager.AddListener<EventChannelSubsChange>(OnChannelSubsChange);
		EventMessagingManager.AddListener<EventChannelViewsChange>(OnChannelViewsChange);
		EventMessagingManager.AddListener<EventStoryRefresh>(OnRefreshStory);
		EventMessagingManager.AddListener<EventNarrativaObjectivesRefresh>(OnRefreshNarrativa);
		EventMessagingManager.AddListener<EventStoryEnded>(OnStoryEnded);
		EventMessagingManager.AddListener<EventMissionFail>(OnFailMissions);
		EventMessagingManager.AddListener<EventMissionRefresh>(OnRefreshMissions);
		EventMessagingManager.AddListener<EventMissionComplete>(OnCompleteMissions);
		EventMessagingManager.AddListener<EventUpdateNewNetwork>(RefreshNetwork);
		EventMessagingManager.AddListener<EventNetworkStory>(OnNetworkStory);
		Engine.eventVideoStateChanged += OnVideoStateChanged;
		Engine.eventVideoCompleted += OnVideoCompleted;
		Engine.eventSocialNetworkPost += OnSocialNetworkPost;
	}

	private void OnDisable()
	{
		EventMessagingManager.RemoveListener<EventChannelSubsChange>(OnChannelSubsChange);
		EventMessagingManager.RemoveListener<EventChannelViewsChange>(OnChannelViewsChange);
		EventMessagingManager.RemoveListener<EventStoryRefresh>(OnRefreshStory);
		EventMessagingManager.RemoveListener<EventNarrativaObjectivesRefresh>(OnRefreshNarrativa);
		EventMessagingManager.RemoveListener<EventStoryEnded>(OnStoryEnded);
		EventMessagingManager.RemoveListener<EventMissionFail>(OnFailMissions);
		EventMessagingManager.RemoveListener<EventMissionRefresh>(OnRefreshMissions);
		EventMessagingManager.RemoveListener<EventMissionComplete>(OnCompleteMissions);
		EventMessagingManager.RemoveListener<EventUpdateNewNetwork>(RefreshNetwork);
		EventMessagingManager.RemoveListener<EventNetworkStory>(OnNetworkStory);
		Engine.eventVideoStateChanged -= OnVideoStateChanged;
		Engine.eventVideoCompleted -= OnVideoCompleted;
		Engine.eventSocialNetworkPost -= OnSocialNetworkPost;
	}

	public void Init()
	{
		// Turning the Animator off and back on restarts it before the boxes are filled.
		_animator = GetComponent<Animator>();
		_animator.enabled = false;
		_animator.enabled = true;
		verticalGameobject.SetActive(value: true);
		// Passing true includes inactive children, so boxes that start hidden are still part of
		// the pool.
		List<UIHUDMissionsBox> list = new List<UIHUDMissionsBox>(GetComponentsInChildren<UIHUDMissionsBox>(true));
		missionBoxes = list;
		for (int i = 0; i < missionBoxes.Count; i++)
		{
			// Every box gets a back-reference to this manager before any content is assigned to
			// it.
			missionBoxes[i].Init(this);
		}
		// Only the first two active missions are shown, in the first two Mission boxes in
		// hierarchy order; with three active missions, the third gets no box.
		DAO.Missions activeMissions = MissionDAO.GetActiveMissions();
		List<UIHUDMissionsBox> missionObjectBoxes = missionBoxes.FindAll((UIHUDMissionsBox mb) => mb.type == BoxType.Mission);
		if (activeMissions.Count > 0)
		{
			missionObjectBoxes[0].InitMission(activeMissions[0], MissionDAO.GetMissionData(activeMissions[0].Id_mission));
		}
		if (activeMissions.Count > 1)
		{
			missionObjectBoxes[1].InitMission(activeMissions[1], MissionDAO.GetMissionData(activeMissions[1].Id_mission));
		}
		LifeObjectivesDAO objectivesDAO = Engine.Get().lifeObjectives;
		Dictionary<string, Mission_life_data> dictionary = objectivesDAO.myObjectives;
		List<UIHUDMissionsBox> objectiveBoxes = missionBoxes.FindAll((UIHUDMissionsBox mb) => mb.type == BoxType.LifeObjective);
		int num = 0;
		// Life objectives whose tiers are all completed, or that have no objective count, are
		// skipped; num counts the boxes filled so far.
		foreach (KeyValuePair<string, Mission_life_data> item in dictionary)
		{
			if (!objectivesDAO.areAllTiersCompleted(item.Key))
			{
				Life_objective_count objectiveCount = objectivesDAO.GetObjectiveCount(item.Key);
				if (objectiveCount != null)
				{
					objectiveBoxes[num].InitObjective(item);
					num++;
				}
			}
		}
		initStories();
		Network_users network_users = new Network_users();
		// Selects network memberships of the current youtuber in the current savegame that are not
		// banned (Banned == 0).
		network_users.FillData((Network_user o) => o.Id_youtuber == Engine.Get().youtuber.GetID() && o.Id_savegame == Engine.GetSavegame() && o.Banned == 0, null);
		List<UIHUDMissionsBox> networkBoxes = missionBoxes.FindAll((UIHUDMissionsBox mb) => mb.type == BoxType.Network);
		int num2 = 0;
		// One Network box per matching user, filled in the order the query returns them.
		foreach (Network_user item2 in network_users)
		{
			Network network = NetworkDAO.GetNetwork(item2.Id_network);
			networkBoxes[num2].InitNetwork(network, item2);
			num2++;
		}
		// Walks every EObjetivo value in enum order and fills Narrativa boxes with the active
		// ones. The break stops once all boxes are used, so with two boxes and three active
		// objectives only the first two appear.
		List<Narrativa.EObjetivo> valueList = EnumUtil.GetValueList<Narrativa.EObjetivo>();
		List<UIHUDMissionsBox> narrativaObjectiveBoxes = missionBoxes.FindAll((UIHUDMissionsBox mb) => mb.type == BoxType.Narrativa);
		int index = 0;
		for (int i = 0; i < valueList.Count; i++)
		{
			Narrativa.EObjetivo narrativaID = valueList[i];
			if (Engine.Get().objetivos.IsActive(narrativaID))
			{
				narrativaObjectiveBoxes[index].InitNarrativa(narrativaID);
				index++;
				if (index >= narrativaObjectiveBoxes.Count)
				{
					break;
				}
			}
		}
		// Find returns the first Exam box or null, so a HUD without an exam box simply skips this
		// step.
		UIHUDMissionsBox examBox = missionBoxes.Find((UIHUDMissionsBox mb) => mb.type == BoxType.Exam);
		if (examBox != null)
		{
			examBox.InitExam();
		}
		initialized = true;
	}

	/// <summary>
	/// Loads the story factory if needed, then places active stories in Story boxes in list order.
	/// StoryEventCinemaParty and StoryMakeVideoOutside stories are never shown, and once i reaches
	/// the box count the remaining stories get no box.
	/// </summary>
	private void initStories()
	{
		if (!Engine.Get().storyFactory.hasInited)
		{
			Engine.Get().storyFactory.LoadStories();
		}
		List<UIHUDMissionsBox> storyBoxes = missionBoxes.FindAll((UIHUDMissionsBox mb) => mb.type == BoxType.Story);
		int i = 0;
		for (int num = 0; num < Engine.Get().storyFactory.activeStories.Count; num++)
		{
			Story story = Engine.Get().storyFactory.activeStories[num];
			if (!(story is StoryEventCinemaParty) && !(story is StoryMakeVideoOutside))
			{
				if (i < storyBoxes.Count)
				{
					storyBoxes[i].InitStory(story);
					i++;
				}
			}
		}
	}

	private void Update()
	{
	}

	public void uiMissionHoverClosed()
	{
	}

	/// <summary>
	/// Hides the HUD while any UI screen is visible and shows it again once none is, based on
	/// animator layer 0. Both branches wait until the animator is initialised and not in a
	/// transition, so a trigger is not set again while the previous one is still playing; the
	/// "UIMissionsOut" state check stops a repeated Hide or Show.
	/// </summary>
	public void EvaluateVisibility()
	{
		if (_animator != null)
		{
			AnimatorStateInfo currentAnimatorStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
			if (UIController.instance.IsThereScreenVisible())
			{
				if (_animator.isInitialized && !currentAnimatorStateInfo.IsName("UIMissionsOut") && !_animator.IsInTransition(0))
				{
					Hide();
				}
			}
			else if (_animator.isInitialized && currentAnimatorStateInfo.IsName("UIMissionsOut") && !_animator.IsInTransition(0))
			{
				Show();
			}
		}
	}

	public void Show()
	{
		verticalGameobject.SetActive(value: true);
		_animator.SetTrigger("in");
	}

	/// <summary>
	/// The box list is deactivated at once, before the "out" animation starts.
	/// </summary>
	public void Hide()
	{
		verticalGameobject.SetActive(value: false);
		_animator.SetTrigger("out");
	}

	private void OnChannelSubsChange(EventChannelSubsChange channelChange)
	{
		if (!this.initialized)
		{
			return;
		}
		// Each non-null box receives the event, and the box decides whether it concerns it.
		for (int i = 0; i < this.missionBoxes.Count; i++)
		{
			if (this.missionBoxes[i] != null)
			{
				this.missionBoxes[i].OnChannelSubsChange(channelChange);
			}
		}
	}

	private void OnChannelViewsChange(EventChannelViewsChange channelChange)
	{
		if (!this.initialized)
		{
			return;
		}
		for (int i = 0; i < this.missionBoxes.Count; i++)
		{
			if (this.missionBoxes[i] != null)
			{
				this.missionBoxes[i].OnChannelViewsChange(channelChange);
			}
		}
	}

	private void OnFailMissions(EventMissionFail missionFail)
	{
	}

	private void OnRefreshMissions(EventMissionRefresh missionsRefresh)
	{
		if (!this.initialized)
		{
			return;
		}
		for (int i = 0; i < this.missionBoxes.Count; i++)
		{
			if (this.missionBoxes[i] != null)
			{
				this.missionBoxes[i].OnMissionRefresh(missionsRefresh);
			}
		}
		// On a weekly refresh, only Mission boxes that already hold data are considered, and the
		// swap animation starts when the first two of them exist.
		if (missionsRefresh.weekrefresh)
		{
			List<UIHUDMissionsBox> boxes = this.missionBoxes.FindAll((UIHUDMissionsBox b) => b.data != null && b.data.type == UIHUDMissions.BoxType.Mission);
			if (boxes == null)
			{
				return;
			}
			Mission secondarymision = null;
			Mission mission = MissionDAO.GetActiveMission(out secondarymision);
			if ((boxes[0] != null) && (boxes[1] != null))
			{
				base.StartCoroutine(DoChangeMission());
			}
		}
	}

	/// <summary>
	/// Waits extiFail, fail-animates each filled Mission box with a further extiFail wait after
	/// each, then loads the primary mission into the first box and the secondary into the second.
	/// With the defaults and two boxes, the new primary appears after 2 + 2 + 2 = 6 seconds and is
	/// followed by a 3-second wait.
	/// </summary>
	private IEnumerator DoChangeMission()
	{
		yield return new WaitForSeconds(this.animationtimes.extiFail);
		// The boxes are looked up again after the first wait because their data can change
		// meanwhile.
		List<UIHUDMissionsBox> boxes = this.missionBoxes.FindAll((UIHUDMissionsBox b) => b.data != null && b.data.type == UIHUDMissions.BoxType.Mission);
		if (boxes == null)
		{
			yield break;
		}
		Mission secondarymision;
		Mission mision = MissionDAO.GetActiveMission(out secondarymision);
		foreach (UIHUDMissionsBox box in boxes)
		{
			box.DoAnimationOut_Fail();
			yield return new WaitForSeconds(this.animationtimes.extiFail);
		}
		if (mision != null)
		{
			boxes[0].InitMission(mision, MissionDAO.GetMissionData(mision.Id_mission));
			boxes[0].DoAnimationIn_New();
			yield return new WaitForSeconds(this.animationtimes.entryNew + 1f);
			// A mission that is already completed when loaded gets the success exit through
			// HideStoryBox, after exitCompleteOK + 5 seconds.
			if ((mision != null) && (mision.Completed == 1))
			{
				base.StartCoroutine(this.HideStoryBox(boxes[0], true, this.animationtimes.exitCompleteOK + 5f));
			}
		}
		// The secondary mission needs a second Mission box; with only one box it is not shown.
		if ((secondarymision != null) && (boxes.Count > 1))
		{
			boxes[1].InitMission(secondarymision, MissionDAO.GetMissionData(secondarymision.Id_mission));
			boxes[1].DoAnimationIn_New();
			yield return new WaitForSeconds(this.animationtimes.entryNew + 1f);
			if ((secondarymision != null) && (secondarymision.Completed == 1))
			{
				base.StartCoroutine(this.HideStoryBox(boxes[1], true, this.animationtimes.exitCompleteOK + 5f));
			}
		}
		yield break;
	}

	private void OnCompleteMissions(EventMissionComplete missionsComplete)
	{
		if (!this.initialized)
		{
			return;
		}
		if (this.missionBoxes != null)
		{
			// Matches the Mission box whose mission id equals the completed id. It is marked
			// inactive before its success exit, which HideStoryBox runs after the extended wait.
			UIHUDMissionsBox missionBox = this.missionBoxes.Find((UIHUDMissionsBox b) => b.data != null && (b.data.mission != null) && missionsComplete != null && b.data.type == UIHUDMissions.BoxType.Mission && b.data.mission.Id_mission == missionsComplete.id_mission);
			if ((missionBox != null))
			{
				missionBox.RefreshMission();
				missionBox.IsActive = false;
				base.StartCoroutine(this.HideStoryBox(missionBox, true, this.animationtimes.exitCompleteOK + 5f));
			}
			// The same event can also finish a life objective tier; the matching LifeObjective box
			// is changed only if it is still active.
			UIHUDMissionsBox objectiveBox = this.missionBoxes.Find((UIHUDMissionsBox b) => b.data != null && b.data.type == UIHUDMissions.BoxType.LifeObjective && b.data.lifeObjective.Key == missionsComplete.lifeObjectiveId);
			if ((objectiveBox != null) && objectiveBox.IsActive)
			{
				objectiveBox.RefreshObjective();
				base.StartCoroutine(DoChangeLifeObjective(objectiveBox));
			}
		}
	}

	/// <summary>
	/// Success-animates the box, then claims the objective's reward only after exitCompleteOK has
	/// passed. Next it reactivates and refreshes the box and plays the entry animation, and after
	/// entryNew it calls CheckObjective with 0f for the same key.
	/// </summary>
	private IEnumerator DoChangeLifeObjective(UIHUDMissionsBox box)
	{
		if ((box == null))
		{
			yield break;
		}
		box.DoAnimationOut_Success();
		yield return new WaitForSeconds(this.animationtimes.exitCompleteOK);
		Engine.Get().lifeObjectives.ClaimReward(box.data.lifeObjective.Key);
		box.IsActive = true;
		box.RefreshObjective();
		box.DoAnimationIn_New();
		yield return new WaitForSeconds(this.animationtimes.entryNew);
		Game.instance.GetEngine().lifeObjectives.CheckObjective(box.data.lifeObjective.Key, 0f);
		yield break;
	}

	/// <summary>
	/// Ignores its argument, so HideStoryBox can call it with null.
	/// </summary>
	private void OnRefreshStory(EventStoryRefresh storyrefresh)
	{
		if (!this.initialized || this.missionBoxes == null)
		{
			return;
		}
		List<UIHUDMissionsBox> storyBoxes = this.missionBoxes.FindAll((UIHUDMissionsBox b) => b.data != null && b.data.type == UIHUDMissions.BoxType.Story);
		if (storyBoxes.Count <= 0)
		{
			return;
		}
		List<Story> activeStories = Engine.Get().storyFactory.activeStories;
		List<Story> storiesToAdd = new List<Story>();
		UIHUDMissionsBox emptyStoryBox;
		// Boxes already showing an active story are refreshed, and stories with no box are queued
		// in storiesToAdd.
		for (int i = 0; i < activeStories.Count; i++)
		{
			emptyStoryBox = storyBoxes.Find((UIHUDMissionsBox b) => b.data != null && b.data.story == activeStories[i]);
			if ((emptyStoryBox != null))
			{
				emptyStoryBox.RefreshStory();
			}
			else
			{
				storiesToAdd.Add(activeStories[i]);
			}
		}
		// Free Story boxes, meaning those whose story is null, take queued stories in order. For
		// example, with three active stories, one already shown and two free boxes, the two
		// remaining stories fill those boxes; any extra stories wait for a later refresh.
		List<UIHUDMissionsBox> freeBoxes = this.missionBoxes.FindAll((UIHUDMissionsBox b) => b.data.story == null && b.type == UIHUDMissions.BoxType.Story);
		for (int j = 0; j < freeBoxes.Count; j++)
		{
			if (j >= storiesToAdd.Count)
			{
				break;
			}
			DoAddStory(freeBoxes[j], storiesToAdd[j]);
		}
	}

	private void DoAddStory(UIHUDMissionsBox box, Story s)
	{
		if (box == null)
		{
			return;
		}
		box.InitStory(s);
		box.DoAnimationIn_New();
	}

	/// <summary>
	/// Closes each active Story box whose story is null, no longer active, finished, or has the id
	/// carried by the event. Successful stories get the success exit after exitCompleteOK + 5
	/// seconds; all others get the fail exit after extiFail.
	/// </summary>
	private void OnStoryEnded(EventStoryEnded storyrefresh)
	{
		if (!this.initialized)
		{
			return;
		}
		List<UIHUDMissionsBox> storyBoxes = this.missionBoxes.FindAll((UIHUDMissionsBox b) => b.data != null && b.data.type == UIHUDMissions.BoxType.Story && b.IsActive == true);
		if (storyBoxes.Count <= 0)
		{
			return;
		}
		List<Story> activeStories = Engine.Get().storyFactory.activeStories;
		for (int i = 0; i < storyBoxes.Count; i++)
		{
			UIHUDMissionsBox box = storyBoxes[i];
			if (box.data.story == null || !activeStories.Contains(box.data.story) || box.data.story.IsFinished || box.data.story.data.Id == storyrefresh.storyID)
			{
				if (box.data.story == null || !box.data.story.IsSuccess)
				{
					base.StartCoroutine(this.HideStoryBox(box, false, this.animationtimes.extiFail));
				}
				else
				{
					base.StartCoroutine(this.HideStoryBox(box, true, this.animationtimes.exitCompleteOK + 5f));
				}
			}
		}
	}

	/// <summary>
	/// Used for both stories and missions. The first wait is one real-time second, so it runs even
	/// when Time.timeScale is paused, unlike the scaled waits elsewhere.
	/// </summary>
	private IEnumerator HideStoryBox(UIHUDMissionsBox box, bool sucess, float animationTime)
	{
		if ((box == null))
		{
			yield break;
		}
		yield return new WaitForSecondsRealtime(1f);
		if (sucess)
		{
			box.DoAnimationOut_Success();
		}
		else
		{
			box.DoAnimationOut_Fail();
		}
		yield return new WaitForSecondsRealtime(animationTime);
		box.Hide();
		// Clearing story marks the box as free, and the refresh that follows can give it a queued
		// story straight away.
		if (box.data != null)
		{
			box.data.story = null;
		}
		OnRefreshStory(null);
	}

	private void OnRefreshNarrativa(EventNarrativaObjectivesRefresh narrativaRefresh)
	{
		// refresh current narrativa boxes
		if (!this.initialized)
		{
			return;
		}
		List<UIHUDMissionsBox> narrativaBoxes = this.missionBoxes.FindAll((UIHUDMissionsBox b) => b.data != null && b.data.type == UIHUDMissions.BoxType.Narrativa);
		if (narrativaBoxes.Count <= 0)
		{
			return;
		}
		// A box counts as finished when it is still active but its objective is no longer visually
		// active in narrativa.
		List<UIHUDMissionsBox> finishedNarrativas = new List<UIHUDMissionsBox>();
		for (int i = 0; i < narrativaBoxes.Count; i++)
		{
			Narrativa.EObjetivo objectiveType = narrativaBoxes[i].data.narrativaObjective;
			if (narrativaBoxes[i].IsActive && !Engine.Get().narrativa.IsVisualObjectiveActive((int)objectiveType))
			{
				finishedNarrativas.Add(narrativaBoxes[i]);
			}
		}
		if (finishedNarrativas.Count > 0)
		{
			// Only the first finished objective gets a popup: a failure one when assist is false
			// and a completion one when it is true. Every finished box is then animated out.
			if (finishedNarrativas[0].data != null)
			{
				if (!narrativaRefresh.assist)
				{
					UISpawner.ShowMissionFailed(Engine.Get().narrativa.GetObjectiveTitle(finishedNarrativas[0].data.narrativaObjective), null, isSuccess: false, null, "_paso_narrativa_acabado");
				}
				else
				{
					UISpawner.ShowMissionComplete(Engine.Get().narrativa.GetObjectiveTitle(finishedNarrativas[0].data.narrativaObjective), null, isSuccess: true, null, "_paso_narrativa_acabado");
				}
			}
			base.StartCoroutine(DoChangeNarrativa(finishedNarrativas));
		}
		else
		{
			// With nothing finished, inactive Narrativa boxes are offered to newly active
			// objectives right away.
			finishedNarrativas.AddRange(narrativaBoxes.FindAll((UIHUDMissionsBox b) => !b.IsActive));
			AddNewNarrativas(finishedNarrativas);
		}
	}

	/// <summary>
	/// Success-animates all finished boxes together, waits exitCompleteOK and hides them. The
	/// inactive Narrativa boxes are added to the list before new objectives are placed.
	/// </summary>
	private IEnumerator DoChangeNarrativa(List<UIHUDMissionsBox> deprecatedObjectives)
	{
		if (deprecatedObjectives == null || deprecatedObjectives.Count <= 0)
		{
			yield break;
		}
		for (int i = 0; i < deprecatedObjectives.Count; i++)
		{
			deprecatedObjectives[i].DoAnimationOut_Success();
		}
		yield return new WaitForSeconds(this.animationtimes.exitCompleteOK);
		for (int j = 0; j < deprecatedObjectives.Count; j++)
		{
			deprecatedObjectives[j].Hide();
		}
		deprecatedObjectives.AddRange(this.missionBoxes.FindAll((UIHUDMissionsBox b) => b.data != null && b.data.type == UIHUDMissions.BoxType.Narrativa && !b.IsActive));
		AddNewNarrativas(deprecatedObjectives);
		yield break;
	}

	/// <summary>
	/// Collects the visually active objectives that no active box shows yet, in enum order, and
	/// pairs them with the free boxes up to the shorter list. With two free boxes and one new
	/// objective, only the first box is filled and animated in.
	/// </summary>
	private void AddNewNarrativas(List<UIHUDMissionsBox> freeBoxes)
	{
		if (freeBoxes == null || freeBoxes.Count <= 0)
		{
			return;
		}
		List<Narrativa.EObjetivo> newNarrativaObjectives = new List<Narrativa.EObjetivo>();
		List<UIHUDMissionsBox> busyNarrativaBoxes = missionBoxes.FindAll((UIHUDMissionsBox b) => b.data != null && b.data.type == UIHUDMissions.BoxType.Narrativa && b.IsActive == true);
		List<Narrativa.EObjetivo> allNarrativaObjectives = EnumUtil.GetValueList<Narrativa.EObjetivo>();
		for (int i = 0; i < allNarrativaObjectives.Count; i++)
		{
			if (Engine.Get().narrativa.IsVisualObjectiveActive((int)allNarrativaObjectives[i]) && !busyNarrativaBoxes.Exists((UIHUDMissionsBox b) => b.data.narrativaObjective == allNarrativaObjectives[i]))
			{
				newNarrativaObjectives.Add(allNarrativaObjectives[i]);
			}
		}
		for (int j = 0; j < freeBoxes.Count && j < newNarrativaObjectives.Count; j++)
		{
			freeBoxes[j].InitNarrativa(newNarrativaObjectives[j]);
			freeBoxes[j].DoAnimationIn_New();
		}
	}

	private void RefreshNetwork(EventUpdateNewNetwork networkEvent)
	{
		if (!this.initialized)
		{
			return;
		}
		// Uses the same query as Init: the current youtuber and savegame, with banned memberships
		// excluded.
		Network_users network_users = new Network_users();
		network_users.FillData((Network_user o) => o.Id_youtuber == Engine.Get().youtuber.GetID() && o.Id_savegame == Engine.GetSavegame() && o.Banned == 0, null);
		List<UIHUDMissionsBox> networkBoxes = this.missionBoxes.FindAll((UIHUDMissionsBox mb) => mb.type == UIHUDMissions.BoxType.Network);
		// With no memberships left, each active Network box is animated out through HideNetworkBox
		// instead of being cleared at once.
		if (network_users.Count <= 0)
		{
			for (int i = 0; i < networkBoxes.Count; i++)
			{
				UIHUDMissionsBox box = networkBoxes[i];
				if (box.IsActive)
				{
					base.StartCoroutine(this.HideNetworkBox(box));
				}
			}
			return;
		}
		// Boxes are reassigned by index, so the j-th membership always goes to the j-th Network
		// box.
		for (int j = 0; j < network_users.Count; j++)
		{
			Network network = NetworkDAO.GetNetwork(network_users[j].Id_network);
			networkBoxes[j].InitNetwork(network, network_users[j]);
		}
	}

	// The network offers an event or a commission: it waits on the network's board, and a notification opens the board
	private void OnNetworkStory(EventNetworkStory networkStory)
	{
		// The story data is saved before the notification is queued, so the offer is stored
		// whether or not the player opens it.
		networkStory.story.data.Save();
		UINotification.Data data = new UINotification.Data(UINotification.EType.NEWS);
		data.title = networkStory.textTitle;
		data.des = networkStory.textcontent;
		data.sprite = networkStory.sp;
		// Opens the network's commissions screen and then dismisses the notification.
		data.callback = (ubox) =>
		{
			UIController.instance.ShowScreen(UIController.EPopup.EncargosNetwork);
			ubox.HideNotification(2);
		};
		UIController.instance.uiNotificationsManager.EnqueueNotification(data);
	}

	/// <summary>
	/// Plays the normal exit, waits exitNormal and then hides the box.
	/// </summary>
	public IEnumerator HideNetworkBox(UIHUDMissionsBox box)
	{
		box.DoAnimationOut_Normal();
		yield return new WaitForSeconds(this.animationtimes.exitNormal);
		box.Hide();
		yield return null;
	}

	/// <summary>
	/// Deactivates the whole HUD while the game is not loading and the TutorialStateEstudiar step
	/// is not yet completed.
	/// </summary>
	private void OnTutorialReady()
	{
		if (!Game.instance.loading && !Engine.Get().tutorial.IsCompleted<TutorialStateEstudiar>() && base.gameObject != null)
		{
			base.gameObject.SetActive(value: false);
		}
	}

	private void OnTutorialChange(TutorialState.EObjective objCompleted)
	{
		// The HUD comes back once that tutorial step is complete or the Estudiar2 objective is
		// reported.
		if (Engine.Get().tutorial.IsCompleted<TutorialStateEstudiar>() || objCompleted == TutorialState.EObjective.Estudiar2)
		{
			if (base.gameObject != null)
			{
				base.gameObject.SetActive(value: true);
			}
		}
	}

	private void OnVideoStateChanged(int idVideo)
	{
		// Forwards the video id to every non-null box; each box checks whether the video concerns
		// it.
		for (int i = 0; i < this.missionBoxes.Count; i++)
		{
			if (this.missionBoxes[i] != null)
			{
				this.missionBoxes[i].OnVideoStateChanged(idVideo);
			}
		}
	}

	private void OnVideoCompleted(int idVideo)
	{
		for (int i = 0; i < this.missionBoxes.Count; i++)
		{
			if (this.missionBoxes[i] != null)
			{
				this.missionBoxes[i].OnVideoCompleted(idVideo);
			}
		}
	}

	private void OnSocialNetworkPost(int idPost)
	{
		// Forwards the post id to every non-null box.
		for (int i = 0; i < this.missionBoxes.Count; i++)
		{
			if (this.missionBoxes[i] != null)
			{
				this.missionBoxes[i].OnSocialNetworkPost(idPost);
			}
		}
	}

	private void OnExamDone()
	{
		// Tells every non-null box that an exam was done.
		for (int i = 0; i < this.missionBoxes.Count; i++)
		{
			if (this.missionBoxes[i] != null)
			{
				this.missionBoxes[i].OnExamDone();
			}
		}
	}
}
