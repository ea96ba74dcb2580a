/// <summary>
/// Payload-free EventMessagingManager message that signals a new-network update by its type alone.
/// </summary>
public class EventUpdateNewNetwork : EventMessagingManager.GameEvent
{
}
