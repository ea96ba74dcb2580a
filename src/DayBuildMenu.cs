using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class EventOpenBox : EventMessagingManager.GameEvent
{
    public EventOpenBox()
    {
    }

}
