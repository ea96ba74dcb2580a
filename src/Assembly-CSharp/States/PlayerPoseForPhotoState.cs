/*
 * Keeps the player at the photocall spot for a timed pose. Entering stops his navmesh agent. Each
 * update slides him toward the spot's start point and turns him to its facing, then starts one of
 * three random poses. Once poseTime has passed from the start of the pose, the order is completed.
 * If the current action stops being PA_Pose, he goes back to idle.
 */
using UnityEngine;

/// <summary>
/// The player poses for the photographers at the photocall spot, then goes back to idle.
/// </summary>
public class PlayerPoseForPhotoState : BasePlayerState
{
    //seconds the player poses
    public float poseTime = 5f;

    private TObject tObject;

    private bool started;

    public PlayerPoseForPhotoState(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        started = false;
        // Without an order queue tObject stays null, and the player poses where he stands with no
        // move or turn.
        tObject = manager.currentOrderQueue != null ? manager.currentOrderQueue.targetObject : null;
        if (manager.chrMoveto.GetAgent().isOnNavMesh)
        {
            manager.chrMoveto.GetAgent().isStopped = true;
        }
    }

    public override void OnExitState()
    {
        base.OnExitState();
        manager.AnimatorSetBool("pose", false);
        manager.AnimatorResetTrigger("pose_in");
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (manager.currentAction != EPlayerActions.PA_Pose)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        TActionObject spot = tObject as TActionObject;
        if (spot != null && spot.trStart != null)
        {
            manager.transform.position = Vector3.Lerp(manager.transform.position, spot.trStart.position, Time.deltaTime * 10f);
        }
        if (!started)
        {
            bool ready = true;
            if (spot != null && spot.trStart != null)
            {
                // The pose starts when the turn is done, or after at most one second, so a turn
                // that never finishes cannot hold it up.
                ready = RotateUpdate(Quaternion.LookRotation(spot.trStart.forward)) || timeInState > 1f;
            }
            if (ready)
            {
                started = true;
                // Resetting the time makes poseTime count from the start of the pose: with the
                // default 5, it ends 5 seconds after the pose begins.
                timeInState = 0f;
                // Random.Range with int bounds excludes the upper one, so the index is 0, 1 or 2.
                manager.AnimatorSetInteger("pose_index", Random.Range(0, 3));
                manager.AnimatorSetBool("pose", true);
                manager.AnimatorSetTrigger("pose_in");
            }
            return;
        }

        if (timeInState >= poseTime)
        {
            CompleteOrder();
        }
    }
}
