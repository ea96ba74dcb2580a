/*
 * Runs a paired scene between the mom character and the main player. When mom enters this state
 * she also forces player 0 into it, and each side targets the other. Each side first settles into
 * an idle-tagged animation; when both are ready, mom gets the "bronca" trigger and the other side
 * gets "humiliated". During the bronca-tagged animation each turns toward its target, and mom
 * counts a short timer down and returns to idle, which on her exit also releases player 0.
 */
using UnityEngine;
using UnityEngine.AI;

public class PlayerBroncaState : BasePlayerState
{
    public PlayerBroncaState(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        if (this.manager.isMom)
        {
            // Unity object truthiness: a missing or destroyed estropajo is skipped.
            if (this.manager.estropajo)
            {
                this.manager.estropajo.SetActive(false);
            }
            // Player 0 is pointed at mom before being switched into this state.
            Game.instance.player[0].targetPlayer = this.manager;
            Game.instance.player[0].ChangeState(EPlayerStates.PS_Bronca);
            this.targetPlayer = Game.instance.player[0];
            return;
        }
        // Non-mom characters always pair with the shared mom reference.
        this.targetPlayer = Game.instance.momReference;
    }

    public override void OnExitState()
    {
        if (this.manager.isMom && Game.instance.player[0].currentStateEnum == EPlayerStates.PS_Bronca)
        {
            Game.instance.player[0].ChangeState(EPlayerStates.PS_Idle);
        }
        if (this.manager.isMom && this.manager.estropajo)
        {
            this.manager.estropajo.SetActive(false);
        }
    }

    public override void OnUpdate()
    {
        AnimatorStateInfo currentAnimatorStateInfo = this.manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
        if (!this.manager.isMom)
        {
            if (currentAnimatorStateInfo.IsTag("walk") && !this.manager.root_animator_player.IsInTransition(0))
            {
                this.manager.AnimatorSetTrigger("idle");
            }
        }
        else if (currentAnimatorStateInfo.IsTag("walk") && !this.manager.root_animator_player.IsInTransition(0))
        {
            this.manager.AnimatorSetTrigger("idle");
        }
        // The partner counts as ready only if it is also in this state and idle with no transition
        // pending.
        bool flag = this.targetPlayer != null && this.targetPlayer.currentState != null && this.targetPlayer.currentState is PlayerBroncaState;
        flag = (flag && (this.targetPlayer.currentState as PlayerBroncaState).ReadyToStartAnimation());
        if (this.ReadyToStartAnimation() && flag)
        {
            if (this.manager.isMom)
            {
                this.manager.AnimatorSetTrigger("bronca");
            }
            else
            {
                this.manager.AnimatorSetTrigger("humiliated");
            }
            // Reset every frame both sides are still idle, so the countdown starts from 0.0125
            // once the bronca animation runs.
            this.timeToExit = 0.0125f;
        }
        if (!this.manager.root_animator_player.IsInTransition(0) && currentAnimatorStateInfo.IsTag("bronca"))
        {
            if (this.targetPlayer != null)
            {
                Vector3 direction = this.targetPlayer.transform.position - this.manager.transform.position;
                direction.y = 0f;
                Quaternion b = Quaternion.LookRotation(direction.normalized);
                // Quaternion.Lerp clamps t to 1, so any engine delta_time of 0.002 or more snaps
                // straight to facing the target.
                this.manager.transform.rotation = Quaternion.Lerp(this.manager.transform.rotation, b, Game.instance.GetEngine().delta_time * 500f);
            }
            if (this.manager.isMom)
            {
                this.timeToExit -= Game.instance.GetEngine().delta_time;
                if (this.timeToExit <= 0f)
                {
                    this.manager.currentAction = EPlayerActions.PA_None;
                    this.manager.ChangeState(EPlayerStates.PS_Idle);
                }
            }
        }
    }

    public bool ReadyToStartAnimation()
    {
        AnimatorStateInfo currentAnimatorStateInfo = this.manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
        return currentAnimatorStateInfo.IsTag("idle") && !this.manager.root_animator_player.IsInTransition(0);
    }

    public bool IsInAnimation()
    {
        AnimatorStateInfo currentAnimatorStateInfo = this.manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
        return currentAnimatorStateInfo.IsTag("bronca");
    }

    private PlayerStateManager targetPlayer;

    private float timeToExit;
}
