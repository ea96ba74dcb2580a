using UnityEngine;

/// <summary>
/// Mom and the player face each other while Mom congratulates him. Mom's state drives the player's: she puts him in the same
/// state when she arrives and sends him back to idle when she is done.
/// </summary>
public class PlayerCongratulateState : BasePlayerState
{
    //seconds Mom's animation lasts if the animator does not end it before
    public float duration = 3f;

    //the state Mom and the player share
    protected EPlayerStates sharedState = EPlayerStates.PS_Congratulate;

    //triggers Mom and the player play, and the tag of Mom's animator states
    protected string momTrigger = "congratulate";
    protected string playerTrigger = "congratulate_passive";
    protected string animationTag = "congratulate";

    //Mom puts the scourer away when she arrives
    protected bool hideEstropajo = true;

    //Mom sends the player back to idle when she leaves the state
    protected bool releasePlayer = true;

    protected PlayerStateManager targetPlayer;

    protected bool started;

    private bool animationSeen;

    private float animationTime;

    public PlayerCongratulateState(PlayerStateManager m) : base(m)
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
            if (hideEstropajo && manager.estropajo)
            {
                manager.estropajo.SetActive(false);
            }
            targetPlayer = Game.instance.player[0];
            if (targetPlayer.currentStateEnum != sharedState)
            {
                targetPlayer.targetPlayer = manager;
                targetPlayer.ChangeState(sharedState);
            }
            return;
        }
        targetPlayer = manager.targetPlayer != null ? manager.targetPlayer : Game.instance.momReference;
    }

    public override void OnExitState()
    {
        base.OnExitState();
        manager.AnimatorResetTrigger(manager.isMom ? momTrigger : playerTrigger);
        if (releasePlayer && manager.isMom && Game.instance.player[0].currentStateEnum == sharedState)
        {
            Game.instance.player[0].ChangeState(EPlayerStates.PS_Idle);
        }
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
            UpdatePlayer();
            return;
        }

        bool facing = LookAtUpdate(targetPlayer.transform.position);
        if (!started)
        {
            if (facing || timeInState > 1f)
            {
                started = true;
                manager.AnimatorSetTrigger(momTrigger);
            }
            return;
        }
        animationTime += AnimationDeltaTime();
        if (currentAnimatorStateInfo.IsTag(animationTag))
        {
            animationSeen = true;
        }
        if ((animationSeen && IsAnimationFinished()) || animationTime >= duration)
        {
            manager.currentAction = EPlayerActions.PA_None;
            manager.ChangeState(EPlayerStates.PS_Idle);
        }
    }

    /// <summary>
    /// The player follows Mom: he answers her animation and leaves when she is gone
    /// </summary>
    protected virtual void UpdatePlayer()
    {
        bool facing = LookAtUpdate(targetPlayer.transform.position);
        if (targetPlayer.currentStateEnum != sharedState && targetPlayer.currentStateEnum != EPlayerStates.PS_Walk)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }
        AnswerMom(facing);
    }

    /// <summary>
    /// The player plays his part once he faces Mom and she is playing hers
    /// </summary>
    protected void AnswerMom(bool facing)
    {
        if (!started && facing && targetPlayer.currentStateEnum == sharedState)
        {
            started = true;
            manager.AnimatorSetTrigger(playerTrigger);
        }
    }
}
