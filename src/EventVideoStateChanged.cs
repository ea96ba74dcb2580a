/// <summary>
/// Carries the VideoMaker whose state changed, as an EventMessagingManager message.
/// </summary>
public class EventVideoStateChanged : EventMessagingManager.GameEvent
{
	public VideoMaker vm;

	public EventVideoStateChanged (VideoMaker _vm)
	{
		vm = _vm;
	}

}
