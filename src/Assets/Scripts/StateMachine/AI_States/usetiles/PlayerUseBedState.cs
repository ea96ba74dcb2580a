/*
 * Moves the character onto a bed's start transform and plays the sleep-entry animation.
 * OnEnterState turns off path movement. OnUpdate eases position and rotation toward the tile each
 * frame, fires gosleep once, and then jumps the youtuber controller to Resting once that animation
 * has settled. OnExitState rebuilds the movement agent at the final spot.
 */
using UnityEngine;


public class PlayerUseBedState : BasePlayerState
{

	/// <summary>
	/// Set when gosleep fires, so the trigger fires at most once per entry.
	/// </summary>
	bool once;
	TObject tObject;



	public PlayerUseBedState (PlayerStateManager m) : base (m)
	{

	}






	/// //// ////
	// Métodos //
	/// //// ////


	public override void OnEnterState ()
	{
		once = false;
		tObject = manager.currentOrderQueue.targetObject;
		manager.chrMoveto.Disable();

		Engine.Get ().tutorial.CancelPostTutorial (TutorialManager.PostTutorial.Dormir);

	}

	public override void OnExitState ()
	{
		manager.chrMoveto.MakeAgent();
		// Warp puts the new agent at the transform position, which OnUpdate changed directly while
		// the agent was off.
		manager.chrMoveto.GetAgent().Warp(manager.transform.position);

		Engine.Get ().tutorial.CompleteObjective (TutorialState.EObjective.Dormir2);
	}

	public override void OnUpdate ()
	{
		// Leaving PA_UseBed in any way sends both the state manager and the youtuber controller to
		// idle.
		if (manager.currentAction != EPlayerActions.PA_UseBed)
		{
			manager.ChangeState (EPlayerStates.PS_Idle);

			Game.instance.GetEngine ().youtuber.setAction (YoutuberController.YoutuberAction.Idle);
			return;
		}
			
		TActionObject tile = tObject as TActionObject;
		Vector3 wantedPos = tile.trStart.position;
		// Each frame the lerp closes a fraction of the remaining gap, for example 5% at 0.01 s per
		// frame. The target is approached gradually rather than reached in a fixed time.
		manager.transform.position = Vector3.Lerp (manager.transform.position, wantedPos, Time.deltaTime * 5);

		Quaternion wantedRot = Quaternion.LookRotation (tile.trStart.forward);
		manager.transform.rotation = Quaternion.Lerp (manager.transform.rotation, wantedRot, Time.deltaTime * 10);

		if (! once)
		{
			if (Mathf.Abs (Quaternion.Angle (manager.transform.rotation, wantedRot)) <= 10)
			{
				

				// Only entries from idle or walking start the sleep animation. Otherwise once
				// stays false and this check repeats every frame.
				if (manager.previousStateEnum == EPlayerStates.PS_Idle || manager.previousStateEnum == EPlayerStates.PS_Walk)
				{
					once = true;
					manager.AnimatorSetTrigger ("gosleep");
				}
			}
		}
		else
		{
			//Cambio de animacion
			AnimatorStateInfo stateInfo = manager.root_animator_player.GetCurrentAnimatorStateInfo (0);
			if (once && !stateInfo.IsTag ("gosleep") && !stateInfo.IsTag ("wakeup") && !manager.root_animator_player.IsInTransition (0))
			{
				// Friends never change the controller. The player does so only when Resting is the
				// queued next action.
				if (!manager.isFriend)
				{
					if (manager.youtuber.nextAction == YoutuberController.YoutuberAction.Resting)
					{
						manager.youtuber.JumpState (YoutuberController.YoutuberAction.Resting);
					}
				}
			}
		}
	}
}
