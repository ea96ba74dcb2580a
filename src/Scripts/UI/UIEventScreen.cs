/*
 * Lists upcoming events as a pool of reusable UIEventBox cards and runs the friend picker those
 * cards share. Opening the screen starts fillDataNumerator, which fills one card per event; during
 * the Cine or Fiesta tutorial the events are filtered. A card's slot click reaches
 * openFriendsPopup, which stores the event Id and slot in idEventFriends and buttonFriend.
 * buttonAddFriendClicked reads both fields to update the card and the saved Friends_ids string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DAO;

public class UIEventScreen : UIGenericScreen
{
    #region INECTABLE VARIABLES

    public GameObject prefabBoxFiesta;
    public GameObject contentScroll;

    /// <summary>
    /// Card pool, seeded in the inspector and grown on demand. Card i is used for event i, so
    /// events skipped by the tutorial filter leave their card hidden.
    /// </summary>
    public List<GameObject> prefabBoxes;

    public GameObject prefabFriends;
    public GameObject friendsBox;
    public Transform friendsParent;

    #endregion

    /// <summary>
    /// Row pool, seeded with prefabFriends itself on the first fill that handles an event; each
    /// time the picker opens, the rows are hidden and then reused by index.
    /// </summary>
    private List<GameObject> friendsList;

    public GameObject textNoFriends;

    /// <summary>
    /// Slot index and event Id of the picker that was opened last; buttonAddFriendClicked reads
    /// both later.
    /// </summary>
    private int buttonFriend;
    private long idEventFriends;

    protected override void FillData()
    {
        if (Game.instance.loading)
            return;

        StartCoroutine(fillDataNumerator());
    }

    public IEnumerator fillDataNumerator()
    {
        Events eventsToCome = EventDAO.GetAllIncomingEvents();

        // With no incoming events the cards are not hidden, so whatever was shown before stays on
        // screen.
        if (eventsToCome.Count > 0)
        {
            foreach (GameObject go in prefabBoxes)
            {
                go.SetActive(false);
            }

            for (int i = 0; i < eventsToCome.Count; i++)
            {
                DAO.Event eve = eventsToCome[i];

                Event_data eData = EventDAO.GetEventData((int)eve.Id_event);

                // During the Cine or Fiesta tutorial, only events of that type get a card.
                if (Engine.Get().tutorial.istutorialActive && Engine.Get().tutorial.actualTutorial is TutorialStateCine && eData.Type != (int)EventDAO.EType.Cine)
                {
                    continue;
                }

                if (Engine.Get().tutorial.istutorialActive && Engine.Get().tutorial.actualTutorial is TutorialStateFiesta && eData.Type != (int)EventDAO.EType.Fiesta)
                {
                    continue;
                }
                // Any event in the list that is already paid completes the ComprarEvento
                // objective.
                if (eve.Payed > 0)
                {
                    Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.ComprarEvento);
                }

                GameObject prefabBox;

                if (prefabBoxes.Count > i)
                {
                    prefabBox = prefabBoxes[i];
                }
                else
                {
                    prefabBox = (GameObject)Instantiate(prefabBoxFiesta, Vector3.zero, Quaternion.identity);

                    prefabBoxes.Add(prefabBox);
                }

                prefabBox.transform.SetParent(contentScroll.transform);

                prefabBox.transform.localPosition = Vector3.zero;
                prefabBox.transform.localScale = Vector3.one;
                prefabBox.transform.localRotation = Quaternion.identity;
                prefabBox.SetActive(true);

                // Each card is filled before the next event is taken, which keeps the cards in
                // list order.
                yield return StartCoroutine(prefabBox.GetComponent<UIEventBox>().FillData(eve));

                //Desplegable de amigos
                if (friendsList == null)
                {
                    friendsList = new List<GameObject>();
                    friendsList.Add(prefabFriends);
                }

                friendsBox.SetActive(false);
            }
        }
    }

    public IEnumerator openFriendsPopup(long idEvent, int posButton)
    {
        prefabFriends.SetActive(true);
        // A second click on the slot that opened the visible picker only hides it; any other click
        // records the slot and rebuilds the list.
        if (friendsBox.activeSelf && posButton == buttonFriend)
        {
            friendsBox.SetActive(false);
            yield break;
        }
        else if (posButton != buttonFriend)
        {
            buttonFriend = posButton;
        }

        idEventFriends = idEvent;

        //Ocultamos todas las imagenes de amigos
        foreach (GameObject go in friendsList)
        {
            go.SetActive(false);
        }

        //Cogemos el evento de la id pasada
        DAO.Event eventToDo = DAOExcel.Event.getByid((long)idEvent);

        string invFriends = eventToDo.Friends_ids;
        string[] invFriendsArr = invFriends.Split('_');

        friendsBox.SetActive(true);

        Event_data edata = DAOExcel.Event_data.getByid(eventToDo.Id_event);

        List<Friend_data> friendis = new List<Friend_data>();
        if (invFriendsArr.Length > 0)
        {
            friendis = FriendData.GetAll().FindAll(delegate (Friend_data f)
            {
                // Candidates must meet the event's Min_relation and must not already be listed in
                // Friends_ids: with "12_x_x", youtuber 12 is left out.
                return f.Relation >= edata.Min_relation && System.Array.IndexOf(invFriendsArr, f.Youtuber.ToString()) < 0;
            });
        }

        // The no-friends text stays visible only if no candidate passes; the first row hides it.
        textNoFriends.SetActive(true);

        for (int i = 0; i < friendis.Count; i++)
        {
            textNoFriends.SetActive(false);
            GameObject friendPrefab;
            if (i < friendsList.Count)
            {
                friendPrefab = friendsList[i];
            }
            else
            {
                friendPrefab = (GameObject)Instantiate(prefabFriends, Vector3.zero, Quaternion.identity);

                friendsList.Add(friendPrefab);
            }

            friendPrefab.transform.SetParent(friendsParent);

            friendPrefab.transform.localPosition = Vector3.zero;
            friendPrefab.transform.localScale = Vector3.one;
            friendPrefab.transform.localRotation = Quaternion.identity;
            friendPrefab.SetActive(true);

            // Rows are filled one at a time, in the order FriendData.GetAll returns them.
            yield return StartCoroutine(friendPrefab.GetComponent<UIEventFriendBox>().Fill((int)friendis[i].Youtuber));

        }
    }

    public void buttonAddFriendClicked(YoutuberController youtuber)
    {
        UIEventBox evboxComp = new UIEventBox();
        foreach (GameObject box in prefabBoxes)
        {
            evboxComp = box.GetComponent<UIEventBox>();
            if (evboxComp.eventReference.Id == idEventFriends)
            {
                break;
            }
        }

        // Updates the card's slot to show the photo and hide its plus icon; the slot is the one
        // recorded by openFriendsPopup.
        Game.instance.youtubeGen.GetPhoto(youtuber, delegate (Sprite s, Object d)
        {
            if (evboxComp != null && evboxComp.avatarFriend != null && evboxComp.avatarFriend.Count > buttonFriend && evboxComp.avatarFriend[buttonFriend] != null) evboxComp.avatarFriend[buttonFriend].sprite = s;
            if (evboxComp != null && evboxComp.plusFriends != null && evboxComp.plusFriends.Count > buttonFriend && evboxComp.plusFriends[buttonFriend] != null) evboxComp.plusFriends[buttonFriend].gameObject.SetActive(false);
        });


        // Replaces entry buttonFriend of the saved list: "12_x_x" with slot 1 and youtuber 7
        // becomes "12_7_x". The slot must be below the entry count, or the array write throws.
        DAO.Event eventMod = DAOExcel.Event.getByid(idEventFriends);
        string cadena = eventMod.Friends_ids;
        string[] idYoutuber = cadena.Split('_');
        idYoutuber[buttonFriend] = youtuber.GetID().ToString();
        cadena = string.Join("_", idYoutuber);
        eventMod.Friends_ids = cadena;
        eventMod.Save();

        friendsBox.SetActive(false);
    }





    public override void In(delegate_InFinished callback = null)
    {
        base.In();
        FillData();
        if (callback != null) callback();
    }

    public override void Out(delegate_OutFinished callback = null)
    {
        base.Out();

        if (callback != null) callback();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnButtonClose()
    {
        // Out runs only when HideAndActiveLastScreen reports no earlier screen to return to.
        bool isThereAnotherScreen = UIController.instance.HideAndActiveLastScreen();

        if (!isThereAnotherScreen)
            Out();
    }

    public void ScrollDown()
    {
    }

    public void ScrollUp()
    {
    }
}
