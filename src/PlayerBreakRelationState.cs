/*
 * Configures the shared interaction base for ending a relation, with only "yes" triggers and the
 * "break" tag. Two latches split the work. The relation is lowered on the first update where the
 * main player's current friend relation value is not 2, without waiting for the animation. A
 * speech bubble chosen by success and by who is asking is shown once the tagged animation passes
 * 40%.
 */
using UnityEngine;

public class PlayerBreakRelationState : BasePlayerInteractionState
{
    public PlayerBreakRelationState(PlayerStateManager m) : base(m)
    {
        base.associatedState = EPlayerStates.PS_BreakRelation;
        base.associatedAction = EPlayerActions.PA_BreakRelation_Interaction;
        base.associateFriendAction = FriendData.EFriendActions.StopRelation;
        base.trigger_yes_active = "break_relation_active";
        base.trigger_yes_passive = "break_relation_passive";
        base.trigger_no_active = string.Empty;
        base.trigger_no_passive = string.Empty;
        base.animationTag = "break";
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        // Both latches reset on entry so each break lowers the relation and shows a bubble once.
        this.once = false;
        this.once2 = false;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (!this.once && Game.instance.GetEngine().youtuber.currentFriendInteraction != null && this.manager.IsMainPlayer && Game.instance.GetEngine().youtuber.currentFriendInteraction.Relation != 2L)
        {
            // Set before lowering so the decrease happens once per entry.
            this.once = true;
            FriendData.DecreaseRelation(Game.instance.GetEngine().youtuber.currentFriendInteraction);
        }
        if (!this.once2)
        {
            AnimatorStateInfo currentAnimatorStateInfo = this.manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
            // This is earlier than the 80% point the ask states use.
            if (currentAnimatorStateInfo.IsTag(this.animationTag) && currentAnimatorStateInfo.normalizedTime > 0.4f)
            {
                this.once2 = true;
                if (base.GetSuccess())
                {
                    if (this.manager.IsMainPlayer)
                    {
                        this.manager.uiBubble.SetOnce(16, 4f);
                    }
                    else
                    {
                        this.manager.uiBubble.SetOnce(20, 4f);
                    }
                }
                else if (this.manager.IsMainPlayer)
                {
                    this.manager.uiBubble.SetOnce(22, 4f);
                }
                else
                {
                    this.manager.uiBubble.SetOnce(16, 4f);
                }
            }
        }
    }

    private bool once;

    private bool once2;
}
