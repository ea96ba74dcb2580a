/*
 * Queues notification Data and passes items one at a time to UINotification. EnqueueNotification
 * filters out some items. While items are queued and no screen is visible, Update calls
 * ShowNextNotification. That call shows the panel only in the house, and dequeues only when a slot
 * is free and SpeedFactor is not negative. While enabled, the manager listens for
 * EventDisableNotification and hides the boxes of that type.
 */
using System.Collections.Generic;
using UnityEngine;

public class UINotificationsManager : MonoBehaviour
{
    public UINotification notification;
    private Queue<UINotification.Data> queueNotifications = new Queue<UINotification.Data>();

    private float last_time_show;

    private void Awake()
    {
        queueNotifications = new Queue<UINotification.Data>();
    }

    private void OnEnable()
    {
        EventMessagingManager.AddListener<EventDisableNotification>(new EventMessagingManager.EventDelegate<EventDisableNotification>(OnDisableNotification));
    }

    private void OnDisable()
    {
        notification.Hide();
        EventMessagingManager.RemoveListener<EventDisableNotification>(new EventMessagingManager.EventDelegate<EventDisableNotification>(OnDisableNotification));
    }

    public bool isQueued(UINotification.EType type)
    {
        if (queueNotifications == null)
            return false;

        foreach (UINotification.Data q in queueNotifications)
        {
            if (q.type == type)
                return true;
        }

        return false;
    }

    public void Init()
    {
        queueNotifications = new Queue<UINotification.Data>();

        if (notification != null)
        {
            notification.Hide();
        }
    }

    private void OnDisableNotification(EventDisableNotification e)
    {
        notification.DisableAllActive(e.type);
    }

    public void EnqueueNotification(UINotification.Data data, YoutuberController _you = null)
    {
        
        // Compares against the localized "married" text, so only that relation change can get
        // through in the wedding scene.
        bool married = data.des == LocaleManager.getLiteral("_noti_new_relation_Married") && data.type == UINotification.EType.RELATION_CHANGE;

        // && binds tighter than ||. This returns when there is no Game instance, or in the wedding
        // scene unless the item is the married notice.
        if (Game.instance == null || Loader.ActualScene == Loader.Escenario.Boda && !married)
            return;

        // Social network posts are never queued.
        if (data.type == UINotification.EType.SOCIAL_NETWORK_POST)
            return;

        if (_you == null)
            _you = Engine.Get().youtuber;

        queueNotifications.Enqueue(data);

        // Re-enables the component so Update starts draining the queue again.
        if (Loader.IsInHouse())
            enabled = true;
    }

    public void ShowNextNotification()
    {
        if (queueNotifications.Count == 0)
        {
            return;
        }

        // Outside the house the panel is deactivated, so nothing is dequeued and items wait for a
        // return.
        if (Loader.IsInHouse())
        {
            //nos aseguramos que el objeto de las notificaciones está activo.
            notification.gameObject.SetActive(true);
        }
        else
        {
            notification.gameObject.SetActive(false);
        }
        if (notification.gameObject.activeSelf && notification.is_avaible_slot() && Game.instance.GetEngine().SpeedFactor >= 0) //si están activas y no ocultas por la velocidad.
        {
            last_time_show = Time.realtimeSinceStartup;
            notification.Show(queueNotifications.Dequeue());
        }
    }

    public void Update()
    {
        if (queueNotifications.Count == 0)
        {
            return;
        }
        // The time check passes whenever real time has advanced since the last show, so an item
        // can be shown almost every frame until the slots fill.
        if (Time.realtimeSinceStartup - last_time_show > 0 && !UIController.instance.IsThereScreenVisible())
        {
            ShowNextNotification();
        }

    }
}
