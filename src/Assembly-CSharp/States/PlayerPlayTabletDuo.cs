/// <summary>
/// The youtuber records a video playing a tablet with a friend, who plays beside him.
/// </summary>
public class PlayerPlayTabletDuo : PlayerPlayConsoleDuo
{
    public PlayerPlayTabletDuo(PlayerStateManager m) : base(m)
    {
        playTrigger = "tablet_in";
        duoState = EPlayerStates.PS_PlayTabletDuo;
    }
}
