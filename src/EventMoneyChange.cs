/// <summary>
/// Carries a money delta as a float for EventMessagingManager listeners.
/// </summary>
public class EventMoneyChange : EventMessagingManager.GameEvent
{
    public float deltaMoney;

    public EventMoneyChange(float _deltaMoney)
    {
        deltaMoney = _deltaMoney;
    }

}
