/// <summary>
/// Story messages: a payload-free refresh, an objectives refresh with an assist flag, and a
/// story-ended notice that carries the story id as a long.
/// </summary>
public class EventStoryRefresh : EventMessagingManager.GameEvent
{

}

public class EventNarrativaObjectivesRefresh : EventMessagingManager.GameEvent
{
    public bool assist;

    public EventNarrativaObjectivesRefresh(bool _assist)
    {
        assist = _assist;
    }
}


public class EventStoryEnded : EventMessagingManager.GameEvent
{
	public long storyID;

	public EventStoryEnded(long _storyID) {
		this.storyID = _storyID;
	}
}
