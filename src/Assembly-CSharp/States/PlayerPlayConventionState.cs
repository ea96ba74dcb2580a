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

    // Animator bool and trigger of the game played standing
    protected string playBool = "play_convention";
    protected string playTrigger = "play_convention_in";

    TActionObject tObject;
    EPlayerActions enterAction;
    float timeToPlay;
    bool started;

    public PlayerPlayConventionState(PlayerStateManager m) : base(m)
    {

    }

    /// <summary>
    /// Seconds the player plays this time
    /// </summary>
    protected virtual float GetPlayTime()
    {
        return Random.Range(minPlayTime, maxPlayTime);
    }

    /// <summary>
    /// The player drops his action when somebody else is playing the game
    /// </summary>
    protected virtual void DropAction()
    {
        manager.currentAction = EPlayerActions.PA_None;
    }

    /// <summary>
    /// Whether the player still has the action he came to play with
    /// </summary>
    protected virtual bool IsStillPlaying()
    {
        return enterAction == EPlayerActions.PA_None || manager.currentAction == enterAction;
    }

    public override void OnEnterState()
    {
        base.OnEnterState();

        started = false;
        enterAction = manager.currentAction;
        timeToPlay = GetPlayTime();

        tObject = manager.currentOrderQueue != null ? manager.currentOrderQueue.targetObject as TActionObject : null;
        if (tObject != null)
        {
            if (tObject.isBeingUsed)
            {
                // The game is taken
                tObject = null;
                DropAction();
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

        manager.AnimatorSetBool(playBool, false);
        manager.AnimatorResetTrigger(playTrigger);

        if (tObject != null)
        {
            tObject.isBeingUsed = false;
            tObject = null;
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (!IsStillPlaying())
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
                manager.AnimatorSetBool(playBool, true);
                manager.AnimatorSetTrigger(playTrigger);
            }
            return;
        }

        if (timeInState >= timeToPlay)
        {
            CompleteOrder();
        }
    }
}
