using UnityEngine;

/// <summary>
/// A collaborator records the gameplay of his automatic video on a console: he sits at it, plays for the
/// recording time of the video and then moves the video on to its next step.
/// </summary>
public class PlayerConsolePlayAutoState : BasePlayerState
{
    // Trigger of the animation played on the device
    protected string playTrigger = "play_console";

    protected TActionObject tObject;
    EPlayerActions enterAction;
    bool started;
    bool recorded;
    float timeToWait;

    VideoMaker vm;

    public PlayerConsolePlayAutoState(PlayerStateManager m) : base(m)
    {

    }

    /// <summary>
    /// The device of the order, null when the order has none this state can use
    /// </summary>
    protected virtual TActionObject GetTarget(OrderQueue order)
    {
        return order.targetObject as TGenericConsole;
    }

    /// <summary>
    /// Whoever is using the device or, when nobody is, another device of its group
    /// </summary>
    protected virtual PlayerStateManager GetUser(TActionObject target)
    {
        PlayerStateManager pm = target.NextUser();
        if (pm == null)
        {
            TObject otherConsole = Game.instance.GetUsedConsoleInGroup(manager, (TGenericConsole)target);
            if (otherConsole != null)
            {
                pm = otherConsole.NextUser();
            }
        }
        return pm;
    }

    /// <summary>
    /// Gets the device ready before the collaborator takes it
    /// </summary>
    protected virtual void PrepareObject(TActionObject target)
    {
    }

    /// <summary>
    /// The collaborator gives the device back when he leaves the state
    /// </summary>
    protected virtual void ReleaseObject()
    {
    }

    /// <summary>
    /// The collaborator starts playing once he faces the device
    /// </summary>
    protected virtual void StartPlaying()
    {
        Game.instance.SetConsoleOntheTable((TGenericConsole)tObject);
        manager.AnimatorSetTrigger(playTrigger);
    }

    public override void OnEnterState()
    {
        base.OnEnterState();

        started = false;
        recorded = false;
        tObject = null;
        enterAction = manager.currentAction;

        TActionObject target = manager.currentOrderQueue != null ? GetTarget(manager.currentOrderQueue) : null;
        vm = Engine.Get().GetCurrentWorkingVideo(manager.youtuber.GetID());
        if (target == null || vm == null)
        {
            manager.CancelCurrentAction();
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        // Whoever only plays with the device leaves it to the collaborator who records
        PlayerStateManager pm = GetUser(target);
        if (pm != null && pm != manager)
        {
            VideoMaker v = pm.youtuber != null ? Engine.Get().GetCurrentWorkingVideo(pm.youtuber.GetID()) : null;
            if (v == null)
            {
                ForceEndState(pm);
            }
        }

        PrepareObject(target);

        tObject = target;
        manager.currentObject = tObject;

        manager.chrMoveto.Disable();

        timeToWait = vm.GetTimeRecordingAutomatic();

        tObject.AddToUseQueue(manager);
        tObject.isBeingUsed = true;
    }

    public override void OnExitState()
    {
        base.OnExitState();

        if (tObject == null)
        {
            return;
        }

        manager.AnimatorResetTrigger(playTrigger);

        tObject.isBeingUsed = false;
        manager.chrMoveto.MakeAgent();

        tObject.RemoveFromQueue(manager);

        ReleaseObject();
        tObject = null;

        AI_Base _ai = manager.GetComponent<AI_Base>();
        if (_ai != null)
        {
            _ai.forceMove = true;
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (tObject == null)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        if (manager.currentAction != enterAction || manager.currentAction == EPlayerActions.PA_None)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        // Someone else is using the device: the collaborator leaves it
        PlayerStateManager pm = tObject.NextUser();
        if (pm != null && pm != manager)
        {
            ForceEndState(manager);
            return;
        }

        Vector3 pos = tObject.trStart.position;
        manager.transform.position = Vector3.Lerp(manager.transform.position, pos, Time.deltaTime * 10);

        // Rotates to match the direction of the device
        Quaternion rot = Quaternion.LookRotation(tObject.trStart.forward);

        if (!started && RotateUpdate(rot))
        {
            StartPlaying();
            started = true;
        }

        if (!started || recorded || manager.root_animator_player.IsInTransition(0))
        {
            return;
        }

        // Waits for the recording time of the video before advancing it
        timeToWait -= GameDeltaTime();
        if (timeToWait < 0)
        {
            recorded = true;

            vm.NextStep();

            // Alerts the subscribed functions about the next step of the video (its editing)
            Engine.Get().OnVideoStateChanged(manager.youtuber.GetID());

            // Nobody took him to the next step: the video order goes on from idle
            if (manager.currentState == this && manager.currentAction == enterAction)
            {
                CompleteOrder();
            }
        }
    }
}
