/// <summary>
/// Carries a subscriber-count delta as a 64-bit long for EventMessagingManager listeners.
/// </summary>
public class EventChannelSubsChange : EventMessagingManager.GameEvent
{
    public long deltaSubs;

    public EventChannelSubsChange(long _deltaSubs)
    {
        deltaSubs = _deltaSubs;
    }

}
