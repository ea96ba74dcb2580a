/// <summary>
/// The youtuber records a video playing on his PC with a friend, who plays beside him.
/// </summary>
public class PlayerPlayPcDuo : PlayerPlayConsoleDuo
{
    public PlayerPlayPcDuo(PlayerStateManager m) : base(m)
    {
        playTrigger = "play_pc";
        duoState = EPlayerStates.PS_PlayComputerDuo;
        partnerSide = 0.8f;
    }

    /// <summary>
    /// The PC records when its group is complete and it is not rendering or uploading another video
    /// </summary>
    protected override bool IsDeviceReady(TGenericConsole device)
    {
        TComputer computer = device as TComputer;
        if (computer == null)
        {
            return false;
        }
        computer.UpdateIsComplete();
        return Game.instance.IsPCGroupComplete(computer.GetGroup()) && !Game.instance.IsComputerRenderingOrUploading(computer);
    }
}
