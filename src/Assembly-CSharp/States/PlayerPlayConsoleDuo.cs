/// <summary>
/// The youtuber records a video playing a console with a friend (Live_GamingWFriends): he plays at the console
/// while the youtuber's Recording action runs the recording, and calls the friend of the video, who plays beside
/// him in the same state until the youtuber leaves it.
/// </summary>
public class PlayerPlayConsoleDuo : BasePlayerDuoState
{
    public PlayerPlayConsoleDuo(PlayerStateManager m) : base(m)
    {
        playTrigger = "play_console";
        duoState = EPlayerStates.PS_PlayConsoleDuo;
        partnerSide = 0.7f;
    }

    /// <summary>
    /// Whether the device can be used to record now
    /// </summary>
    protected virtual bool IsDeviceReady(TGenericConsole device)
    {
        return true;
    }

    protected override TActionObject GetTarget(OrderQueue order)
    {
        return order.targetObject as TGenericConsole;
    }

    protected override bool PrepareObject(OrderQueue order, TActionObject target)
    {
        if (!IsDeviceReady((TGenericConsole)target))
        {
            PauseOrCancelAction(order);
            return false;
        }
        return true;
    }

    protected override void JoinPartner(TActionObject target)
    {
        manager.currentObject = target;
    }

    protected override void StartPlaying()
    {
        if (!isPartner && !(tObject is TComputer))
        {
            Game.instance.SetConsoleOntheTable((TGenericConsole)tObject);
        }
        base.StartPlaying();
    }
}
