/*
 * Configures the shared interaction base for asking to get engaged. Each update may raise the main
 * player's current friend relation. Once per entry, past 80% of the tagged animation, it shows a
 * bubble chosen by success and by who is asking, and on success it turns on the fxcorazoncitos
 * effect.
 */
using UnityEngine;

public class PlayerAskEngageState : BasePlayerInteractionState
{
    public PlayerAskEngageState(PlayerStateManager m) : base(m)
    {
        base.associatedState = EPlayerStates.PS_AskEngage;
        base.associatedAction = EPlayerActions.PA_AskEngage_Interaction;
        base.associateFriendAction = FriendData.EFriendActions.AskEngage;
        base.trigger_yes_active = "ask_engage_yes_active";
        base.trigger_yes_passive = "ask_engage_yes_passive";
        base.trigger_no_active = "ask_engage_no_active";
        base.trigger_no_passive = "ask_engage_no_passive";
        base.animationTag = "askengage";
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        // Cleared on entry so each ask gets its own bubble.
        this.once = false;
        // Only characters not flagged as friend, mom or Xaxa add the engage ask to the event
        // controller.
        if (!this.manager.isFriend && !this.manager.isMom && !this.manager.isXaxa && this.success)
        {
            Game.instance.GetEngine().eventController.AddRelationAction(FriendData.EFriendActions.AskEngage);
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // Unlike the date and relation asks, this needs relation value 5 and the full next level,
        // not 95% of it; with a next level of 100, level 99 does not qualify.
        if (this.success && Game.instance.GetEngine().youtuber.currentFriendInteraction != null && this.manager.IsMainPlayer && Game.instance.GetEngine().youtuber.currentFriendInteraction.Relation == 5L && Game.instance.GetEngine().youtuber.currentFriendInteraction.Level >= FriendData.GetNextLevel(Game.instance.GetEngine().youtuber.currentFriendInteraction))
        {
            AnimatorStateInfo currentAnimatorStateInfo = this.manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
            // Raise only once the tagged animation is at least 80% played.
            if (currentAnimatorStateInfo.IsTag(this.animationTag) && currentAnimatorStateInfo.normalizedTime >= 0.8f)
            {
                FriendData.IncreaseRelation(Game.instance.GetEngine().youtuber.currentFriendInteraction, true);
            }
        }
        if (!this.once)
        {
            AnimatorStateInfo currentAnimatorStateInfo = this.manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
            if (currentAnimatorStateInfo.IsTag(this.animationTag) && currentAnimatorStateInfo.normalizedTime > 0.8f)
            {
                // Latched so the bubble and effect are set once per entry.
                this.once = true;
                if (base.GetSuccess())
                {
                    if (this.manager.IsMainPlayer)
                    {
                        this.manager.uiBubble.SetOnce(20, 4f);
                        this.manager.fxcorazoncitos.gameObject.SetActive(true);
                    }
                    else
                    {
                        this.manager.uiBubble.SetOnce(2, 4f);
                        this.manager.fxcorazoncitos.gameObject.SetActive(true);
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
}
