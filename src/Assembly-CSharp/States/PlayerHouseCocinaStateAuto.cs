using UnityEngine;

/// <summary>
/// A collaborator cooks by himself. With the cooking data his AI gave him (PlayerHouseCocinaState.StateData) he
/// cooks at his place of the kitchen with the utensil chosen, for a while, and frees the place; for his automatic
/// video he cooks at the chef desk for the recording time of the video and then moves the video on to its next step.
/// </summary>
public class PlayerHouseCocinaStateAuto : BasePlayerState
{
    // Game days the collaborator cooks by himself
    public float cookTime = 0.1f;

    // Trigger of the cooking animation
    protected string cookTrigger = "cook";

    TActionObject tObject;
    PlayerHouseCocinaState.StateData data;
    EPlayerActions enterAction;
    Vector3 wantedPos;
    Quaternion wantedRot;
    bool started;
    bool finished;
    float timeToWait;

    VideoMaker vm;

    public PlayerHouseCocinaStateAuto(PlayerStateManager m) : base(m)
    {

    }

    public override void OnEnterState()
    {
        base.OnEnterState();

        started = false;
        finished = false;
        tObject = null;
        vm = null;
        enterAction = manager.currentAction;

        OrderQueue order = manager.currentOrderQueue;
        data = null;

        // The cooking data of his AI; a video order is his automatic video
        PlayerHouseCocinaState.StateData cooking = order != null && order.order != EOrderActions.OA_CreateVideo ? order.cocinaStatedata : null;

        if (cooking != null)
        {
            // Cooking by himself at his place of the kitchen
            if (cooking.colaboratorStartAction == null)
            {
                manager.currentAction = EPlayerActions.PA_None;
                manager.ChangeState(EPlayerStates.PS_Idle);
                return;
            }

            // He walks to his place first
            Vector3 offset = cooking.colaboratorStartAction.position - manager.transform.position;
            offset.y = 0f;
            if (!order.hasTargetPosition && offset.magnitude > 0.3f)
            {
                order.targetPosition = cooking.colaboratorStartAction.position;
                order.hasTargetPosition = true;
                manager.ChangeState(EPlayerStates.PS_Walk);
                return;
            }

            data = cooking;
            wantedPos = data.colaboratorStartAction.position;
            wantedRot = Quaternion.LookRotation(data.colaboratorStartAction.forward);
            timeToWait = cookTime;
        }
        else
        {
            // Recording his automatic video at the chef desk
            TActionObject target = order != null ? order.targetObject as TActionObject : null;
            if (target == null)
            {
                target = Game.instance.tObjects.Find(o => o is TChefDesk) as TActionObject;
            }
            vm = Engine.Get().GetCurrentWorkingVideo(manager.youtuber.GetID());
            if (target == null || target.trStart == null || vm == null)
            {
                manager.CancelCurrentAction();
                manager.ChangeState(EPlayerStates.PS_Idle);
                return;
            }

            PlayerStateManager pm = target.NextUser();
            if (pm != null && pm != manager)
            {
                ForceEndState(manager);
                return;
            }

            tObject = target;
            tObject.AddToUseQueue(manager);
            tObject.isBeingUsed = true;
            manager.currentObject = tObject;

            wantedPos = tObject.trStart.position;
            wantedRot = Quaternion.LookRotation(tObject.trStart.forward);
            timeToWait = vm.GetTimeRecordingAutomatic();
        }

        wantedPos.y = manager.transform.position.y;
        manager.chrMoveto.Disable();
    }

    public override void OnExitState()
    {
        base.OnExitState();

        manager.AnimatorResetTrigger(cookTrigger);

        if (tObject != null)
        {
            tObject.isBeingUsed = false;
            tObject.RemoveFromQueue(manager);
            tObject = null;
        }

        if (data != null)
        {
            // His place of the kitchen is free again
            Engine.Get().objectsLoader.ReturnAndSetFreeCocinaSeat_Collaborator(manager);
            data = null;
        }

        manager.chrMoveto.MakeAgent();

        AI_Base _ai = manager.GetComponent<AI_Base>();
        if (_ai != null)
        {
            _ai.forceMove = true;
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (data == null && tObject == null)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        if (manager.currentAction != enterAction || manager.currentAction == EPlayerActions.PA_None)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        // Someone else is recording at the desk: the collaborator leaves it
        if (tObject != null)
        {
            PlayerStateManager pm = tObject.NextUser();
            if (pm != null && pm != manager)
            {
                ForceEndState(manager);
                return;
            }
        }

        manager.transform.position = Vector3.Lerp(manager.transform.position, wantedPos, Time.deltaTime * 10);

        if (!started && RotateUpdate(wantedRot))
        {
            // The utensil picks the cooking animation
            int family = 0;
            if (data != null && data.util1 != null)
            {
                family = (int)data.util1.Id_family;
            }
            else
            {
                VideoMakerCocina vmc = vm as VideoMakerCocina;
                if (vmc != null && vmc.utensilio1 != null)
                {
                    family = (int)vmc.utensilio1.Id_family;
                }
            }
            manager.AnimatorSetInteger("cook_utensilio", family);
            manager.AnimatorSetTrigger(cookTrigger);
            started = true;
        }

        if (!started || finished || manager.root_animator_player.IsInTransition(0))
        {
            return;
        }

        timeToWait -= GameDeltaTime();
        if (timeToWait >= 0)
        {
            return;
        }
        finished = true;

        if (vm == null)
        {
            // The cooking is done
            CompleteOrder();
            return;
        }

        // Advances the video to its next step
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
