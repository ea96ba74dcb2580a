/*
 * Gives a timed speech with a microphone. Entering stops the agent and gives a microphone if the
 * player has none. Each update turns him to the spot's facing and then starts the speech
 * animation, and after speechTime the order is completed. Leaving clears the animation and
 * disposes of the microphone.
 */
using UnityEngine;

/// <summary>
/// The player takes a microphone and gives a speech (event presentations), then leaves the microphone.
/// </summary>
public class PlayerSpeechState : BasePlayerState
{
    //seconds the speech lasts
    public float speechTime = 8f;

    private TObject tObject;

    private EPlayerActions enterAction;

    private bool started;

    public PlayerSpeechState(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        started = false;
        enterAction = manager.currentAction;
        tObject = manager.currentOrderQueue != null ? manager.currentOrderQueue.targetObject : null;
        if (manager.chrMoveto.GetAgent().isOnNavMesh)
        {
            manager.chrMoveto.GetAgent().isStopped = true;
        }
        if (manager.goMicro == null)
        {
            manager.GiveMicro();
        }
    }

    public override void OnExitState()
    {
        base.OnExitState();
        manager.AnimatorSetBool("speech", false);
        manager.AnimatorResetTrigger("speech_in");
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
        // When entered with PA_None, the state never ends on an action change, only when the timer
        // completes the order.
        if (enterAction != EPlayerActions.PA_None && manager.currentAction != enterAction)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        TActionObject spot = tObject as TActionObject;
        if (!started)
        {
            bool ready = true;
            if (spot != null && spot.trStart != null)
            {
                // The turn ends when it is done or after at most one second; with no spot, the
                // speech starts at once.
                ready = RotateUpdate(Quaternion.LookRotation(spot.trStart.forward)) || timeInState > 1f;
            }
            if (ready)
            {
                started = true;
                // Resetting the time makes speechTime count from the start of the speech, 8
                // seconds by default.
                timeInState = 0f;
                manager.AnimatorSetBool("speech", true);
                manager.AnimatorSetTrigger("speech_in");
            }
            return;
        }

        if (timeInState >= speechTime)
        {
            CompleteOrder();
        }
    }
}
