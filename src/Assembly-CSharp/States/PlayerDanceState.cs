/*
 * On entry the state picks a dance length, marks the order's object as used and stops the agent.
 * Updates first turn the player to the spot, then start a random dance and complete the order when
 * the time in the state passes the dance length. On exit the object is freed and the dance
 * parameters are cleared.
 */
using UnityEngine;

/// <summary>
/// The player dances on a spot of the dance floor for a while, then goes back to idle.
/// </summary>
public class PlayerDanceState : BasePlayerState
{
    //seconds the player dances (a random time between both)
    public float minDanceTime = 10f;
    public float maxDanceTime = 20f;

    private TObject tObject;

    private EPlayerActions enterAction;

    private float danceTime;

    private bool started;

    public PlayerDanceState(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        started = false;
        enterAction = manager.currentAction;
        tObject = manager.currentOrderQueue != null ? manager.currentOrderQueue.targetObject : null;
        // Float range, so any length from 10 to 20 s, for example 14.3 s.
        danceTime = Random.Range(minDanceTime, maxDanceTime);
        if (tObject != null)
        {
            tObject.isBeingUsed = true;
        }
        if (manager.chrMoveto.GetAgent().isOnNavMesh)
        {
            manager.chrMoveto.GetAgent().isStopped = true;
        }
    }

    public override void OnExitState()
    {
        base.OnExitState();
        if (tObject != null)
        {
            tObject.isBeingUsed = false;
        }
        manager.AnimatorSetBool("dance", false);
        manager.AnimatorResetTrigger("dance_in");
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // With enterAction PA_None the state was entered without an action, and the action is
        // never checked.
        if (enterAction != EPlayerActions.PA_None && manager.currentAction != enterAction)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        TActionObject spot = tObject as TActionObject;
        if (!started)
        {
            bool ready = true;
            if (spot != null && spot.trStart != null)
            {
                // Without a spot the dance starts at once; with one, it starts when facing
                // trStart's forward or after 1 s at most.
                ready = RotateUpdate(Quaternion.LookRotation(spot.trStart.forward)) || timeInState > 1f;
            }
            if (ready)
            {
                started = true;
                // The integer range excludes its maximum, so the index is 0, 1 or 2.
                manager.AnimatorSetInteger("dance_index", Random.Range(0, 3));
                manager.AnimatorSetBool("dance", true);
                manager.AnimatorSetTrigger("dance_in");
            }
            return;
        }

        // timeInState includes the turning time, so the dance itself lasts danceTime minus that
        // time.
        if (timeInState >= danceTime)
        {
            CompleteOrder();
        }
    }
}
