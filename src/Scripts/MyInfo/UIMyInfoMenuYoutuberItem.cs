/*
 * Represents one youtuber entry in the list. Fill stores the selection callback, youtuber, id and
 * hire flag, and sets the name, level, avatar and channel icon. It then starts a coroutine that
 * waits two frames before wiring input: a Button click when one exists and no gamepad is in use,
 * otherwise a PointerEnter EventTrigger. Until that wiring is done, Initialized stays false and
 * OnSelect ignores calls. OnSelect notifies the parent screen and may show the change-contract
 * legend; OnDismiss opens the contract popup when a gamepad is in use.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using DAO;

public class UIMyInfoMenuYoutuberItem : MonoBehaviour
{
    public delegate void Delegate_OnPointerEnter(YoutuberController _youtuber, UIMyInfoMenuYoutuberItem item);

    public Image imageAvatar;

    public Text labelName;
    public Text labelLevel;

    public GameObject selectedBoxGo;
    public Image imageChannelIcon;

    public UIMyInfoScreen parentScreen;
    bool Initialized = false;

    Delegate_OnPointerEnter pointerEnter;
    YoutuberController _youtuber;

    bool canFire;        

    /// <summary>
    /// -1 until Fill runs; the list matches entries by this id when choosing which one to
    /// highlight.
    /// </summary>
    public long yid = -1;

    public bool _hire;

    public void Fill(YoutuberController youtuber, Delegate_OnPointerEnter _callback, bool odd, UIMyInfoScreen infoScreen, bool hire)
    {
        pointerEnter = _callback;
        _youtuber = youtuber;       
        yid = _youtuber.GetID();

        _hire = hire;

        labelName.text = youtuber.name;
        labelLevel.text = LocaleManager.getLiteral("level_n", "n", youtuber.GetLevel().ToString());
        // The fetched photo is cached on the youtuber, so later Fills for the same youtuber reuse
        // it without fetching.
        if (youtuber.spritePhoto == null)
        {
            Game.instance.youtubeGen.GetPhoto(youtuber, (s, d) =>
            {
                if (youtuber != null)
                {
                    youtuber.spritePhoto = s;
                }

                if (imageAvatar != null)
                {
                    imageAvatar.sprite = s;
                }
            });
        }
        else
        {
            if(imageAvatar != null)
                imageAvatar.sprite = youtuber.spritePhoto;
        }


        selectedBoxGo.SetActive(false);

        Channel channel = infoScreen.channelList.Find((c) => c.Id_youtuber == youtuber.GetID());
        // The channel type must be a valid index into the screen's icon array, e.g. type 2 with
        // three icons shows channelIcons[2]; otherwise the icon is hidden.
        if (channel != null && channel.Type != -1 && channel.Type >= 0 && channel.Type < infoScreen.channelIcons.Length)
        {
            imageChannelIcon.gameObject.SetActive(true);
            imageChannelIcon.sprite = infoScreen.channelIcons[channel.Type];
        }
        else
        {
            imageChannelIcon.sprite = null;
            imageChannelIcon.gameObject.SetActive(false);
        }

        selectedBoxGo.SetActive(false);
        StartCoroutine(EnableTriggerenter());
    }

    public void SetActive()
    {
        selectedBoxGo.SetActive(true);
    }
    public void SetInactive()
    {
        selectedBoxGo.SetActive(false);
    }

    public void OnSelect()
    {
        if (!Initialized)
            return;

        // The callback is skipped when this youtuber is already the screen's current one, so
        // selecting it again does not refill the screen.
        if (pointerEnter != null && (parentScreen.IsCurrentYoutuber(_youtuber) == false))
        {
            pointerEnter(_youtuber, this);
        }

        //Es otro colaborador
        if (_youtuber.GetID() != Game.instance.GetEngine().youtuber.GetID())
        {
            // The change-contract legend shows for other youtubers. Entries not flagged hire show
            // it only while the collaborator cap allows more hires; hire entries always show it.
            if (_hire == false)
            {
                if (Game.instance.GetEngine().collaborators.CanHireMorecollaborators())
                {
                    parentScreen.ActivateChangecontractLegend(true);
                }
            }
            else parentScreen.ActivateChangecontractLegend(true);
        }

    }

    public void OnDismiss()
    {
        // Only acts for other youtubers and only under gamepad control; the parent screen opens
        // the contract popup.
        if (_youtuber.GetID() != Game.instance.GetEngine().youtuber.GetID())
        {
            if (InputEventManager.IsGamePadControlled)
            {
                parentScreen.OnButtonShowContract();
            }
        }
    }

    private IEnumerator EnableTriggerenter()
    {
        // Input is wired two frames after Fill; OnSelect returns early until Initialized is set at
        // the end.
        yield return null;
        yield return null;

        Button thisButton = GetComponent<Button>();
        if (thisButton != null && !InputEventManager.IsGamePadControlled)
        {
            // RemoveAllListeners clears only listeners added at runtime, so a refill does not
            // stack duplicate OnSelect calls.
            thisButton.onClick.RemoveAllListeners();
            thisButton.onClick.AddListener(OnSelect);
        }
        else
        {
            EventTrigger trigger = GetComponent<EventTrigger>();
            // A trigger is added with a PointerEnter entry only when none exists; an existing
            // EventTrigger is left unchanged.
            if (trigger == null)
            {
                trigger = gameObject.AddComponent<EventTrigger>();        

                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerEnter;
                entry.callback.AddListener((data) => { OnSelect(); });
                trigger.triggers.Add(entry);

            }
        }

        Initialized = true;
    }
}
