/*
 * Runs a radio-station shop panel with a fixed grid of four slots. The grid shows the stations the
 * player subscribes to. The first free slot offers a way to subscribe and any later ones stay
 * inert. InitShop keeps the owning web shop and builds the slots and sprite lookup once; FillShop
 * then reloads licence (royalty) data, artists and subscriptions and redraws the grid and licence
 * text. Opening a sub-panel raises the web shop's StoreDepth by one and leaving lowers it, and
 * each change re-picks the gamepad's first selected item. Song purchases and licence upgrades
 * check money and song space, call the engine, then refresh prices and owned-song views.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DAO;

public class UIRadiofyShop : UIGenericShop
{
    [Header("Viewer")]
    public UIViewerShop viewer;

    [Header("Radios")]
    public GameObject uiRadioPrefab;
    public GameObject radioGrid;
    public UIRadioSubscribeList uiSubscribe;
    public UIRadioInfo radioInfo;

    [Header("Licences")]
    public GameObject licencePanel;
    public Image licencePanelIcon;
    public Text licenceName;
    public Text licenceViews;
    public Button licencePanelButton;
    public Text licencePanelButtonText;
    public Image licenceIcon;
    public Text licenceDescription;
    public Button upgradeLicenseButton;
    public Text upgradeLicenseButtonText;

    public Text actionButtonText;

    /// <summary>
    /// Artists keyed by id; rebuilt from the library on every fill, so it always starts empty
    /// before the Add loop.
    /// </summary>
    private Dictionary<int, Music_song_artist> artists;
    /// <summary>
    /// Station sprites keyed by sprite name, matched against a station's Image string; loaded only
    /// once.
    /// </summary>
    private Dictionary<string, Sprite> radioImages;
    /// <summary>
    /// Cached subscription list; methods that change subscriptions re-fetch it so that slot index i
    /// keeps matching entry i.
    /// </summary>
    private Radio_station_datas subscribedRadios;

    /// <summary>
    /// Slot count; initialize creates exactly this many slot objects, and subscribeToRadio's
    /// literal 3 is this value minus one.
    /// </summary>
    private const int max_subscribed_radios = 4;

    private List<GameObject> radiosGO;
    /// <summary>
    /// Slot index whose radio is playing, or -1 for none; initShop resets it.
    /// </summary>
    private int currentPlayingRadio;

    private UIWebShopScreen webShop;

    /// <summary>
    /// Licence levels run up to id 4; nextRoyalty is only advanced while the current id is below 4,
    /// so at the top it keeps its last value.
    /// </summary>
    [HideInInspector]
    public Royalty_data currentRoyalty;
    public Royalty_data nextRoyalty;

    [Header("")]
    public Animator animCarritoText;

    private Radio_station_data radioPlaying;

    /// <summary>
    /// Cart entries pairing a song with the list row showing it; a successful purchase clears it.
    /// </summary>
    private List<SongItemCart> songItemList = new List<SongItemCart>();

    void Start()
    {}

    public class SongItemCart
    {
        public Music_song song;
        public UISongListHolder uiHolder;

        public SongItemCart(Music_song _song, UISongListHolder _uiHolder)
        {
            song = _song;
            uiHolder = _uiHolder;
        }
    }

    public override void ResetFilter()
    {
    }

    public override void InitShop(UIWebShopScreen _webShop)
    {
        webShop = _webShop;
        initialize();
    }

    public override void FillShop()
    {
        initShop();
    }

    /// <summary>
    /// Closes both sub-panels, shows the grid again and re-selects a slot for the gamepad.
    /// </summary>
    public override void backClicked()
    {
        uiSubscribe.back();
        radioInfo.back();
        radioGrid.SetActive(true);
        setFirstItemRadioGrid();
    }

    void initShop()
    {
        // Unity runs a started coroutine up to its first yield at once, and each coroutine below
        // yields only after its work. So currentRoyalty is set before initRoyalty reads it. The
        // slots and sprites filled here come from initialize, so InitShop must run before
        // FillShop.
        currentPlayingRadio = -1;

        viewer.initializeEmpty(this);
        StartCoroutine(getRoyalty());
        StartCoroutine(getArtists());
        StartCoroutine(fillSubscribedRadios());
        initRoyalty();
        uiSubscribe.back();
        radioInfo.back();
        radioGrid.SetActive(true);
    }

    void initialize()
    {
        radioGrid.SetActive(true);
        actionButtonText.gameObject.SetActive(true);
        // Slot objects are built only on the first call, so repeated InitShop calls reuse the same
        // four slots.
        if (radiosGO == null)
        {
            radiosGO = new List<GameObject>();
            for (int i = 0; i < max_subscribed_radios; i++)
            {
                GameObject radio = (GameObject)Instantiate(uiRadioPrefab, Vector3.zero, Quaternion.identity);
                radio.transform.SetParent(radioGrid.transform, false);
                radiosGO.Add(radio);
            }
            if (GamepadGUIController.instance != null)
            {
                GamepadGUIController.instance.ResetPanel();
            }
            else
            {
                Debug.LogError("GamepadGUIController NULL! en " + this.gameObject.name);
            }
        }

        if (radioImages == null)
        {
            radioImages = new Dictionary<string, Sprite>();
            Sprite[] images = Resources.LoadAll<Sprite>("GUI/Musica/MusicStations");
            for (int i = 0; i < images.Length; i++)
            {
                // Dictionary.Add throws if two loaded sprites share a name.
                radioImages.Add(images[i].name, images[i]);
            }
        }

        setFirstItemRadioGrid();
    }

    void setFirstItemRadioGrid()
    {
        // Highlights the last filled slot and fakes a pointer-enter on it. With 2 subscriptions
        // the index is min(1, 3) = 1; with more subscriptions than slots it caps at 3. With none,
        // slot 0's empty background is selected.
        if (GamepadGUIController.instance != null)
        {
            subscribedRadios = RadioDAO.getSubscribedRadios();

            if (subscribedRadios.Count > 0)
            {
                int index = Mathf.Min(subscribedRadios.Count - 1, radiosGO.Count - 1);
                UIRadioPrefab ui = radiosGO[index].GetComponent<UIRadioPrefab>();
                if (ui)
                {
                    GamepadGUIController.instance.SetFirstItem(ui.fullButton);

                    UIRadioPrefabButton b = ui.fullButton.GetComponent<UIRadioPrefabButton>();
                    b.uiRadiofyShop = this;
                    b.OnPointerEnter(null);
                }
            }
            else
            {
                UIRadioPrefab ui = radiosGO[0].GetComponent<UIRadioPrefab>();
                if (ui)
                {
                    GamepadGUIController.instance.SetFirstItem(ui.backgroundEmpty);

                    UIRadioPrefabButton b = ui.backgroundEmpty.GetComponent<UIRadioPrefabButton>();
                    b.uiRadiofyShop = this;
                    b.OnPointerEnter(null);
                }
            }
        }
        else
        {
            Debug.LogError("GamepadGUIController NULL! en " + this.gameObject.name);
        }
    }

    IEnumerator getRoyalty()
    {
        // Level 4 has no successor, so nextRoyalty is fetched only below it.
        currentRoyalty = MusicLibraryDAO.getRoyaltyData(MusicLibraryDAO.getRoyaltyLevel());
        if (currentRoyalty.Id < 4)
        {
            nextRoyalty = MusicLibraryDAO.getRoyaltyData((int)currentRoyalty.Id + 1);
        }
        yield return null;
    }

    IEnumerator getArtists()
    {
        artists = new Dictionary<int, Music_song_artist>();
        Music_song_artists arts = MusicLibraryDAO.GetArtists();
        foreach (Music_song_artist art in arts)
        {
            artists.Add((int)art.Id, art);
        }
        yield return null;
    }

    IEnumerator fillSubscribedRadios()
    {
        subscribedRadios = RadioDAO.getSubscribedRadios();

        int indexToAdd = 0;
        bool firstAdded = false;

        // Slots below Count show stations, the slot at Count gets the empty that can subscribe
        // (true), and later ones get inert empties. With 2 subscriptions, slots 0 and 1 show
        // stations, slot 2 is the active empty and slot 3 is inert. Each station's Image must be a
        // loaded sprite name, since the indexer is used directly.
        for (int i = 0; i < max_subscribed_radios; i++)
        {
            UIRadioPrefab rdFy = radiosGO[i].GetComponent<UIRadioPrefab>();
            if (rdFy != null)
            {
                if (i < subscribedRadios.Count)
                {
                    rdFy.initializeRadio(this, subscribedRadios[i], i, radioImages[subscribedRadios[i].Image]);
                    if (!firstAdded)
                    {
                        firstAdded = true;
                        indexToAdd = i;
                    }
                }
                else
                {
                    if (i == subscribedRadios.Count)
                    {
                        rdFy.initializeEmpty(this, true, i);
                    }
                    else
                    {
                        rdFy.initializeEmpty(this, false, i);
                    }
                }
            }
        }
        yield return null;
    }

    public void emptySlotClicked()
    {
        // Opens the subscribe list one level deeper and hides the grid.
        uiSubscribe.initialize(this);
        webShop.StoreDepth += 1;
        radioGrid.SetActive(false);

        actionButtonText.text = LocaleManager.getLiteral("concert_creator_11").ToUpper();
    }

    public void playRadioClicked(Radio_station_data radio, int radioIndex)
    {
        // Stops the previously playing slot before recording the new one, so at most one slot is
        // marked as playing.
        if (currentPlayingRadio != -1)
        {
            radiosGO[currentPlayingRadio].GetComponent<UIRadioPrefab>().stopRadio();
        }
        currentPlayingRadio = radioIndex;
        viewer.initialize(this, radio);
    }

    public void initializePlayer()
    {
        viewer.initialize(this, radioInfo.radio);
    }

    public void unsubscribeRadioClicked(Radio_station_data radio, int index)
    {
        // Shifts the slots after the removed one left, using the list as it was before
        // unsubscribing. With 3 subscribed and index 1, slot 1 shows station 2, slot 2 becomes the
        // active empty and slot 3 stays inert. Slots before index are left untouched.
        for (int i = index; i < max_subscribed_radios; i++)
        {
            if (i < subscribedRadios.Count - 1)
            {
                radiosGO[i].GetComponent<UIRadioPrefab>().initializeRadio(this, subscribedRadios[i + 1], i, radioImages[subscribedRadios[i + 1].Image]);
            }
            else if (i == subscribedRadios.Count - 1)
            {
                radiosGO[i].GetComponent<UIRadioPrefab>().initializeEmpty(this, true, i);
            }
            else
            {
                radiosGO[i].GetComponent<UIRadioPrefab>().initializeEmpty(this, false, i);
            }
        }

        // The DAO change and re-fetch come after the redraw, because the loop above relies on the
        // old ordering.
        RadioDAO.unsubscribeFromRadio(radio);
        subscribedRadios = RadioDAO.getSubscribedRadios();
        viewer.ClearViewer();
        // Leaves the sub-panel it was called from by one level of depth and returns focus to slot
        // 0.
        webShop.StoreDepth -= 1;
        radioGrid.SetActive(true);

        UIRadioPrefab r = radiosGO[0].GetComponent<UIRadioPrefab>();
        if (subscribedRadios.Count > 0)
        {
            GamepadGUIController.instance.SetFirstItem(r.fullButton);
        }
        else
        {
            GamepadGUIController.instance.SetFirstItem(r.backgroundEmpty);
        }
    }

    public void subscribeToRadio(Radio_station_data radio)
    {
        // subscribedRadios still holds the list from before this subscription, so its Count is the
        // first free slot. With 2 subscribed, the station fills slot 2 and slot 3 becomes the
        // active empty; with 3 subscribed it fills slot 3 and no empty follows. If every slot is
        // full, only the DAO call and grid reactivation happen, and depth is not lowered.
        RadioDAO.subscribeToRadio(radio);
        if (radiosGO.Count > subscribedRadios.Count)
        {
            // A missing sprite leaves the image null here instead of failing the lookup.
            Sprite radioImage = null;
            if (radioImages.ContainsKey(radio.Image))
            {
                radioImage = radioImages[radio.Image];
            }
            radiosGO[subscribedRadios.Count].GetComponent<UIRadioPrefab>().initializeRadio(this, radio, subscribedRadios.Count, radioImage);
            if (subscribedRadios.Count < 3 && radiosGO.Count > subscribedRadios.Count + 1)
            {
                radiosGO[subscribedRadios.Count + 1].GetComponent<UIRadioPrefab>().initializeEmpty(this, true, (subscribedRadios.Count + 1));
            }

            subscribedRadios = RadioDAO.getSubscribedRadios();
            webShop.StoreDepth -= 1;
        }
        radioGrid.SetActive(true);
        // After the re-fetch, Count - 1 is the newest station's slot, which receives gamepad
        // focus.
        if (radiosGO.Count > subscribedRadios.Count - 1)
        {
            UIRadioPrefab uirad = radiosGO[subscribedRadios.Count - 1].GetComponent<UIRadioPrefab>();
            if (uirad != null && GamepadGUIController.instance != null)
            {
                GamepadGUIController.instance.SetFirstItem(uirad.fullButton);
            }
        }
    }

    public void radioInfoClicked(Radio_station_data radio, int index)
    {
        // Opens the station's info panel one level deeper; the station's Image must have a loaded
        // sprite.
        radioInfo.initialize(radio, index, this, radioImages[radio.Image]);
        webShop.StoreDepth += 1;
        radioGrid.SetActive(false);
        if (GamepadGUIController.instance != null)
        {
            GamepadGUIController.instance.ResetPanel();
        }
        else
        {
            Debug.LogError("GamepadGUIController NULL! en " + this.gameObject.name);
        }
    }

    public bool upgradeRoyaltyLevel()
    {
        // Returns false at the top level or when money falls short. The alert appears only if no
        // popup is already open and the tutorial is off.
        if (currentRoyalty.Id >= 4)
        {
            return false;
        }
        if (nextRoyalty.Price > Game.instance.GetEngine().Money)
        {
            //si no esta el tutorial... hazlo hijo de puta.
            if (!UIController.instance.IsTherePopupVisible() && !Engine.Get().tutorial.istutorialActive)
            {
                UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("_shop_no_money_desc"));
            }
            return false;
        }

        // On success the engine handles the purchase, the level advances, and song prices in the
        // info panel and viewer are recalculated for the new licence.
        Game.instance.GetEngine().purchaseLicenseUpgrade(nextRoyalty);

        currentRoyalty = nextRoyalty;

        if (currentRoyalty.Id < 4)
        {
            nextRoyalty = MusicLibraryDAO.getRoyaltyData((int)currentRoyalty.Id + 1);
        }

        radioInfo.recalculateSongPrices();
        viewer.refreshSongPrices();
        //reproducir sonido de compra
        SoundManager.playSound("tienda_comprar");

        return true;
    }

    public void lessDepth()
    {
        webShop.StoreDepth -= 1;
        radioGrid.SetActive(true);
        setFirstItemRadioGrid();
    }

    //Cart implementation
    public void OnRadiofyDeleteClicked(int i)
    {
        // Resets the row's visual state before removing the entry; i must be a valid cart index.
        SongItemCart aux = songItemList[i];

        if (aux.uiHolder != null)
        {
            aux.uiHolder.ChangeState(UISongListHolder.itemState.normal);
        }

        songItemList.RemoveAt(i);
    }

    public bool isAlreadyInCart(Music_song song, UISongListHolder uiHolder = null)
    {
        // Matches by song Id. On a hit the stored row is replaced by the caller's row, including
        // null when none is passed, so a later delete resets only the latest row.
        SongItemCart aux = songItemList.Find(item => item.song.Id == song.Id);

        if (aux != null)
        {
            aux.uiHolder = uiHolder;
            return true;
        }

        return false;
    }

    public void OnRadiofyPurchaseClicked()
    {
        Debug.LogError("NO CART AVAILABLE");
    }

    public void SongItemSelected(Music_song song, UISongListHolder songGO)
    {
        if (songItemList == null) return;

        // Song space is checked before money. Because each purchase clears the cart, the count
        // here is usually 0, so this blocks only when no free space remains.
        if (MusicSongsOwnedDAO.FreeSongsSpace() <= songItemList.Count)
        {
            if (!UIController.instance.IsTherePopupVisible() && !Engine.Get().tutorial.istutorialActive)
            {
                UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("_shop_no_song_space_text"));
            }
        }
        else if(song.Price > Game.instance.GetEngine().Money)
        {
            //si no esta el tutorial... hazlo hijo de puta.
            if (!UIController.instance.IsTherePopupVisible() && !Engine.Get().tutorial.istutorialActive)
            {
                UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("_shop_no_money_desc"));
            }
        }
        else
        {
            // Buys the song immediately instead of queuing it in the cart, then refreshes
            // owned-song markers in both panels.
            Game.instance.GetEngine().purchaseSong(song);
            songItemList.Clear();

            radioInfo.refreshAllSongs();
            viewer.refreshSongsBought();
        }
    }

    public void currentlyPlayingSongSelected(Music_song song)
    {
        // No list row is tied to the viewer's current song, hence the null row.
        SongItemSelected(song, null);
    }

    public void KillAux(GameObject destrozado)
    {
        Destroy(destrozado);
    }

    public void SongSelection(Music_song cancion)
    {
        // If the viewer is on a different station than the info panel, it is rebound first so the
        // song plays under the right station.
        if (viewer.radio != radioInfo.radio)
        {
            initializePlayer();
        }
        viewer.PlaySong(cancion);
        viewer.UpdateText(cancion);
        radioInfo.showPlayingSong(cancion);
    }

    //------------LICENCES------------
    void initRoyalty()
    {
        // Builds the licence description as rich text, with the level name and view count
        // highlighted; the icon path is derived from the level's Name.
        string text = LocaleManager.getLiteral("licence_copyright") + " <color=#00B7FF>" + LocaleManager.getLiteral(currentRoyalty.Name) + "</color>\n";
        text += LocaleManager.getLiteral("views") + ": <color=#00B7FF>" + LocaleManager.formatNumber(currentRoyalty.Views) + "</color>";

        licenceIcon.sprite = Resources.Load<Sprite>("GUI/Musica/Licenses/copyright_" + currentRoyalty.Name);
        licenceDescription.text = text;

        // Below level 4 the button offers an upgrade; at 4 it is disabled and shows the maximum
        // label.
        if (currentRoyalty.Id < 4)
        {
            upgradeLicenseButtonText.text = LocaleManager.getLiteral("update_pc");
            upgradeLicenseButton.interactable = true;
        }
        else
        {
            upgradeLicenseButtonText.text = LocaleManager.getLiteral("upgraded_to_max");
            upgradeLicenseButton.interactable = false;
        }

        // Guarded so that repeated redraws attach the helper component only once.
        if (upgradeLicenseButton.GetComponent<UINoRadioPrefabButton>() == null)
        {
            upgradeLicenseButton.gameObject.AddComponent<UINoRadioPrefabButton>().actionButton = actionButtonText.gameObject;
        }
    }


    public void onClickUpgradeLicense()
    {
        // Redraws the licence text and closes the panel only when the upgrade succeeded; on
        // failure the panel stays open.
        bool result = upgradeRoyaltyLevel();
        if (result)
        {
            initRoyalty();
            onClickCloseLicensePanel();
        }
    }

    public void onClickShowUpgradeLicencePanel()
    {
        licencePanel.SetActive(true);
        refreshLicencePanel();
    }

    public void onClickCloseLicensePanel()
    {
        licencePanel.SetActive(false);
    }

    public void refreshLicencePanel()
    {
        // Shows the level after the stored level, clamped at 4, so at the top the panel repeats
        // level 4's own name, views and icon.
        int level = MusicLibraryDAO.getRoyaltyLevel();
        if (level < 4)
        {
            level += 1;
        }
        Royalty_data nextLevel = MusicLibraryDAO.getRoyaltyData(level);
        licenceName.text = LocaleManager.getLiteral(nextLevel.Name);
        licenceViews.text = LocaleManager.formatNumberShort(nextLevel.Views);
        licencePanelIcon.sprite = Resources.Load<Sprite>("GUI/Musica/Licenses/copyright_" + nextLevel.Name);

        // Button state follows currentRoyalty rather than the stored level read above.
        if (currentRoyalty.Id < 4)
        {
            licencePanelButton.interactable = true;
            licencePanelButtonText.text = LocaleManager.getLiteral("update_pc") + " " + LocaleManager.formatMoneyShort(nextLevel.Price);
        }
        else
        {
            licencePanelButtonText.text = LocaleManager.getLiteral("upgraded_to_max");
            licencePanelButton.interactable = false;
        }
    }
}
