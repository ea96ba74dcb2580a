/*
 * Holds the player at a study object while the youtuber's Studying or Coursing action runs.
 * OnEnterState takes the target object from the current order, marks it in use and disables
 * movement; with no object it cancels the action and goes idle. OnUpdate eases the player onto the
 * object's start point and starts the study animation once. It then hands control to the youtuber
 * through JumpState, and it leaves the state as soon as the current action is no longer PA_Study.
 * OnExitState frees the object, restores the nav agent where the player stands and returns a still
 * studying youtuber to Idle.
 */
using UnityEngine;

/// <summary>
/// The player studies (exam study or a course) at the bookshelf. The youtuber's Studying or Coursing action
/// counts the hours; when it is over it cancels the order and the player gets up.
/// </summary>
public class PlayerStudyState : BasePlayerState
{
    private TObject tObject;

    private bool once;

    public PlayerStudyState(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        once = false;
        // Without an order queue there is no target, so tObject stays null and the state bails out
        // just below.
        tObject = manager.currentOrderQueue != null ? manager.currentOrderQueue.targetObject : null;
        if (tObject == null)
        {
            manager.CancelCurrentAction();
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }
        tObject.isBeingUsed = true;
        manager.currentObject = tObject;
        manager.chrMoveto.Disable();
    }

    public override void OnExitState()
    {
        base.OnExitState();
        if (tObject != null)
        {
            tObject.isBeingUsed = false;
        }
        manager.AnimatorSetBool("study", false);
        manager.AnimatorResetTrigger("study_in");
        manager.chrMoveto.MakeAgent();
        // Warp puts the recreated agent where the player now is, because the position was moved by
        // hand while studying rather than by the agent.
        manager.chrMoveto.GetAgent().Warp(manager.transform.position);
        if (manager.youtuber != null &&
            (manager.youtuber.action == YoutuberController.YoutuberAction.Studying || manager.youtuber.action == YoutuberController.YoutuberAction.Coursing))
        {
            manager.youtuber.setAction(YoutuberController.YoutuberAction.Idle);
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (manager.currentAction != EPlayerActions.PA_Study)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        TActionObject tile = tObject as TActionObject;
        if (tile != null && tile.trStart != null)
        {
            manager.transform.position = Vector3.Lerp(manager.transform.position, tile.trStart.position, Time.deltaTime * 5f);
            Quaternion wantedRot = Quaternion.LookRotation(tile.trStart.forward);
            // The animation starts when RotateUpdate returns true or after more than one second in
            // the state, so a rotation that never completes cannot block it; once keeps it from
            // retriggering.
            if (!once && (RotateUpdate(wantedRot) || timeInState > 1f))
            {
                once = true;
                manager.AnimatorSetBool("study", true);
                manager.AnimatorSetTrigger("study_in");
            }
        }
        else if (!once)
        {
            once = true;
            manager.AnimatorSetBool("study", true);
            manager.AnimatorSetTrigger("study_in");
        }

        // The youtuber is switched only after the study animation has started.
        if (!once || manager.youtuber == null)
        {
            return;
        }
        //the youtuber starts studying once he is at the bookshelf
        if (manager.youtuber.nextAction == YoutuberController.YoutuberAction.Studying)
        {
            manager.youtuber.JumpState(YoutuberController.YoutuberAction.Studying, manager);
        }
        else if (manager.youtuber.nextAction == YoutuberController.YoutuberAction.Coursing)
        {
            manager.youtuber.JumpState(YoutuberController.YoutuberAction.Coursing, manager);
        }
    }
}
