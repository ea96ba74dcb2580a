/// <summary>
/// Carries a UIGenericScreen reference as an EventMessagingManager message for screen-in listeners.
/// </summary>
public class EventScreen_IN : EventMessagingManager.GameEvent
{
    public UIGenericScreen screen;

    public EventScreen_IN(UIGenericScreen _screen)
    {
        screen = _screen;
    }

}
