/*
 * Holds the player still until he has an active order. Entering stops the NavMesh agent and zeroes
 * the walking blend values, and each update hands control to the walk state once the current
 * action and its order queue are both set and the queue is active.
 */
using UnityEngine;

/// <summary>
/// The player stands. When he is given an action (an order of the queue or of his AI) he walks to do it.
/// </summary>
public class PlayerIdleState : BasePlayerState
{
    public PlayerIdleState(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        // The agent is only touched while it is on the NavMesh, because Unity reports an error
        // when isStopped is set on an agent that is off one.
        if (manager.chrMoveto.GetAgent().isOnNavMesh)
        {
            manager.chrMoveto.GetAgent().isStopped = true;
            manager.chrMoveto.GetAgent().speed = 0f;
        }
        manager.AnimatorSetFloat("vely", 0f);
        manager.AnimatorSetFloat("velx", 0f);
        manager.AnimatorResetTrigger("walk");
        AnimatorStateInfo stateInfo = manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
        // The idle trigger fires only when the base layer is not already in an idle-tagged state,
        // so a running idle loop is not restarted.
        if (!stateInfo.IsTag("idle"))
        {
            manager.AnimatorSetTrigger("idle");
        }
        if (!manager.isFriend && manager.youtuber != null && manager.youtuber.action == YoutuberController.YoutuberAction.Walking)
        {
            manager.youtuber.setAction(YoutuberController.YoutuberAction.Idle);
        }
    }

    public override void OnExitState()
    {
        base.OnExitState();
        manager.AnimatorResetTrigger("idle");
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (manager.currentAction == EPlayerActions.PA_None || manager.currentOrderQueue == null)
        {
            return;
        }
        if (!manager.currentOrderQueue.isActive)
        {
            return;
        }
        manager.ChangeState(EPlayerStates.PS_Walk);
    }
}
