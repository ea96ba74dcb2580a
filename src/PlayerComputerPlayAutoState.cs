using UnityEngine;

public class PlayerComputerPlayAutoState : BasePlayerState
{
    TComputer tObject;
    bool started;
    float timeToWait;

    VideoMaker vm;

    public PlayerComputerPlayAutoState(PlayerStateManager m) : base(m)
    {

    }

    public override void OnEnterState()
    {         
        base.OnEnterState();

        started = false;

        tObject = (TComputer)manager.currentOrderQueue.targetObject;

        // Recalculates the state of the computer group
        tObject.UpdateIsComplete();
        // Checks if the computer group is not complete and cancels the current action if it is not
        if (!Game.instance.IsPCGroupComplete(manager.currentOrderQueue.targetObject.GetGroup()))
        {
            manager.CancelCurrentAction();
            return;
        }

        // Another player first in the queue who has no video in progress is forced out so this
        // player can take the computer.
        PlayerStateManager pm = tObject.NextUser();
        if (pm != null && pm != manager)
        {
            VideoMaker v = Engine.Get().GetCurrentWorkingVideo(pm.youtuber.GetID());
            if (v == null)
            {
                ForceEndState(pm);
            }
        }

        manager.currentObject = tObject;

        manager.chrMoveto.Disable();

        vm = Engine.Get().GetCurrentWorkingVideo(manager.youtuber.GetID());
        // Assumes a video is in progress for this player; a null result here would throw.
        timeToWait = vm.GetTimeRecordingAutomatic();

        tObject.AddToUseQueue(manager);
        tObject.isBeingUsed = true;
    }

    public override void OnExitState()
    {
        base.OnExitState();
        
        tObject.isBeingUsed = false;
        manager.chrMoveto.MakeAgent();

        tObject.RemoveFromQueue(manager);

        AI_Base _ai = manager.GetComponent<AI_Base>();
        if (_ai != null)
        {
            _ai.forceMove = true;
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (this == null || tObject == null)
        {
            return;
        }

        // Checks if someone else is using the computer
        PlayerStateManager pm = tObject.NextUser();
        // Stays true only while the computer is not rendering or uploading and no other player is
        // first in the queue.
        bool condition = true;
        if (Game.instance.IsComputerRenderingOrUploading(tObject))
        {
            condition = false;
        }

        if (pm != null && pm != manager)
        {
            condition = false;
        }

        // If someone else is using the computer, the current action is cancelled
        if (!condition)
        {
            ForceEndState(manager);
            return;
        }

        Vector3 pos = tObject.trStart.position;
        // Lerp clamps t to 0..1, so each frame closes deltaTime*10 of the remaining gap; at 60 fps
        // that is about a sixth, and a frame of 0.1 s or more snaps straight to the seat.
        manager.transform.position = 
            Vector3.Lerp(
                manager.transform.position,
                pos,
                Time.deltaTime * 10
            );  

        AnimatorStateInfo infoA = manager.root_animator_player.GetCurrentAnimatorStateInfo(0);

        // Rotates to match the direction of the computer
        Quaternion rot = Quaternion.LookRotation(tObject.trStart.forward);

        // The started flag makes the trigger fire once, after the rotation reports done.
        if (!started && RotateUpdate(rot))
        {
            manager.AnimatorSetTrigger("play_pc");
            started = true;
        }

        if (infoA.IsTag("playing_pc") && started)
        {
            // Resetting once the tagged state is reached keeps a stale trigger from replaying the
            // animation later.
            manager.AnimatorResetTrigger("play_pc");

            // Waits for `timeToWait` seconds before advancing the video
            timeToWait -= Engine.Get().delta_time;
            if (timeToWait < 0)
            {
                // Advances to the next step
                vm.NextStep();

                // Alerts some subscribed functions about the next step in the video
                Engine.Get().OnVideoStateChanged(manager.youtuber.GetID());
            }
        }

        // Checked after the step so the step and the leave can happen on the same frame.
        if (manager.currentAction != EPlayerActions.PA_ComputerPlayAuto)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
        }
    }
}
