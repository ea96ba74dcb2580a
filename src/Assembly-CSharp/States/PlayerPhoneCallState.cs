using UnityEngine;

/// <summary>
/// The player answers a phone call: he takes the phone to his ear, talks for the time of the call and hangs up.
/// </summary>
public class PlayerPhoneCallState : BasePlayerState
{
    //seconds the call lasts
    public float callTime = 5f;

    private EPlayerActions enterAction;

    public PlayerPhoneCallState(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        enterAction = manager.currentAction;
        if (manager.chrMoveto.GetAgent().isOnNavMesh)
        {
            manager.chrMoveto.GetAgent().isStopped = true;
        }
        manager.AnimatorSetBool("phone_call", true);
        manager.AnimatorSetTrigger("phone_call_in");
    }

    public override void OnExitState()
    {
        base.OnExitState();
        manager.AnimatorSetBool("phone_call", false);
        manager.AnimatorResetTrigger("phone_call_in");
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (enterAction != EPlayerActions.PA_None && manager.currentAction != enterAction)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }
        if (timeInState >= callTime)
        {
            CompleteOrder();
        }
    }
}
