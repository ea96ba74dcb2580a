using UnityEngine;

/// <summary>
/// The player answers an interview: he faces the interviewer and talks while the interview is being recorded
/// (or, at a convention, for the time of the interview).
/// </summary>
public class PlayerInterviewState : BasePlayerState
{
    //seconds an interview lasts when nobody records it
    public float interviewTime = 8f;

    private PlayerStateManager interviewer;

    private bool started;

    public PlayerInterviewState(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        started = false;
        //the interviewer is the player who has this one as his target
        interviewer = null;
        if (manager.targetPlayer != null && manager.targetPlayer != manager && manager.targetPlayer.targetPlayer == manager)
        {
            interviewer = manager.targetPlayer;
        }
        if (manager.chrMoveto.GetAgent().isOnNavMesh)
        {
            manager.chrMoveto.GetAgent().isStopped = true;
        }
    }

    public override void OnExitState()
    {
        base.OnExitState();
        manager.AnimatorSetBool("interview", false);
        manager.AnimatorResetTrigger("interview_in");
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        bool recorded = interviewer != null && interviewer.currentStateEnum == EPlayerStates.PS_RecordInterview && interviewer.targetPlayer == manager;
        bool facing = true;
        if (interviewer != null)
        {
            facing = LookAtUpdate(interviewer.transform.position);
        }
        if (!started && (facing || timeInState > 1f))
        {
            started = true;
            timeInState = 0f;
            manager.AnimatorSetBool("interview", true);
            manager.AnimatorSetTrigger("interview_in");
        }
        if (!started || recorded)
        {
            return;
        }
        if (interviewer != null && interviewer.currentStateEnum != EPlayerStates.PS_Walk)
        {
            //the interviewer has finished recording
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }
        if (interviewer == null && timeInState >= interviewTime)
        {
            CompleteOrder();
        }
    }
}
