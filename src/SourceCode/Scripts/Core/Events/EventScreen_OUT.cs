/// <summary>
/// Carries a UIGenericScreen reference as an EventMessagingManager message for screen-out
/// listeners.
/// </summary>
public class EventScreen_OUT : EventMessagingManager.GameEvent
{
    public UIGenericScreen screen;

    public EventScreen_OUT(UIGenericScreen _screen)
    {
        screen = _screen;
    }

}
