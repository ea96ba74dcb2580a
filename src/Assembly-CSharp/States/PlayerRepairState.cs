/*
 * Runs a self-repair of the computer named by the order. Entering marks the computer as in use and
 * disables the navigation agent so the state can place the player itself. Each update slides him
 * to the repair point, or the start point when there is none, and turns him toward the computer.
 * It then plays the repair animation and counts animation time up to repairTime, when the computer
 * is repaired and he goes idle. Leaving frees the computer and rebuilds the agent where he stands.
 */
using UnityEngine;

/// <summary>
/// The player repairs his computer himself (a free repair): he kneels at the repair point for the time of
/// the repair, and the computer gets its lifetime back.
/// </summary>
public class PlayerRepairState : BasePlayerState
{
    //seconds the repair takes
    public float repairTime = 5f;

    private TComputer computer;

    private bool started;

    private bool repairing;

    /// <summary>
    /// Counted with animation time after the turn, not with timeInState, so the turning time does
    /// not count toward repairTime.
    /// </summary>
    private float repairCount;

    public PlayerRepairState(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        started = false;
        repairing = false;
        repairCount = 0f;
        computer = manager.currentOrderQueue != null ? manager.currentOrderQueue.targetObject as TComputer : null;
        // A target that is not a TComputer cancels the action at once, before the computer is
        // marked in use or the agent is disabled.
        if (computer == null)
        {
            manager.CancelCurrentAction();
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }
        computer.isBeingUsed = true;
        manager.currentObject = computer;
        manager.chrMoveto.Disable();
    }

    public override void OnExitState()
    {
        base.OnExitState();
        if (computer != null)
        {
            computer.isBeingUsed = false;
        }
        manager.AnimatorSetBool("repair", false);
        manager.AnimatorResetTrigger("repair_in");
        manager.chrMoveto.MakeAgent();
        // Warping puts the rebuilt agent at the player's current position, which the state moved
        // while the agent was disabled.
        manager.chrMoveto.GetAgent().Warp(manager.transform.position);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (manager.currentAction != EPlayerActions.PA_Repair)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        Transform trRepair = computer.trStartRepair != null ? computer.trStartRepair : computer.trStart;
        if (trRepair != null)
        {
            manager.transform.position = Vector3.Lerp(manager.transform.position, trRepair.position, Time.deltaTime * 10f);
            // The facing runs from the repair point to the computer on the flat plane.
            Vector3 toComputer = computer.transform.position - trRepair.position;
            toComputer.y = 0f;
            // If the two points nearly coincide (squared distance of 0.0001 or less), the repair
            // point's forward is used so LookRotation never gets a zero vector.
            Quaternion wantedRot = toComputer.sqrMagnitude > 0.0001f ? Quaternion.LookRotation(toComputer.normalized) : Quaternion.LookRotation(trRepair.forward);
            if (!started && (RotateUpdate(wantedRot) || timeInState > 1f))
            {
                started = true;
            }
        }
        else
        {
            // With no repair point, the repair starts at once without moving or turning.
            started = true;
        }
        if (!started)
        {
            return;
        }
        if (!repairing)
        {
            repairing = true;
            manager.AnimatorSetBool("repair", true);
            manager.AnimatorSetTrigger("repair_in");
        }

        repairCount += AnimationDeltaTime();
        if (repairCount >= repairTime)
        {
            computer.Repair();
            manager.AnimatorSetBool("repair", false);
            manager.currentAction = EPlayerActions.PA_None;
            manager.ChangeState(EPlayerStates.PS_Idle);
        }
    }
}
