/*
 * Shows notification boxes in a stack under content. UINotificationsManager dequeues Data and
 * passes it to Show. Show does nothing during the tutorial, or in the three concert scenes when
 * the band's event is a game. Otherwise it instantiates a box, initialises it, tracks it, and
 * orders it below pinned boxes. Boxes remove themselves through removeNotification once their hide
 * animation delay ends. Hide plays the panel's "Out" trigger. AnimGoDisabled deactivates the panel
 * and asks the manager for the next queued item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UINotification : MonoBehaviour
{
    /// <summary>
    /// Payload that travels from the manager's queue into UINotificationBox.Init and is later saved
    /// when the box hides.
    /// </summary>
    public class Data
    {
        public string title;

        public string des;

        public Sprite sprite;

        public EType type;

        public int fromRelation;

        public int toRelation;

        /// <summary>
        /// Seconds the box stays up; a value of 0 or less means the box schedules no automatic
        /// hide.
        /// </summary>
        public float waitTime = 8f;

        /// <summary>
        /// At 1 or more, the box appends a localized "in N days" count to the description.
        /// </summary>
        public float resting;

        public float deliveryDate;

        public bool good_comment;

        public bool is_event;

        public bool on_top;

        public eventcolor color;

        public Action<UINotificationBox> callback;

        public Action<UINotificationBox> UpdateCallback;

        public long youtuber;

        public Data(EType _type)
        {
            type = _type;
        }
    }

    /// <summary>
    /// The ordinal indexes alert_icons when a box has no sprite, and is stored as a long in saved
    /// records. Reordering members shifts both.
    /// </summary>
    public enum EType
    {
        LEVEL_UP,
        TALENT_POINT,
        NEW_CARDS,
        NEW_PRODUCT,
        NEW_PRODUCT_ARRIVE,
        VIDEO_STRIKE,
        MODERATION_FINISH,
        PC_HEALTH,
        LOW_MORALE_CONTENT,
        LOW_MORALE_PUBLISH,
        LOW_MORALE_EXPOSURE,
        LOW_NEEDS,
        RELATION_CHANGE,
        SOCIAL_NETWORK_POST,
        COMMENT_ALERT,
        AGENDA,
        EVENT,
        END_CONTRACT,
        NEWS,
        MONEY,
        SYSTEM_ALERT,
        WARNING
    }

    /// <summary>
    /// The box maps these to its colors array as blue 0, green 1, red 2, yellow 3, not in
    /// declaration order.
    /// </summary>
    public enum eventcolor
    {
        red,
        yellow,
        green,
        blue
    }

    public UINotificationsManager manager;

    public GameObject box_prefab;

    /// <summary>
    /// Filled by Show and emptied only through removeNotification, which each box calls after its
    /// hide delay.
    /// </summary>
    private List<UINotificationBox> ActiveNotifications;

    public GameObject content;
    public Image good_comment;
    public Image bad_comment;
    public Sprite[] alert_icons;

    public void Awake()
    {
        ActiveNotifications = new List<UINotificationBox>();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Counts only boxes whose own GameObject is active. Example: 5 active boxes give false, so the
    /// manager keeps the item queued.
    /// </summary>
    public bool is_avaible_slot()
    {
        int num = 0;
        for (int i = 0; i < ActiveNotifications.Count; i++)
        {
            if (ActiveNotifications[i].gameObject.activeSelf)
                num++;
        }
        return num < 5;
    }

    public void Show(Data _data)
    {
        if (Engine.Get().tutorial.istutorialActive)
            return;

        if ((Loader.ActualScene == Loader.Escenario.Conciertos1 || Loader.ActualScene == Loader.Escenario.Conciertos2 ||
            Loader.ActualScene == Loader.Escenario.Conciertos3))
        {
            if(Concierto.musicBand.evento.Is_game == 1)
            {
                return;
            }
        }

        GameObject obj = Instantiate(box_prefab, transform.position, transform.rotation, content.transform);
        UINotificationBox component = obj.GetComponent<UINotificationBox>();
        component.Init(_data);
        ActiveNotifications.Add(component);

        // Children come back in sibling order, including the new box.
        var box = content.GetComponentsInChildren<UINotificationBox>();
        for (int i = 0; i < box.Length; i++)
        {
            // The new box moves to the index of the first child that is hiding or not pinned, so
            // it lands below every pinned box. Example: [pinned A, pinned B, normal C, new N] puts
            // N at index 2, above C. A pinned new box among only pinned boxes finds no match and
            // stays last.
            if (box[i].waitingfordestruction || !box[i].allwaysTop)
            {
                obj.transform.SetSiblingIndex(i);
                break;
            }
        }
    }

    public void removeNotification(UINotificationBox uin)
    {
        ActiveNotifications.Remove(uin);
    }

    public void Hide()
    {
        // The trigger is sent only when the panel is active in the hierarchy.
        if (gameObject.activeInHierarchy)
            gameObject.GetComponent<Animator>().SetTrigger("Out");
    }

    public void AnimGoDisabled()
    {
        gameObject.SetActive(false);
        // ShowNextNotification reactivates the panel when the player is in the house.
        if (manager != null)
            manager.ShowNextNotification();
    }

    /// <summary>
    /// Also reports types still waiting in the manager's queue, unlike the other two overloads.
    /// </summary>
    public bool IsNotificationActive(EType type)
    {
        for (int i = 0; i < ActiveNotifications.Count; i++)
        {
            if (ActiveNotifications[i].data.type == type)
            {
                return true;
            }
        }

        if (manager != null)
        {
            return manager.isQueued(type);
        }
        return false;
    }

    public bool IsNotificationActive(EType type, long youtuber)
    {
        for (int i = 0; i < ActiveNotifications.Count; i++)
        {
            if (ActiveNotifications[i].data.type == type && ActiveNotifications[i].data.youtuber == youtuber)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsNotificationActive(EType type, string text)
    {
        for (int i = 0; i < ActiveNotifications.Count; i++)
        {
            if (ActiveNotifications[i].data.type == type && text == ActiveNotifications[i].data.des)
                return true;
        }
        return false;
    }

    public void DisableAllActive(EType type)
    {
        for (int i = 0; i < ActiveNotifications.Count; i++)
        {
            // Hidden boxes stay in the list until their hide coroutine calls removeNotification,
            // so the loop can keep indexing safely.
            if (ActiveNotifications[i].data.type == type)
                ActiveNotifications[i].HideNotification(2);
        }
    }

    public void HideAll()
    {
        for (int i = 0; i < ActiveNotifications.Count; i++)
        {
            // A delay of 0 still removes each box only after a yield, so the list is not changed
            // during this loop.
            ActiveNotifications[i].HideNotification(0);
        }
    }
}
