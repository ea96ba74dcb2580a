/*
 * Fills one upcoming-event card and handles paying for it and choosing friends for its slots.
 * FillData combines the stored event row with its static Event_data row to set the pay button,
 * date, friend slots, minimum-relation icon, title art, price, duration and dress-code badges.
 * Friends_ids is an underscore-separated string, and its entries containing "x" are skipped.
 * Clicking a slot opens UIEventScreen's friend picker, and that screen later writes the chosen
 * friend into this card's avatarFriend and plusFriends lists.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIEventBox : MonoBehaviour
{
    [Header("Title")]
    public Text titleText;
    public Image titleImage;
    public Button payButton;
    public Sprite[] eventImages;

    [Header("Conditions")]
    public Text dayText;
    public GameObject[] relationIcons;
    public HoverRelations hoverRelations;
    public Text durationText;
    public Text costText;
    public Text dressCodeText;
    public Text dressCodeText2;
    public Image dressCodeImage;
    public Image dressCodeImage2;
    public Sprite[] dressCodes;
    public Sprite[] dressColors;


    [Header("Friends")]
    public GameObject friendsBox;
    public Button friend1Button;
    public Button friend2Button;
    public Button friend3Button;
    public GameObject friendsGObject;
    public Transform friendsparent;
    public List<Image> avatarFriend;
    public List<Text> plusFriends;

    /// <summary>
    /// Record shown on this card; UIEventScreen finds the card by this record's Id when a friend is
    /// picked.
    /// </summary>
    public DAO.Event eventReference;

    private List<GameObject> friendsList;

    private int buttonFriend;

    public GameObject boxMarcoTutorial;

    /// <summary>
    /// Runs as a coroutine only so UIEventScreen can yield on it; apart from the early exits it has
    /// no yield and completes in one step.
    /// </summary>
    public IEnumerator FillData(DAO.Event eventToSet)
    {
        if (Game.instance.loading)
            yield break;

        if (eventToSet == null)
            yield break;

        if (friendsList == null)
        {
            friendsList = new List<GameObject>();
            friendsList.Add(friendsGObject);
        }

        eventReference = eventToSet;

        DAO.Event_data eventData = DAO.DAOExcel.Event_data.getByid(eventToSet.Id_event);

        //Si ya lo hemos pagado nos lo pone bloqueado el boton
        if (eventToSet.Payed == 1)
        {
            payButton.interactable = false;
        }
        else
        {
            payButton.interactable = true;
        }

        dayText.text = LocaleManager.formatDate(eventToSet.Day);

        //Pintamos el botón de añadir amigos,true si es que no hay ninguno, y falso si es que hay un hueco libre
        //El fondo del prefab en esta versión utilizamos directamente el gameObject del botón por eso el setActive

        //Desactivamos los botones
        friend1Button.gameObject.SetActive(false);
        friend2Button.gameObject.SetActive(false);
        friend3Button.gameObject.SetActive(false);

        //Cogemos la cadena del numero de amigos
        var idsFriends = eventToSet.Friends_ids;

        //Convertmos la cadena en array dividiendo el string por _
        var numFriends = idsFriends.Split('_');

        YoutuberController[] youtuberByPos = new YoutuberController[3];

        // Counts only numeric entries, so "12_x_7" fills positions 0 and 1 with youtubers 12 and
        // 7, and the avatar loop below stops at the first null.
        int posicion = 0;
        //Ponemos la imagen del avatar correspondiente
        for (int i = 0; i < numFriends.Length; i++)
        {
            if (!numFriends[i].Contains("x"))
            {
                youtuberByPos[posicion] = YoutuberDAO.GetYoutuberController(int.Parse(numFriends[i]));
                posicion++;
            }
        }

        //Reset
        avatarFriend[0].sprite = null;
        // Clears every slot to the empty look (no avatar, plus icon shown) so a reused card keeps
        // nothing from an earlier event.
        avatarFriend[1].sprite = null;
        avatarFriend[2].sprite = null;

        plusFriends[0].gameObject.SetActive(true);
        plusFriends[1].gameObject.SetActive(true);
        plusFriends[2].gameObject.SetActive(true);

        // Shared by all photo callbacks: each one writes slot ImgPos and then advances it, so
        // slots are filled in the order the callbacks run.
        int ImgPos = 0;
        for (int i = 0; i < youtuberByPos.Length; i++)
        {
            if (youtuberByPos[i] == null)
                break;

            Game.instance.youtubeGen.GetPhoto(youtuberByPos[i], delegate (Sprite s, Object d)
            {
                if (avatarFriend != null && avatarFriend.Count > ImgPos && avatarFriend[ImgPos] != null) avatarFriend[ImgPos].sprite = s;
                if (plusFriends != null && plusFriends.Count > ImgPos && plusFriends[ImgPos] != null) plusFriends[ImgPos].gameObject.SetActive(false);
                ImgPos++;
            });
        }

        // One add-friend button per allowed companion: a Num_friends of 2 shows buttons 1 and 2,
        // and 0 or less shows none.
        if (eventData.Num_friends > 0)
        {
            friend1Button.gameObject.SetActive(true);
        }

        if (eventData.Num_friends > 1)
        {
            friend2Button.gameObject.SetActive(true);
        }

        if (eventData.Num_friends > 2)
        {
            friend3Button.gameObject.SetActive(true);
        }

        // All relation icons are hidden first so at most one shows; a Min_relation outside 0–7
        // leaves none visible.
        for (int i = 0; i < relationIcons.Length; i++)
        {
            relationIcons[i].SetActive(false);
        }

        hoverRelations.relationYoutuber = (int)eventData.Min_relation;

        //Pintamos la nueva con el setactive
        if (eventData.Min_relation == 0)
        {
            relationIcons[0].SetActive(true);
        }
        else if (eventData.Min_relation == 1)
        {
            relationIcons[1].SetActive(true);
        }
        else if (eventData.Min_relation == 2)
        {
            relationIcons[2].SetActive(true);
        }
        else if (eventData.Min_relation == 3)
        {
            relationIcons[3].SetActive(true);
        }
        else if (eventData.Min_relation == 4)
        {
            //Level 1 love
            relationIcons[4].SetActive(true);
        }
        else if (eventData.Min_relation == 5)
        {
            //Level 2 love	
            relationIcons[5].SetActive(true);
        }
        else if (eventData.Min_relation == 6)
        {
            //Level 3 love
            relationIcons[6].SetActive(true);
        }
        else if (eventData.Min_relation == 7)
        {
            //Level 4 love
            relationIcons[7].SetActive(true);
        }


        titleText.text = eventToSet.Name;

        // Title art by type: Cine uses index 0, Feria1–3 use 2–4, and Fiesta uses 5 plus Dresscode
        // (5 for -1, 7 for dress code 2). Other types keep the card's previous sprite.
        switch ((EventDAO.EType)eventData.Type)
        {
            case EventDAO.EType.Cine:
                titleImage.sprite = eventImages[0];
                break;
            case EventDAO.EType.Fiesta:
                //Si no hay codigo de vestimenta ponemos la imagen de fiesta de cualquiera, si no pues la que tenga
                if (eventToSet.Dresscode == -1)
                    titleImage.sprite = eventImages[5];
                else
                    titleImage.sprite = eventImages[5 + eventToSet.Dresscode];
                break;
            case EventDAO.EType.Feria1:
                titleImage.sprite = eventImages[2];
                break;
            case EventDAO.EType.Feria2:
                titleImage.sprite = eventImages[3];
                break;
            case EventDAO.EType.Feria3:
                titleImage.sprite = eventImages[4];
                break;
        }

        // The displayed price is the cost times one plus the ShopPrices perk value, so a cost of
        // 200 with a perk of 0.1 shows as 220; the stored Cost is not changed.
        float percentMore = 1.0f + Game.instance.GetEngine().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.ShopPrices);
        costText.text = LocaleManager.formatMoney(eventToSet.Cost * percentMore, 0);

        // Time is divided by 24 before formatting, so a Time of 36 reaches formatTime as 1.5.
        durationText.text = LocaleManager.formatTime(eventData.Time / 24.0f);

        //Si no hay codigo de vestimenta ponemos la imagen de fiesta de cualquiera, si no pues la que tenga
        //Codigo
        if (eventToSet.Dresscode == 0 || eventToSet.Dresscode == -1)
        {
            dressCodeText.gameObject.SetActive(false);
            dressCodeImage.gameObject.SetActive(false);
        }
        else
        {
            //Dress Code
            dressCodeText.gameObject.SetActive(true);
            dressCodeImage.gameObject.SetActive(true);
            // Values other than 0 and -1 index dressCodes directly and also form the locale key,
            // e.g. 3 gives "_dress_code_3".
            dressCodeText.text = LocaleManager.getLiteral("_dress_code_" + eventToSet.Dresscode);
            dressCodeImage.sprite = dressCodes[eventToSet.Dresscode];
        }

        // The colour badge follows the same 0/-1 rule, with an extra bounds check so a value past
        // the end of dressColors hides the badge rather than throwing.
        if (eventToSet.Dresscode_color == 0 || eventToSet.Dresscode_color == -1)
        {
            dressCodeText2.gameObject.SetActive(false);
            dressCodeImage2.gameObject.SetActive(false);
        }
        else if (dressColors.Length > eventToSet.Dresscode_color)
        {
            //Dress Code
            dressCodeText2.gameObject.SetActive(true);
            dressCodeImage2.gameObject.SetActive(true);
            dressCodeText2.text = LocaleManager.getLiteral("_dress_code_" + eventToSet.Dresscode_color);
            dressCodeImage2.sprite = dressColors[eventToSet.Dresscode_color];
        }
        else
        {
            dressCodeText2.gameObject.SetActive(false);
            dressCodeImage2.gameObject.SetActive(false);
        }

        // The highlight is only switched on here; buttonPay switches it off.
        if (Engine.Get().tutorial.istutorialActive && Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.ComprarEvento))
        {
            boxMarcoTutorial.SetActive(true);
        }
    }

    public void buttonPay()
    {
        //Se hace expecial hincapié para hacer las comprobaciones que si se necesitan con los demás eventos, que se pudiera haber roto algo o el pago del evento
        eventReference = DAO.DAOExcel.Event.getByid(eventReference.Id);

        // The purchase is refused with a popup, before anything is saved, for Music and Cocina
        // channels while narrative step 4 is done and step 7 is not, when the event is the one set
        // as Casa1_ConciertoId.
        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music && Engine.Get().narrativa.IsPasoCompleted(4) && !Engine.Get().narrativa.IsPasoCompleted(7) && eventReference.Id_event == DAO.DAOExcel.Game_balance_narrativa.Casa1_ConciertoId.Value)
        {
            UIController.instance.ShowGenericPopupRival(LocaleManager.getLiteral("narrativa_no_concierto_sin_guitarra_title"), LocaleManager.getLiteral("narrativa_no_concierto_sin_guitarra_text"), Narrativa.GetOldMeController());
            return;
        }
        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina && Engine.Get().narrativa.IsPasoCompleted(4) && !Engine.Get().narrativa.IsPasoCompleted(7) && eventReference.Id_event == DAO.DAOExcel.Game_balance_narrativa.Casa1_ConciertoId.Value)
        {
            UIController.instance.ShowGenericPopupRival(LocaleManager.getLiteral("narrativa_no_restaurante_sin_utensilio_title"), LocaleManager.getLiteral("narrativa_no_restaurante_sin_utensilio_text"), Narrativa.GetOldMeController());
            return;
        }

        // Saving Payed = 1 makes FillData show the pay button disabled whenever the card is filled
        // again.
        eventReference.Payed = 1;
        eventReference.Save();

        payButton.interactable = false;
        // Completes the ComprarEvento objective and adds 50 motivation; unlike the highlight in
        // FillData, this does not check istutorialActive.
        if (Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.ComprarEvento))
        {
            Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.ComprarEvento);
            Game.instance.GetEngine().youtuber.motivationIncrease(50);
        }

        // Buying a Cine or Fiesta event cancels the matching post-tutorial.
        DAO.Event_data eData = EventDAO.GetEventData((int)eventReference.Id_event);
        if (eData.Type == (int)EventDAO.EType.Cine)
        {
            Engine.Get().tutorial.CancelPostTutorial(TutorialManager.PostTutorial.Cine);
        }
        else if (eData.Type == (int)EventDAO.EType.Fiesta)
        {
            Engine.Get().tutorial.CancelPostTutorial(TutorialManager.PostTutorial.Fiesta);
        }

        boxMarcoTutorial.SetActive(false);
    }

    /// <summary>
    /// Shows the youtuber's photo in slot buttonFriend and closes the friends box, without saving
    /// anything to the event.
    /// </summary>
    public void buttonAddFriendClicked(YoutuberController youtuber)
    {
        Game.instance.youtubeGen.GetPhoto(youtuber, delegate (Sprite s, Object d)
        {
            if (avatarFriend != null && avatarFriend.Count > buttonFriend && avatarFriend[buttonFriend] != null) avatarFriend[buttonFriend].sprite = s;
        });

        friendsBox.SetActive(false);
    }

    /// <summary>
    /// Opens the party screen's picker for this event and slot. The coroutine runs on this card, so
    /// deactivating the card stops it. Clicking the same slot number while the picker is open
    /// closes it.
    /// </summary>
    public void buttonFriendClicked(int numButton)
    {
        UIEventScreen uiEvent = (UIEventScreen)UIController.instance.GetScreen(UIController.EPopup.Party);
        StartCoroutine(uiEvent.openFriendsPopup(eventReference.Id, numButton));
    }

}
