/*
 * Drives the character into a window. On entry it locks movement and picks the window target. Each
 * frame it pulls the character toward the window's inner end point. Once the arrow-in animation
 * has played and the animator is back on an idle-tagged state, it hands control to the idle state.
 */
using UnityEngine;

public class PlayerArrowInState : BasePlayerState
{
    public PlayerArrowInState(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        this.manager.chrMoveto.Disable();
        // First TWindow in the game's object list; OnUpdate casts this to TWindow.
        this.tObject = Game.instance.tObjects.Find((TObject o) => o is TWindow);
        if (this.manager.previousStateEnum == EPlayerStates.PS_Idle || this.manager.previousStateEnum == EPlayerStates.PS_Walk)
        {
            this.manager.AnimatorSetTrigger("in");
        }
    }

    public override void OnExitState()
    {
        this.manager.chrMoveto.MakeStatic();
    }

    public override void OnUpdate()
    {
        Vector3 position = (this.tObject as TWindow).trEndInner.position;
        this.manager.transform.position = Vector3.Lerp(this.manager.transform.position, position, Time.deltaTime * 10f);
        AnimatorStateInfo currentAnimatorStateInfo = this.manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
        if (currentAnimatorStateInfo.IsName("anim_arrow_in") && !this.didEnter)
        {
            this.didEnter = true;
        }
        if (this.didEnter && currentAnimatorStateInfo.IsTag("idle") && !this.manager.root_animator_player.IsInTransition(0))
        {
            this.manager.ChangeState(EPlayerStates.PS_Idle);
        }
    }

    public TObject tObject;

    private bool didEnter;
}
