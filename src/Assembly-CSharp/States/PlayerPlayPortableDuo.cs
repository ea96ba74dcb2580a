/// <summary>
/// The youtuber records a video playing a handheld console with a friend, who plays beside him.
/// </summary>
public class PlayerPlayPortableDuo : PlayerPlayConsoleDuo
{
    public PlayerPlayPortableDuo(PlayerStateManager m) : base(m)
    {
        playTrigger = "portable_in";
        duoState = EPlayerStates.PS_PlayPortableDuo;
    }
}
