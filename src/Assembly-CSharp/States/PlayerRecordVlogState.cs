/*
 * Runs a vlog recording. Entering stops the agent and remembers the action the state was entered
 * for, and the first update starts the vlog animation. After that, for a non-friend player, the
 * view switches to his vlog webcam once a manual video is recording, and the youtuber's pending
 * Recording action is handed to this player. The state ends when the current action changes, and
 * leaving restores the main camera if it was switched.
 */
using UnityEngine;

/// <summary>
/// The player records a vlog: he holds up his camera and talks to it while the youtuber's Recording action
/// runs the recording; the video's next step (editing) takes him out of the state.
/// </summary>
public class PlayerRecordVlogState : BasePlayerState
{
    private EPlayerActions enterAction;

    private bool started;

    private bool onceGenericCameraChange;

    public PlayerRecordVlogState(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        started = false;
        onceGenericCameraChange = false;
        enterAction = manager.currentAction;
        if (manager.chrMoveto.GetAgent().isOnNavMesh)
        {
            manager.chrMoveto.GetAgent().isStopped = true;
        }
    }

    public override void OnExitState()
    {
        base.OnExitState();
        manager.AnimatorSetBool("vlog", false);
        manager.AnimatorResetTrigger("vlog_in");
        if (onceGenericCameraChange)
        {
            Game.instance.cameras.SetMainCamera();
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (manager.currentAction != enterAction || manager.currentAction == EPlayerActions.PA_None)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }
        VideoMaker vm = Engine.Get().GetCurrentWorkingVideo(manager.youtuberID);
        if (vm == null)
        {
            // Losing the working video clears hasDoneVlog as well as cancelling the action.
            manager.hasDoneVlog = false;
            manager.CancelCurrentAction();
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        // Unlike the other recording states, there is no turning step: the animation starts on the
        // first update after entering.
        if (!started)
        {
            started = true;
            manager.AnimatorSetBool("vlog", true);
            manager.AnimatorSetTrigger("vlog_in");
            return;
        }

        if (manager.isFriend)
        {
            return;
        }
        // Switches only once, only for a manual video (Automatic equal to 0) and only while the
        // youtuber is in Recording.
        if (!onceGenericCameraChange && vm.data.Automatic == 0 && manager.youtuber.action == YoutuberController.YoutuberAction.Recording)
        {
            if (manager.cameraWebVlog != null && manager.cameraWebVlog.GetComponent<Camera>() != null)
            {
                onceGenericCameraChange = true;
                Game.instance.cameras.SetCamera(manager.cameraWebVlog.GetComponent<Camera>());
            }
        }
        if (manager.youtuber.nextAction == YoutuberController.YoutuberAction.Recording)
        {
            manager.youtuber.JumpState(YoutuberController.YoutuberAction.Recording, manager);
        }
    }
}
