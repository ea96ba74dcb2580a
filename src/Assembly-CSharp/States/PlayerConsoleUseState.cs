/*
 * On entry the state takes the console from the current order, queues the player on it and settles
 * any clash with whoever already uses it or another console of its group. On exit it leaves the
 * queue, restores the main camera if this state switched it and, for non-friends with a minigame
 * still open, closes it and advances the working video. Each update pulls the player onto the
 * console's start point and, once the sitting animation has settled, keeps the youtuber's
 * recording going or returns to idle when the action is no longer PA_UseConsole.
 */
using UnityEngine;

/// <summary>
/// The player sits at a console of his zone and plays it: to record a video (the youtuber's Recording action
/// opens the cards game) or, for a collaborator, to pass the time until his AI gives him something else to do.
/// </summary>
public class PlayerConsoleUseState : BasePlayerState
{
    TObject tObject;
    TGenericConsole console;
    bool onceGenericCameraChange;
    Vector3 wantedPos;
    bool started;

    public PlayerConsoleUseState(PlayerStateManager m) : base(m)
    {

    }

    public override void OnEnterState()
    {
        base.OnEnterState();

        started = false;
        onceGenericCameraChange = false;
        tObject = null;
        console = null;

        // No order, or a target that is not a TGenericConsole, cancels the action; tObject stays
        // null, so OnExitState and OnUpdate do nothing with a console.
        TGenericConsole target = manager.currentOrderQueue != null ? manager.currentOrderQueue.targetObject as TGenericConsole : null;
        if (target == null)
        {
            manager.CancelCurrentAction();
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        tObject = target;
        console = target;
        manager.currentObject = tObject;
        // The player is queued before the check below, which is why that check ignores prev when
        // it is the manager himself.
        tObject.AddToUseQueue(manager);

        wantedPos = console.trStart.position;
        // Keeping the player's own height means only the horizontal position is pulled to trStart.
        wantedPos.y = manager.transform.position.y;

        // Checks if another player is using this console or another one of the group
        PlayerStateManager prev = tObject.NextUser();
        if (prev == null)
        {
            TObject otherConsole = Game.instance.GetUsedConsoleInGroup(manager, console);
            if (otherConsole != null)
            {
                prev = otherConsole.NextUser();
            }
        }
        // Four outcomes: a friend gives up, a player in a state whose name contains "Auto" keeps
        // the console, a non-collaborator takes it by cancelling the other's action, and a
        // collaborator gives way and goes idle with no action.
        if (prev != null && prev != manager)
        {
            if (manager.isFriend)
            {
                manager.CancelCurrentAction();
                manager.ChangeState(EPlayerStates.PS_Idle);
                return;
            }
            else if (prev.currentStateEnum.ToString().Contains("Auto"))
            {
                // A collaborator is recording his own video: the player waits for it
                PauseOrCancelAction(manager.currentOrderQueue);
                return;
            }
            else if (!manager.isCollaborator)
            {
                prev.CancelCurrentAction();
            }
            else
            {
                manager.currentAction = EPlayerActions.PA_None;
                manager.ChangeState(EPlayerStates.PS_Idle);
                return;
            }
        }

        if (manager.previousStateEnum == EPlayerStates.PS_Idle || manager.previousStateEnum == EPlayerStates.PS_Walk)
        {
            manager.AnimatorSetTrigger("play_console");
        }

        // Set last, so OnUpdate's started check only passes once every clash above has been
        // settled.
        tObject.isBeingUsed = true;
    }

    public override void OnExitState()
    {
        base.OnExitState();

        if (tObject == null)
        {
            return;
        }

        // The main camera is restored only when this state switched to the console's camera.
        if (!manager.isFriend && onceGenericCameraChange)
        {
            Game.instance.cameras.SetMainCamera();
        }

        manager.AnimatorResetTrigger("play_console");

        tObject.isBeingUsed = false;
        // Leaving the queue stops NextUser from returning this player to the next user of the
        // console.
        tObject.RemoveFromQueue(manager);

        if (!manager.isFriend)
        {
            if (MiniGameController.currentMiniGame != null && MiniGameController.currentMiniGame.gameObject.activeSelf)
            {
                MiniGameController.CloseCurrentMinigame();
                VideoMaker vm = Game.instance.GetEngine().GetCurrentWorkingVideo(manager.youtuberID);
                if (vm != null)
                {
                    vm.NextStep();
                    // A paused order still advances the video step, but no state change is
                    // announced.
                    if (manager.currentOrderQueue == null || manager.currentOrderQueue.isActive)
                    {
                        Game.instance.GetEngine().OnVideoStateChanged(manager.youtuberID);
                    }
                }
            }
        }

        // Clearing tObject makes any later exit call return early.
        tObject = null;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (tObject == null)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        // Waits for the isBeingUsed flag set at the end of OnEnterState, then puts the console on
        // the table once.
        if (!started)
        {
            if (tObject.isBeingUsed)
            {
                Game.instance.SetConsoleOntheTable(console);
                started = true;
            }
        }

        // The lerp factor is deltaTime * 10, about 0.17 per frame at 60 fps; it stops once the
        // player is within 0.1 units (squared distance 0.01).
        if ((manager.transform.position - wantedPos).sqrMagnitude > 0.01f)
        {
            manager.transform.position = Vector3.Lerp(manager.transform.position, wantedPos, Time.deltaTime * 10);
        }

        Quaternion wantedRot = Quaternion.LookRotation(console.trStart.forward);
        manager.transform.rotation = Quaternion.Lerp(manager.transform.rotation, wantedRot, Time.deltaTime * 10);

        AnimatorStateInfo stateInfo = manager.root_animator_player.GetCurrentAnimatorStateInfo(0);

        // Sitting and playing the console
        if (!stateInfo.IsTag("in") && !stateInfo.IsTag("out") && !manager.root_animator_player.IsInTransition(0))
        {
            // Acts only while the animator is neither in an "in" or "out" state nor blending
            // between states.
            if (manager.currentAction == EPlayerActions.PA_UseConsole)
            {
                // Friends only sit and play: no camera change and no youtuber state.
                if (manager.isFriend)
                {
                    return;
                }

                // Switches to the console's camera once, and only after the youtuber has started
                // Recording.
                if (!onceGenericCameraChange && console.cameraWebRT)
                {
                    if (manager.youtuber.action == YoutuberController.YoutuberAction.Recording)
                    {
                        onceGenericCameraChange = true;
                        Game.instance.cameras.SetCamera(console.cameraWebRT.GetComponent<Camera>());
                    }
                }

                if (manager.youtuber.nextAction == YoutuberController.YoutuberAction.Recording)
                {
                    manager.youtuber.JumpState(YoutuberController.YoutuberAction.Recording);
                }
            }
            else
            {
                // Any action other than PA_UseConsole ends the state.
                manager.ChangeState(EPlayerStates.PS_Idle);
            }
        }
    }
}
