/*
 * Takes a character from inside the house out through the door, or, for an eat order, to the
 * freezer, where it eats until full. OnUpdate first rebuilds the agent. If the action is no longer
 * PA_ExitHouse, it sends the character back to the enter-house state; otherwise it sets one
 * destination. On arrival it runs the freezer sequence, starts a room load for a move order, or
 * takes the character out of the scene. Once eating is set, the eating step runs each update and
 * bypasses all movement code. OnExitState completes tutorial and story key points and can reward a
 * card.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class PlayerExitHouseState : BasePlayerState
{
	/// <summary>
	/// Seconds spent at the freezer while an in/out animation or transition plays; past 20, eating
	/// starts anyway.
	/// </summary>
	private float timeWait;

	private TDoor door;

	private bool walk;

	/// <summary>
	/// Hunger added during this meal, clamped at 100.
	/// </summary>
	private float current;

	public bool eating;

	/// <summary>
	/// Set when the main player reaches the freezer on an eat order.
	/// </summary>
	private bool arrivedToEat;

	/// <summary>
	/// Hunger restored per second. It is set to 25 on entry, so a meal from 0 reaches 100 in 4
	/// seconds.
	/// </summary>
	public float hungerPerSecond;

	private bool fixOnce;

	private Vector3 lastPosition;

	public PlayerExitHouseState(PlayerStateManager m)
		: base(m)
	{
	}

	public override void OnEnterState()
	{
		// The door is opened on entry, except for Mom while her AI is AI_MomInHouse.
		if (manager.isMom && manager.currentAI != null && manager.currentAI is AI_MomInHouse)
		{
		}
		else if (Game.instance.door != null)
		{
			Game.instance.door.OpenDoor();
		}
		lastPosition = manager.transform.position;
		timeWait = 0f;
		fixOnce = false;
		hungerPerSecond = 25f;
		door = (TDoor)Game.instance.tObjects.Find((TObject item) => item is TDoor);
		// With no door in the scene, the state ends at once in idle.
		if (door == null)
		{
			manager.currentAction = EPlayerActions.PA_None;
			manager.ChangeState(EPlayerStates.PS_Idle);
			return;
		}
		OutlineObject component = door.GetComponent<OutlineObject>();
		component.DisableTutorialOutline();
		walk = false;
		eating = false;
		arrivedToEat = false;
		current = 0f;
	}

	public override void OnExitState()
	{
		Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.Estudiar);
		// Key points on exit: AfterExamen only for a GoExam order. Job data with Money 0 counts as
		// study, giving AfterEstudiar and a card reward call with 25 and "AfterStudy"; other jobs
		// call it with 30 and "AfterWork".
		if (manager.currentOrder == EOrderActions.OA_GoExam)
		{
			Game.instance.GetEngine().miniHistorias.CheckKeyPoint(MiniHistorias.KeyPoint.AfterExamen, null, false);
		}
		if (manager != null && manager.currentOrderQueue != null && manager.currentOrderQueue.jobData != null)
		{
			if (manager.currentOrderQueue.jobData.work.Money == 0L)
			{
				Game.instance.GetEngine().miniHistorias.CheckKeyPoint(MiniHistorias.KeyPoint.AfterEstudiar, null, false);
				CardsDAO.rewardNewCardIfAvailable(Engine.GetSavegame(), manager.youtuber.mainLevel, 25, "AfterStudy");
			}
			else
			{
				CardsDAO.rewardNewCardIfAvailable(Engine.GetSavegame(), manager.youtuber.mainLevel, 30, "AfterWork");
			}
		}
		Engine.Get().SelectYoutuber(Engine.Get().youtuberSelected);
	}

	public override void OnUpdate()
	{
		// The first update only rebuilds the agent and returns. A disabled agent resets the flag,
		// so the agent is rebuilt on the next update.
		if (!fixOnce)
		{
			manager.chrMoveto.MakeAgent();
			fixOnce = true;
			return;
		}
		if (!manager.chrMoveto.GetAgent().enabled)
		{
			fixOnce = false;
			return;
		}
		manager.chrMoveto.GetAgent().updateRotation = true;
		// Any other action means the exit was overridden, so the character heads back in through
		// the enter-house state.
		if (manager.currentAction != EPlayerActions.PA_ExitHouse)
		{
			manager.ChangeState(EPlayerStates.PS_EnterHouse);
			return;
		}
		// At 60 fps, each update adds about 0.42 to current and passes the same amount to Eat.
		// When current reaches 100 or hunger reaches 99.99, the game saves and freezer_out fires
		// from the eat-idle animation. Once the animator is back in an idle-tagged state, the
		// action is cleared and OnJobFinished(0) is called.
		if (manager.currentOrder == EOrderActions.OA_Eat && eating)
		{
			float num = hungerPerSecond * Time.deltaTime;
			current += num;
			if (current > 100f)
			{
				current = 100f;
			}
			manager.youtuber.Eat(num);
			if (current >= 100f || manager.youtuber.hunger >= 99.99f)
			{
				AnimatorStateInfo currentAnimatorStateInfo = manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
				if (currentAnimatorStateInfo.IsName("anim_nevera_eat_idle") && eating && !manager.root_animator_player.IsInTransition(0))
				{
					Game.instance.GetEngine().save(null);
					manager.AnimatorResetTrigger("freezer_in");
					manager.AnimatorSetTrigger("freezer_out");
				}
				else if (currentAnimatorStateInfo.IsTag("idle"))
				{
					manager.currentAction = EPlayerActions.PA_None;
					Game.instance.GetEngine().OnJobFinished(0);
				}
			}
			return;
		}
		// The first movement update triggers walk and picks the destination: door.trEndPosition
		// normally, or the trStart of the first TFreezer for an eat order.
		if (!walk)
		{
			if (manager.isMom)
			{
				manager.AnimatorSetTrigger("walk");
			}
			else if (manager.isTechnician)
			{
				manager.AnimatorSetTrigger("walk");
			}
			else if (manager.isXaxa)
			{
				manager.AnimatorSetTrigger("XaxaWalk");
			}
			else
			{
				manager.AnimatorSetTrigger("walk");
				manager.youtuber.setAction(YoutuberController.YoutuberAction.Walking);
			}
			if (manager.currentOrder != EOrderActions.OA_Eat)
			{
				manager.chrMoveto.GetAgent().SetDestination(door.trEndPosition.position);
				manager.chrMoveto.GetAgent().isStopped = false;
			}
			else
			{
				TObject tObject = Game.instance.tObjects.Find((TObject item) => item is TFreezer);
				manager.chrMoveto.GetAgent().SetDestination((tObject as TActionObject).trStart.position);
				manager.chrMoveto.GetAgent().isStopped = false;
			}
			walk = true;
			return;
		}
		// Arrival means being on the NavMesh and within 0.075 units of the destination.
		if (manager.chrMoveto.GetAgent().isOnNavMesh && walk && manager.chrMoveto.GetAgent().remainingDistance <= 0.075f)
		{
			// A friend whose ID, or 200 or 201, is the current intruder clears the intruder flag
			// and sets the ID to -1.
			if ((Game.instance.GetEngine().unexpectedIntruders.currentIntruder == manager.youtuberID || Game.instance.GetEngine().unexpectedIntruders.currentIntruder == 201 || Game.instance.GetEngine().unexpectedIntruders.currentIntruder == 200) && manager.isFriend)
			{
				Game.instance.GetEngine().unexpectedIntruders.isThereIntruder = false;
				Game.instance.GetEngine().unexpectedIntruders.currentIntruder = -1;
			}
			if (manager.isMom)
			{
				Game.instance.GetEngine().unexpectedIntruders.ResetMom();
			}
			if (manager.isTechnician)
			{
				Game.instance.GetEngine().unexpectedIntruders.ResetTechnician();
			}
			if (manager.IsMainPlayer)
			{
				// Freezer sequence: each update eases position and rotation toward the freezer's
				// start point and makes the freezer the current object.
				if (manager.currentOrder == EOrderActions.OA_Eat)
				{
					arrivedToEat = true;
					TObject tObject2 = Game.instance.tObjects.Find((TObject item) => item is TFreezer);
					Vector3 position = (tObject2 as TActionObject).trStart.position;
					manager.transform.position = Vector3.Lerp(manager.transform.position, position, Time.deltaTime * 5f);
					Quaternion to = Quaternion.LookRotation((tObject2 as TActionObject).trStart.forward);
					manager.transform.rotation = Quaternion.Lerp(manager.transform.rotation, to, Time.deltaTime * 10f);
					manager.currentObject = tObject2;
					AnimatorStateInfo currentAnimatorStateInfo2 = manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
					// Outside the in/out animations and transitions, idle, freezerBig and
					// freezer_in are fired to start the freezer animation. Reaching eat-idle
					// starts eating and disables the agent. Otherwise timeWait grows, and after 20
					// s eating is forced with a snapped rotation.
					if (!currentAnimatorStateInfo2.IsTag("in") && !currentAnimatorStateInfo2.IsTag("out") && !manager.root_animator_player.IsInTransition(0) && !currentAnimatorStateInfo2.IsName("anim_nevera_eat_idle"))
					{
						manager.AnimatorSetTrigger("idle");
						manager.AnimatorSetBool("freezerBig", true);
						manager.AnimatorSetTrigger("freezer_in");
					}
					else if (currentAnimatorStateInfo2.IsName("anim_nevera_eat_idle") && !eating && !manager.root_animator_player.IsInTransition(0))
					{
						eating = true;
						manager.chrMoveto.Disable();
					}
					else if (!eating && timeWait > 20f)
					{
						eating = true;
						manager.transform.rotation = to;
						manager.chrMoveto.Disable();
					}
					else
					{
						timeWait += Time.deltaTime;
					}
				}
				else
				{
					// A move order sets the loading flag and loads the room, through the cinematic
					// coroutine when current_house is 5. The return skips the speed update.
					if (manager.currentOrder == EOrderActions.OA_Move)
					{
						Game.instance.loading = true;
						Game.currentEngine = Engine.Get();
						if (Engine.Get().current_house == 5)
						{
							UILoading.instance.StartCoroutine(cLoadFinalSceneMobile());
						}
						else
						{
							Loader.LoadRoom();
						}
						return;
					}
					if (arrivedToEat)
					{
						if (manager.currentAction != EPlayerActions.PA_ExitHouse)
						{
							manager.AnimatorSetTrigger("freezer_out");
							if (manager.root_animator_player.GetCurrentAnimatorStateInfo(0).IsTag("idle"))
							{
								manager.AnimatorResetTrigger("freezer_in");
								manager.AnimatorResetTrigger("freezer_out");
								manager.ChangeState(EPlayerStates.PS_EnterHouse);
							}
							return;
						}
					}
					else
					{
						// The main player is handed to Game.OnPlayerExitDoor and deactivated.
						Game.instance.OnPlayerExitDoor(manager.youtuber);
						manager.gameObject.SetActive(false);
						// A collaborator without AI_Colaborator has its AI_Base replaced by a new
						// AI_Colaborator and is reactivated. It is then given an enter-house order
						// toward the door with Idle as the wanted state, so it comes straight back
						// in under collaborator control.
						if (manager.isCollaborator && manager.gameObject.GetComponent<AI_Colaborator>() == null)
						{
							AI_Base component = manager.gameObject.GetComponent<AI_Base>();
							if (component != null)
							{
								Object.Destroy(component);
							}
							AI_Colaborator aI_Colaborator = manager.gameObject.AddComponent<AI_Colaborator>();
							aI_Colaborator.colaborator = manager.youtuber;
							manager.currentAI = aI_Colaborator;
							aI_Colaborator.Init();
							manager.gameObject.SetActive(true);
							manager.actionQueue.Clear();
							manager.currentOrderQueue = new OrderQueue(EOrderActions.OA_None, manager, Game.instance.tObjects.Find((TObject o) => o is TDoor));
							manager.currentOrderQueue.wantedState = EPlayerStates.PS_Idle;
							manager.currentAction = EPlayerActions.PA_EnterHouse;
							manager.youtuber.setAction(YoutuberController.YoutuberAction.Idle);
							manager.youtuber.SetFutureAction(YoutuberController.YoutuberAction.Idle);
						}
					}
				}
			}
			else if (Game.instance.IsInPlayers(manager.youtuberID))
			{
				Game.instance.OnPlayerExitDoor(manager.youtuber);
				manager.gameObject.SetActive(false);
			}
			else
			{
				if (Game.instance.friends.Contains(manager))
				{
					Game.instance.friends.Remove(manager);
				}
				if (manager.isMom)
				{
					Game.instance.momReference = null;
				}
				Object.Destroy(manager.gameObject);
			}
		}
		else
		{
			// While still walking, the body turns toward the agent's velocity, and vely and velx
			// are fed the same way as when entering.
			Vector3 velocity = manager.chrMoveto.GetAgent().velocity;
			if (velocity.magnitude > 0.01f)
			{
				manager.transform.rotation = Quaternion.Lerp(manager.transform.rotation, Quaternion.LookRotation(velocity.normalized), Time.deltaTime * 5f);
			}
			float value = 0f;
			if (Time.deltaTime != 0f)
			{
				value = (manager.transform.position - lastPosition).magnitude / Time.deltaTime;
			}
			manager.AnimatorSetFloat("vely", Mathf.Lerp(manager.root_animator_player.GetFloat("vely"), value, Time.deltaTime * 4f));
			float value2 = 0f;
			manager.AnimatorSetFloat("velx", Mathf.Lerp(manager.root_animator_player.GetFloat("velx"), value2, Time.deltaTime * 4f));
		}
		// After the shared speed rule, speed is forced to 0 outside a walk-tagged animation, so
		// the agent does not move before the walk animation plays.
		UpdateSpeed();
		if (!manager.root_animator_player.GetCurrentAnimatorStateInfo(0).IsTag("walk"))
		{
			manager.chrMoveto.GetAgent().speed = 0f;
		}
		lastPosition = manager.transform.position;
	}

	/// <summary>
	/// Same rule as when entering: 1.54 × animator speed, 0 when paused, the first matching flag
	/// wins (Xaxa 0.6, Arrow 2), and a non-friend with energy under 20 gets 0.77.
	/// </summary>
	private void UpdateSpeed()
	{
		if (Game.instance.GetEngine().game_paused)
		{
			manager.chrMoveto.GetAgent().speed = 0f;
			return;
		}
		manager.chrMoveto.GetAgent().speed = 1.54f * manager.root_animator_player.speed;
		if (manager.isXaxa)
		{
			manager.chrMoveto.GetAgent().speed = 0.6f * manager.root_animator_player.speed;
		}
		else if (manager.isMom)
		{
			manager.chrMoveto.GetAgent().speed = 1.54f * manager.root_animator_player.speed;
		}
		else if (manager.isArrow)
		{
			manager.chrMoveto.GetAgent().speed = 2f * manager.root_animator_player.speed;
		}
		else if (manager.isTechnician)
		{
			manager.chrMoveto.GetAgent().speed = 1.54f * manager.root_animator_player.speed;
		}
		else if (!manager.isFriend && manager.youtuber.energy < 20f)
		{
			manager.chrMoveto.GetAgent().speed = 0.77f * manager.root_animator_player.speed;
		}
	}

	/// <summary>
	/// Plays FinalCinematic.mp4 full screen, cancelable by input, then waits two end-of-frames and
	/// half a second before loading the room.
	/// </summary>
	public static IEnumerator cLoadFinalSceneMobile()
	{
		Handheld.PlayFullScreenMovie("FinalCinematic.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(0.5f);
		Loader.LoadRoom();
	}
}
