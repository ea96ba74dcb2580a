using UnityEngine;

/// <summary>
/// At a convention the player tries a game at one of the stands: he plays it standing for a while and goes back
/// to idle.
/// </summary>
public class PlayerPlayConventionState : BasePlayerState
{
    // Seconds the player plays at the stand (a random time between both)
    public float minPlayTime = 10f;
    public float maxPlayTime = 20f;

    TActionObject tObject;
    EPlayerActions enterAction;
    float playTime;
    bool started;

    public PlayerPlayConventionState(PlayerStateManager m) : base(m)
    {

    }

    public override void OnEnterState()
    {
        base.OnEnterState();

        started = false;
        enterAction = manager.currentAction;
        playTime = Random.Range(minPlayTime, maxPlayTime);

        tObject = manager.currentOrderQueue != null ? manager.currentOrderQueue.targetObject as TActionObject : null;
        if (tObject != null)
        {
            if (tObject.isBeingUsed)
            {
                // The stand is taken
                tObject = null;
                manager.currentAction = EPlayerActions.PA_None;
                manager.ChangeState(EPlayerStates.PS_Idle);
                return;
            }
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

        manager.AnimatorSetBool("play_convention", false);
        manager.AnimatorResetTrigger("play_convention_in");

        if (tObject != null)
        {
            tObject.isBeingUsed = false;
            tObject = null;
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (enterAction != EPlayerActions.PA_None && manager.currentAction != enterAction)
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
                manager.AnimatorSetBool("play_convention", true);
                manager.AnimatorSetTrigger("play_convention_in");
            }
            return;
        }

        if (timeInState >= playTime)
        {
            CompleteOrder();
        }
    }
}
