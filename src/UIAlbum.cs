/*
 * Shows the card album screen: it builds one cloned section container per card section and one
 * card box per card, then keeps the active-card counters and stat labels in step as the player
 * toggles cards. In resets state and calls FillData, which starts the FillAlbum coroutine through
 * OnButtonSectionShow. FillAlbum caches every created card and section object in two dictionaries,
 * so later openings reuse them. canChangeActive and updateStats share the total_actives and
 * total_actives_section counters. The shoulder-button handlers switch a visibility filter that is
 * reapplied to every cached card.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DAO;

public class UIAlbum : UIGenericScreen {

    public GameObject cardReference;
    public GameObject cardContainer;

    public UICardBox refCardBox;
    /// <summary>
    /// Card Id to its instantiated card object; entries persist across openings so each card is
    /// built once and then reused.
    /// </summary>
    private Dictionary<long, GameObject> albumFull;
    /// <summary>
    /// Section key (1 to 4) to the clone of cardContainer that holds that section's cards.
    /// </summary>
    private Dictionary<long, GameObject> sectionsFull;

    int current_section = 0;
    public Text filtersLabel;
    public Text bombillas_average;
    public Text cards_count;
    Text[] section_cards_count;

    /// <summary>
    /// Active-card count per section, indexed by section number minus one, so a card's Section must
    /// be 1 to 4.
    /// </summary>
    int[] total_actives_section = new int[4];
    int total_actives = 0;
    float energy_cost = 0;

    public Text personality_points;
    private List<UIAlbumPanel> panels;

    public GameObject panel_cards;

    /// <summary>
    /// Set true by In and cleared at the end of FillAlbum, so already-built card boxes are
    /// re-filled with fresh card data only on the first fill after each opening.
    /// </summary>
    public bool refill = true;
       
    public Sprite iconGaming;
    public Sprite iconCooking;
    public Sprite iconMusic;

    // 0 = all cards
    // 1 = owned cards only
    int current_cards_filter = 0;

    public GameObject leyendaBuyCard;

    public override void OnDisable() {
        base.OnDisable();
        // Only these three handlers are removed here; Out removes the same three plus OnHUDOption.
        InputEventManager.OnCancel -= OnButtonClose;
        InputEventManager.OnTabRight -= RBClick;
        InputEventManager.OnTabLeft -= LBClick;
    }

    public override void In(delegate_InFinished callback = null) {
        base.In();
        // current_section 0 means every section is visible, and it makes FillData's
        // OnButtonSectionShow call start FillAlbum.
        refill = true;
        current_section = 0;

        FillData();
        if (callback != null) { callback(); }

        InputEventManager.OnHUDOption += OnHUDOption;
        InputEventManager.OnCancel += OnButtonClose;
        InputEventManager.OnTabRight += RBClick;
        InputEventManager.OnTabLeft += LBClick;

        // Opening the album tells the notification system to stop showing the new-cards
        // notification.
        EventDisableNotification e = new EventDisableNotification(UINotification.EType.NEW_CARDS);
        EventMessagingManager.TriggerEvent(e);
    }

    
    public override void Out(delegate_OutFinished callback = null) {
        base.Out();
        // Re-enables the notifications manager when the album closes.
        UIController.instance.uiNotificationsManager.gameObject.SetActive(true);

        InputEventManager.OnHUDOption -= OnHUDOption;
        InputEventManager.OnCancel -= OnButtonClose;
        InputEventManager.OnTabRight -= RBClick;
        InputEventManager.OnTabLeft -= LBClick;

        if (callback != null) { callback(); }
        // When the album was opened from the HUD menu, closing it shows the box options again.
        if (UIController.instance.uiGame.fromMenuHud) {
            UIController.instance.uiGame.ShowBoxOptions();
        }
    }

    protected override void FillData() {

        // Nothing is built while the game is still loading.
        if (Game.instance.loading) { return; }
        // Each fill starts with the all-cards filter.
        current_cards_filter = 0;

        // Reset the panels
        if (panels == null) {
            // Created once with five null slots, and kept across later fills.
            panels = new List<UIAlbumPanel>(5);
            for (int i = 0; i < 5; ++i) {
                panels.Add(null);
            }
        }

        refresh_points();
        // With current_section 0 this starts the FillAlbum coroutine, so cards appear over the
        // next frames and not within this call.
        OnButtonSectionShow(current_section);
        UpdateFilterVisibility();
    }

    public void refresh_points()
    {
        personality_points.text = LocaleManager.formatNumber(Engine.Get().Personality_Points);
    }

    /// <summary>
    /// Decides whether the given card box may flip its active state, and when it may, updates the
    /// counters as if the flip had already happened, so a true result must always be followed by
    /// the actual toggle. Deactivation is refused at or below the global minimum or the card's
    /// section minimum, with an alert unless a popup is already visible or a tutorial is running.
    /// Activation is refused silently at the global or section maximum. Example: deck maxima
    /// {5,5,5,5} give N_MAX_CARDS 20, so with 20 active any activation returns false.
    /// </summary>
    public bool canChangeActive(UICardBox cb) {
        int N_MAX_CARDS = 0;

        // The global limits are the sums of the per-section limits.
        for (int i = 0; i < CardsDAO.MAX_CARDS_DECK.Length; ++i) {
            N_MAX_CARDS += CardsDAO.MAX_CARDS_DECK[i];
        }

        int N_MIN_CARDS = 0;
        for (int i = 0; i < CardsDAO.MAX_CARDS_DECK.Length; ++i) {
            N_MIN_CARDS += CardsDAO.MIN_CARDS_DECK[i];
        }

        if (cb.isActive) {
            if (total_actives <= N_MIN_CARDS) {
                if (!UIController.instance.IsTherePopupVisible() && !Engine.Get().tutorial.istutorialActive) {
                    UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("popup_minimo_coleccion_cartas"));
                }
                return false;
            } else if (total_actives_section[cb.card.Section - 1] <= CardsDAO.MIN_CARDS_DECK[cb.card.Section - 1]) {
                if (!UIController.instance.IsTherePopupVisible() && !Engine.Get().tutorial.istutorialActive) {
                    UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("popup_minimo_coleccion_cartas"));
                }
                return false;
            } else {
                total_actives_section[cb.card.Section - 1]--;
                total_actives--;
            }
        } else {
            if (total_actives >= N_MAX_CARDS) {
                return false;
            } else if (total_actives_section[cb.card.Section - 1] >= CardsDAO.MAX_CARDS_DECK[cb.card.Section - 1]) {
                return false;
            } else {
                total_actives_section[cb.card.Section - 1]++;
                total_actives++;
            }
        }

        return true;
    }

    /// <summary>
    /// Coroutine that yields once per card so building a large album is spread over many frames.
    /// cardContainer acts as a hidden template: each section gets its own clone under the same
    /// parent. Cards whose Section is outside 1 to 4 are never placed.
    /// </summary>
    public IEnumerator FillAlbum() {

        if (section_cards_count == null) {
            this.section_cards_count = new Text[4];
        }
        
        // The achievement check, card initialization and owned-card initialization all run before
        // any card box is filled.
        CardsDAO.checkFullCardsAchievement();
        DAO.Action_cards allCards = CardsDAO.InitializeCards();
        CardsDAO.InitializeOwneds();        

        if (albumFull == null || albumFull.Count == 0) {
            albumFull = new Dictionary<long, GameObject>();
        }

        if ((sectionsFull == null) || (sectionsFull.Count == 0)) { sectionsFull = new Dictionary<long, GameObject>(); }

        // Hides the template so that only the per-section clones are ever shown.
        cardContainer.SetActive(false);

        Dictionary<int, List<Action_card>> sections = new Dictionary<int, List<Action_card>> {
            { 1, allCards.FindAll(a => a.Section == 1) },
            { 2, allCards.FindAll(a => a.Section == 2) },
            { 3, allCards.FindAll(a => a.Section == 3) },
            { 4, allCards.FindAll(a => a.Section == 4) }
        };

        // Opening the album resets the unread card count in CardsDAO.
        CardsDAO.cards_unread = 0;

        // The global total comes from CardsDAO, while the per-section counts are reset and then
        // recounted below from the card boxes of the visible sections.
        total_actives = CardsDAO.GetNumCardsActive();
        for (int i = 0; i < total_actives_section.Length; ++i) { total_actives_section[i] = 0; }
        updateStats();

        foreach (KeyValuePair<int, List<Action_card>> section in sections) {

            GameObject refAlbum = cardContainer;
            if (sectionsFull.ContainsKey(section.Key)) {
                refAlbum = sectionsFull[section.Key];
            } else {
                // A section's clone and its title label are created only once, when the section is
                // first missing from sectionsFull.
                refAlbum = Instantiate(cardContainer);
                refAlbum.transform.SetParent(cardContainer.transform.parent, false);

                section_cards_count[section.Key - 1] = refAlbum.transform.Find("CartasSeccion/Title").GetComponent<Text>();
                section_cards_count[section.Key - 1].text = LocaleManager.getLiteral("num_cards_section", "section_name", LocaleManager.getLiteral("section_" + (CardsDAO.CardSection)section.Key));

                sectionsFull.Add(section.Key, refAlbum);
            }

            if ((current_section == 0)|| (current_section == section.Key)) {
                refAlbum.transform.Find("Title").GetComponent<Text>().text = LocaleManager.getLiteral("section_" + (CardsDAO.CardSection)section.Key);
                // 1-based position of the card within its section, passed to Fill.
                int cardNums = 1;
                int unreads = 0;
                foreach (Action_card card in section.Value) {
                    GameObject cardToShow;
                    UICardBox cardBox;
                    if (albumFull.ContainsKey(card.Id)) {
                        cardToShow = albumFull[card.Id];
                        cardBox = cardToShow.GetComponent<UICardBox>();
                        if (refill) {
                            cardBox.album = this;
                            // The Fill callback calls updateStats, so the labels refresh whenever
                            // the card reports a change.
                            cardBox.Fill(card, () => { updateStats(); }, true, false, cardNums, null, null, this);
                        }
                    } else {
                        cardToShow = Instantiate(cardReference, Vector3.zero, Quaternion.identity);
                        albumFull.Add(card.Id, cardToShow);
                        // SetParent keeps world position by default, so the local transform is
                        // reset afterwards to place the card cleanly inside the section layout.
                        cardToShow.transform.SetParent(refAlbum.transform);
                        cardToShow.transform.localPosition = Vector3.zero;
                        cardToShow.transform.localRotation = Quaternion.identity;
                        cardToShow.transform.localScale = Vector3.one;
                        cardBox = cardToShow.GetComponent<UICardBox>();
                        cardBox.album = this;
                        cardBox.Fill(card, () => { updateStats(); }, true, false, cardNums, null, null, this);
                    }
                    cardNums++;
                    // The current filter applies to new and reused cards alike.
                    determineVisibility(cardBox, cardToShow);
                    if (cardBox.isActive) {
                        total_actives_section[section.Key - 1]++;
                    }
                    if (cardBox.isNew) {
                        unreads++;
                    }
                    // Waits one frame after each card.
                    yield return null;
                }

                refAlbum.SetActive(true);

                // Refreshes the labels after each section, so the section counters fill in
                // progressively.
                updateStats();
            } else {
                refAlbum.SetActive(false);
            }
        }
   
        refill = false;

        if (GamepadGUIController.instance != null) {
            // Rebuilds gamepad navigation now that the card buttons exist.
            GamepadGUIController.instance.ResetPanel();
        } else {
            Debug.LogError("GamepadGUIController NULL! en " + this.gameObject.name);
        }
        // Starts the card-screen post-tutorial only when the box options are not showing.
        if (!UIController.instance.uiGame.uiBoxOptions.activeSelf) {
            Engine.Get().tutorial.StartPostTutorial(TutorialManager.PostTutorial.PantallaCartas);
        }
    }

    /// <summary>
    /// Filter 1 shows only owned cards, 2 shows cards that are both owned and active, and any other
    /// value shows every card.
    /// </summary>
    private void determineVisibility(UICardBox cardBox, GameObject cardToShow) {
        if (current_cards_filter == 1) {
            if (cardBox.isOwned) {
                cardToShow.SetActive(true);
            } else {
                cardToShow.SetActive(false);
            }
        } else if (current_cards_filter == 2) {
            if (cardBox.isOwned && cardBox.isActive) {
                cardToShow.SetActive(true);
            } else {
                cardToShow.SetActive(false);
            }
        } else {
            cardToShow.SetActive(true);
        }
    }

    /// <summary>
    /// Reapplies the current filter to every cached card in all sections.
    /// </summary>
    private void updateVisibility() {
        foreach (KeyValuePair<long, GameObject> item in albumFull) {
            UICardBox cardBox = item.Value.GetComponent<UICardBox>();
            determineVisibility(cardBox, item.Value);
        }
    }

    public void updateStats() {
        int N_MAX_CARDS = 0;

        for (int i = 0; i < CardsDAO.MAX_CARDS_DECK.Length; ++i) {
            N_MAX_CARDS += CardsDAO.MAX_CARDS_DECK[i];
        }

        long energyCost = CardsDAO.GetCardsActiveEnergyCost();     
        energy_cost = 0;

        // Average cost per active card, scaled by the channel's maximum clips: with a total cost
        // of 30, 10 active cards and a maximum of 2 clips it gives 30 / 10 × 2 = 6.0. With no
        // active cards it stays 0, which avoids a division by zero.
        if (total_actives > 0) { energy_cost = (float)energyCost / (float)total_actives * VideoMaker.GetMaxClipsMyChannel(); }

        bombillas_average.text = LocaleManager.formatNumber(energy_cost, 1);
        if (cards_count != null) {
            // Rich-text label such as "12/20", with the maximum drawn in a smaller size.
            cards_count.text = LocaleManager.formatNumber(total_actives) + "<size=28>/" + N_MAX_CARDS + "</size>";
        }

        if (section_cards_count != null) {
            for (int i = 0; i < section_cards_count.Length; i++) {
                if (section_cards_count[i] != null) {
                    // Each section label shows the section's active count against that section's
                    // maximum, and labels not created yet are skipped.
                    section_cards_count[i].text = LocaleManager.getLiteral("num_cards_section", "section_name", LocaleManager.getLiteral("section_" + (CardsDAO.CardSection)(i + 1))) + " <size=24>" + total_actives_section[i] + "</size>/" + CardsDAO.MAX_CARDS_DECK[i];
                }
            }
        }
    }
      
    /// <summary>
    /// Only section 0 rebuilds the album; any other value just sets current_section.
    /// </summary>
    public void OnButtonSectionShow(int _section) {
        current_section = _section;

        if (current_section == 0) {
            StartCoroutine(FillAlbum());
        }
    }

    public void OnHUDOption(UIGame.HUDOptions op) {
        if (op == UIGame.HUDOptions.Cards) {
            OnButtonClose();
        }
    }
    
    public void OnButtonClose() {
        // Unity's overloaded equality makes this true for a destroyed component, so closing is
        // ignored once the screen object has been destroyed.
        if (this == null) { return; }
        // Closing is also ignored when the gamepad controller reports this object as InItem, or
        // while a tutorial is active.
        if (GamepadGUIController.instance && GamepadGUIController.instance.InItem(this.gameObject)) { return; }
        if (Engine.Get().tutorial.istutorialActive) { return; }
        Out();
    }

    /// <summary>
    /// Moves the filter left, stopping at 0, then relabels it, reapplies visibility to all cards
    /// and rebuilds gamepad navigation because the set of visible buttons changed.
    /// </summary>
    public void LBClick() {
        if (current_cards_filter > 0) {
            current_cards_filter -= 1;
        }
        UpdateFilterVisibility();
        updateVisibility();
        GamepadGUIController.instance.ResetPanel();
    }
    /// <summary>
    /// Moves the filter right, stopping at 1, and then refreshes the label, card visibility and
    /// gamepad navigation the same way as LBClick.
    /// </summary>
    public void RBClick() {
        if (current_cards_filter < 1) {
            current_cards_filter += 1;
        }
        UpdateFilterVisibility();
        updateVisibility();
        GamepadGUIController.instance.ResetPanel();
    }

    /// <summary>
    /// Sets the label for filter values 0 and 1; other values leave the label as it was.
    /// </summary>
    private void UpdateFilterVisibility() {
        if (current_cards_filter == 0) {
            filtersLabel.text = LocaleManager.getLiteral("_cards_select_all");
        } else if (current_cards_filter == 1) {
            filtersLabel.text = LocaleManager.getLiteral("_cards_select_available");
        }
    }
}
