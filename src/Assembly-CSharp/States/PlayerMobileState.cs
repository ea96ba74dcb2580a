/*
 * Keeps the player looking at his phone for as long as the PA_Mobile action lasts. Entering stops
 * the agent, starts the phone animation and, for the main player, opens the phone screen. Each
 * update ends the state once that screen has been closed or, for other players, after mobileTime,
 * and losing the action also sends him back to idle.
 */
using UnityEngine;

/// <summary>
/// The player takes out his phone and looks at it while the phone screen is open.
/// </summary>
public class PlayerMobileState : BasePlayerState
{
    //seconds a player without the phone screen (a friend) looks at his phone
    public float mobileTime = 6f;

    private bool screenOpened;

    public PlayerMobileState(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        screenOpened = false;
        if (manager.chrMoveto.GetAgent().isOnNavMesh)
        {
            manager.chrMoveto.GetAgent().isStopped = true;
        }
        manager.AnimatorSetBool("play_mobile", true);
        manager.AnimatorSetTrigger("mobile_in");
        if (manager.IsMainPlayer && !UIController.instance.isMobileActive())
        {
            UIController.instance.ShowScreen(UIController.EPopup.Mobile);
        }
    }

    public override void OnExitState()
    {
        base.OnExitState();
        manager.AnimatorSetBool("play_mobile", false);
        manager.AnimatorResetTrigger("mobile_in");
        manager.AnimatorSetTrigger("mobile_out");
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (manager.currentAction != EPlayerActions.PA_Mobile)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }
        bool done;
        if (manager.IsMainPlayer)
        {
            if (UIController.instance.isMobileActive())
            {
                screenOpened = true;
            }
            // The main player is done once the screen was seen open and has since closed. If it
            // never opened before timeInState passed 1, he stops anyway, so he cannot be stuck in
            // this state.
            done = (screenOpened && !UIController.instance.isMobileActive()) || (!screenOpened && timeInState > 1f);
        }
        else
        {
            done = timeInState >= mobileTime;
        }
        if (done)
        {
            // With the action cleared, idle does not send him walking back to this order.
            manager.currentAction = EPlayerActions.PA_None;
            manager.ChangeState(EPlayerStates.PS_Idle);
        }
    }
}
