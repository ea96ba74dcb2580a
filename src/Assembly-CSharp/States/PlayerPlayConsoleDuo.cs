using UnityEngine;

/// <summary>
/// The youtuber records a video playing a console with a friend (Live_GamingWFriends): he plays at the console
/// while the youtuber's Recording action runs the recording, and calls the friend of the video, who plays beside
/// him in the same state until the youtuber leaves it.
/// </summary>
public class PlayerPlayConsoleDuo : BasePlayerState
{
    // Trigger of the animation played on the device
    protected string playTrigger = "play_console";
    // The state both players share
    protected EPlayerStates duoState = EPlayerStates.PS_PlayConsoleDuo;
    // Distance to the side of the device where the friend plays
    protected float partnerSide = 0.7f;

    protected TGenericConsole tObject;

    // The other player: the friend called by the youtuber, or the youtuber the friend joins
    PlayerStateManager partner;
    bool isPartner;

    EPlayerActions enterAction;
    Vector3 wantedPos;
    Quaternion wantedRot;
    bool started;
    bool onceGenericCameraChange;

    public PlayerPlayConsoleDuo(PlayerStateManager m) : base(m)
    {

    }

    /// <summary>
    /// Whether the device can be used to record now
    /// </summary>
    protected virtual bool IsDeviceReady(TGenericConsole device)
    {
        return true;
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
        TGenericConsole target = order != null ? order.targetObject as TGenericConsole : null;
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
        }
        else
        {
            if (!IsDeviceReady(target))
            {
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

            target.AddToUseQueue(manager);

            // Checks if another player is using the device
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
        manager.currentObject = tObject;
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

        manager.AnimatorResetTrigger(playTrigger);

        if (!isPartner)
        {
            if (onceGenericCameraChange)
            {
                Game.instance.cameras.SetMainCamera();
            }

            tObject.isBeingUsed = false;
            tObject.RemoveFromQueue(manager);

            // The friend stops playing with him
            if (partner != null && partner.currentOrderQueue != null && partner.currentOrderQueue.targetPlayer == manager
                && partner.currentOrderQueue.wantedState == duoState && partner.currentAction == enterAction)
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
        if (isPartner && (partner == null || partner.currentStateEnum != duoState))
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
                if (!isPartner && !(tObject is TComputer))
                {
                    Game.instance.SetConsoleOntheTable(tObject);
                }
                manager.AnimatorSetTrigger(playTrigger);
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

    Vector3 GetPartnerPosition(TGenericConsole device)
    {
        return device.trStart.position + device.trStart.right * partnerSide;
    }

    /// <summary>
    /// The friend the video is recorded with, when he is in the scene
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
    /// Sends the friend to play beside the youtuber, unless he is already coming or busy with an order of his own
    /// </summary>
    void CallPartner(TGenericConsole device)
    {
        if (partner.currentOrderQueue != null && partner.currentOrderQueue.targetPlayer == manager && partner.currentOrderQueue.wantedState == duoState
            && partner.currentAction != EPlayerActions.PA_None)
        {
            return;
        }
        if (partner.currentOrder != EOrderActions.OA_None || partner.currentAction == EPlayerActions.PA_ExitHouse)
        {
            return;
        }

        OrderQueue partnerOrder = new OrderQueue(EOrderActions.OA_None, manager, device, GetPartnerPosition(device));
        partnerOrder.wantedState = duoState;
        partner.currentOrderQueue = partnerOrder;
        partner.currentAction = enterAction;
        partner.targetPlayer = manager;
        partner.ChangeState(EPlayerStates.PS_Idle);
    }
}
