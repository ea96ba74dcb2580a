/*
 * Plays the exit through a window and then removes the character. It turns the character to face
 * along the window's inner end point. After the arrow-out animation starts, it pulls the character
 * toward the window's outer start point until the animator returns to an idle-tagged state. Then
 * it resets the character, drops it from the friends list, resets the intruder arrow and destroys
 * its GameObject.
 */
using System;
using UnityEngine;

public class PlayerArrowOutState : BasePlayerState
{
    public PlayerArrowOutState(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        this.manager.chrMoveto.Disable();
        this.tObject = Game.instance.tObjects.Find((TObject o) => o is TWindow);
        if (this.manager.previousStateEnum == EPlayerStates.PS_Idle || this.manager.previousStateEnum == EPlayerStates.PS_Walk)
        {
            this.manager.AnimatorSetTrigger("out");
        }
    }

    public override void OnExitState()
    {
        this.manager.chrMoveto.MakeStatic();
    }

    public override void OnUpdate()
    {
        Quaternion b = Quaternion.LookRotation((this.tObject as TWindow).trEndInner.forward);
        this.manager.transform.rotation = Quaternion.Lerp(this.manager.transform.rotation, b, Time.deltaTime * 10f);
        AnimatorStateInfo currentAnimatorStateInfo = this.manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
        if (currentAnimatorStateInfo.IsName("anim_arrow_out") && !this.didEnter)
        {
            this.didEnter = true;
        }
        // Movement toward the outside waits for the animation to begin, so at first the character
        // only turns in place.
        if (this.didEnter)
        {
            Vector3 position = (this.tObject as TWindow).trStartOuter.position;
            this.manager.transform.position = Vector3.Lerp(this.manager.transform.position, position, Time.deltaTime * 15f);
            if (currentAnimatorStateInfo.IsTag("idle") && !this.manager.root_animator_player.IsInTransition(0))
            {
                this.manager.currentAction = EPlayerActions.PA_None;
                this.manager.ChangeState(EPlayerStates.PS_Idle);
                if (Game.instance.friends.Contains(this.manager))
                {
                    Game.instance.friends.Remove(this.manager);
                }
                Game.instance.GetEngine().unexpectedIntruders.ResetArrow();
                // Unity destroys the object at the end of the frame, so the calls above still run
                // against a live manager.
                UnityEngine.Object.Destroy(this.manager.gameObject);
            }
        }
    }

    public TObject tObject;

    private bool didEnter;
}
