/// <summary>
/// Reuses the kiss interaction as a hug by changing its state, action, friend action, animator
/// triggers, animation tag and success bubbles, and by turning off the hearts effect.
/// </summary>
public class PlayerHugState : PlayerKissState
{
    public PlayerHugState(PlayerStateManager m) : base(m)
    {
        associatedState = EPlayerStates.PS_Hug;
        associatedAction = EPlayerActions.PA_Hug_Interaction;
        associateFriendAction = FriendData.EFriendActions.Hug;
        trigger_yes_active = "hug_yes_active";
        trigger_yes_passive = "hug_yes_passive";
        trigger_no_active = "hug_no_active";
        trigger_no_passive = "hug_no_passive";
        animationTag = "hug";
        successBubble = 2;
        successBubbleOther = 17;
        showHearts = false;
    }
}
