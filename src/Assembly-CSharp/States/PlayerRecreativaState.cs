using UnityEngine;

/// <summary>
/// The player plays a game of an arcade machine: he stands at it, plays for the time of a game and goes back to idle.
/// </summary>
public class PlayerRecreativaState : BasePlayerState
{
    // Seconds a game lasts
    public float playTime = 15f;

    TActionObject tObject;
    bool started;

    public PlayerRecreativaState(PlayerStateManager m) : base(m)
    {

    }

    public override void OnEnterState()
    {
        base.OnEnterState();

        started = false;
        tObject = manager.currentOrderQueue != null ? manager.currentOrderQueue.targetObject as TActionObject : null;
        if (tObject != null && tObject.isBeingUsed)
        {
            // Somebody else is playing it
            tObject = null;
            manager.CancelCurrentAction();
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        if (tObject != null)
        {
            tObject.isBeingUsed = true;
            manager.currentObject = tObject;
        }

        if (manager.chrMoveto.GetAgent().isOnNavMesh)
        {
            manager.chrMoveto.GetAgent().isStopped = true;
        }
    }

    public override void OnExitState()
    {
        base.OnExitState();

        manager.AnimatorSetBool("recreativa", false);
        manager.AnimatorResetTrigger("recreativa_in");

        if (tObject != null)
        {
            tObject.isBeingUsed = false;
            tObject = null;
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (manager.currentAction != EPlayerActions.PA_Recreativa)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        if (!started)
        {
            bool ready = true;
            if (tObject != null && tObject.trStart != null)
            {
                ready = RotateUpdate(Quaternion.LookRotation(tObject.trStart.forward)) || timeInState > 1f;
            }
            if (ready)
            {
                started = true;
                manager.AnimatorSetBool("recreativa", true);
                manager.AnimatorSetTrigger("recreativa_in");
            }
            return;
        }

        if (timeInState >= playTime)
        {
            CompleteOrder();
        }
    }
}
