/// <summary>
/// Score message whose empty constructor leaves every score, target, render value and the wait flag
/// for the sender to set.
/// </summary>
public class EventVideoScoreUpdate : EventMessagingManager.GameEvent
{
	public long script, recording, acting, audio, edit;
	public long script_target, recording_target, acting_target, audio_target, edit_target;
	public float absolute_score;
	public float render_points;
	public float render_points_total;
	public bool waitTimeBeforeShow;

	public EventVideoScoreUpdate ()
	{
	}
}
