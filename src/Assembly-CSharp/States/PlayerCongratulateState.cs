using UnityEngine;

/// <summary>
/// Mom and the player face each other while Mom congratulates him. Mom's state drives the player's: she puts him in the same
/// state when she arrives and sends him back to idle when she is done.
/// </summary>
public class PlayerCongratulateState : BasePlayerState
{
    //seconds Mom's animation lasts if the animator does not end it before
    public float duration = 3f;

    private PlayerStateManager targetPlayer;

    private bool started;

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
            if (manager.estropajo)
            {
                manager.estropajo.SetActive(false);
            }
            targetPlayer = Game.instance.player[0];
            if (targetPlayer.currentStateEnum != EPlayerStates.PS_Congratulate)
            {
                targetPlayer.targetPlayer = manager;
                targetPlayer.ChangeState(EPlayerStates.PS_Congratulate);
            }
            return;
        }
        targetPlayer = manager.targetPlayer != null ? manager.targetPlayer : Game.instance.momReference;
    }

    public override void OnExitState()
    {
        base.OnExitState();
        manager.AnimatorResetTrigger(manager.isMom ? "congratulate" : "congratulate_passive");
        if (manager.isMom && Game.instance.player[0].currentStateEnum == EPlayerStates.PS_Congratulate)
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
        bool facing = LookAtUpdate(targetPlayer.transform.position);

        if (!manager.isMom)
        {
            //the player follows Mom: he answers her animation and leaves when she is gone
            if (targetPlayer.currentStateEnum != EPlayerStates.PS_Congratulate && targetPlayer.currentStateEnum != EPlayerStates.PS_Walk)
            {
                manager.ChangeState(EPlayerStates.PS_Idle);
                return;
            }
            if (!started && facing && targetPlayer.currentStateEnum == EPlayerStates.PS_Congratulate)
            {
                started = true;
                manager.AnimatorSetTrigger("congratulate_passive");
            }
            return;
        }

        if (!started)
        {
            if (facing || timeInState > 1f)
            {
                started = true;
                manager.AnimatorSetTrigger("congratulate");
            }
            return;
        }
        animationTime += AnimationDeltaTime();
        if (currentAnimatorStateInfo.IsTag("congratulate"))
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
