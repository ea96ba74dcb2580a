/// <summary>
/// Payload-free EventMessagingManager message, so receivers can react only to its type.
/// </summary>
public class EventEndTimeEvent : EventMessagingManager.GameEvent
{
}
