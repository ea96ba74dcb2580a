using UnityEngine;

/// <summary>
/// The youtuber records a duet: he plays the instrument from its music seat while the youtuber's Recording action
/// runs the recording, and calls the friend of the video, who sings with a microphone at the second place of the
/// seat until the youtuber leaves the state.
/// </summary>
public class PlayerPlayMusicDuoState : BasePlayerState
{
    TGenericInstrument tObject;

    // The other player: the friend called by the youtuber, or the youtuber the friend joins
    PlayerStateManager partner;
    bool isPartner;

    EPlayerActions enterAction;
    Vector3 wantedPos;
    Quaternion wantedRot;
    bool started;
    bool onceGenericCameraChange;

    public PlayerPlayMusicDuoState(PlayerStateManager m) : base(m)
    {

    }

    public override void OnEnterState()
    {
        base.OnEnterState();

        started = false;
        onceGenericCameraChange = false;
        tObject = null;
        partner = null;
        isPartner = false;
        enterAction = manager.currentAction;

        OrderQueue order = manager.currentOrderQueue;
        TGenericInstrument target = order != null ? order.targetObject as TGenericInstrument : null;
        if (target == null)
        {
            manager.CancelCurrentAction();
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        if (order.order != EOrderActions.OA_CreateVideo && order.targetPlayer != null && order.targetPlayer != manager)
        {
            // The friend joins the youtuber who records
            isPartner = true;
            partner = order.targetPlayer;
            wantedPos = order.hasTargetPosition ? order.targetPosition : GetPartnerPosition(target);
            if (manager.goMicro == null)
            {
                manager.GiveMicro();
            }
        }
        else
        {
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

            target.AddToUseQueue(manager);

            // Checks if another player is using the instrument
            PlayerStateManager prev = target.NextUser();
            if (prev != null && prev != manager)
            {
                if (prev.currentStateEnum.ToString().Contains("Auto") || manager.isCollaborator)
                {
                    target.RemoveFromQueue(manager);
                    if (order.order == EOrderActions.OA_CreateVideo && manager.IsMainPlayer)
                    {
                        manager.PauseCurrentAction();
                    }
                    else
                    {
                        manager.CancelCurrentAction();
                    }
                    manager.ChangeState(EPlayerStates.PS_Idle);
                    return;
                }
                prev.CancelCurrentAction();
            }

            wantedPos = target.trStart.position;
            partner = FindPartner();
            if (partner != null)
            {
                CallPartner(target);
            }
            target.isBeingUsed = true;
        }

        tObject = target;
        if (!isPartner)
        {
            manager.currentObject = tObject;
        }
        manager.targetPlayer = partner;

        wantedPos.y = manager.transform.position.y;
        wantedRot = Quaternion.LookRotation(target.trStart.forward);
    }

    public override void OnExitState()
    {
        base.OnExitState();

        if (tObject == null)
        {
            return;
        }

        if (isPartner)
        {
            manager.AnimatorResetTrigger("sing");
            if (manager.goMicro != null)
            {
                manager.goMicro.SetActive(false);
                Game.instance.itemsAssigner.DisposeFactoyItem(manager.goMicro);
                manager.goMicro = null;
            }
        }
        else
        {
            manager.AnimatorResetTrigger("play_instrument");

            if (onceGenericCameraChange)
            {
                Game.instance.cameras.SetMainCamera();
            }

            tObject.isBeingUsed = false;
            tObject.RemoveFromQueue(manager);

            if (tObject.assignedPlaySeat != null)
            {
                Engine.Get().objectsLoader.ReturnAndSetFreeMusicSeat(manager, tObject.assignedPlaySeat);
                tObject.assignedPlaySeat = null;
            }

            // The friend stops singing with him
            if (partner != null && partner.currentOrderQueue != null && partner.currentOrderQueue.targetPlayer == manager
                && partner.currentOrderQueue.wantedState == EPlayerStates.PS_PlayMusicDuo && partner.currentAction == enterAction)
            {
                partner.currentAction = EPlayerActions.PA_None;
            }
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

        // The youtuber has finished recording: the friend's part is done
        if (isPartner && (partner == null || partner.currentStateEnum != EPlayerStates.PS_PlayMusicDuo))
        {
            CompleteOrder();
            return;
        }

        if ((manager.transform.position - wantedPos).sqrMagnitude > 0.01f)
        {
            manager.transform.position = Vector3.Lerp(manager.transform.position, wantedPos, Time.deltaTime * 10);
        }

        if (!started)
        {
            if (RotateUpdate(wantedRot) || timeInState > 1f)
            {
                if (isPartner)
                {
                    manager.AnimatorSetTrigger("sing");
                }
                else
                {
                    manager.AnimatorSetInteger("instrument", (int)tObject.instrument);
                    manager.AnimatorSetTrigger("play_instrument");
                }
                started = true;
            }
            return;
        }

        manager.transform.rotation = Quaternion.Lerp(manager.transform.rotation, wantedRot, Time.deltaTime * 10);

        if (isPartner || manager.isFriend || manager.root_animator_player.IsInTransition(0))
        {
            return;
        }

        if (!onceGenericCameraChange && manager.youtuber.action == YoutuberController.YoutuberAction.Recording)
        {
            CameraWebCamRealtimeRT webcam = tObject.GetCameraWebcamController();
            if (webcam != null && webcam.GetComponent<Camera>() != null)
            {
                onceGenericCameraChange = true;
                Game.instance.cameras.SetCamera(webcam.GetComponent<Camera>());
            }
        }

        if (manager.youtuber.nextAction == YoutuberController.YoutuberAction.Recording)
        {
            manager.youtuber.JumpState(YoutuberController.YoutuberAction.Recording);
        }
    }

    Vector3 GetPartnerPosition(TGenericInstrument instrument)
    {
        if (instrument.trDuoPassive != null)
        {
            return instrument.trDuoPassive.position;
        }
        return instrument.trStart.position + instrument.trStart.right * 0.8f;
    }

    /// <summary>
    /// The friend the duet is recorded with, when he is in the scene
    /// </summary>
    PlayerStateManager FindPartner()
    {
        VideoMaker vm = Engine.Get().GetCurrentWorkingVideo(manager.youtuberID);
        if (vm == null || vm.collaborator == null)
        {
            return null;
        }
        PlayerStateManager pm = Game.instance.GetPlayerInSceneWithId(vm.collaborator.GetID());
        if (pm == null || pm == manager || !pm.gameObject.activeInHierarchy)
        {
            return null;
        }
        return pm;
    }

    /// <summary>
    /// Sends the friend to sing beside the youtuber, unless he is already coming or busy with an order of his own
    /// </summary>
    void CallPartner(TGenericInstrument instrument)
    {
        if (partner.currentOrderQueue != null && partner.currentOrderQueue.targetPlayer == manager
            && partner.currentOrderQueue.wantedState == EPlayerStates.PS_PlayMusicDuo && partner.currentAction != EPlayerActions.PA_None)
        {
            return;
        }
        if (partner.currentOrder != EOrderActions.OA_None || partner.currentAction == EPlayerActions.PA_ExitHouse)
        {
            return;
        }

        OrderQueue partnerOrder = new OrderQueue(EOrderActions.OA_None, manager, instrument, GetPartnerPosition(instrument));
        partnerOrder.wantedState = EPlayerStates.PS_PlayMusicDuo;
        partner.currentOrderQueue = partnerOrder;
        partner.currentAction = enterAction;
        partner.targetPlayer = manager;
        partner.ChangeState(EPlayerStates.PS_Idle);
    }
}
