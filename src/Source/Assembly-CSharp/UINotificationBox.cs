/*
 * A single notification box in the notification panel. Init copies Data into the visuals, shortens
 * long descriptions, picks an icon, and schedules an automatic hide when waitTime is positive.
 * HideNotification disables the button, marks the box as leaving, and saves a history record for
 * most types, keeping that store at about 20 entries. It then runs a coroutine that plays "Out",
 * waits, unregisters the box from UINotification, and destroys it. Clicks run the Data callback,
 * and Update runs the per-frame callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DAO;
using UnityEngine;
using UnityEngine.UI;

public class UINotificationBox : MonoBehaviour
{
    public Image backgroundImage;
    public Image subjectImage;
    public Text subjectTitle;
    public Text subjectDescription;
    public Button notificationButton;

    public Animator anim;
    public GameObject eventGo;

    public Sprite[] relations;
    public Sprite[] comments;
    private Action<UINotificationBox> callback;

    private Action<UINotificationBox> Updatecallback;
    public float timeToHide;

    public UINotification.Data data;

    public bool waitingfordestruction;
    public bool allwaysTop;

    public Color[] colors;
    public Image rivete;

    public void Init(UINotification.Data _data)
    {
        data = _data;
        timeToHide = _data.waitTime;

        // Each colour tints both the background and the rivet image from the same colors slot.
        switch (_data.color)
        {
            case UINotification.eventcolor.blue:
                backgroundImage.color = colors[0];
                rivete.color = colors[0];
                break;
            case UINotification.eventcolor.green:
                backgroundImage.color = colors[1];
                rivete.color = colors[1];
                break;
            case UINotification.eventcolor.red:
                backgroundImage.color = colors[2];
                rivete.color = colors[2];
                break;
            case UINotification.eventcolor.yellow:
                backgroundImage.color = colors[3];
                rivete.color = colors[3];
                break;
        }

        subjectImage.sprite = _data.sprite;
        subjectTitle.text = _data.title;
        if (_data.des != null)
        {
            // Descriptions over 35 characters with a space after position 0 become the first word,
            // " ...", and the last 20 characters. Example: "Fans loved your latest gaming video
            // today!" becomes "Fans ..." + "r latest video today!". Because _data.des itself is
            // changed, the saved history record gets the shortened text too.
            if (_data.des.Length > 35)
            {
                if (_data.des.IndexOf(" ") > 0)
                {
                    _data.des = _data.des.Substring(0, _data.des.IndexOf(" ")) + " ..." + _data.des.Substring(_data.des.Length - 20, 20);
                }
            }
        }

        if (_data.des != null)
            subjectDescription.text = _data.des;
        else
            subjectDescription.text = " ";

        callback = _data.callback;
        Updatecallback = _data.UpdateCallback;


        allwaysTop = _data.on_top;

        if (_data.sprite == null)
        {
            // The photo callback writes only to _data.sprite; subjectImage was already assigned
            // before this request.
            Game.instance.youtubeGen.GetPhoto(Engine.Get().youtuber, delegate (Sprite s, UnityEngine.Object d)
            {
                _data.sprite = s;
            }, null);
        }


        if (string.IsNullOrEmpty(_data.title))
        {
            subjectTitle.gameObject.SetActive(false);
        }
        if (subjectDescription != null && _data.resting >= 1f)
        {
            Text description = subjectDescription;
            // The day count is formatted with no decimals, so resting 2.6 shows as a rounded whole
            // number.
            description.text = description.text + ": " + LocaleManager.getLiteral("in_days_number", "n", LocaleManager.formatNumber(_data.resting, 0));
        }



        if (_data.sprite == null)
        {
            // Fallback icon chosen by the type's ordinal, so alert_icons needs one entry per EType
            // member.
            subjectImage.sprite = UIController.instance.uiNotificationsManager.notification.alert_icons[(int)data.type];
        }


        if (_data.type == UINotification.EType.RELATION_CHANGE)
        {
            // Starts on the old relation icon and swaps to the new one at half the display time.
            // Example: waitTime 8 swaps at 4 seconds.
            if (_data.fromRelation < relations.Length)
            {
                subjectImage.sprite = relations[_data.fromRelation];
                if (_data.toRelation < relations.Length)
                {
                    StartCoroutine(Utils.DelayedFunction(delegate
                    {
                        subjectImage.sprite = relations[_data.toRelation];
                    }, timeToHide / 2f));
                }
            }
            subjectImage.sprite = relations[_data.fromRelation];
        }


        if (_data.type == UINotification.EType.COMMENT_ALERT)
        {

            // comments[1] is the good-comment icon and comments[0] the bad one.
            if (_data.good_comment)
            {
                subjectImage.sprite = comments[1];
            }
            else
            {
                subjectImage.sprite = comments[0];
            }
        }

        // The event marker shows only for pinned boxes, matching the allwaysTop flag that
        // UINotification.Show orders by.
        if (_data.on_top)
            eventGo.SetActive(true);
        else
            eventGo.SetActive(false);


        // Boxes with timeToHide of 0 or less stay until DisableAllActive, HideAll or a callback
        // hides them.
        if (timeToHide > 0f)
        {
            StartCoroutine(Utils.DelayedFunctionForNotificacions(new Action<float>(HideNotification), 2f, timeToHide));
        }
    }

    public void HideNotification(float destroyTime = 2f)
    {
        notificationButton.interactable = false;
        // UINotification.Show reads this flag so new boxes are placed above leaving ones.
        waitingfordestruction = true;


        // Low-morale, low-needs and agenda notices are not written to the saved history.
        if (data.type != UINotification.EType.LOW_MORALE_CONTENT && data.type != UINotification.EType.LOW_MORALE_EXPOSURE && data.type != UINotification.EType.LOW_MORALE_PUBLISH && data.type != UINotification.EType.LOW_NEEDS && data.type != UINotification.EType.AGENDA)
        {

            var noti = new Notificaciones();
            noti.Id_savegame = Engine.GetSavegame();
            noti.Title = data.title;
            noti.Des = data.des;

            // Bad_comment and Good_comment are always stored as opposite 0/1 values.
            if (data.good_comment)
                noti.Bad_comment = 0;
            else
                noti.Bad_comment = 1;

            noti.Color = (long)data.color;
            noti.DeliveryDate = data.deliveryDate;
            noti.ToRelation = data.toRelation;
            noti.FromRelation = data.fromRelation;

            if (data.good_comment)
                noti.Good_comment = 1;
            else
                noti.Good_comment = 0;

            noti.Resting = data.resting;
            noti.Waittime = noti.Waittime;
            noti.Type = (long)data.type;

            DAOExcel.Notificaciones.save(noti);
        }

        var dao = DAOExcel.Notificaciones.fill();
        // At most one record is deleted per call: the first one fill returns.
        if (dao.Count > 20)
        {
            dao[0].Delete();
        }

        // The coroutine runs on UIController, so it keeps going even if this box's GameObject is
        // deactivated.
        UIController.instance.StartCoroutine(DelayHideNotification(destroyTime));
    }

    private IEnumerator DelayHideNotification(float destroyTime)
    {
        anim.SetTrigger("Out");

        yield return new WaitForSeconds(destroyTime);

        // Unregistering happens after the wait, so the box stays counted by is_avaible_slot and
        // the IsNotificationActive checks while it animates out.
        UIController.instance.uiNotificationsManager.notification.removeNotification(this);

        // Unity's overloaded null check skips Destroy when the box was already destroyed during
        // the wait.
        if (this != null && gameObject != null && gameObject.GetComponent<UINotificationBox>() != null)
        {
            Destroy(gameObject);
        }

    }

    public void OnButtonClick()
    {
        // Clicks are ignored while a popup is visible or the tutorial runs.
        if (!UIController.instance.IsTherePopupVisible() && !Engine.Get().tutorial.istutorialActive)
        {
            if (callback != null)
            {
                callback.Invoke(this);
            }
        }
    }

    public void EnableInteractable(bool b)
    {
        notificationButton.interactable = b;
    }

    private void Update()
    {
        if (Updatecallback != null)
        {
            Updatecallback.Invoke(this);
        }
    }

    public void OnEnable()
    {
        // Runs each time the box is activated, so a reactivated box gets a new hide timer.
        if (timeToHide > 0f)
        {
            StartCoroutine(Utils.DelayedFunctionForNotificacions(new Action<float>(HideNotification), 2f, timeToHide));
        }
    }
}
