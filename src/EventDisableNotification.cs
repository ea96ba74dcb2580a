/// <summary>
/// Carries the UINotification.EType that a listener should disable, as an EventMessagingManager
/// message.
/// </summary>
public class EventDisableNotification : EventMessagingManager.GameEvent
{
    public UINotification.EType type;
    public EventDisableNotification(UINotification.EType _type)
    {
        type = _type;
    }

}
