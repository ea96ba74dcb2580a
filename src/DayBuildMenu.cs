/*
 * Declares a payload-free open-box message sent through EventMessagingManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EventOpenBox : EventMessagingManager.GameEvent
{
    public EventOpenBox()
    {
    }

}
