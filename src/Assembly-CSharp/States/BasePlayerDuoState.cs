using UnityEngine;

/// <summary>
/// Base of the states where the youtuber records a video at an object (a console, an instrument, the chef desk) while
/// the youtuber's Recording action runs the recording, and calls the friend of the video, who joins him beside the
/// object in the same state until the youtuber leaves it.
/// </summary>
public class BasePlayerDuoState : BasePlayerState
{
    // Trigger of the animation played at the object
    protected string playTrigger = string.Empty;
    // The state both players share
    protected EPlayerStates duoState = EPlayerStates.PS_None;
    // The video is recorded with a friend
    protected bool withPartner = true;
    // Distance to the side of the object where the friend plays
    protected float partnerSide = 0.8f;
    // Without an order the player's action is cancelled (otherwise he only goes back to idle)
    protected bool cancelWithoutOrder = true;

    protected TActionObject tObject;

    // The other player: the friend called by the youtuber, or the youtuber the friend joins
    protected PlayerStateManager partner;
    protected bool isPartner;

    EPlayerActions enterAction;
    Vector3 wantedPos;
    Quaternion wantedRot;
    bool started;
    bool onceGenericCameraChange;

    public BasePlayerDuoState(PlayerStateManager m) : base(m)
    {

    }

    /// <summary>
    /// The object of the order the player records at, null when the order has none this state can use
    /// </summary>
    protected virtual TActionObject GetTarget(OrderQueue order)
    {
        return order.targetObject as TActionObject;
    }

    /// <summary>
    /// Gets the object ready before the youtuber takes it; false when it can't be used now (the player has left it)
    /// </summary>
    protected virtual bool PrepareObject(OrderQueue order, TActionObject target)
    {
        return true;
    }

    /// <summary>
    /// The youtuber gives the object back when he leaves the state
    /// </summary>
    protected virtual void ReleaseObject()
    {
    }

    /// <summary>
    /// The friend gets ready to join the youtuber
    /// </summary>
    protected virtual void JoinPartner(TActionObject target)
    {
    }

    /// <summary>
    /// The friend leaves the youtuber
    /// </summary>
    protected virtual void LeavePartner()
    {
    }

    /// <summary>
    /// Whether the player leaves the object to the other player using it
    /// </summary>
    protected virtual bool GivesWayTo(PlayerStateManager prev)
    {
        return prev.currentStateEnum.ToString().Contains("Auto") || manager.isCollaborator;
    }

    /// <summary>
    /// The trigger of the animation the player plays
    /// </summary>
    protected virtual string GetPlayTrigger()
    {
        return playTrigger;
    }

    /// <summary>
    /// The player starts playing once he faces the object
    /// </summary>
    protected virtual void StartPlaying()
    {
        manager.AnimatorSetTrigger(GetPlayTrigger());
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
        TActionObject target = order != null ? GetTarget(order) : null;
        if (target == null)
        {
            if (order != null || cancelWithoutOrder)
            {
                manager.CancelCurrentAction();
            }
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        if (withPartner && order.order != EOrderActions.OA_CreateVideo && order.targetPlayer != null && order.targetPlayer != manager)
        {
            // The friend joins the youtuber who records
            isPartner = true;
            partner = order.targetPlayer;
            wantedPos = order.hasTargetPosition ? order.targetPosition : GetPartnerPosition(target);
            JoinPartner(target);
        }
        else
        {
            if (!PrepareObject(order, target))
            {
                return;
            }

            target.AddToUseQueue(manager);

            // Checks if another player is using the object
            PlayerStateManager prev = target.NextUser();
            if (prev != null && prev != manager)
            {
                if (GivesWayTo(prev))
                {
                    target.RemoveFromQueue(manager);
                    PauseOrCancelAction(order);
                    return;
                }
                prev.CancelCurrentAction();
            }

            wantedPos = target.trStart.position;
            if (withPartner)
            {
                partner = FindPartner();
                if (partner != null)
                {
                    CallPartner(target);
                }
            }
            target.isBeingUsed = true;
            manager.currentObject = target;
        }

        tObject = target;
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

        manager.AnimatorResetTrigger(GetPlayTrigger());

        if (isPartner)
        {
            LeavePartner();
        }
        else
        {
            if (onceGenericCameraChange)
            {
                Game.instance.cameras.SetMainCamera();
            }

            tObject.isBeingUsed = false;
            tObject.RemoveFromQueue(manager);

            ReleaseObject();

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
                StartPlaying();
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

    protected virtual Vector3 GetPartnerPosition(TActionObject target)
    {
        return target.trStart.position + target.trStart.right * partnerSide;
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
    void CallPartner(TActionObject target)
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

        OrderQueue partnerOrder = new OrderQueue(EOrderActions.OA_None, manager, target, GetPartnerPosition(target));
        partnerOrder.wantedState = duoState;
        partner.currentOrderQueue = partnerOrder;
        partner.currentAction = enterAction;
        partner.targetPlayer = manager;
        partner.ChangeState(EPlayerStates.PS_Idle);
    }
}
