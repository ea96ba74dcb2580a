/// <summary>
/// Payload-free EventMessagingManager message whose arrival alone is the signal.
/// </summary>
public class EventOnSceneLoaded : EventMessagingManager.GameEvent
{
}
