/// <summary>
/// Carries the youtuberId whose contract changed, as an EventMessagingManager message.
/// </summary>
public class Event_CollaboratorContractChange : EventMessagingManager.GameEvent
{
    public long youtuberId;

    public Event_CollaboratorContractChange(long _youtuberId)
    {
        youtuberId = _youtuberId;
    }

}
