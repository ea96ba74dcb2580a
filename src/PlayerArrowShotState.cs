/*
 * Plays the shooting animation at a computer target taken from the current order, turning the
 * character to match the computer's shot point. The first frame the arrow-shot animation is seen,
 * it shows a one-time popup whose text depends on the saved arrow count. When the animator is back
 * on idle, the action is cleared and the state returns to idle.
 */
using UnityEngine;

public class PlayerArrowShotState : BasePlayerState
{
    public PlayerArrowShotState(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        this.manager.chrMoveto.Disable();
        this.tObject = this.manager.currentOrderQueue.targetObject;
        // Reset on every entry so the popup shows once per shot.
        this.didEnter = false;
        if (this.manager.previousStateEnum == EPlayerStates.PS_Idle || this.manager.previousStateEnum == EPlayerStates.PS_Walk)
        {
            this.manager.AnimatorSetTrigger("shoot");
        }
        this.manager.chrMoveto.MakeStatic();
    }

    public override void OnExitState()
    {
    }

    public override void OnUpdate()
    {
        Quaternion b = Quaternion.LookRotation((this.tObject as TComputer).trStartShot.forward);
        this.manager.transform.rotation = Quaternion.Lerp(this.manager.transform.rotation, b, Time.deltaTime * 10f);
        AnimatorStateInfo currentAnimatorStateInfo = this.manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
        if (currentAnimatorStateInfo.IsName("anim_arrow_shot") && !this.didEnter)
        {
            this.didEnter = true;
            int num = (int)Engine.Get().savegameData.Arrow_times;
            string text = string.Empty;
            // The saved count picks the line: 0 gives comment_arrow_1, 2 gives comment_arrow_3,
            // and 3 or more stays on comment_arrow_3.
            if (num < 3)
            {
                text = "comment_arrow_" + (num + 1);
            }
            else
            {
                text = "comment_arrow_3";
            }
            UIController.instance.ShowGenericPopupHomo(LocaleManager.getLiteral("comment_arrow_title"), LocaleManager.getLiteral(text), AssetsLoader.Instance.GetImage("Store/Other/arrow_face", string.Empty).sprite, null, 0f, false);
        }
        if (this.didEnter && currentAnimatorStateInfo.IsTag("idle") && !this.manager.root_animator_player.IsInTransition(0))
        {
            this.manager.currentAction = EPlayerActions.PA_None;
            this.manager.ChangeState(EPlayerStates.PS_Idle);
        }
    }

    private TObject tObject;

    private bool didEnter;
}
