/// <summary>
/// Carries a view-count delta as a 64-bit long for EventMessagingManager listeners.
/// </summary>
public class EventChannelViewsChange : EventMessagingManager.GameEvent
{
    public long deltaViews;

    public EventChannelViewsChange(long _deltaViews)
    {
        deltaViews = _deltaViews;
    }

}
