/// <summary>
/// Mom gives the player his pay. Mom walks up to the player, hands him the money and leaves the state;
/// the player (put in this state by Mom's AI) stays facing her while she is busy with him.
/// </summary>
public class PlayerPagaState : PlayerCongratulateState
{
    public PlayerPagaState(PlayerStateManager m) : base(m)
    {
        sharedState = EPlayerStates.PS_Paga;
        momTrigger = "paga";
        playerTrigger = "paga_receive";
        animationTag = "paga";
        hideEstropajo = false;
        releasePlayer = false;
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        if (!manager.isMom && manager.chrMoveto.GetAgent().isOnNavMesh)
        {
            manager.chrMoveto.GetAgent().isStopped = true;
        }
    }

    /// <summary>
    /// The player waits for Mom while she is dealing with him (paying him, taking or returning the PC)
    /// </summary>
    protected override void UpdatePlayer()
    {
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
        AnswerMom(LookAtUpdate(targetPlayer.transform.position));
    }
}
