/*
 * Message types for EventMessagingManager: one carries a duration and a mod value, one is a
 * payload-free hide-bar signal, and one is a channel status holding current and total values, a
 * position and an fx flag.
 */
using UnityEngine;

public class EventBufChange : EventMessagingManager.GameEvent
{
	public float duration, mod;

	public EventBufChange (float _d, float _m)
	{
		duration = _d;
		mod = _m;
	}

}

public class EventHideBar : EventMessagingManager.GameEvent
{
	public EventHideBar ()
	{
	}
}

public class EventChangeChannelStatus : EventMessagingManager.GameEvent
{
    public float content, publications, events;
    public float totalcontent, totalpublications, totalevents;
    public bool fx;

    public Vector3 object3Position;

    /// <summary>
    /// Parameter order differs from field order: the position comes fourth, between the three
    /// current values and the three totals.
    /// </summary>
    public EventChangeChannelStatus (float _content, float _publications, float _events, Vector3 _object3Position, float _totalcontent, float _totalpublications, float _totalevents, bool _fx)
	{
		content = _content;
		publications = _publications;
        events = _events;
        this.object3Position = _object3Position;
        totalcontent = _totalcontent;
        totalpublications = _totalpublications;
        totalevents = _totalevents;
        fx = _fx;

	}

}
