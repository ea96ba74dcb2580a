/*
 * The state stops the agent, gives the player a drink if he has none, fires the drink trigger on
 * the first update and completes the order after drinkTime; a change to another action returns him
 * to idle.
 */
using UnityEngine;

/// <summary>
/// The player takes a drink (if he has none in his hand) and drinks from it.
/// </summary>
public class PlayerDrinkState : BasePlayerState
{
    //seconds the player takes to drink
    public float drinkTime = 4f;

    private EPlayerActions enterAction;

    private bool started;

    public PlayerDrinkState(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        started = false;
        enterAction = manager.currentAction;
        if (manager.chrMoveto.GetAgent().isOnNavMesh)
        {
            manager.chrMoveto.GetAgent().isStopped = true;
        }
        if (!manager.hasDrink)
        {
            manager.GiveDrink();
        }
    }

    public override void OnExitState()
    {
        base.OnExitState();
        manager.AnimatorResetTrigger("drink");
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
            started = true;
            manager.AnimatorSetTrigger("drink");
            return;
        }
        // timeInState counts from entry, so with drinkTime 4 the order completes 4 s later,
        // whatever the length of the animation.
        if (timeInState >= drinkTime)
        {
            CompleteOrder();
        }
    }
}
