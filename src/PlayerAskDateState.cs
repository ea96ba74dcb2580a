/*
 * Configures the shared interaction base for asking a date. On a successful entry it records the
 * ask. Each update may raise the main player's current friend relation and, once per entry, shows
 * a speech bubble chosen by success and by who is asking.
 */
using UnityEngine;

public class PlayerAskDateState : BasePlayerInteractionState
{
    public PlayerAskDateState(PlayerStateManager m) : base(m)
    {
        base.associatedState = EPlayerStates.PS_AskDate;
        base.associatedAction = EPlayerActions.PA_AskDate_Interaction;
        base.associateFriendAction = FriendData.EFriendActions.AskDate;
        base.trigger_yes_active = "ask_date_yes_active";
        base.trigger_yes_passive = "ask_date_yes_passive";
        base.trigger_no_active = "ask_date_no_active";
        base.trigger_no_passive = "ask_date_no_passive";
        base.animationTag = "askdate";
    }

    public override void OnEnterState()
    {
        // Base entry runs first, so success is read after it.
        base.OnEnterState();
        this.once = false;
        // Only characters not flagged as friend, mom or Xaxa count toward events, objectives and
        // the asked-date event.
        if (!this.manager.isFriend && !this.manager.isMom && !this.manager.isXaxa && this.success)
        {
            Game.instance.GetEngine().eventController.AddRelationAction(FriendData.EFriendActions.AskDate);
            Game.instance.GetEngine().lifeObjectives.CheckObjective("_mission_personality_romantic");
            PlayerStateManager.OnEvent_AskedDate(this.targetPlayer.youtuber.GetID());
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // Raise only when the relation value is 2 and the level is at least 95% of the next level;
        // for example, if the next level is 100, level 95 qualifies and 94 does not.
        if (Game.instance.GetEngine().youtuber.currentFriendInteraction != null && this.manager.IsMainPlayer && Game.instance.GetEngine().youtuber.currentFriendInteraction.Relation == 2L && (float)Game.instance.GetEngine().youtuber.currentFriendInteraction.Level >= FriendData.GetNextLevel(Game.instance.GetEngine().youtuber.currentFriendInteraction) * 0.95f && this.success)
        {
            AnimatorStateInfo currentAnimatorStateInfo = this.manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
            // Also wait until the tagged animation is 80% played.
            if (currentAnimatorStateInfo.IsTag(this.animationTag) && currentAnimatorStateInfo.normalizedTime >= 0.8f)
            {
                FriendData.IncreaseRelation(Game.instance.GetEngine().youtuber.currentFriendInteraction, true);
            }
        }
        if (!this.once)
        {
            AnimatorStateInfo currentAnimatorStateInfo = this.manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
            // Latch so the bubble is set once per entry, even though normalizedTime keeps rising.
            if (currentAnimatorStateInfo.IsTag(this.animationTag) && currentAnimatorStateInfo.normalizedTime > 0.8f)
            {
                this.once = true;
                if (base.GetSuccess())
                {
                    if (this.manager.IsMainPlayer)
                    {
                        this.manager.uiBubble.SetOnce(20, 4f);
                    }
                    else
                    {
                        this.manager.uiBubble.SetOnce(2, 4f);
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
