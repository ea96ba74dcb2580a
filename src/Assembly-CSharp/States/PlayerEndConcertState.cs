using UnityEngine;

/// <summary>
/// The concert is over: the player thanks the audience with a bow and, when the animation ends, leaves the stage
/// action and goes back to idle.
/// </summary>
public class PlayerEndConcertState : BasePlayerState
{
    // Seconds the bow lasts at least
    public float bowTime = 2f;

    EPlayerActions enterAction;

    public PlayerEndConcertState(PlayerStateManager m) : base(m)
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

        manager.AnimatorSetInteger("ConcertLike", 0);
        manager.AnimatorSetTrigger("concert_end");
    }

    public override void OnExitState()
    {
        base.OnExitState();

        manager.AnimatorResetTrigger("concert_end");

        // The microphone of the concert is given back
        if (manager.goMicro != null)
        {
            manager.goMicro.SetActive(false);
            Game.instance.itemsAssigner.DisposeFactoyItem(manager.goMicro);
            manager.goMicro = null;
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

        if (timeInState < bowTime || manager.root_animator_player.IsInTransition(0))
        {
            return;
        }

        // The bow has been played to its end
        AnimatorStateInfo stateInfo = manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
        if (stateInfo.IsTag("idle") || (stateInfo.IsTag("concert_end") && stateInfo.normalizedTime >= 1f))
        {
            CompleteOrder();
        }
    }
}
