/// <summary>
/// Reuses the kiss interaction unchanged except for its state, player action, friend action, the
/// four answer triggers and the animation tag, which all name the super kiss variants.
/// </summary>
public class PlayerSuperKissState : PlayerKissState
{
    public PlayerSuperKissState(PlayerStateManager m) : base(m)
    {
        associatedState = EPlayerStates.PS_SuperKiss;
        associatedAction = EPlayerActions.PA_SuperKiss_Interaction;
        associateFriendAction = FriendData.EFriendActions.SuperKiss;
        trigger_yes_active = "superkiss_yes_active";
        trigger_yes_passive = "superkiss_yes_passive";
        trigger_no_active = "superkiss_no_active";
        trigger_no_passive = "superkiss_no_passive";
        animationTag = "superkiss";
    }
}
