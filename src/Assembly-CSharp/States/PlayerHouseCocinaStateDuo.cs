/// <summary>
/// The youtuber records a video cooking with a friend (CocinandoCon), who cooks beside him at the chef desk.
/// </summary>
public class PlayerHouseCocinaStateDuo : PlayerHouseCocinaState
{
    public PlayerHouseCocinaStateDuo(PlayerStateManager m) : base(m)
    {
        cookState = EPlayerStates.PS_HouseCocinaDuo;
        withPartner = true;
    }
}
