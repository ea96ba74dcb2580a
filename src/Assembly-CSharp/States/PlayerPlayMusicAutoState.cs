/// <summary>
/// A collaborator records his automatic music video: he plays the instrument from a music seat for the recording
/// time of the video and then moves the video on to its next step.
/// </summary>
public class PlayerPlayMusicAutoState : PlayerConsolePlayAutoState
{
    public PlayerPlayMusicAutoState(PlayerStateManager m) : base(m)
    {
        playTrigger = "play_instrument";
    }

    protected override TActionObject GetTarget(OrderQueue order)
    {
        return order.targetObject as TGenericInstrument;
    }

    // Whoever only plays the instrument for fun leaves it to the collaborator who records
    protected override PlayerStateManager GetUser(TActionObject target)
    {
        return target.NextUser();
    }

    protected override void PrepareObject(TActionObject target)
    {
        TakeMusicSeat((TGenericInstrument)target);
    }

    protected override void ReleaseObject()
    {
        FreeMusicSeat((TGenericInstrument)tObject);
    }

    protected override void StartPlaying()
    {
        manager.AnimatorSetInteger("instrument", (int)((TGenericInstrument)tObject).instrument);
        manager.AnimatorSetTrigger(playTrigger);
    }
}
