using UnityEngine;

/// <summary>
/// A collaborator records his automatic music video: he plays the instrument from a music seat for the recording
/// time of the video and then moves the video on to its next step.
/// </summary>
public class PlayerPlayMusicAutoState : BasePlayerState
{
    TGenericInstrument tObject;
    EPlayerActions enterAction;
    bool started;
    bool recorded;
    float timeToWait;

    VideoMaker vm;

    public PlayerPlayMusicAutoState(PlayerStateManager m) : base(m)
    {

    }

    public override void OnEnterState()
    {
        base.OnEnterState();

        started = false;
        recorded = false;
        tObject = null;
        enterAction = manager.currentAction;

        TGenericInstrument target = manager.currentOrderQueue != null ? manager.currentOrderQueue.targetObject as TGenericInstrument : null;
        vm = Engine.Get().GetCurrentWorkingVideo(manager.youtuber.GetID());
        if (target == null || vm == null)
        {
            manager.CancelCurrentAction();
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        // Whoever only plays the instrument for fun leaves it to the collaborator who records
        PlayerStateManager pm = target.NextUser();
        if (pm != null && pm != manager)
        {
            VideoMaker v = pm.youtuber != null ? Engine.Get().GetCurrentWorkingVideo(pm.youtuber.GetID()) : null;
            if (v == null)
            {
                ForceEndState(pm);
            }
        }

        if (target.assignedPlaySeat == null)
        {
            ObjectsLoaderMusic_SeatDefinition seat = Engine.Get().objectsLoader.GetFreeMusicSeat(manager, target);
            if (seat != null)
            {
                target.assignedPlaySeat = seat;
                target.trStart = seat.positionActive;
                target.trDuoPassive = seat.positionPasive;
            }
        }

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

        manager.AnimatorResetTrigger("play_instrument");

        tObject.isBeingUsed = false;
        manager.chrMoveto.MakeAgent();

        tObject.RemoveFromQueue(manager);

        if (tObject.assignedPlaySeat != null)
        {
            Engine.Get().objectsLoader.ReturnAndSetFreeMusicSeat(manager, tObject.assignedPlaySeat);
            tObject.assignedPlaySeat = null;
        }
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

        // Someone else is using the instrument: the collaborator leaves it
        PlayerStateManager pm = tObject.NextUser();
        if (pm != null && pm != manager)
        {
            ForceEndState(manager);
            return;
        }

        Vector3 pos = tObject.trStart.position;
        manager.transform.position = Vector3.Lerp(manager.transform.position, pos, Time.deltaTime * 10);

        // Rotates to match the direction of the seat
        Quaternion rot = Quaternion.LookRotation(tObject.trStart.forward);

        if (!started && RotateUpdate(rot))
        {
            manager.AnimatorSetInteger("instrument", (int)tObject.instrument);
            manager.AnimatorSetTrigger("play_instrument");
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
