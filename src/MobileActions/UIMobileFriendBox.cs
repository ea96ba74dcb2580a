/*
 * Draws one friend row in the mobile friend lists and handles its buttons. Fill stores the agenda
 * slot and agenda box, and reloads the name and photo only when the youtuber id changes. It then
 * switches between the chat/profile buttons and the invite button. Finally it draws the relation
 * icon, the progress bar and the hover text from the friend's data. The button handlers use the
 * stored youtuber, posButton and agenda_event to open a profile, open the detailed info box on the
 * mobile device screen, or tell the agenda box to place this youtuber in one of its three friend
 * slots.
 */
using System.Collections.Generic;
using DAO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class UIMobileFriendBox : MonoBehaviour {

    [Header("General Refs")]
    public GameObject     chatButton;
    public GameObject     profileButton;
    public GameObject     inviteButton;
    public Image          imageFace;
    public Text           textName;
    public Image          friendBar;
    public Image[]        relationImages;
    public Image          background;

    [Header("Hover Stuff")]
    public HoverRelations hoverRelations;
    public Text           hoverText;

    // Internal
    private int                   id;
    /// <summary>
    /// Set only when Fill sees a new youtuber id; the button handlers read it.
    /// </summary>
    private YoutuberController    youtuber;
    [HideInInspector]
    public UIMobileAgendaBox      agenda_event;
    private int                   posButton;
    private UIMobileAgendaBox     agendaBox;
    /// <summary>
    /// Forces the first Fill to load the name and photo even when youIndex equals the default id of
    /// 0.
    /// </summary>
    private bool                  firstLoad = true;
    
    public IEnumerator Fill(int _posButton, int youIndex, Color32 rowColor, bool is_invite = false, UIMobileAgendaBox _agendaBox = null)
    {
        posButton = _posButton;
        agendaBox = _agendaBox;

        // Filling the same row twice with youtuber 5 fetches the name and photo once. Switching to
        // youtuber 6 reloads both.
        if (firstLoad || id != youIndex)
        {
            id = youIndex;
            youtuber = YoutuberDAO.GetYoutuberController(id);
        
            textName.text = youtuber.name;
            // The photo arrives through a callback. The null check keeps it from writing to an
            // image that no longer exists.
            Game.instance.youtubeGen.GetPhoto(youtuber, (s, d) =>
            {
                if (imageFace != null)
                {
                    imageFace.sprite = s;
                }
            });
            firstLoad = false;
        }
        
        if (!is_invite)
        {
            chatButton.SetActive(true);        
            profileButton.SetActive(true);
            inviteButton.SetActive(false);
        }
        else
        {
            chatButton.SetActive(false);
            profileButton.SetActive(false);
            inviteButton.SetActive(true);
            agenda_event = agendaBox;
        }

        // Friend Look n Feel
        Friend_data friend = FriendData.GetByYoutuber(youIndex);
        
        // All relation icons are turned off before the one for this relation is turned on.
        foreach (Image image in relationImages)
        {
            image.gameObject.SetActive(false);
        }

        // A relation of 0 or below leaves the progress bar empty.
        if (friend.Relation > 0)
        {
            // The bar shows progress towards the next level. For example, a level of 30 against a
            // next-level value of 120 fills a quarter of it.
            double fraction = friend.Level / FriendData.GetNextLevel(friend);
            friendBar.fillAmount = (float)fraction;
            
            string concatName = friend.Relation.ToString();
            if (friend.Relation == (int)FriendData.EFriendRelation.Friend)
            {
                concatName += "_" + YoutuberDAO.GetYoutuberController((int)friend.Youtuber).avatar.sex;
            }
        }
        else
        {
            friendBar.fillAmount = 0f;
        }
        // The icon index equals the relation value, guarded so that larger values turn on no icon.
        if (friend.Relation < relationImages.Length)
        {
            relationImages[friend.Relation].gameObject.SetActive(true);
        }
        // Relation 8 also turns on the icon at index 6, matching the info box, where 8 shares
        // status image 6.
        if (friend.Relation == 8)
        {
            relationImages[6].gameObject.SetActive(true);        // Cutre workaround
        }
		
        // Hover Stuff
        hoverRelations.relationYoutuber = (int)friend.Relation;
        // With those same numbers the hover reads "30 / 120 25%".
        hoverText.text = (int)friend.Level + " / " + (int)FriendData.GetNextLevel(friend);
        hoverText.text += " " + (int)((friend.Level / FriendData.GetNextLevel(friend)) * 100) + "%";

        gameObject.SetActive(true);

        // Forzamos la reconstrucción del controller para que no queden elementos seleccionados.
        if (GamepadGUIController.instance != null)
        {
            GamepadGUIController.instance.ResetPanel();
        }

        // All the work runs synchronously before this line. The method is a coroutine so callers
        // can yield on it.
        yield break;
    }
    
    public void ButtonViewPerfil()
    {
        // Marks the same tutorial objective that chatting marks, then closes the mobile screen
        // before opening the profile.
        Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.PerfilAmigo);

        UIController.instance.HideScreen(UIController.EPopup.Mobile);
        Game.instance.ShowProfile(youtuber, false, false, true);
    }
    
    public void ButtonViewChannel()
    {
        UIController.instance.HideScreen(UIController.EPopup.Mobile);
    }
    
    public void OnButtonInfoPressed()
    {
        // The mobile popup's screen is cast to UIMobileDevice, which owns both the list and info
        // boxes that are swapped here.
        var deviceScreen = ((UIMobileDevice) UIController.instance.GetScreen(UIController.EPopup.Mobile));
        deviceScreen.friendListBox.SetActive(false);
        deviceScreen.friendInfoBox.SetActive(true);
        deviceScreen.uiFriendInfoBox.FillData(youtuber, agenda_event);
    }

    public void OnButtonInvite()
    {
        // posButton values 0, 1 and 2 map to friend1Button, friend2Button and friend3Button. Any
        // other value does nothing.
        switch (posButton)
        {
            case 0:
                agendaBox.buttonAddFriendClicked(youtuber, agendaBox.friend1Button);
                break;
            case 1:
                agendaBox.buttonAddFriendClicked(youtuber, agendaBox.friend2Button);
                break;
            case 2:
                agendaBox.buttonAddFriendClicked(youtuber, agendaBox.friend3Button);
                break;
        }
    }

}
