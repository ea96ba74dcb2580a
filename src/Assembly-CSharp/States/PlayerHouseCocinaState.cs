using UnityEngine;
using DAO;

/// <summary>
/// The youtuber records a cooking video at the chef desk: he cooks the recipe of the video with its utensil while
/// the youtuber's Recording action runs the recording. When the video is cooked with a friend (PlayerHouseCocinaStateDuo)
/// he calls the friend, who cooks beside him until the youtuber leaves the state.
/// </summary>
public class PlayerHouseCocinaState : BasePlayerState
{
    /// <summary>
    /// What a collaborator cooks by himself (PlayerHouseCocinaStateAuto): the utensil, the ingredient and the place
    /// of the kitchen where he cooks
    /// </summary>
    public class StateData
    {
        public Cocina_utensilio_data util1;
        public Cocina_ingrediente_data ingrediente;
        public Transform colaboratorStartAction;
    }

    // Trigger of the cooking animation
    protected string cookTrigger = "cook";
    // The state the youtuber (and his friend) are in
    protected EPlayerStates cookState = EPlayerStates.PS_HouseCocina;
    // The video is cooked with a friend
    protected bool withPartner = false;
    // Distance to the side of the desk where the friend cooks
    protected float partnerSide = 0.8f;

    TActionObject tObject;

    // The other player: the friend called by the youtuber, or the youtuber the friend joins
    PlayerStateManager partner;
    bool isPartner;

    EPlayerActions enterAction;
    Vector3 wantedPos;
    Quaternion wantedRot;
    bool started;
    bool onceGenericCameraChange;

    public PlayerHouseCocinaState(PlayerStateManager m) : base(m)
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
        if (order == null)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        // The order's utensil, or the chef desk of the house
        TActionObject target = order.targetObject as TActionObject;
        if (target == null)
        {
            target = Game.instance.tObjects.Find(o => o is TChefDesk) as TActionObject;
        }
        if (target == null || target.trStart == null)
        {
            manager.CancelCurrentAction();
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        if (withPartner && order.order != EOrderActions.OA_CreateVideo && order.targetPlayer != null && order.targetPlayer != manager)
        {
            // The friend joins the youtuber who records
            isPartner = true;
            partner = order.targetPlayer;
            wantedPos = order.hasTargetPosition ? order.targetPosition : GetPartnerPosition(target);
        }
        else
        {
            target.AddToUseQueue(manager);

            // Checks if another player is recording at the desk
            PlayerStateManager prev = target.NextUser();
            if (prev != null && prev != manager)
            {
                if (prev.currentStateEnum.ToString().Contains("Auto") || manager.isCollaborator || manager.isFriend)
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

        manager.AnimatorResetTrigger(cookTrigger);

        if (!isPartner)
        {
            if (onceGenericCameraChange)
            {
                Game.instance.cameras.SetMainCamera();
            }

            tObject.isBeingUsed = false;
            tObject.RemoveFromQueue(manager);

            // The friend stops cooking with him
            if (partner != null && partner.currentOrderQueue != null && partner.currentOrderQueue.targetPlayer == manager
                && partner.currentOrderQueue.wantedState == cookState && partner.currentAction == enterAction)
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
        if (isPartner && (partner == null || partner.currentStateEnum != cookState))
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
                // The utensil of the video picks the cooking animation
                manager.AnimatorSetInteger("cook_utensilio", GetUtensilFamily());
                manager.AnimatorSetTrigger(cookTrigger);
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

    /// <summary>
    /// The family of the utensil the video is cooked with (the one of the friend's video when he helps), 0 without one
    /// </summary>
    int GetUtensilFamily()
    {
        PlayerStateManager owner = isPartner && partner != null ? partner : manager;
        VideoMakerCocina vm = Engine.Get().GetCurrentWorkingVideo(owner.youtuberID) as VideoMakerCocina;
        if (vm != null && vm.utensilio1 != null)
        {
            return (int)vm.utensilio1.Id_family;
        }
        return 0;
    }

    Vector3 GetPartnerPosition(TActionObject desk)
    {
        return desk.trStart.position + desk.trStart.right * partnerSide;
    }

    /// <summary>
    /// The friend the video is cooked with, when he is in the scene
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
    /// Sends the friend to cook beside the youtuber, unless he is already coming or busy with an order of his own
    /// </summary>
    void CallPartner(TActionObject desk)
    {
        if (partner.currentOrderQueue != null && partner.currentOrderQueue.targetPlayer == manager
            && partner.currentOrderQueue.wantedState == cookState && partner.currentAction != EPlayerActions.PA_None)
        {
            return;
        }
        if (partner.currentOrder != EOrderActions.OA_None || partner.currentAction == EPlayerActions.PA_ExitHouse)
        {
            return;
        }

        OrderQueue partnerOrder = new OrderQueue(EOrderActions.OA_None, manager, desk, GetPartnerPosition(desk));
        partnerOrder.wantedState = cookState;
        partner.currentOrderQueue = partnerOrder;
        partner.currentAction = enterAction;
        partner.targetPlayer = manager;
        partner.ChangeState(EPlayerStates.PS_Idle);
    }
}
