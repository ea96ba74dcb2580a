/*
 * Puts the character at a portable console. OnEnterState joins the object's use queue and settles
 * any clash with another user of this console or of one in its group. On success it triggers
 * portable_in and marks the console in use. OnUpdate places the console on the table once it is in
 * use, slides and turns the character to its start point, and, once idle_portable has settled,
 * either handles camera and Recording changes or goes idle if the action changed. OnExitState
 * undoes the camera switch, leaves the queue, and closes an active minigame for non-friends.
 */
using UnityEngine;
using System;

public class PlayerUsePortableState : BasePlayerState
{

	public PlayerUsePortableState (PlayerStateManager m) : base (m)
	{

	}




	/// //// ////
	// Métodos //
	/// //// ////
	TObject tObject;
	TGenericConsole console;
	bool onceGenericCameraChange;
	Vector3 wantedPos;
	bool started;

	public override void OnEnterState ()
	{
		started = false;
		onceGenericCameraChange = false;
		tObject = manager.currentOrderQueue.targetObject;
		console = (TGenericConsole)tObject;
		manager.currentObject = tObject;
		tObject.AddToUseQueue (manager);

		wantedPos = console.trStart.position;
		// Keeps the character's own height, so OnUpdate moves it only horizontally.
		wantedPos.y = manager.transform.position.y;

		// Chequeo si estoy en posicion de consola que usa otro personaje,
		PlayerStateManager prev = null;
		if (manager.currentOrderQueue != null)
		{
			// NextUser of this console, or else of a used console in the same group, gives the
			// character that may already hold the spot.
			prev = tObject.NextUser ();
			if (prev == null)
			{
				// Segundo chequeo de consola en grupo
				TObject otherConsole = Game.instance.GetUsedConsoleInGroup (manager, console);
				if (otherConsole != null)
				{
					prev = otherConsole.NextUser ();
				}
			}
		}
		// Clash rules: a friend gives up. If the other user is in a state whose enum name contains
		// Auto, a non-friend, non-collaborator creating a video pauses, anyone else cancels, and
		// then goes idle. Otherwise a non-collaborator cancels the other user and a collaborator
		// drops its own action.
		if (prev != null && prev != manager)
		{
			if (manager.isFriend)
			{
				manager.CancelCurrentAction ();
				return;
			} else if (prev.currentStateEnum.ToString ().Contains ("Auto"))
			{
				if (manager.currentOrderQueue.order == EOrderActions.OA_CreateVideo && !manager.isFriend && !manager.isCollaborator)
				{
					manager.PauseCurrentAction();
				}
				else
				{ 
					manager.CancelCurrentAction ();
				}
				manager.ChangeState (EPlayerStates.PS_Idle);
				return;
			} else
			{
				
				if (!manager.isCollaborator)
				{
					prev.CancelCurrentAction ();
				} else
				{
					manager.currentAction = EPlayerActions.PA_None;
				
					manager.ChangeState (EPlayerStates.PS_Idle);
					return;
				}
			}
		}

		// Reached only when no clash stopped the entry. Until isBeingUsed is set here, OnUpdate
		// does not call SetConsoleOntheTable.
		manager.AnimatorSetTrigger ("portable_in");
		tObject.isBeingUsed = true;
	}

	public override void OnExitState ()
	{
		if (onceGenericCameraChange)
		{
			Game.instance.cameras.SetMainCamera ();
		}

		tObject.isBeingUsed = false;
		// Pairs with AddToUseQueue in OnEnterState, which runs on every entry, including the
		// early-return paths.
		tObject.RemoveFromQueue (manager);

		if (!manager.isFriend)
			if (MiniGameController.currentMiniGame != null && MiniGameController.currentMiniGame.gameObject.activeSelf)
		{
			MiniGameController.CloseCurrentMinigame();
			Game.instance.GetEngine().GetCurrentWorkingVideo(manager.youtuberID).NextStep();
			if (manager.isFriend || manager.currentOrderQueue == null || manager.currentOrderQueue.isActive)
			{
				Game.instance.GetEngine().OnVideoStateChanged(manager.youtuberID);
			}
		}
	}

	public override void OnUpdate ()
	{
		if (!started)
		{
			if (tObject.isBeingUsed)
			{
				Game.instance.SetConsoleOntheTable (console);
				started = true;
			}
		}

		// A squared distance of 0.01 means movement stops once the character is within 0.1 units.
		if ((manager.transform.position - wantedPos).sqrMagnitude > 0.01f)
		{
			manager.transform.position = Vector3.Lerp (manager.transform.position, wantedPos, Time.deltaTime * 10);
		}

		Quaternion wantedRot = Quaternion.LookRotation (console.trStart.forward);
		manager.transform.rotation = Quaternion.Lerp (manager.transform.rotation, wantedRot, Time.deltaTime * 10);

		// Camera and controller changes wait for a settled idle_portable animation.
		if (manager.root_animator_player.GetCurrentAnimatorStateInfo (0).IsTag ("idle_portable") && !manager.root_animator_player.IsInTransition (0))
		{
			if (manager.currentAction == EPlayerActions.PA_UsePortable)
			{
				if (manager.isFriend)
					return;

				if (! onceGenericCameraChange)
				{
					if ( console.cameraWebRT )
					{
						if (manager.youtuber.action == YoutuberController.YoutuberAction.Recording)
						{
							onceGenericCameraChange = true;

							Game.instance.cameras.SetCamera (console.cameraWebRT.GetComponent<Camera>());
						}
					}
				}

				if (manager.youtuber.nextAction == YoutuberController.YoutuberAction.Recording)
				{
					manager.youtuber.JumpState (YoutuberController.YoutuberAction.Recording);
				}
			} else
			{
				manager.ChangeState (EPlayerStates.PS_Idle);
			}
		}
	}

}
