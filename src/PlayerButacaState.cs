/*
 * Seats the character on the targeted object, rejecting it if it is already in use. A successful
 * entry claims the object, stores the current position and turns off the NavMeshAgent and
 * movement. Each update rotates toward the object's start point and fires the sit-in trigger once.
 * The state stays while the action is PA_Butaca, moves to talk for a talk interaction and goes to
 * idle otherwise.
 */
using UnityEngine;
using UnityEngine.AI;

public class PlayerButacaState : BasePlayerState
{
    public PlayerButacaState(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        this.once = false;
        this.ok = false;
        this.tObject = this.manager.currentOrderQueue.targetObject;
        if (this.tObject.isBeingUsed)
        {
            this.manager.currentAction = EPlayerActions.PA_None;
            this.manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }
        // ok marks that this entry holds the claim, so OnExitState only releases the seat and
        // restores position for a seat it took.
        this.ok = true;
        this.tObject.isBeingUsed = true;
        if (!this.manager.isFriend)
        {
            this.manager.currentOrder = EOrderActions.OA_None;
        }
        this.manager.currentObject = this.tObject;
        NavMeshAgent component = this.manager.GetComponent<NavMeshAgent>();
        component.enabled = false;
        this.manager.chrMoveto.Disable();
        this.originalPos = this.manager.transform.position;
    }

    public override void OnExitState()
    {
        if (this.ok)
        {
            this.tObject.isBeingUsed = false;
            this.manager.transform.position = this.originalPos;
        }
    }

    public override void OnUpdate()
    {
        Quaternion lhs = Quaternion.LookRotation((this.manager.currentObject as TActionObject).trStart.forward);
        // The trigger fires once, on the first update where base.RotateUpdate returns true.
        if (base.RotateUpdate(lhs) && !this.once)
        {
            this.once = true;
            this.manager.AnimatorSetTrigger("butaca_in");
        }
        if (this.manager.currentAction == EPlayerActions.PA_Butaca)
        {
            return;
        }
        if (this.manager.currentAction == EPlayerActions.PA_Talk_Interaction)
        {
            this.manager.ChangeState(EPlayerStates.PS_Talk);
            return;
        }
        this.manager.ChangeState(EPlayerStates.PS_Idle);
    }

    private Vector3 originalPos;

    private bool ok;

    private TObject tObject;

    private bool once;
}
