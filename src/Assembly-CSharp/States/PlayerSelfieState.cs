/*
 * Keeps the player still in the selfie pose while the phone's selfie screen is open. For the main
 * player, entering turns on the UI selfie camera and exit turns it off, but only if this state
 * turned it on. Other players hold the pose for under three seconds instead of following a screen.
 * Any order, shown by a current action other than PA_None, ends the selfie.
 */
using UnityEngine;

/// <summary>
/// The player holds his phone up and poses for a selfie while the phone's selfie screen is open.
/// </summary>
public class PlayerSelfieState : BasePlayerState
{
    /// <summary>
    /// Records whether this state turned the selfie camera on, so exit does not turn off a camera
    /// that was already active.
    /// </summary>
    private bool cameraActivated;

    public PlayerSelfieState(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        cameraActivated = false;
        if (manager.chrMoveto.GetAgent().isOnNavMesh)
        {
            manager.chrMoveto.GetAgent().isStopped = true;
        }
        manager.AnimatorSetBool("selfie", true);
        manager.AnimatorSetTrigger("selfie_in");
        if (manager.IsMainPlayer && UIController.instance.selfieCamera != null && !UIController.instance.selfieCamera.gameObject.activeSelf)
        {
            UIController.instance.selfieCamera.gameObject.SetActive(true);
            cameraActivated = true;
        }
    }

    public override void OnExitState()
    {
        base.OnExitState();
        manager.AnimatorSetBool("selfie", false);
        manager.AnimatorResetTrigger("selfie_in");
        if (cameraActivated && UIController.instance.selfieCamera != null)
        {
            UIController.instance.selfieCamera.gameObject.SetActive(false);
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        //an order takes the player out of the selfie
        if (manager.currentAction != EPlayerActions.PA_None)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }
        // When the screen closes, or the time runs out for a non-main player, the player goes back
        // to idle.
        if (!IsSelfieScreenOpen())
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
        }
    }

    private bool IsSelfieScreenOpen()
    {
        if (!manager.IsMainPlayer)
        {
            // Players other than the main one have no screen to follow, so their selfie ends once
            // state time reaches 3 seconds.
            return timeInState < 3f;
        }
        UIMobileDevice mobile = UIController.instance.GetScreen(UIController.EPopup.Mobile) as UIMobileDevice;
        return mobile != null && mobile.selfieScreen != null && mobile.selfieScreen.activeSelf;
    }
}
