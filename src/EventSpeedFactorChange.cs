/// <summary>
/// Carries the new speed factor as a float for EventMessagingManager listeners.
/// </summary>
public class EventSpeedFactorChange : EventMessagingManager.GameEvent
{
	public float newSpeed;

	public EventSpeedFactorChange (float _newSpeed)
	{
		this.newSpeed = _newSpeed;
	}

}
