/// <summary>
/// Mom and the player face each other while Mom gives him a present. Mom's state drives the player's: she puts him in the same
/// state when she arrives and sends him back to idle when she is done.
/// </summary>
public class PlayerPresentState : PlayerCongratulateState
{
    public PlayerPresentState(PlayerStateManager m) : base(m)
    {
        sharedState = EPlayerStates.PS_Present;
        momTrigger = "present_give";
        playerTrigger = "present_receive";
        animationTag = "present";
    }
}
