/// <summary>
/// Configures the shared interaction base for asking to collaborate, with its own triggers and the
/// "askcol" tag. After the base update, on an update where the interaction succeeded for the main
/// player and the current friend relation value is 2, it raises that relation. It then signs a
/// contract using the friend's youtuber ID and the target player's pending duration and salary.
/// </summary>
public class PlayerAskCollaborationState : BasePlayerInteractionState
{
    public PlayerAskCollaborationState(PlayerStateManager m) : base(m)
    {
        base.associatedState = EPlayerStates.PS_AskCollaboration;
        base.associatedAction = EPlayerActions.PA_AskCollaboration_Interaction;
        base.associateFriendAction = FriendData.EFriendActions.AskColaboration;
        base.trigger_yes_active = "ask_col_yes_active";
        base.trigger_yes_passive = "ask_col_yes_passive";
        base.trigger_no_active = "ask_col_active_no";
        base.trigger_no_passive = "ask_col_passive_no";
        base.animationTag = "askcol";
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        DAO.Friend_data currentFriendInteraction = Engine.Get().youtuber.currentFriendInteraction;
        if (this.success && this.manager.IsMainPlayer && currentFriendInteraction != null && currentFriendInteraction.Relation == 2L)
        {
            YoutuberController youtuberController = YoutuberDAO.GetYoutuberController(currentFriendInteraction.Youtuber);
            FriendData.IncreaseRelation(currentFriendInteraction, false);
            Engine.Get().collaborators.NewContract(youtuberController.GetID(), this.targetPlayer.pendingCollaboratorDuration, this.targetPlayer.pendingCollaboratorSalary);
        }
    }
}
