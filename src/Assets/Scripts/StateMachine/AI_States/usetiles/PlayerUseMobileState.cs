/*
 * Handles the character using a mobile tile. Entry marks the tile in use and, when coming from
 * idle or walking, starts the phone animation. Each update turns toward the tile. Once the
 * animator is outside in/out-tagged states and not transitioning, it either keeps the action going
 * or returns to idle if the action changed. Keeping the action going means switching once to the
 * tile's camera while recording and jumping to Recording when that is next. Exit restores the main
 * camera if it was switched, releases the tile and, for non-friends, closes an active minigame and
 * advances the working video.
 */
using UnityEngine;

public class PlayerUseMobileState : BasePlayerState
{

	public PlayerUseMobileState (PlayerStateManager m) : base (m)
	{

	}




	/// <summary>
	/// Set when the camera is switched, so OnExitState knows to restore the main camera.
	/// </summary>
	bool onceGenericCameraChange = false;
	TObject tObject;

	/// //// ////
	// Métodos //
	/// //// ////

	public override void OnEnterState ()
	{
		onceGenericCameraChange = false;
		tObject = manager.currentOrderQueue.targetObject;
		tObject.isBeingUsed = true;
		manager.currentObject = tObject;
		if (manager.previousStateEnum ==  EPlayerStates.PS_Idle || manager.previousStateEnum == EPlayerStates.PS_Walk)
		{
			manager.AnimatorSetBool("play_mobile", true);
			manager.AnimatorSetTrigger ("mobile_in");
		}
	}

	public override void OnExitState ()
	{
		if (!manager.isFriend && onceGenericCameraChange)
		{
			Game.instance.cameras.SetMainCamera ();
		}
		tObject.isBeingUsed = false;
		// The unbraced if covers the whole minigame block below, so friends skip it. Closing the
		// minigame advances the working video one step, and the state-change notice follows only
		// when the order is missing or active.
		if (! manager.isFriend)
		if (MiniGameController.currentMiniGame != null && MiniGameController.currentMiniGame.gameObject.activeSelf)
		{
			MiniGameController.CloseCurrentMinigame();
			Engine.Get().GetCurrentWorkingVideo(manager.youtuberID).NextStep();
			if (manager.isFriend || manager.currentOrderQueue == null || manager.currentOrderQueue.isActive)
			{
				Engine.Get().OnVideoStateChanged(manager.youtuberID);
			}
		}

	}

	public override void OnUpdate ()
	{
		TActionObject tile = tObject as TActionObject;
		Quaternion wantedRot = Quaternion.LookRotation (tile.trStart.forward);
		manager.transform.rotation = Quaternion.Lerp (manager.transform.rotation, wantedRot, Time.deltaTime * 10);

		/* Mientras no se este transicionando no cambiamos de estado...*/
		AnimatorStateInfo stateInfo = manager.root_animator_player.GetCurrentAnimatorStateInfo (0);
		// State decisions wait until the in/out animations and any transition have finished.
		if (!stateInfo.IsTag ("in") && !stateInfo.IsTag ("out") && !manager.root_animator_player.IsInTransition (0))
		{
			if (manager.currentAction == EPlayerActions.PA_UseMobile)
			{
				// Friends keep the pose but never touch cameras or the controller.
				if (manager.isFriend)
					return;

				if (!onceGenericCameraChange)
				{
					if (tObject is TActionObject && (tObject as TActionObject).goCameraWhenUsed) {
						if (manager.youtuber.action == YoutuberController.YoutuberAction.Recording) {
							onceGenericCameraChange = true;

							Game.instance.cameras.SetCamera ((tObject as TActionObject).goCameraWhenUsed.GetComponent<Camera>());
						}
					}
				}


				if (manager.youtuber.nextAction == YoutuberController.YoutuberAction.Recording)
				{
						manager.youtuber.JumpState (YoutuberController.YoutuberAction.Recording);
				}
			}
			else
			{
				manager.ChangeState (EPlayerStates.PS_Idle);
			}
		}
	}
}
