/*
 * Two payload-free EventMessagingManager messages, one for drag start and one for drag end.
 */
using UnityEngine;

public class Event_DragStart : EventMessagingManager.GameEvent
{
    public Event_DragStart()
    {

    }
}

public class Event_DragEnd : EventMessagingManager.GameEvent
{
    public Event_DragEnd()
    {

    }
}
