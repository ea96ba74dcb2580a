/// <summary>
/// Payload-free EventMessagingManager message, so listeners can react only to its arrival.
/// </summary>
public class EventUpdate : EventMessagingManager.GameEvent
{
}
