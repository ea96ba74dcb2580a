/*
 * Configures the shared interaction base for ending a collaboration, with only "yes" triggers.
 * Once per entry, for the main player, it acts when the current friend relation value is not 2 and
 * the tagged animation is at least 80% played. It then charges the target's pending collaborator
 * salary, lowers the relation and unlocks ACH_DESPEDIDO.
 */
using UnityEngine;

public class PlayerBreakCollaboratorState : BasePlayerInteractionState
{
    public PlayerBreakCollaboratorState(PlayerStateManager m) : base(m)
    {
        base.associatedState = EPlayerStates.PS_BreakPartner;
        base.associatedAction = EPlayerActions.PA_BreakPartner_Interaction;
        base.associateFriendAction = FriendData.EFriendActions.StopColaboration;
        base.trigger_yes_active = "break_collaborator_active";
        base.trigger_yes_passive = "break_collaborator_passive";
        base.trigger_no_active = string.Empty;
        base.trigger_no_passive = string.Empty;
        base.animationTag = "breakcollaborator";
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        // Reset on entry so each break charges once.
        this.once = false;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (!this.once && Game.instance.GetEngine().youtuber.currentFriendInteraction != null && this.manager.IsMainPlayer && Game.instance.GetEngine().youtuber.currentFriendInteraction.Relation != 2L)
        {
            AnimatorStateInfo currentAnimatorStateInfo = this.manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
            if (currentAnimatorStateInfo.IsTag(this.animationTag) && currentAnimatorStateInfo.normalizedTime >= 0.8f)
            {
                // Latched before the effects so the charge and achievement happen once per entry.
                this.once = true;
                Engine.Get().SpendWithoutCheck(this.targetPlayer.pendingCollaboratorSalary);
                FriendData.DecreaseRelation(Game.instance.GetEngine().youtuber.currentFriendInteraction);
                Logros.Unlock(Logros.LogroID.ACH_DESPEDIDO);
            }
        }
    }

    private bool once;
}
