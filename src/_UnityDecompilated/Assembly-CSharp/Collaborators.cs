/*
 * Tracks the player's collaborators and manages their contracts, mood, salary and vacations as
 * game days and weeks pass. Init restarts a coroutine that sends AI friends whose relation is not
 * 4 out of the house, then rebuilds the player array and this list, spawning each contracted
 * collaborator who is not on vacation. Mood comes from Friend_data.Level compared against
 * configured thresholds, and it drives salary, contract length, skill change, popup text and
 * sprites. UpdateDay expires contracts, posts ending notices and ends vacations, while UpdateWeek
 * moves relation level based on the week's videos. Contract changes are saved through the DAO
 * objects and announced with Event_CollaboratorContractChange.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DAO;
using UnityEngine;

public class Collaborators
{
	/// <summary>
	/// Starts with an empty list so that Number, Get and the lookups work before Init has run.
	/// </summary>
	public Collaborators()
	{
		this.collaborators = new List<YoutuberController>();
	}

	public void Init()
	{
		// Stops a run that is still in progress, so two coroutines never spawn players at the same
		// time and both overwrite Game.instance.player.
		if (this._initcoroutine != null)
		{
			Game.instance.StopCoroutine(this._initcoroutine);
		}
		this._initcoroutine = Game.instance.StartCoroutine(this.InitCollaboratorsAsync());
	}

	/// <summary>
	/// Runs as a coroutine because each spawn is yielded, so collaborators appear one after another
	/// before the player array and the UI are refreshed at the end.
	/// </summary>
	public IEnumerator InitCollaboratorsAsync()
	{
		if (Game.instance.player.Length > 0)
		{
			for (int i = 0; i < Game.instance.player.Length; i++)
			{
				PlayerStateManager psm = Game.instance.player[i];
				// Null slots and the active youtuber's own player are left alone; every other
				// player is checked against its friend record.
				if (psm != null && psm.youtuber != Engine.Get().youtuber)
				{
					Friend_data friendData = FriendData.GetByYoutuber(psm.youtuberID);
					// A present friend whose relation is not 4 is detached from AI control,
					// removed from its slot and sent out of the house through its order queue.
					if (friendData != null && friendData.Relation != 4L)
					{
						Debug.Log("AI_Colaborator found, leaving house: " + psm.name);
						AI_Colaborator comp = psm.GetComponent<AI_Colaborator>();
						if (comp != null)
						{
							UnityEngine.Object.Destroy(comp);
						}
						Game.instance.player[i] = null;
						psm.isFriend = true;
						psm.isCollaborator = false;
						// The exit target is the first TDoor found in tObjects; the player leaves
						// because its current order and action are set, not because of the slot it
						// held.
						OrderQueue oq = new OrderQueue(EOrderActions.OA_None, psm, Game.instance.tObjects.Find((TObject o) => o is TDoor));
						oq.wantedState = EPlayerStates.PS_ExitHouse;
						psm.currentOrderQueue = oq;
						psm.currentAction = EPlayerActions.PA_ExitHouse;
					}
				}
			}
		}
		// The list and the player array are rebuilt from scratch, so callers must not keep
		// references to the earlier contents.
		this.collaborators.Clear();
		List<PlayerStateManager> lspm = new List<PlayerStateManager>();
		// Slot 0 of the new array and index 0 of the list hold the active youtuber, which is why
		// SelectYoutuberAt(0) is called afterwards.
		lspm.Add(Game.instance.player[0]);
		this.collaborators.Add(Engine.Get().youtuber);
		// num counts every friend examined, including those without a contract, so only the first
		// Max() entries of listFriends are considered. For example, a house with 3 seats gives Max
		// 2, so only the first two friends are checked.
		int num = 0;
		List<Friend_data> listFriends = FriendData.FindFriends(FriendData.EFriendRelation.Colaborator);
		foreach (Friend_data icol in listFriends)
		{
			if (num < this.Max())
			{
				YoutuberController you = YoutuberDAO.GetYoutuberController((int)icol.Youtuber);
				Collaborator_contract contract = null;
				// A friend with relation 4 but no active contract gets a new one lasting the
				// medium duration value times 30 (in current_day units), with a salary based on
				// its current mood.
				if (icol != null && icol.Relation == 4L)
				{
					contract = this.GetContract(icol.Youtuber);
					if (contract == null)
					{
						contract = this.NewContract(icol.Youtuber, DAOExcel.Collaborator_keys.collaborator_duration_contract_medium.Value * 30L, this.CalculateSalaryLevel(you));
					}
				}
				if (contract != null)
				{
					// A collaborator is spawned only when not on vacation and only while the house
					// scene is loaded; the callback adds the spawned player to the new array and
					// flags it.
					if (contract.Is_on_vacation == 0L && Loader.IsInHouse())
					{
						yield return Game.instance.SpawnPlayer(you.data, typeof(AI_Colaborator), -1, -1, delegate(PlayerStateManager m)
						{
							lspm.Add(m);
							m.isCollaborator = true;
						});
					}
					// Collaborators on vacation or not spawned are still added here, so this list
					// can be longer than the spawned player array.
					if (!this.collaborators.Contains(you))
					{
						this.collaborators.Add(you);
					}
				}
				num++;
			}
		}
		// Replaces the whole array; any earlier player who is neither in slot 0 nor spawned above
		// is dropped from it.
		Game.instance.player = lspm.ToArray();
		Engine.Get().SelectYoutuberAt(0);
		UIController.instance.uiGame.userInfo.InitCollaborators();
		// Fires only when at least one collaborator was spawned next to the active youtuber.
		if (lspm.Count > 1)
		{
			Engine.Get().narrativa.OnMoreThanOneCollaboratorEvent();
		}
		yield return null;
	}

	public int Number()
	{
		// Counts the active youtuber as well once Init has filled the list.
		return (this.collaborators != null) ? this.collaborators.Count : 0;
	}

	public int Max()
	{
		// Seats of the current house minus one, with the remaining seat taken by the player.
		return HouseData.puestos[Engine.Get().current_house] - 1;
	}

	public List<YoutuberController> Get()
	{
		return this.collaborators;
	}

	/// <summary>
	/// Linear search by ID; returns null when the youtuber is not in the list.
	/// </summary>
	public YoutuberController Get(int yId)
	{
		foreach (YoutuberController youtuberController in this.collaborators)
		{
			if (youtuberController.GetID() == (long)yId)
			{
				return youtuberController;
			}
		}
		return null;
	}

	public bool IsCollaborator(int yId)
	{
		foreach (YoutuberController youtuberController in this.collaborators)
		{
			if (youtuberController.GetID() == (long)yId)
			{
				return true;
			}
		}
		return false;
	}

	public bool CanHireMorecollaborators()
	{
		// Number() includes the active youtuber, so one is subtracted. With Max 2: [player, A]
		// gives 1 < 2, which is true; [player, A, B] gives 2 < 2, which is false.
		return this.Number() - 1 < this.Max();
	}

	/// <summary>
	/// Only listed collaborators are affected; the level rises by 5% of GetNextLevel and is saved.
	/// For example, a next-level value of 200 adds 10.
	/// </summary>
	public void UpgradeCollaboratorRelation(long youtuberID)
	{
		if (this.collaborators.Exists((YoutuberController y) => y.GetID() == youtuberID))
		{
			Friend_data friend_data = FriendData.GetByYoutuber((int)youtuberID);
			friend_data.Level += 0.05f * (float)FriendData.GetNextLevel(friend_data);
			friend_data.Save();
		}
	}

	/// <summary>
	/// Lowers the level of a listed collaborator by 10% of GetNextLevel; a next-level value of 200
	/// subtracts 20.
	/// </summary>
	public void DecreaseCollaboratorRelation(long youtuberID)
	{
		if (this.collaborators.Exists((YoutuberController y) => y.GetID() == youtuberID))
		{
			Friend_data friend_data = FriendData.GetByYoutuber((int)youtuberID);
			friend_data.Level -= 0.1f * (float)FriendData.GetNextLevel(friend_data);
		}
	}

	/// <summary>
	/// Returns the first active contract found for the youtuber, or null when there is none.
	/// </summary>
	public Collaborator_contract GetContract(long youtuberID)
	{
		Collaborator_contract result = null;
		Collaborator_contracts collaborator_contracts = new Collaborator_contracts();
		collaborator_contracts.FillData((Collaborator_contract c) => c.Youtuber == youtuberID && c.Active == 1L, null, -1, false);
		if (collaborator_contracts != null && collaborator_contracts.Count > 0)
		{
			result = collaborator_contracts[0];
		}
		return result;
	}

	/// <summary>
	/// Tries an exact level match first. If none is found, it falls back to the row with the
	/// highest level, sorted in descending order and taking one. It logs and returns null only when
	/// the table has no rows.
	/// </summary>
	public Collaborator_performance_feedback GetPerformanceFeedback(long level)
	{
		Collaborator_performance_feedbacks collaborator_performance_feedbacks = new Collaborator_performance_feedbacks();
		collaborator_performance_feedbacks.FillData((Collaborator_performance_feedback pf) => pf.Level == level, null, 1, false);
		if (collaborator_performance_feedbacks.Count == 0)
		{
			collaborator_performance_feedbacks.FillData(null, (Collaborator_performance_feedback a, Collaborator_performance_feedback b) => b.Level.CompareTo(a.Level), 1, false);
		}
		if (collaborator_performance_feedbacks.Count == 0)
		{
			Debug.LogError("BCN, tenemos un problema... no se encuentra ningun performanceFeedbackDAO adecuado para el colaborador y no tendría que ser posible!");
			return null;
		}
		return collaborator_performance_feedbacks[0];
	}

	/// <summary>
	/// Thresholds are checked from lowest to highest. For example, with angry 20, demotivated 40
	/// and happy 70, a level of 35 is Demotivated and 80 is Motivated. A missing friend, or one
	/// whose relation is not 4, counts as Motivated.
	/// </summary>
	public Collaborators.Mood GetCollaboratorMood(long youtuberID)
	{
		Friend_data byYoutuber = FriendData.GetByYoutuber((int)youtuberID);
		if (byYoutuber != null && byYoutuber.Relation == 4L)
		{
			if ((double)byYoutuber.Level <= DAOExcel.Collaborator_keys.collaborator_mood_angry.Value)
			{
				return Collaborators.Mood.Angry;
			}
			if ((double)byYoutuber.Level <= DAOExcel.Collaborator_keys.collaborator_mood_demotivated.Value)
			{
				return Collaborators.Mood.Demotivated;
			}
			if ((double)byYoutuber.Level <= DAOExcel.Collaborator_keys.collaborator_mood_happy.Value)
			{
				return Collaborators.Mood.Happy;
			}
			return Collaborators.Mood.Motivated;
		}
		return Collaborators.Mood.Motivated;
	}

	/// <summary>
	/// Angry and Demotivated both get the minimum duration; any other value falls through to the
	/// maximum.
	/// </summary>
	public long GetMaxcontractDuration(Collaborators.Mood mood)
	{
		if (mood == Collaborators.Mood.Angry)
		{
			return (long)DAOExcel.Collaborator_keys.collaborator_duration_contract_minimum.Value;
		}
		if (mood == Collaborators.Mood.Demotivated)
		{
			return (long)DAOExcel.Collaborator_keys.collaborator_duration_contract_minimum.Value;
		}
		if (mood == Collaborators.Mood.Happy)
		{
			return (long)DAOExcel.Collaborator_keys.collaborator_duration_contract_medium.Value;
		}
		return (long)DAOExcel.Collaborator_keys.collaborator_duration_contract_maximum.Value;
	}

	/// <summary>
	/// Any current active contract is closed at today's date first, so this path leaves only one
	/// active contract per youtuber.
	/// </summary>
	public Collaborator_contract NewContract(long youtuberID, float duration, float salary)
	{
		Collaborator_contract contract = this.GetContract(youtuberID);
		if (contract != null)
		{
			contract.Active = 0L;
			contract.End_date = Engine.Get().current_day;
			contract.Save();
		}
		// The end date is floored and then 0.95 is added, so the contract runs to late in its last
		// day. For example, day 10.4 plus duration 30 gives 40.95.
		contract = new Collaborator_contract
		{
			Active = 1L,
			Start_date = Engine.Get().current_day,
			End_date = Mathf.Floor(Engine.Get().current_day + duration) + 0.95f,
			Youtuber = youtuberID,
			Salary = salary,
			Savegame = (long)Engine.GetSavegame(),
			End_advise = 0L
		};
		contract.Save();
		EventMessagingManager.TriggerEvent<Event_CollaboratorContractChange>(new Event_CollaboratorContractChange(youtuberID));
		return contract;
	}

	/// <summary>
	/// The active youtuber costs nothing. A collaborator under contract costs the contract salary;
	/// anyone else is quoted the salary for their current mood.
	/// </summary>
	public float GetCollaboratorSalary(long youtuberID)
	{
		float result = 0f;
		if (youtuberID != Engine.Get().youtuber.GetID())
		{
			Collaborator_contract contract = this.GetContract(youtuberID);
			if (contract != null)
			{
				result = contract.Salary;
			}
			else
			{
				YoutuberController youtuberController = YoutuberDAO.GetYoutuberController(youtuberID);
				result = this.CalculateSalaryLevel(youtuberController);
			}
		}
		return result;
	}

	public float CalculateSalaryLevel(YoutuberController yc)
	{
		return this.CalculateSalaryLevel(yc, this.GetCollaboratorMood(yc.GetID()));
	}

	/// <summary>
	/// Keeps the 10000 default only when the salary table is empty. Otherwise it uses the exact
	/// mainLevel row or, failing that, the highest-level row, and picks the column matching the
	/// mood.
	/// </summary>
	public float CalculateSalaryLevel(YoutuberController yc, Collaborators.Mood currentMood)
	{
		float result = 10000f;
		Collaborator_salarys collaborator_salarys = new Collaborator_salarys();
		collaborator_salarys.FillData((Collaborator_salary s) => s.Level == yc.mainLevel, null, -1, false);
		if (collaborator_salarys.Count == 0)
		{
			collaborator_salarys.FillData(null, (Collaborator_salary a, Collaborator_salary b) => b.Level.CompareTo(a.Level), 1, false);
		}
		if (collaborator_salarys.Count > 0)
		{
			if (currentMood == Collaborators.Mood.Angry)
			{
				result = collaborator_salarys[0].Salary_angry;
			}
			else if (currentMood == Collaborators.Mood.Demotivated)
			{
				result = collaborator_salarys[0].Salary_demotivated;
			}
			else if (currentMood == Collaborators.Mood.Happy)
			{
				result = collaborator_salarys[0].Salary_happy;
			}
			else
			{
				result = collaborator_salarys[0].Salary_motivated;
			}
		}
		return result;
	}

	/// <summary>
	/// True when any inactive contract for this youtuber has Hater_blocked set, which EndContract
	/// does when the contract ends in a bad mood.
	/// </summary>
	public bool IsHaterBlocked(long youtuberID)
	{
		Collaborator_contracts collaborator_contracts = new Collaborator_contracts();
		collaborator_contracts.FillData((Collaborator_contract c) => c.Youtuber == youtuberID && c.Active == 0L && c.Hater_blocked == 1L, null, -1, false);
		return collaborator_contracts != null && collaborator_contracts.Count > 0;
	}

	/// <summary>
	/// Does nothing without an active contract. Otherwise it records the block flag from the
	/// current mood, closes the contract at today, shows a popup with mood-specific text and raises
	/// the change event.
	/// </summary>
	public void EndContract(long youtuberID)
	{
		Collaborator_contract contract = this.GetContract(youtuberID);
		if (contract != null)
		{
			Collaborators.Mood collaboratorMood = this.GetCollaboratorMood(youtuberID);
			if (collaboratorMood == Collaborators.Mood.Angry || collaboratorMood == Collaborators.Mood.Demotivated)
			{
				contract.Hater_blocked = 1L;
			}
			else
			{
				contract.Hater_blocked = 0L;
			}
			contract.Active = 0L;
			contract.End_date = Engine.Get().current_day;
			contract.Save();
			string str = "_manage_collab_desc_end_of_contract_happy_m";
			if (collaboratorMood == Collaborators.Mood.Happy)
			{
				str = "_manage_collab_desc_end_of_contract_happy_m";
			}
			else if (collaboratorMood == Collaborators.Mood.Motivated)
			{
				str = "_manage_collab_desc_end_of_contract_motivated_m";
			}
			else if (collaboratorMood == Collaborators.Mood.Demotivated)
			{
				str = "_manage_collab_desc_end_of_contract_demotivated_m";
			}
			else if (collaboratorMood == Collaborators.Mood.Angry)
			{
				str = "_manage_collab_desc_end_of_contract_angry_m";
			}
			string literal = LocaleManager.getLiteral("_manage_collab_title_end_of_contract");
			string literal2 = LocaleManager.getLiteral(str);
			YoutuberController youtuberController = YoutuberDAO.GetYoutuberController(youtuberID);
			UIController.instance.ShowGenericPopupHomoYoutuber(literal, literal2, youtuberController, null, 0f, false);
			EventMessagingManager.TriggerEvent<Event_CollaboratorContractChange>(new Event_CollaboratorContractChange(youtuberID));
		}
	}

	/// <summary>
	/// Runs three passes in order: expire due contracts, notify about contracts ending soon, then
	/// end vacations that are due.
	/// </summary>
	public void UpdateDay(float current_day, int current_house)
	{
		Collaborator_contracts collaborator_contracts = new Collaborator_contracts();
		// Each active contract whose end date has passed lowers the friend relation, is
		// deactivated and gets today as its end date.
		collaborator_contracts.FillData((Collaborator_contract c) => c.Active == 1L && c.End_date <= current_day, null, -1, false);
		for (int i = 0; i < collaborator_contracts.Count; i++)
		{
			Friend_data byYoutuber = FriendData.GetByYoutuber((int)collaborator_contracts[i].Youtuber);
			FriendData.DecreaseRelation(byYoutuber);
			collaborator_contracts[i].Active = 0L;
			collaborator_contracts[i].End_date = Engine.Get().current_day;
			collaborator_contracts[i].Save();
		}
		collaborator_contracts = new Collaborator_contracts();
		// Because expired contracts were deactivated just before, this query returns only
		// contracts ending within the next 15 days.
		collaborator_contracts.FillData((Collaborator_contract c) => c.Active == 1L && c.End_date <= current_day + 15f, null, -1, false);
		for (int i = 0; i < collaborator_contracts.Count; i++)
		{
			YoutuberController youtuber = YoutuberDAO.GetYoutuberController(collaborator_contracts[i].Youtuber);
			// Copied into a loop-local variable so each photo callback keeps its own contract
			// rather than the loop index.
			Collaborator_contract contractFinal = collaborator_contracts[i];
			// The notification is built inside the photo callback, so it is queued only after the
			// sprite is available.
			Game.instance.youtubeGen.GetPhoto(youtuber, delegate(Sprite s, UnityEngine.Object data)
			{
				UINotification.Data data2 = new UINotification.Data(UINotification.EType.END_CONTRACT);
				data2.title = LocaleManager.getLiteral("_notification_collaborator_ending_title");
				data2.sprite = s;
				data2.waitTime = 0f;
				data2.on_top = true;
				data2.color = UINotification.eventcolor.yellow;
				data2.type = UINotification.EType.END_CONTRACT;
				data2.youtuber = contractFinal.Youtuber;
				data2.callback = delegate(UINotificationBox ubox)
				{
					UIController.instance.ShowStats(youtuber, UIController.EPopup.EventComplete, true, null);
				};
				float dia_evento = contractFinal.End_date - current_day;
				string text = LocaleManager.getLiteral("_notification_collaborator_ending_desc", new string[]
				{
					"collaborator_name",
					youtuber.name,
					"time_discount",
					LocaleManager.formatTimeLeft((double)dia_evento)
				});
				// Text longer than 45 characters is cut to its first 33 characters, followed by
				// "... :" and the time left.
				if (text.Length > 45)
				{
					text = text.Substring(0, 33) + "... :" + LocaleManager.formatTimeLeft((double)dia_evento);
				}
				data2.des = text;
				// Re-reads the contract on every update. The text is refreshed only while time is
				// running and no popup is open, and the box hides after 2 once the 15-day window
				// is over.
				data2.UpdateCallback = delegate(UINotificationBox ubox)
				{
					Collaborator_contract contract = this.GetContract(contractFinal.Youtuber);
					if (contract != null)
					{
						dia_evento = contract.End_date - Engine.Get().current_day;
						if (dia_evento <= 15f && Engine.Get().current_day <= contract.End_date)
						{
							if (Engine.Get().SpeedFactor > 0f && Engine.Get().seconds_per_day > 0f && !UIController.instance.IsTherePopupVisible())
							{
								string text2 = LocaleManager.getLiteral("_notification_collaborator_ending_desc", new string[]
								{
									"collaborator_name",
									youtuber.name,
									"time_discount",
									LocaleManager.formatTimeLeft((double)dia_evento)
								});
								if (text2.Length > 45)
								{
									text2 = text2.Substring(0, 33) + "... :" + LocaleManager.formatTimeLeft((double)dia_evento);
								}
								ubox.subjectDescription.text = text2;
							}
						}
						else
						{
							ubox.HideNotification(2f);
						}
					}
				};
				// Skips queuing when an END_CONTRACT notification for the same youtuber is already
				// active.
				if (!UIController.instance.uiNotificationsManager.notification.IsNotificationActive(UINotification.EType.END_CONTRACT, contractFinal.Youtuber))
				{
					UIController.instance.uiNotificationsManager.EnqueueNotification(data2, null);
				}
			}, null);
		}
		// Returning from vacation spawns a player, so it runs only while the house scene is
		// loaded.
		if (Loader.IsInHouse())
		{
			collaborator_contracts.FillData((Collaborator_contract c) => c.Active == 1L && c.Is_on_vacation == 1L && c.End_vacation <= current_day, null, -1, false);
			for (int i = 0; i < collaborator_contracts.Count; i++)
			{
				this.EndVacations(YoutuberDAO.GetYoutuberController(collaborator_contracts[i].Youtuber));
			}
		}
	}

	public void UpdateWeek(float current_week, int current_house)
	{
		// The window covers the last seven days up to today, inclusive at both ends.
		float lastMonday = Engine.Get().current_day - 7f;
		float today = Engine.Get().current_day;
		Videos videos = new Videos();
		for (int j = 0; j < this.collaborators.Count; j++)
		{
			// The active youtuber is skipped; only hired collaborators are scored.
			if (this.collaborators[j].GetID() != Engine.Get().youtuber.GetID())
			{
				Collaborator_performance_feedback performanceFeedback = this.GetPerformanceFeedback(this.collaborators[j].mainLevel);
				if (performanceFeedback != null)
				{
					Friend_data byYoutuber = FriendData.GetByYoutuber(this.collaborators[j].GetID());
					// Counts only this collaborator's videos published in the window with a status
					// of 6, 7, 8 or 9.
					videos.FillData((Video v) => v.Publish_date >= lastMonday && v.Publish_date <= today && v.Id_youtuber == this.collaborators[j].GetID() && (v.Status == 6L || v.Status == 9L || v.Status == 7L || v.Status == 8L), null, -1, false);
					if (byYoutuber != null)
					{
						// Each video above the weekly quota costs Moodpoints_rest. For example, a
						// quota of 3 with 5 videos and a rest value of 2 decrements the level by
						// 4.
						if ((long)videos.Count > performanceFeedback.Videos_week)
						{
							FriendData.DecrementRelationLevel(byYoutuber, performanceFeedback.Moodpoints_rest * (float)((long)videos.Count - performanceFeedback.Videos_week));
						}
						long num = 0L;
						// Each video adds the Smile value for its number of comments with positive
						// karma. Five or more uses Smile_5, and zero adds nothing.
						for (int i = 0; i < videos.Count; i++)
						{
							List<Video_comment> videoComments = VideoComments.GetVideoComments(videos[i].Id);
							videoComments = videoComments.FindAll((Video_comment vc) => vc.Karma > 0L);
							int count = videoComments.Count;
							if (count == 1)
							{
								num += performanceFeedback.Smile_1;
							}
							else if (count == 2)
							{
								num += performanceFeedback.Smile_2;
							}
							else if (count == 3)
							{
								num += performanceFeedback.Smile_3;
							}
							else if (count == 4)
							{
								num += performanceFeedback.Smile_4;
							}
							else if (count >= 5)
							{
								num += performanceFeedback.Smile_5;
							}
						}
						FriendData.IncreaseLevel(byYoutuber, num, false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Expects an active contract. The cost is one salary plus the salary times a factor chosen by
	/// the calendar months left. For example, today in March with the end in June gives 3, so the
	/// cost is Salary * (1 + month_3). Six or more months uses month_6, and zero or fewer adds
	/// nothing.
	/// </summary>
	public float GetMoneyFirecollaborator(YoutuberController yc)
	{
		Collaborator_contract contract = this.GetContract(yc.GetID());
		float num = contract.Salary;
		DateTime dia = LocaleManager.getDateTime(Engine.Get().current_day);
		DateTime dateTime = LocaleManager.getDateTime(contract.End_date);
		// Counts calendar month boundaries rather than days, so the last day of a month and the
		// first day of the next differ by 1.
		int num2 = (dateTime.Year - dia.Year) * 12 + dateTime.Month - dia.Month;
		if (num2 > 0)
		{
			switch (num2)
			{
			case 1:
				num += contract.Salary * DAOExcel.Collaborator_keys.collaborator_fire_cost_month_1.Value;
				break;
			case 2:
				num += contract.Salary * DAOExcel.Collaborator_keys.collaborator_fire_cost_month_2.Value;
				break;
			case 3:
				num += contract.Salary * DAOExcel.Collaborator_keys.collaborator_fire_cost_month_3.Value;
				break;
			case 4:
				num += contract.Salary * DAOExcel.Collaborator_keys.collaborator_fire_cost_month_4.Value;
				break;
			case 5:
				num += contract.Salary * DAOExcel.Collaborator_keys.collaborator_fire_cost_month_5.Value;
				break;
			default:
				num += contract.Salary * DAOExcel.Collaborator_keys.collaborator_fire_cost_month_6.Value;
				break;
			}
		}
		return num;
	}

	/// <summary>
	/// Expects an active contract and a spawned player. The return day is floored to a whole day,
	/// and the player is sent out through the first door.
	/// </summary>
	public void SendToVacation(YoutuberController yc)
	{
		Collaborator_contract contract = this.GetContract(yc.GetID());
		contract.Is_on_vacation = 1L;
		contract.End_vacation = (float)Mathf.FloorToInt(Engine.Get().current_day + DAOExcel.Collaborator_keys.collaborator_hollidays_days.Value);
		contract.Save();
		PlayerStateManager playerFromId = Game.instance.GetPlayerFromId(yc.GetID(), true);
		OrderQueue orderQueue = new OrderQueue(EOrderActions.OA_None, playerFromId, Game.instance.tObjects.Find((TObject o) => o is TDoor));
		orderQueue.wantedState = EPlayerStates.PS_ExitHouse;
		playerFromId.currentOrderQueue = orderQueue;
		playerFromId.currentAction = EPlayerActions.PA_ExitHouse;
		EventMessagingManager.TriggerEvent<Event_CollaboratorContractChange>(new Event_CollaboratorContractChange(yc.GetID()));
	}

	/// <summary>
	/// Clears the vacation, restores stats, adds the configured mood points, then respawns the
	/// collaborator entering the house.
	/// </summary>
	public void EndVacations(YoutuberController yc)
	{
		Collaborator_contract contract = this.GetContract(yc.GetID());
		contract.Is_on_vacation = 0L;
		contract.End_vacation = 0f;
		contract.Save();
		yc.SetMaxStats();
		Friend_data byYoutuber = FriendData.GetByYoutuber(yc.GetID());
		FriendData.IncreaseLevel(byYoutuber, DAOExcel.Collaborator_keys.collaborator_mood_points_hollidays.Value, false);
		Game.instance.StartCoroutine(Game.instance.SpawnPlayer(yc.data, typeof(AI_Colaborator), -1, -1, delegate(PlayerStateManager m)
		{
			m.ChangeState(EPlayerStates.PS_EnterHouse);
		}));
		EventMessagingManager.TriggerEvent<Event_CollaboratorContractChange>(new Event_CollaboratorContractChange(yc.GetID()));
	}

	/// <summary>
	/// Returns the configured skill change for the mood, or 0 when the friend is missing or its
	/// relation is not 4.
	/// </summary>
	public float GetPercentageSkillChange(long youtuberID)
	{
		Friend_data byYoutuber = FriendData.GetByYoutuber((int)youtuberID);
		if (byYoutuber != null && byYoutuber.Relation == 4L)
		{
			Collaborators.Mood collaboratorMood = this.GetCollaboratorMood(youtuberID);
			if (collaboratorMood == Collaborators.Mood.Angry)
			{
				return (float)DAOExcel.Collaborator_keys.collaborator_skiller_angry.Value;
			}
			if (collaboratorMood == Collaborators.Mood.Demotivated)
			{
				return (float)DAOExcel.Collaborator_keys.collaborator_skiller_demotivated.Value;
			}
			if (collaboratorMood == Collaborators.Mood.Happy)
			{
				return (float)DAOExcel.Collaborator_keys.collaborator_skiller_happy.Value;
			}
			return (float)DAOExcel.Collaborator_keys.collaborator_skiller_motivated.Value;
		}
		return 0f;
	}

	/// <summary>
	/// The locale key is chosen by sex and mood; any sex other than Female uses the _m keys.
	/// </summary>
	public string GetMoodLiteral(YoutuberController yc)
	{
		string text = string.Empty;
		Collaborators.Mood collaboratorMood = this.GetCollaboratorMood(yc.GetID());
		if (yc.avatar.sex == AvatarData.ESex.Female)
		{
			if (collaboratorMood == Collaborators.Mood.Angry)
			{
				text = "_manage_collab_state_angry_f";
			}
			else if (collaboratorMood == Collaborators.Mood.Demotivated)
			{
				text = "_manage_collab_state_demotivated_f";
			}
			else if (collaboratorMood == Collaborators.Mood.Happy)
			{
				text = "_manage_collab_state_happy_f";
			}
			else
			{
				text = "_manage_collab_state_motivated_f";
			}
		}
		else if (collaboratorMood == Collaborators.Mood.Angry)
		{
			text = "_manage_collab_state_angry_m";
		}
		else if (collaboratorMood == Collaborators.Mood.Demotivated)
		{
			text = "_manage_collab_state_demotivated_m";
		}
		else if (collaboratorMood == Collaborators.Mood.Happy)
		{
			text = "_manage_collab_state_happy_m";
		}
		else
		{
			text = "_manage_collab_state_motivated_m";
		}
		return LocaleManager.getLiteral(text);
	}

	/// <summary>
	/// Expects at least four sprites, indexed by mood: 0 for Motivated, 1 for Happy, 2 for
	/// Demotivated and 3 for Angry.
	/// </summary>
	public Sprite GetMoodSpriteByID(long id, Sprite[] sprite)
	{
		Collaborators.Mood collaboratorMood = this.GetCollaboratorMood(id);
		Sprite result;
		if (collaboratorMood == Collaborators.Mood.Angry)
		{
			result = sprite[3];
		}
		else if (collaboratorMood == Collaborators.Mood.Demotivated)
		{
			result = sprite[2];
		}
		else if (collaboratorMood == Collaborators.Mood.Happy)
		{
			result = sprite[1];
		}
		else
		{
			result = sprite[0];
		}
		return result;
	}

	/// <summary>
	/// Uses the same mood-to-index mapping as GetMoodSpriteByID, looked up through the controller's
	/// ID.
	/// </summary>
	public Sprite GetMoodColor(YoutuberController yc, Sprite[] sprite)
	{
		Collaborators.Mood collaboratorMood = this.GetCollaboratorMood(yc.GetID());
		Sprite result;
		if (collaboratorMood == Collaborators.Mood.Angry)
		{
			result = sprite[3];
		}
		else if (collaboratorMood == Collaborators.Mood.Demotivated)
		{
			result = sprite[2];
		}
		else if (collaboratorMood == Collaborators.Mood.Happy)
		{
			result = sprite[1];
		}
		else
		{
			result = sprite[0];
		}
		return result;
	}

	/// <summary>
	/// After Init, index 0 is the active youtuber; collaborators on vacation are included too.
	/// </summary>
	private List<YoutuberController> collaborators;

	/// <summary>
	/// Handle for the running Init coroutine, so Init can stop it before starting again.
	/// </summary>
	private Coroutine _initcoroutine;

	/// <summary>
	/// Ordered from worst to best mood, matching the ascending threshold checks in
	/// GetCollaboratorMood.
	/// </summary>
	public enum Mood
	{
		Angry,
		Demotivated,
		Happy,
		Motivated
	}
}
