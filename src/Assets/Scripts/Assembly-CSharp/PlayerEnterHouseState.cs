/*
 * Walks a character from outside up to the house door, opens the door, then walks it through to a
 * point just inside and hands over to the idle state. OnEnterState points the NavMesh agent at the
 * door's outer start point. OnUpdate then runs three phases keyed by the walk and waitingDoorOpen
 * flags: the approach, a new target past the door, and the arrival. Each update also turns the
 * body toward the agent's velocity, sets agent speed through UpdateSpeed and feeds the measured
 * speed to the animator. OnExitState clears the current action and fires tutorial, story and
 * selection updates.
 */
using UnityEngine;
using UnityEngine.AI;

public class PlayerEnterHouseState : BasePlayerState
{
	/// <summary>
	/// First TDoor found in Game.instance.tObjects; its trStartOuter is the approach target and its
	/// trStart is the inside target.
	/// </summary>
	private TDoor door;

	/// <summary>
	/// Countdown for the door-open pause. It is set to -1 on reaching the door, so it is already at
	/// or below zero on the next update and the pause ends at once.
	/// </summary>
	private float timeWait;

	private bool walk;

	private bool waitingDoorOpen;

	private Vector3 lastPosition;

	/// <summary>
	/// False until chrMoveto.MakeAgent has run in OnUpdate. It is reset whenever the agent is found
	/// disabled, so the agent is rebuilt on the next update.
	/// </summary>
	private bool fixOnce;

	public PlayerEnterHouseState(PlayerStateManager m)
		: base(m)
	{
	}

	/// <summary>
	/// Starts the walk animation for the character type. Xaxa has its own trigger, and only the
	/// default branch also sets the youtuber's Walking action.
	/// </summary>
	private void MakeWalk()
	{
		if (manager.isMom)
		{
			manager.AnimatorSetTrigger("walk");
			return;
		}
		if (manager.isTechnician)
		{
			manager.AnimatorSetTrigger("walk");
			return;
		}
		if (manager.isXaxa)
		{
			manager.AnimatorSetTrigger("XaxaWalk");
			return;
		}
		manager.AnimatorSetTrigger("walk");
		manager.youtuber.setAction(YoutuberController.YoutuberAction.Walking);
	}

	public override void OnEnterState()
	{
		timeWait = 0f;
		fixOnce = false;
		lastPosition = manager.transform.position;
		door = (TDoor)Game.instance.tObjects.Find((TObject item) => item is TDoor);
		walk = false;
		manager.AnimatorResetTrigger("idle");
		manager.AnimatorResetTrigger("walk");
		// The walk trigger fires only when the base layer is not already in a walk-tagged state,
		// so a walk in progress is not restarted.
		if (!manager.root_animator_player.GetCurrentAnimatorStateInfo(0).IsTag("walk"))
		{
			MakeWalk();
		}
		manager.chrMoveto.GetAgent().SetDestination(door.trStartOuter.position);
		manager.chrMoveto.GetAgent().isStopped = false;
	}

	public override void OnExitState()
	{
		manager.chrMoveto.MakeAgent();
		manager.currentAction = EPlayerActions.PA_None;
		manager.lastAction = EPlayerActions.PA_EnterHouse;
		manager.AnimatorResetTrigger("walk");
		// The tutorial objectives complete only when this character is the first player's
		// youtuber.
		if (manager.youtuberID == Game.instance.player[0].youtuberID)
		{
			Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.Estudiar2);
			Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.ComePuerta2);
		}
		Engine.Get().storyFactory.CheckStories(Story.StoryEvent.EnterHouse, manager, false);
		Engine.Get().storyFactory.CheckCreateStories(Story.StoryEvent.VideoPublish);
		Engine.Get().SelectYoutuber(Engine.Get().youtuberSelected);
	}

	public override void OnUpdate()
	{
		// The first update only rebuilds the agent; the movement logic starts on the following
		// update.
		if (!fixOnce)
		{
			manager.chrMoveto.MakeAgent();
			fixOnce = true;
		}
		else
		{
			if (!manager.chrMoveto.GetAgent().enabled)
			{
				fixOnce = false;
				return;
			}
			if (manager.root_animator_player.GetCurrentAnimatorStateInfo(0).IsTag("freezer_eat") && !manager.root_animator_player.IsInTransition(0))
			{
				manager.AnimatorSetTrigger("freezer_out");
			}
			if (!walk)
			{
				// Until the walk animation is playing and settled, speed is held at 0 and the
				// trigger is sent again. The return skips UpdateSpeed, so the agent does not slide
				// while the character is in a non-walk pose.
				if (!manager.root_animator_player.GetCurrentAnimatorStateInfo(0).IsTag("walk") || manager.root_animator_player.IsInTransition(0))
				{
					manager.chrMoveto.GetAgent().speed = 0f;
					MakeWalk();
					return;
				}
				else if (manager.chrMoveto.GetAgent().remainingDistance <= 1f)
				{
					waitingDoorOpen = true;
					if (Game.instance.door != null)
					{
						Game.instance.door.OpenDoor();
					}
					walk = true;
					timeWait = -1f;
				}
			}
			else if (waitingDoorOpen)
			{
				timeWait -= Time.deltaTime;
				if (timeWait <= 0f)
				{
					waitingDoorOpen = false;
					Vector3 position = door.trStart.position;
					// For the character whose ID matches Engine.Get().youtuber, the target is
					// pushed 1.2 units past trStart: along trStart.forward in Casa1, along world
					// +Z in Casa2 to Casa4, and along world -Z in Casa5 and Casa6. For example,
					// trStart at (0,0,5) in Casa5 gives (0,0,3.8). Other characters stop on
					// trStart itself.
					if (Loader.ActualScene == Loader.Escenario.Casa1 && manager.youtuberID == Engine.Get().youtuber.GetID() && door.trStart != null)
					{
						position += door.trStart.forward * 1.2f;
					}
					else if (Loader.ActualScene == Loader.Escenario.Casa2 && manager.youtuberID == Engine.Get().youtuber.GetID() && door.trStart != null)
					{
						position += Vector3.forward * 1.2f;
					}
					else if (Loader.ActualScene == Loader.Escenario.Casa3 && manager.youtuberID == Engine.Get().youtuber.GetID() && door.trStart != null)
					{
						position += Vector3.forward * 1.2f;
					}
					else if (Loader.ActualScene == Loader.Escenario.Casa4 && manager.youtuberID == Engine.Get().youtuber.GetID() && door.trStart != null)
					{
						position += Vector3.forward * 1.2f;
					}
					else if (Loader.ActualScene == Loader.Escenario.Casa5 && manager.youtuberID == Engine.Get().youtuber.GetID() && door.trStart != null)
					{
						position -= Vector3.forward * 1.2f;
					}
					else if (Loader.ActualScene == Loader.Escenario.Casa6 && manager.youtuberID == Engine.Get().youtuber.GetID() && door.trStart != null)
					{
						position -= Vector3.forward * 1.2f;
					}
					manager.chrMoveto.GetAgent().SetDestination(position);
					manager.chrMoveto.GetAgent().isStopped = false;
					manager.chrMoveto.GetAgent().updateRotation = true;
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
				}
			}
			else if (manager.chrMoveto.GetAgent().remainingDistance <= 0.1f)
			{
				manager.ChangeState(EPlayerStates.PS_Idle);
			}
			Vector3 velocity = manager.chrMoveto.GetAgent().velocity;
			if (velocity.magnitude > 0.01f)
			{
				manager.transform.rotation = Quaternion.Lerp(manager.transform.rotation, Quaternion.LookRotation(velocity.normalized), Time.deltaTime * 5f);
			}
			UpdateSpeed();
			// vely gets the measured ground speed, the distance moved since the last update over
			// deltaTime (0.05 units in 0.02 s gives 2.5), smoothed by a lerp factor of 4 ×
			// deltaTime. velx eases toward 0. The deltaTime check avoids dividing by zero.
			float value = 0f;
			if (Time.deltaTime != 0f)
			{
				value = (manager.transform.position - lastPosition).magnitude / Time.deltaTime;
			}
			manager.AnimatorSetFloat("vely", Mathf.Lerp(manager.root_animator_player.GetFloat("vely"), value, Time.deltaTime * 4f));
			float value2 = 0f;
			manager.AnimatorSetFloat("velx", Mathf.Lerp(manager.root_animator_player.GetFloat("velx"), value2, Time.deltaTime * 4f));
			lastPosition = manager.transform.position;
		}
	}

	/// <summary>
	/// Agent speed is 1.54 × the animator's playback speed, or 0 while the game is paused. The
	/// first matching flag wins: Xaxa 0.6, Mom 1.54, Arrow 2, Technician 1.54. Failing those, a
	/// non-friend with energy under 20 gets 0.77, so animator speed 1 and energy 10 gives 0.77.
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
}
