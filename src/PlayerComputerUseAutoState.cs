/*
 * Runs an automatic editing session at a computer. On entry it checks that the computer's group is
 * complete, takes a place in the computer's use queue and reads the working video's automatic
 * edition time. Each update it moves the character onto the computer's start point, turns it, sets
 * the sit trigger and, once the animator shows a state tagged sit_idle, counts that time down
 * before advancing the video. On exit it releases the computer, rebuilds the movement agent and
 * sets the AI's forceMove flag. The state returns to Idle as soon as the current action is no
 * longer the automatic computer-use action.
 */
using UnityEngine;

public class PlayerComputerUseAutoState : BasePlayerState
{
    TComputer tObject;
    bool started;
    float timeToWait;
    VideoMaker vm;

    public PlayerComputerUseAutoState(PlayerStateManager m) : base(m)
    {

    }

    public override void OnEnterState()
    {        
        base.OnEnterState();

        started = false;

        tObject = (TComputer)manager.currentOrderQueue.targetObject;
        // currentObject is set before the group check, so it stays set even when the check below
        // cancels the action.
        manager.currentObject = tObject;

        // Recalculates the state of the computer group
        tObject.UpdateIsComplete();
        // Checks if the computer group is not complete and cancels the current action if it is not
        if (!Game.instance.IsPCGroupComplete(manager.currentOrderQueue.targetObject.GetGroup()))
        {
            manager.CancelCurrentAction();
            return;
        }

        // Disable here is paired with MakeAgent in OnExitState; both must stay in step for the
        // character to move again after the session.
        manager.chrMoveto.Disable();

        tObject.isBeingUsed = true;

        manager.AnimatorSetBool("think", false);

        vm = Engine.Get().GetCurrentWorkingVideo(manager.youtuber.GetID());

        // Seconds left before the video advances; it is only reduced while seated, so a value of 5
        // advances about 5 engine seconds after the sit_idle state is reached.
        timeToWait = vm.GetTimeEditionAutomatic();

        tObject.AddToUseQueue(manager);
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

        // Checks if someone else is using the computer
        PlayerStateManager pm = tObject.NextUser();
        bool condition = true;

        // The computer is refused when it is rendering or uploading, or when another queued user
        // who has a working video is ahead of this manager in the queue.
        if (Game.instance.IsComputerRenderingOrUploading(tObject)
            || (tObject != null
                && !tObject.IsNextUser(manager) 
                && pm != null
                && Game.instance.GetEngine().GetCurrentWorkingVideo(pm.youtuber.GetID()) != null))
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
            AI_Colaborator _ai = manager.currentAI as AI_Colaborator;
            if (_ai != null)
            {
                _ai.forceMove = true;
            }
            // Clearing the action and going Idle ends the session directly, without going through
            // CancelCurrentAction.
            manager.currentAction = EPlayerActions.PA_None;
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }
             
        // Cancels the current action of the other user of the computer
        if (pm != null && pm != manager)
        {                
            pm.CancelCurrentAction();
        }

        Vector3 pos = tObject.trStart.position;
        manager.transform.position = 
            Vector3.Lerp(
                manager.transform.position,
                pos,
                Time.deltaTime * 10
            );  

        AnimatorStateInfo infoA = manager.root_animator_player.GetCurrentAnimatorStateInfo(0);

        // Rotates to match the direction of the computer
        Quaternion rot = Quaternion.LookRotation(tObject.trStart.forward);

        if (!started && RotateUpdate(rot))
        {
            manager.AnimatorSetTrigger("sit");
            started = true;
        }

        if (infoA.IsTag("sit_idle") && started)
        {
            manager.AnimatorResetTrigger("sit");

            // Waits for `timeToWait` seconds before advancing the video
            timeToWait -= Engine.Get().delta_time;
            // A negative value means the wait has run out.
            if (timeToWait < 0)
            {
                // Advances to the next step
                vm.NextStep();

                // Alerts some subscribed functions about the next step in the video
                Engine.Get().OnVideoStateChanged(manager.youtuber.GetID());

                // Pending after NextStep ends the automatic steps: the video is flagged ready to
                // publish and the action is cleared, so the action check below switches to Idle in
                // this same update.
                if (vm.status == VideoMaker.EState.Pending)
                {
                    vm.readyToPublish();
                    manager.currentAction = EPlayerActions.PA_None;
                }
            }
        }

        if (manager.currentAction != EPlayerActions.PA_ComputerUseAuto)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
        }

        if (CheckTechHealth())
        {
            return;
        }
    }

    /// <summary>
    /// Returns true when the computer's remaining lifetime is below its dead threshold and the
    /// action was stopped. Characters other than the main player are cancelled; the main player has
    /// a create-video order paused instead of cancelled, and any other order cancelled.
    /// </summary>
    bool CheckTechHealth()
    {
        if (tObject.GetRemainingLifetime() < tObject.GetLifeTimeDead())
        {
            if (!manager.IsMainPlayer)
            {
                manager.CancelCurrentAction();
            }
            else
            {
                if (manager.currentOrderQueue != null && manager.currentOrderQueue.order == EOrderActions.OA_CreateVideo)
                {
                    manager.PauseCurrentAction();
                }
                else
                {
                    manager.CancelCurrentAction();
                }
            }

            return true;
        }
        return false;
    }
}
