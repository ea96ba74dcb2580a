/*
 * Bundles a Story, title text, body text and a Sprite into one EventMessagingManager message.
 */
using UnityEngine;

public class EventNetworkStory : EventMessagingManager.GameEvent
{
    public Story story;
	public string textTitle;
	public string textcontent;
    public Sprite sp;

	public EventNetworkStory (Story _story, string _title, string _content, Sprite _sp)
	{
		this.textTitle = _title;
		this.textcontent = _content;
        this.story = _story;
        this.sp = _sp;
	}
}
