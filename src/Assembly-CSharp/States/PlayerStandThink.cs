using UnityEngine;

/// <summary>
/// The player stands thinking the idea of his video. The youtuber's Thinking action opens the creativity
/// screen (or, for an automatic video, lets the video go on); when the video moves on, its next order takes
/// the player out of the state.
/// </summary>
public class PlayerStandThink : BasePlayerState
{
    public PlayerStandThink(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        if (manager.chrMoveto.GetAgent().isOnNavMesh)
        {
            manager.chrMoveto.GetAgent().isStopped = true;
        }
        manager.AnimatorSetBool("think", true);
    }

    public override void OnExitState()
    {
        base.OnExitState();
        manager.AnimatorSetBool("think", false);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (manager.currentAction != EPlayerActions.PA_StandThink)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }
        VideoMaker vm = Engine.Get().GetCurrentWorkingVideo(manager.youtuberID);
        if (vm == null)
        {
            manager.currentAction = EPlayerActions.PA_None;
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }
        AnimatorStateInfo stateInfo = manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
        if (manager.root_animator_player.IsInTransition(0) || stateInfo.IsTag("walk"))
        {
            return;
        }
        if (manager.youtuber.nextAction == YoutuberController.YoutuberAction.Thinking)
        {
            manager.youtuber.JumpState(YoutuberController.YoutuberAction.Thinking, manager);
        }
    }
}
