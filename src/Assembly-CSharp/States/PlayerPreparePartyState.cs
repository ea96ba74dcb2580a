using UnityEngine;

/// <summary>
/// The player prepares the party in his house: he phones the friends invited and, when the calls are over, the
/// party is set up and the order is done.
/// </summary>
public class PlayerPreparePartyState : BasePlayerState
{
    // Seconds the calls last
    public float callTime = 5f;

    public PlayerPreparePartyState(PlayerStateManager m) : base(m)
    {

    }

    public override void OnEnterState()
    {
        base.OnEnterState();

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

        if (manager.currentAction != EPlayerActions.PA_PreparePartyInvite)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        if (timeInState >= callTime)
        {
            // The friends are called: the party begins
            Game.instance.SetUpParty();
            CompleteOrder();
        }
    }
}
