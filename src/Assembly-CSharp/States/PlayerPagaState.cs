using UnityEngine;

/// <summary>
/// Mom gives the player his pay. Mom walks up to the player, hands him the money and leaves the state;
/// the player (put in this state by Mom's AI) stays facing her while she is busy with him.
/// </summary>
public class PlayerPagaState : BasePlayerState
{
    //seconds Mom's animation lasts if the animator does not end it before
    public float duration = 3f;

    private PlayerStateManager targetPlayer;

    private bool started;

    private bool animationSeen;

    private float animationTime;

    public PlayerPagaState(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        started = false;
        animationSeen = false;
        animationTime = 0f;
        if (manager.isMom)
        {
            targetPlayer = Game.instance.player[0];
            if (targetPlayer.currentStateEnum != EPlayerStates.PS_Paga)
            {
                targetPlayer.targetPlayer = manager;
                targetPlayer.ChangeState(EPlayerStates.PS_Paga);
            }
            return;
        }
        targetPlayer = manager.targetPlayer != null ? manager.targetPlayer : Game.instance.momReference;
        if (manager.chrMoveto.GetAgent().isOnNavMesh)
        {
            manager.chrMoveto.GetAgent().isStopped = true;
        }
    }

    public override void OnExitState()
    {
        base.OnExitState();
        manager.AnimatorResetTrigger(manager.isMom ? "paga" : "paga_receive");
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        AnimatorStateInfo currentAnimatorStateInfo = manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
        if (currentAnimatorStateInfo.IsTag("walk") && !manager.root_animator_player.IsInTransition(0))
        {
            manager.AnimatorSetTrigger("idle");
        }
        if (targetPlayer == null || !targetPlayer.gameObject.activeInHierarchy)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        if (!manager.isMom)
        {
            //the player waits for Mom while she is dealing with him (paying him, taking or returning the PC)
            bool busy = targetPlayer.currentAction == EPlayerActions.PA_Paga_Interaction ||
                targetPlayer.currentAction == EPlayerActions.PA_StealPC ||
                targetPlayer.currentAction == EPlayerActions.PA_GiveMonitor ||
                targetPlayer.currentStateEnum == EPlayerStates.PS_Paga ||
                targetPlayer.currentStateEnum == EPlayerStates.PS_StealPC ||
                targetPlayer.currentStateEnum == EPlayerStates.PS_GiveMonitor;
            if (!busy)
            {
                manager.ChangeState(EPlayerStates.PS_Idle);
                return;
            }
            bool facing = LookAtUpdate(targetPlayer.transform.position);
            if (!started && facing && targetPlayer.currentStateEnum == EPlayerStates.PS_Paga)
            {
                started = true;
                manager.AnimatorSetTrigger("paga_receive");
            }
            return;
        }

        bool momFacing = LookAtUpdate(targetPlayer.transform.position);
        if (!started)
        {
            if (momFacing || timeInState > 1f)
            {
                started = true;
                manager.AnimatorSetTrigger("paga");
            }
            return;
        }
        animationTime += AnimationDeltaTime();
        if (currentAnimatorStateInfo.IsTag("paga"))
        {
            animationSeen = true;
        }
        if ((animationSeen && IsAnimationFinished()) || animationTime >= duration)
        {
            manager.currentAction = EPlayerActions.PA_None;
            manager.ChangeState(EPlayerStates.PS_Idle);
        }
    }
}
