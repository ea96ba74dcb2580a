/*
 * Plays box opening at the targeted action object. Both animation triggers are set at entry and
 * the character turns toward the object's start point. Once the intro animation has been reached,
 * the state leaves for idle as soon as the current action is no longer box opening.
 */
using UnityEngine;

public class PlayerBoxOpenState : BasePlayerState
{
    public PlayerBoxOpenState(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        this.didEnter = false;
        this.tObject = this.manager.currentOrderQueue.targetObject;
        this.wantedRot = Quaternion.LookRotation((this.tObject as TActionObject).trStart.forward);
        this.manager.AnimatorSetTrigger("box_open");
        this.manager.AnimatorSetTrigger("finish_box_open");
    }

    public override void OnExitState()
    {
        // Clearing unconsumed triggers stops them from firing in a later state.
        this.manager.AnimatorResetTrigger("box_open");
        this.manager.AnimatorResetTrigger("finish_box_open");
    }

    public override void OnUpdate()
    {
        AnimatorStateInfo currentAnimatorStateInfo = this.manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
        this.manager.transform.rotation = Quaternion.Lerp(this.manager.transform.rotation, this.wantedRot, Time.deltaTime * 15f);
        if (!this.didEnter && currentAnimatorStateInfo.IsName("anim_box_intro"))
        {
            this.didEnter = true;
        }
        if (this.didEnter && this.manager.currentAction != EPlayerActions.PA_BoxOpen)
        {
            this.manager.ChangeState(EPlayerStates.PS_Idle);
        }
    }

    private TObject tObject;

    private Quaternion wantedRot;

    private bool didEnter;
}
