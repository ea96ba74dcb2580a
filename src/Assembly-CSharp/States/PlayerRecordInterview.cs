/*
 * Runs the interviewer's side of an interview recording. Entering finds the interviewed player
 * from the order's target player, or else from a TPlayer target object, gives the interviewer a
 * microphone and puts the other player in PS_InterviewConvention aimed back at him. Each update
 * turns him to face the other player and then starts the recording animation. For a non-friend it
 * switches the view to a webcam once a manual video is recording, and hands the youtuber's pending
 * Recording action to this player. Leaving restores the camera, disposes the microphone and
 * releases the interviewed player if he is still bound here.
 */
using UnityEngine;

/// <summary>
/// The player records an interview video: with a microphone in his hand he interviews the other player
/// (who answers in PlayerInterviewState) while the youtuber's Recording action runs the recording.
/// </summary>
public class PlayerRecordInterview : BasePlayerState
{
    private PlayerStateManager interviewed;

    /// <summary>
    /// The action the state was entered for; any later change of currentAction ends the state.
    /// </summary>
    private EPlayerActions enterAction;

    private bool started;

    /// <summary>
    /// Set when the view is switched to a webcam, so the switch happens once and exit restores the
    /// main camera only if it was switched.
    /// </summary>
    private bool onceGenericCameraChange;

    public PlayerRecordInterview(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        started = false;
        onceGenericCameraChange = false;
        enterAction = manager.currentAction;
        interviewed = null;
        // A target player that is the interviewer himself does not count as the one interviewed.
        if (manager.currentOrderQueue != null && manager.currentOrderQueue.targetPlayer != manager)
        {
            interviewed = manager.currentOrderQueue.targetPlayer;
        }
        if (interviewed == null && manager.currentOrderQueue != null && manager.currentOrderQueue.targetObject is TPlayer)
        {
            interviewed = (manager.currentOrderQueue.targetObject as TPlayer).targetPlayer;
        }
        // With nobody else to interview, the action is cancelled and the player goes idle before
        // the agent is stopped or a microphone is given.
        if (interviewed == null || interviewed == manager)
        {
            manager.CancelCurrentAction();
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }
        manager.targetPlayer = interviewed;
        if (manager.chrMoveto.GetAgent().isOnNavMesh)
        {
            manager.chrMoveto.GetAgent().isStopped = true;
        }
        if (manager.goMicro == null)
        {
            manager.GiveMicro();
        }
        //the other player answers the interview
        interviewed.targetPlayer = manager;
        interviewed.ChangeState(EPlayerStates.PS_InterviewConvention);
    }

    public override void OnExitState()
    {
        base.OnExitState();
        manager.AnimatorSetBool("interview_record", false);
        manager.AnimatorResetTrigger("interview_record_in");
        if (onceGenericCameraChange)
        {
            Game.instance.cameras.SetMainCamera();
        }
        if (manager.goMicro != null)
        {
            manager.goMicro.SetActive(false);
            Game.instance.itemsAssigner.DisposeFactoyItem(manager.goMicro);
            manager.goMicro = null;
        }
        // The other player is sent to idle only if he is still answering this interviewer, so a
        // state he has since moved to is not cut short.
        if (interviewed != null && interviewed.currentStateEnum == EPlayerStates.PS_InterviewConvention && interviewed.targetPlayer == manager)
        {
            interviewed.ChangeState(EPlayerStates.PS_Idle);
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // PA_None is checked as well, because enterAction may itself have been PA_None.
        if (manager.currentAction != enterAction || manager.currentAction == EPlayerActions.PA_None)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }
        VideoMaker vm = Engine.Get().GetCurrentWorkingVideo(manager.youtuberID);
        // Without a working video, or with the interviewed player inactive in the hierarchy, the
        // recording cannot go on, so the action is cancelled.
        if (vm == null || interviewed == null || !interviewed.gameObject.activeInHierarchy)
        {
            manager.CancelCurrentAction();
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        bool facing = LookAtUpdate(interviewed.transform.position);
        if (!started)
        {
            // The animation starts when he faces the other player, or after at most one second.
            if (facing || timeInState > 1f)
            {
                started = true;
                manager.AnimatorSetBool("interview_record", true);
                manager.AnimatorSetTrigger("interview_record_in");
            }
            return;
        }

        // A friend stops here, so only a non-friend switches the camera or drives the youtuber's
        // recording.
        if (manager.isFriend)
        {
            return;
        }
        // The webcam view is used only for a manual video (Automatic equal to 0) while the
        // youtuber is Recording; the interviewed player's webcam is preferred over the
        // interviewer's own.
        if (!onceGenericCameraChange && vm.data.Automatic == 0 && manager.youtuber.action == YoutuberController.YoutuberAction.Recording)
        {
            CameraWebCamRealtimeRT webcam = interviewed.cameraWebInterview != null ? interviewed.cameraWebInterview : manager.cameraWebInterview;
            if (webcam != null && webcam.GetComponent<Camera>() != null)
            {
                onceGenericCameraChange = true;
                Game.instance.cameras.SetCamera(webcam.GetComponent<Camera>());
            }
        }
        if (manager.youtuber.nextAction == YoutuberController.YoutuberAction.Recording)
        {
            manager.youtuber.JumpState(YoutuberController.YoutuberAction.Recording, manager);
        }
    }
}
