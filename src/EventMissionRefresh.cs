/// <summary>
/// Two mission messages: a refresh whose weekrefresh flag defaults to false, and a failure that
/// carries the mission id.
/// </summary>
public class EventMissionRefresh : EventMessagingManager.GameEvent
{
	public bool weekrefresh;

	public EventMissionRefresh(bool _weekrefresh = false)
	{
		weekrefresh = _weekrefresh;
	}
}

public class EventMissionFail : EventMessagingManager.GameEvent
{
	public long mission_id;

	public EventMissionFail(long _mission_id)
	{
		mission_id = _mission_id;
	}
}
