/*
 * Plays cleaning at the targeted object. Entry picks a left or right cleaning animation from the
 * side the object's start point faces, and shows the estropajo prop. Each update pulls the
 * character to the start point and turns it side-on, leaving for idle once the action is no longer
 * PA_Clean.
 */
using UnityEngine;

public class PlayerCleanState : BasePlayerState
{
    public PlayerCleanState(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        this.tObject = this.manager.currentOrderQueue.targetObject;
        this.manager.currentObject = this.tObject;
        // The side comes from the sign of the start point's forward in the character's local
        // space: a negative x picks left and dir -1.
        if (this.manager.transform.InverseTransformVector((this.tObject as TActionObject).trStart.forward).x < 0f)
        {
            this.manager.AnimatorSetTrigger("clean_left");
            this.dir = -1;
        }
        else
        {
            this.manager.AnimatorSetTrigger("clean_right");
            this.dir = 1;
        }
        if (this.manager.estropajo)
        {
            this.manager.estropajo.SetActive(true);
        }
    }

    public override void OnExitState()
    {
        this.manager.AnimatorResetTrigger("clean_left");
        this.manager.AnimatorResetTrigger("clean_right");
        if (this.manager.estropajo)
        {
            this.manager.estropajo.SetActive(false);
        }
    }

    public override void OnUpdate()
    {
        this.manager.transform.position = Vector3.Lerp(this.manager.transform.position, (this.tObject as TActionObject).trStart.position, Time.deltaTime * 10f);
        Quaternion quaternion = Quaternion.LookRotation((this.tObject as TActionObject).trStart.forward);
        if (this.dir == -1)
        {
            // A yaw offset of 90 degrees, positive for left and negative for right, stands the
            // character side-on to the start point's forward.
            quaternion *= Quaternion.Euler(0f, 90f, 0f);
        }
        else
        {
            quaternion *= Quaternion.Euler(0f, -90f, 0f);
        }
        this.manager.transform.rotation = Quaternion.Lerp(this.manager.transform.rotation, quaternion, Time.deltaTime * 10f);
        if (this.manager.currentAction != EPlayerActions.PA_Clean)
        {
            this.manager.ChangeState(EPlayerStates.PS_Idle);
        }
    }

    private TObject tObject;

    private int dir;
}
