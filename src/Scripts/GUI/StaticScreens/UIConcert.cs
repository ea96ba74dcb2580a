/*
 * Runs a three-step concert creator: step one picks the venue, genre, song, date, price and
 * recording; step two assigns an instrument to each collaborator box; paso3 takes the name and
 * confirms. In() calls FillData, which rebuilds every dropdown and box through InitializeData, and
 * ConcertCreate either stores a new event and concert or updates the concert set by
 * setPredefinedConcert. The methods share the selection state in this class: the five-slot
 * instrumentsSelected and collabsSelected arrays, the musician counters, the venue index in
 * selectedConcert and posToggle, and musicSongsList. setPredefinedConcert has to be called before
 * In(), because Out() clears it again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class UIConcert : UIGenericScreen {
	/// <summary>
	/// Upper bound on how many owned songs FiltroCancionPorGenero lists in the song dropdown, not
	/// counting the leading "none" entry.
	/// </summary>
	private const int MAX_SONGS = 12;
    /// <summary>
    /// When false, the RB/LB tab handlers do nothing. InitializeData sets it false for a predefined
    /// concert or a forced final concert, so the venue stays fixed.
    /// </summary>
    bool CanChangeConcert = true;

    private List<YoutuberController> collaboratorsList;
    /// <summary>
    /// Owned genres in dropdown order. Dropdown value v maps to musicSongGenreRel[v - 1], because
    /// option 0 is always "none".
    /// </summary>
    private MusicLibraryDAO.MusicSongGenre [] musicSongGenreRel;
    /// <summary>
    /// Songs behind the song dropdown, where dropdown value v is musicSongsList[v - 1]. It is
    /// reassigned by FillConcertData's loop and again by FiltroCancionPorGenero.
    /// </summary>
    private DAO.Music_songs musicSongsList;

    [Header("Settings Concert")]
    public GameObject StepOneObject;
    public InputField nameConcertInputField;
    public Button randomNameConcertButton;
    public Toggle[] typeConcertToggle;
    public Text[] titleConcertText;
    public Text[] collabsRequireText;
    public Text[] publicConcertText;
    public Text[] priceConcertText;
    public Dropdown musicSongGenreDropdown;
    public Dropdown musicSongsDropdown;
    public Dropdown dateDropdown;
    public Dropdown priceDropdown;
    public Dropdown preorderDropdown;
    /// <summary>
    /// Markers shown by CheckStepOne for filled fields: index 0 genre, 1 date, 2 price, 4 song, 5
    /// name.
    /// </summary>
    public GameObject[] activeDropdown;
    public Text recConcertText;
    public GameObject recHover;
    public Toggle recConcertToggle;
    public Slider difficultySlider;
    public Button nextButton;
    public Text dificultadText;
    /// <summary>
    /// Difficulty of the chosen song, as returned by audioCore.CheckDificultad. It is stored with
    /// the concert, and setDificuty only changes it while a valid song is selected.
    /// </summary>
    public int Dificultad;
    public GameObject dificulty1;
    public GameObject dificulty2;
    public GameObject dificulty3;
    public Sprite emptyGenere;

    [Header("Settings Collaborators")]
    public GameObject StepTwoObject;
    public GameObject[] infoCollaboratorBox;
    public Button createButton;
    /// <summary>
    /// One instrument id per collaborator slot, -1 when empty. Slot 0 must be filled before
    /// creation is allowed, and a forced final concert needs all five.
    /// </summary>
    private int[] instrumentsSelected;
    /// <summary>
    /// Collaborator id per slot, set together with instrumentsSelected in AddInstrumentList, -1
    /// when empty.
    /// </summary>
    private int[] collabsSelected;

    [Header("Legend")]
    public GameObject randomButton;
    private int[] concertPrices;
    private int[] concertDatesInWeeks;
    /// <summary>
    /// True while fewer musicians are chosen than the venue requires. It is recomputed by
    /// CheckMaxCollabsSelected and passed to the boxes.
    /// </summary>
    private bool maxCollabsBool = false;
    /// <summary>
    /// Musicians the current venue takes: 1, 2 or 5 for venue index 0, 1 or 2. It also sets how
    /// many collaborator boxes are visible.
    /// </summary>
    private int maxCollabsRequired;
    /// <summary>
    /// Running count of chosen musicians, capped at maxCollabsRequired when it is incremented.
    /// </summary>
    private int numCollabsSelected = 0;

    [Header("New screnn settings")]
    public GameObject paso1;
    public GameObject paso2;
    public GameObject paso3;

    public Text TabTitle;
    public Sprite[] localesImages;
    public Text MusicosText;
    public Text AforoText;
    public Text AlquilerText;
    public Image PlaceImage;
    public Button CreateButton2;
    /// <summary>
    /// Venue index shown in the left panel, used by the tab cycling and to choose the Event_datas
    /// type in ConcertCreate.
    /// </summary>
    private int selectedConcert = 0;
    [HideInInspector]
    public int genreSelected;
    /// <summary>
    /// Venue index used for pricing (room and recording). concertTypeSelected sets it only for 0, 1
    /// or 2.
    /// </summary>
    int posToggle = 0;
    /// <summary>
    /// Set by fillSavedInfo when the saved concert can no longer be restored (missing friend,
    /// instrument or song). It also stops checkSelectedsAnimation from refreshing the boxes.
    /// </summary>
    bool toClear;
    /// <summary>
    /// Existing concert to edit instead of creating a new one. It is set from outside by
    /// setPredefinedConcert and cleared in Out().
    /// </summary>
    DAO.Concert_data predefinedConcert;

    // Allow locking buttons bassed on concert creator level
    List<bool> DropdownSelectable;
    /// <summary>
    /// Highest venue index the player's ranking unlocks (0–2), set in DefaultSettings and used as
    /// the wrap point for tab cycling.
    /// </summary>
    int MaxConcertAllowed;

    /// <summary>
    /// True in scene Casa6 until narrative step 37 is completed. It locks the venue to index 2 and
    /// demands all five instruments in CheckCreate.
    /// </summary>
    bool ForceSuperFinalConcert = false;

    protected override void FillData()
    {
        // Skips the rebuild while the game is still loading, since InitializeData reads engine and
        // save data.
        if (Game.instance.loading) return;
        InitializeData();
        GamepadGUIController.instance.ResetPanel();
    }

    void OnEnable()
   {
       // Alt1 and tab subscriptions follow the enable/disable cycle. OnCancel is subscribed in
       // In() instead, and OnDisable removes all four.
       InputEventManager.OnAlt1 += OnClickGenerateRandomName;
       InputEventManager.OnTabRight+=RBClick;
       InputEventManager.OnTabLeft+=LBClick;
   }
    public override void OnDisable()
    {
        base.OnDisable();
       InputEventManager.OnCancel -= ButtonClose;
       InputEventManager.OnAlt1 -= OnClickGenerateRandomName;
       InputEventManager.OnTabRight-=RBClick;
       InputEventManager.OnTabLeft-=LBClick;
   }

    /// <summary>
    /// Moves to the next unlocked venue and wraps to 0 after MaxConcertAllowed. Example with
    /// MaxConcertAllowed 1: 0 → 1 → 0. At the limit it resets to 0 and reloads the panel.
    /// </summary>
    public void RBClick(){
       if(CanChangeConcert){
        if (selectedConcert < MaxConcertAllowed) {
                selectedConcert++;
                loadLeftside(selectedConcert);

            } else
            {
                if (selectedConcert == MaxConcertAllowed)
                {
                    selectedConcert = 0;
                }
                loadLeftside(selectedConcert);
            }

        Debug.Log("Right TAb:" + selectedConcert + " maxindex:" + MaxConcertAllowed);
        }
   }
   /// <summary>
   /// Mirror of RBClick: steps down and wraps from 0 to MaxConcertAllowed. Example with
   /// MaxConcertAllowed 2: 0 → 2 → 1 → 0.
   /// </summary>
   public void LBClick(){
       if(CanChangeConcert){
        if (selectedConcert > 0)
            {
                selectedConcert--;
                loadLeftside(selectedConcert);

            } else
            {
                if (selectedConcert == 0)
                {
                    selectedConcert = MaxConcertAllowed;
                }
                loadLeftside(selectedConcert);
            }

       Debug.Log("Left TAb:" + selectedConcert +" maxindex:"+MaxConcertAllowed);
        }
   }

    void loadLeftside(int sideIndex) {
        // The index is stored even when step one is hidden, but the venue panel and collaborator
        // reset happen only while step one is visible.
        selectedConcert = sideIndex;
        if (StepOneObject.activeSelf)
        {
            // localesImages and the ConcertDAO venue arrays are indexed by venue, so each must
            // have at least MaxConcertAllowed + 1 entries. The literal key is 1-based: index 0
            // reads "titulo_Concierto_1".
            PlaceImage.sprite = localesImages[sideIndex];
            TabTitle.text = LocaleManager.getLiteral("titulo_Concierto_"+(sideIndex+1));
            MusicosText.text = LocaleManager.formatNumber(ConcertDAO.concertMaxMembers[sideIndex]+"");
            AforoText.text = LocaleManager.formatNumber(ConcertDAO.concertSalaCapacity[sideIndex]+"");
            AlquilerText.text = LocaleManager.formatMoneyShort(ConcertDAO.concertSalaPrice[sideIndex], 1) + "";
            // Changing venue changes the musician count and clears every instrument choice through
            // concertTypeSelected.
            concertTypeSelected(sideIndex);
        }
    }

    public void OnClickGenerateRandomName()
    {
        // With a gamepad, this only works while the random button is visible. A mouse user can
        // trigger it at any time.
        if (randomButton.activeSelf || !InputEventManager.IsGamePadControlled)
        {
            // With no genre chosen (dropdown value 0), genre id 0 is passed. Otherwise the
            // dropdown value is shifted down by one to skip "none".
            int genreToUse = 0;
           if( musicSongGenreDropdown.value != 0){
              genreToUse = (int)musicSongGenreRel[musicSongGenreDropdown.value-1];
           }
            nameConcertInputField.text = MusicLibraryDAO.getRandomName(genreToUse);
            // A generated name is never empty here, so confirming is enabled right away.
            CreateButton2.interactable = true;
        }
    }

    /// <summary>
    /// Only ever enables the create button. Clearing the name does not disable it again.
    /// </summary>
    public void OnChangeValues()
    {
        if (nameConcertInputField.text != string.Empty && nameConcertInputField.text.Length > 0)
        {
            CreateButton2.interactable = true;
        }
    }

    public void ButtonClose()
    {
        // Reads the gamepad selection first, so an open instrument picker can be closed before the
        // screen itself.
        UnityEngine.UI.Selectable selectedItem = GamepadGUIController.instance.GetSelectedItem();
        UIConcertInstrumentBox instrumentsBoxSelected = null;
        if(selectedItem != null)
            instrumentsBoxSelected = selectedItem.GetComponent<UIConcertInstrumentBox>();

        // Returns early when the gamepad controller reports an active item inside this screen and
        // that item isn't an instrument box.
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject)
            && instrumentsBoxSelected == null)
        {
            return;
        }

        // The screen can't be closed or stepped back while a tutorial runs.
        if (Engine.Get().tutorial.istutorialActive)
            return;

        // Cancel is resolved per step: step one closes the screen, step two first closes an open
        // instrument picker and otherwise goes back, paso3 goes back to step two.
        if (StepOneObject.activeSelf)
        {
            Out();
        }
        else if (StepTwoObject.activeSelf)
        {
            if (selectedItem != null)
            {
                if (instrumentsBoxSelected != null)
                {
                    UIConcertCollaboratorBox instrumentsBoxParent = instrumentsBoxSelected.transform.GetComponentInParent<UIConcertCollaboratorBox>();
                    if (instrumentsBoxParent != null)
                    {
                        instrumentsBoxParent.HideInstrumentsBox();
                    }
                }
                else
                {
                    Back();
                    GamepadGUIController.instance.ResetCursor();
                }
            }
            else
            {
                // With nothing selected, only mouse input steps back. A gamepad cancel with no
                // selection is ignored.
                if (!InputEventManager.IsGamePadControlled)
                    Back();
            }
        }
        else if (paso3.activeSelf) {
            Back();
            GamepadGUIController.instance.ResetCursor();
        }
    }

    public override void In(delegate_InFinished callback = null)
    {
        // Callbacks are handled here, not by the base class, so they run after FillData has
        // rebuilt the screen.
        base.In(null);
        FillData();

        if (callback != null)
        {
            callback();
        }

        // Subscribed on every In(). OnDisable removes it, which keeps the handler from being added
        // twice across open/close cycles.
        InputEventManager.OnCancel += ButtonClose;
    }

    public override void Out(delegate_OutFinished callback = null)
    {
        base.Out(null);

        // Clearing this means the next opening builds a fresh concert unless setPredefinedConcert
        // is called again.
        predefinedConcert = null;

        if (callback != null)
        {
            callback();
        }
    }

    void InitializeData()
    {
        // The forced final concert stays active until narrative step 37 is completed in scene
        // Casa6.
        ForceSuperFinalConcert = Loader.ActualScene == Loader.Escenario.Casa6
            && !Engine.Get().narrativa.IsPasoCompleted(37);
        collaboratorsList = Engine.Get().collaborators.Get();
        // Order matters: DefaultSettings resets the dropdowns to their single "none" option, the
        // genre list must be read before FillConcertData appends genre options, and the
        // collaborator boxes must be filled before a predefined concert restores its selections
        // into them.
        DefaultSettings();
        musicSongGenreRel = MusicLibraryDAO.GetGeneresOwned();
        FillConcertData();
        FillDataCollaborators();

        if (predefinedConcert != null)
        {
            CanChangeConcert = false;
            fillPredefinedInfo();
        } else if (ForceSuperFinalConcert)
        {
            CanChangeConcert = false;
            // The forced final concert always uses venue index 2, which has five musician slots.
            loadLeftside(2);
        }
        else
        {
            loadLeftside(0);
        }

        // Resets the difficulty icons to the first level. setDificuty changes them once a song is
        // picked.
        dificulty1.SetActive(true);
        dificulty2.SetActive(false);
        dificulty3.SetActive(false);
    }

    void DefaultSettings()
    {
        // Five slots match the five collaborator boxes. -1 marks an empty slot.
        instrumentsSelected = new int[]{-1,-1,-1,-1,-1};
        collabsSelected = new int[] { -1, -1, -1, -1, -1 };

        StepOneObject.SetActive(true);
        nameConcertInputField.text = string.Empty;
        recConcertToggle.isOn = false;
        nextButton.interactable = false;

        StepTwoObject.SetActive(false);
        paso3.SetActive(false);
        createButton.interactable = false;
        CreateButton2.interactable = false;

        dateDropdown.value = 0;
        dateDropdown.options.Clear();
        dateDropdown.captionText.text = LocaleManager.getLiteral("_elige_fecha");
        dateDropdown.options.Add(new Dropdown.OptionData() { text = LocaleManager.getLiteral("none") });

        priceDropdown.value = 0;
        priceDropdown.options.Clear();
        priceDropdown.captionText.text = LocaleManager.getLiteral("_elige_precio");
        priceDropdown.options.Add(new Dropdown.OptionData() { text = LocaleManager.getLiteral("none") });

        musicSongGenreDropdown.value = 0;
        musicSongGenreDropdown.options.Clear();
        musicSongGenreDropdown.captionText.text = LocaleManager.getLiteral("_elige_estilo");
        musicSongGenreDropdown.options.Add(new Dropdown.OptionData() { text = LocaleManager.getLiteral("none") });

        preorderDropdown.gameObject.SetActive(false);

        musicSongsDropdown.value = 0;
        musicSongsDropdown.options.Clear();
        musicSongsDropdown.captionText.text = LocaleManager.getLiteral("_elige_cancion");
        musicSongsDropdown.gameObject.SetActive(false);

        difficultySlider.value = 0;
        posToggle = 0;
        toClear = false;

        nameConcertInputField.interactable = true;
        randomNameConcertButton.gameObject.SetActive(false);

        typeConcertToggle[0].interactable = true;
        typeConcertToggle[0].isOn = true;

        // These starting values are immediately replaced by the game balance table values.
        int salaPequeniaRankingUnlock = 10;
        int salaGrandeRankingUnlock = 25;
		salaPequeniaRankingUnlock = (int)DAO.DAOExcel.Game_balance.music_concert_unlock_2.Value;
		salaGrandeRankingUnlock = (int)DAO.DAOExcel.Game_balance.music_concert_unlock_3.Value;

        CanChangeConcert = true;
        int ranking = YoutuberDAO.GetRanking(Engine.Get().youtuber.data);
        Debug.Log("ranking organicer:" + ranking);
        // A lower ranking number unlocks more venues. If the balance values were 10 and 25,
        // ranking 8 unlocks all three venues (max index 2), ranking 15 unlocks two, and ranking 30
        // only the first.
        if (ranking <= salaPequeniaRankingUnlock)
        {
            typeConcertToggle[1].interactable = true;
            typeConcertToggle[2].interactable = true;
            MaxConcertAllowed = 2;
        } else if (ranking <= salaGrandeRankingUnlock)
        {
            typeConcertToggle[1].interactable = true;
            typeConcertToggle[2].interactable = false;
            MaxConcertAllowed = 1;
        }
        else
        {
            typeConcertToggle[1].interactable = false;
            typeConcertToggle[2].interactable = false;
            MaxConcertAllowed = 0;
        }

        dateDropdown.interactable = true;
        priceDropdown.interactable = true;

        // Recording is offered only with the ConcertLive talent. The price shown uses posToggle,
        // which was just reset to 0, so it reflects the first venue until RefreshRecordPrice runs.
        if (Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.ConcertLive))
        {
            recConcertToggle.interactable = true;
            string cost = LocaleManager.formatMoneyShortDigits(ConcertDAO.concertRecordPrice[posToggle], 0, 3);
            recConcertText.text = LocaleManager.getLiteral("concert_creator_7", "price", cost);
        }
        else
        {
            recConcertToggle.interactable = false;
            recConcertText.text = "-";
        }

        foreach (var item in activeDropdown)
        {
            item.SetActive(false);
        }
    }

    /// <summary>
    /// Must be called before In(), because InitializeData reads this field to choose the predefined
    /// path.
    /// </summary>
    public void setPredefinedConcert(DAO.Concert_data concert)
    {
        predefinedConcert = concert;
    }

    private void fillPredefinedInfo() {
        // The concert's event is found by its Param1, which holds the concert id (see
        // ConcertCreate).
        DAO.Event e = EventDAO.GetEventByParam1((int)predefinedConcert.Id);
        nameConcertInputField.text = e.Name;
        nameConcertInputField.interactable = false;
        randomNameConcertButton.gameObject.SetActive(false);

        typeConcertToggle[0].interactable = false;
        typeConcertToggle[1].interactable = false;
        typeConcertToggle[2].interactable = false;
        // Subtracting 26 turns the event id into a venue index 0–2, the reverse of the 26 +
        // posToggle offset in ConcertCreate. The name, venue, date and price are then locked.
        typeConcertToggle[e.Id_event - 26].isOn = true;

        dateDropdown.interactable = false;
        // Date option 1 is the first real date entry. The price option comes from
        // MathFuncs.RandomRange(3,7) instead of a stored value.
        dateDropdown.value = 1;
        priceDropdown.interactable = false;
        priceDropdown.value = MathFuncs.RandomRange(3,7);

        activeDropdown[1].SetActive(true);
        activeDropdown[2].SetActive(true);
        activeDropdown[3].SetActive(true);
        activeDropdown[5].SetActive(true);

        recConcertToggle.interactable = false;

        // Restores musicians, instruments and song, and may mark the event unpaid, before the
        // venue panel is loaded.
        fillSavedInfo();
        loadLeftside((int)e.Id_event-26);
    }

    private void fillSavedInfo() {
        toClear = false;
        // players and instruments are treated as parallel arrays, where player i plays instrument
        // i, in the box with the same index.
        YoutuberController[] players = ConcertDAO.GetConcertPlayers(predefinedConcert, true);
        DAO.Instrument_data[] instruments = ConcertDAO.GetConcertInstruments(predefinedConcert);

        // With no saved instruments, nothing is restored: no musicians, no song and no unpaid
        // marking.
        if (instruments.Length == 0)
        {
            return;
        }

        for (int i = 0; i < players.Length; i++)
        {// Comprobar si sigo siendo amigo de los miembros
            // The local player is always accepted. Any other member whose friend relation is no
            // longer 4 invalidates the saved line-up.
            if (players[i].GetID() != Engine.Get().youtuber.GetID() && FriendData.GetByYoutuber(players[i].GetID()).Relation != 4)
            {
                toClear = true;
            }
        }

        for (int i = 0; i < instruments.Length; i++)
        {// Comprobar si tengo los instrumentos
            if (!InstrumentDAO.IsInstrumentOwned((int)instruments[i].Id))
            {
                toClear = true;
            }
        }

        // Boxes are filled only when every member and instrument is still valid. Otherwise they
        // keep the defaults from FillDataCollaborators.
        if (!toClear)
        {// Si he aprobado la estas dos comprobaciones
            for (var i = 0; i < players.Length; i++)
            {
                infoCollaboratorBox[i].GetComponent<UIConcertCollaboratorBox>().InitializeData(this, players[i], true, i);
                infoCollaboratorBox[i].GetComponent<UIConcertCollaboratorBox>().SelectedInstrument(instruments[i]);
            }
        }

        // Rellenar los datos de la cancion
        DAO.Music_song song = MusicLibraryDAO.GetSongForID(predefinedConcert.Song);
        if (song != null)
        {
            var songowned = MusicSongsOwnedDAO.GetSongOwnedById((int)song.Id);
            if (songowned == null)
            {// Comprobar si tengo la cancion
                toClear = true;
            }
            else
            {
                for (int i = 0; i < musicSongGenreRel.Length; i++)
                {
                    // Sets the genre dropdown to the saved song's genre, with +1 to skip "none".
                    if ((int)musicSongGenreRel[i] == song.Id_genre) musicSongGenreDropdown.value = i + 1;
                }

                // Looks up the song in musicSongsList as it stands at this point. The dropdown is
                // set and shown only if the song is found there.
                for (int i = 0; i < musicSongsList.Count; i++)
                {
                    if (musicSongsList[i].Id == song.Id) { musicSongsDropdown.value = i + 1; musicSongsDropdown.gameObject.SetActive(true); }
                }
            }
        }

        if (toClear)
        {
            // Any failed check sets the event's Payed to 0 and resyncs events.
            setNotAssisting();
        }
    }

    private void setNotAssisting() {
        DAO.Event e = EventDAO.GetEventByParam1((int)predefinedConcert.Id);
        e.Payed = 0;
        e.Save();
        Engine.Get().events.SyncEvents();
    }

    public void CheckStepOne()
    {
        // Hides every marker first, then shows one for each filled field, so cleared fields lose
        // their marker.
        foreach (var item in activeDropdown)
        {
            item.SetActive(false);
        }

        if (musicSongGenreDropdown.value != 0)
        {
            activeDropdown[0].SetActive(true);
        }
        if (dateDropdown.value != 0)
        {
            activeDropdown[1].SetActive(true);
        }
        if (priceDropdown.value != 0)
        {
            activeDropdown[2].SetActive(true);
        }
        if (musicSongsDropdown.value != 0)
        {
            activeDropdown[4].SetActive(true);
        }
        if (nameConcertInputField.text != string.Empty)
        {
            activeDropdown[5].SetActive(true);
        }

        // Name and recording aren't needed to move to step two. The name is asked for in paso3.
        if (musicSongGenreDropdown.value != 0 && dateDropdown.value != 0 && priceDropdown.value != 0 && musicSongsDropdown.value != 0)
        {
            nextButton.interactable = true;
        }
        else
        {
            nextButton.interactable = false;
        }

        // Refreshes the difficulty after every change, since the song may have changed.
        setDificuty();
    }

    void setDificuty() {
        if (musicSongsList != null)
        {
            // Dropdown value 0 ("none") gives index -1 and is skipped. Example: value 3 reads
            // musicSongsList[2] if the list has at least three songs.
            if (musicSongsDropdown.value - 1 >= 0 && musicSongsList.Count > musicSongsDropdown.value - 1)
            {
                Dificultad = Engine.Get().audioCore.CheckDificultad(musicSongsList[musicSongsDropdown.value - 1]);
                // 0 is low, 1 is medium, and any other value is shown as high.
                if (Dificultad == 0)
                {
                    dificultadText.text = LocaleManager.getLiteral("_dificultad_Baja");
                    dificulty1.SetActive(true);
                    dificulty2.SetActive(false);
                    dificulty3.SetActive(false);
                }
                else if (Dificultad == 1)
                {
                    dificultadText.text = LocaleManager.getLiteral("_dificultad_Media");
                    dificulty1.SetActive(false);
                    dificulty2.SetActive(true);
                    dificulty3.SetActive(false);
                }
                else
                {
                    dificultadText.text = LocaleManager.getLiteral("_dificultad_Alta");
                    dificulty1.SetActive(false);
                    dificulty2.SetActive(false);
                    dificulty3.SetActive(true);
                }
            }
        }
    }

    void CheckCreate()
    {
        // The forced final concert needs every slot filled. Example: instruments in slots 0–3 and
        // slot 4 at -1 gives 4, so creation stays disabled.
        if (ForceSuperFinalConcert)
        {
            int numInstruments = 0;
            for (int i = 0; i < instrumentsSelected.Length; i++)
            {
                if (instrumentsSelected[i] != -1)
                    numInstruments++;
            }

            if (numInstruments >= 5)
            {
                createButton.interactable = true;
                return;
            }
            else
            {
                createButton.interactable = false;
                return;
            }
        }

        // Normally only slot 0 (the first box) needs an instrument. The other musicians are
        // optional.
        if (instrumentsSelected[0] != -1)
        {
            createButton.interactable = true;
        }
        else
        {
            createButton.interactable = false;
        }
    }

    public void concertTypeSelected(int i)
    {
        // Any index other than 0–2 leaves maxCollabsRequired and posToggle unchanged.
        switch (i)
        {
            case 0:
                maxCollabsRequired = 1;
                posToggle = i;
                break;

            case 1:
                maxCollabsRequired = 2;
                posToggle = i;
                break;

            case 2:
                maxCollabsRequired = 5;
                posToggle = i;
                break;
        }

        // Clears instrument slots only where a collaborator exists and resets every box. Boxes at
        // or beyond the venue's musician count are hidden: venue 1 shows boxes 0 and 1 only.
        for (int j = 0; j < infoCollaboratorBox.Length; j++)
        {
            if (j < collaboratorsList.Count) { instrumentsSelected[j] = -1; }
            infoCollaboratorBox[j].GetComponent<UIConcertCollaboratorBox>().CleanSelection(true);
            infoCollaboratorBox[j].SetActive(j < maxCollabsRequired);
        }

        // Resets the musician counter to match the cleared selections. collabsSelected keeps its
        // old ids until AddInstrumentList overwrites them.
        numCollabsSelected = 0;
    }

    public void Next() {
        // Creation availability is evaluated before step two is shown, so the button state matches
        // the current slots.
        CheckCreate();
        StepOneObject.SetActive(false);
        StepTwoObject.SetActive(true);

        // Dismisses any open tutorial popup before marking the "next" objective, so the tutorial
        // can advance.
        if (UIController.instance != null && UIController.instance.tutorial.popup.activeInHierarchy == true)
            UIController.instance.tutorial.ButtonPopupOK();

        Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.CrearConciertoSiguiente);

        // For a restored concert, each box re-checks its preselected instrument.
        checkSelectedsAnimation();
    }


    public void Next2() {
        StepOneObject.SetActive(false);
        StepTwoObject.SetActive(false);
        paso3.SetActive(true);
        // The random-name button is shown only to mouse users. Gamepad users trigger the same
        // action through Alt1.
        if (InputEventManager.IsGamePadControlled)
            randomNameConcertButton.gameObject.SetActive(false);
        else
            randomNameConcertButton.gameObject.SetActive(true);
        
        GamepadGUIController.instance.ResetPanel();
    }

    void checkSelectedsAnimation()
    {
        if (predefinedConcert != null && !toClear)
        {
            for (int i = 0; i < infoCollaboratorBox.Length; i++)
            {
                infoCollaboratorBox[i].GetComponent<UIConcertCollaboratorBox>().checkInstrumentSelected();
            }
        }
    }

    public void Back()
    {
        if (StepTwoObject.activeSelf)
        {
            StepOneObject.SetActive(true);
            StepTwoObject.SetActive(false);
            paso3.SetActive(false);
        }
        else if (paso3.activeSelf) {
            StepOneObject.SetActive(false);
            StepTwoObject.SetActive(true);
            paso3.SetActive(false);
        }        
    }
    /// <summary>
    /// DropdownSelectable has one entry per owned genre and none for "none", so i is the genre
    /// position, not the dropdown value.
    /// </summary>
    public bool IsSelectableSongGenre(int i) {
        return DropdownSelectable[i];
    }

    void FillConcertData()
    {
        concertPrices = ConcertDAO.GetConcertPrices();
        concertDatesInWeeks = ConcertDAO.concertDatesInWeeks;
        DropdownSelectable = new List<bool>();

        // Queries the owned songs of each genre to flag empty genres with the emptyGenere image
        // and a false entry. As a side effect, musicSongsList ends up holding the last genre's
        // songs.
        for (int i = 0; i < musicSongGenreRel.Length; i++)
        {
            Dropdown.OptionData option = new Dropdown.OptionData();
            option.text = MusicLibraryDAO.getGenreName(musicSongGenreRel[i]);
            musicSongsList = MusicLibraryDAO.GetOwnedSongs(0, -1, (int)musicSongGenreRel[i]);
            if (musicSongsList.Count == 0)
            {
                option.image = emptyGenere;
                DropdownSelectable.Add(false);
            }
            else {
                DropdownSelectable.Add(true);
            }
            
            musicSongGenreDropdown.options.Add(option);
        }

        // Date and price options are added after the "none" entry, so option v maps to
        // concertDatesInWeeks[v - 1] and concertPrices[v - 1].
        for (int i = 0; i < concertDatesInWeeks.Length; i++)
        {
            dateDropdown.options.Add(new Dropdown.OptionData() { text = LocaleManager.getLiteral("_concert_date_weeks", "num", concertDatesInWeeks[i].ToString()) });
        }

        for (int i = 0; i < concertPrices.Length; i++)
        {
            priceDropdown.options.Add(new Dropdown.OptionData() { text = LocaleManager.formatMoneyShortDigits(concertPrices[i], 0, 3) });
        }
    }

    public void RefreshRecordPrice()
    {
        // Updates the recording cost for the current venue. It only runs while recording is
        // available.
        if (recConcertToggle.interactable)
        {
            string cost = LocaleManager.formatMoneyShortDigits(ConcertDAO.concertRecordPrice[posToggle], 0, 3);
            recConcertText.text = LocaleManager.getLiteral("concert_creator_7", "price", cost);
        }
    }

    public void FiltroCancionPorGenero()
    {
        if (musicSongGenreDropdown.value != 0)
        {
            // Dropdown value v selects genre musicSongGenreRel[v - 1]. The song list is reloaded
            // and the song choice reset to 0.
            genreSelected = (int)musicSongGenreRel[musicSongGenreDropdown.value - 1];
            musicSongsList = MusicLibraryDAO.GetOwnedSongs(0, -1, genreSelected);
            musicSongsDropdown.gameObject.SetActive(true);
            musicSongsDropdown.value = 0;
            musicSongsDropdown.options.Clear();

            if (musicSongsList.Count != 0)
            {
                musicSongsDropdown.interactable = true;
                musicSongsDropdown.captionText.text = LocaleManager.getLiteral("_elige_cancion");
                musicSongsDropdown.options.Add(new Dropdown.OptionData() { text = LocaleManager.getLiteral("none") });
                // Lists at most MAX_SONGS songs. With 15 owned songs the dropdown gets "none" plus
                // the first 12.
                for (int i = 0; i < musicSongsList.Count && i < MAX_SONGS; i++)
                {
                    musicSongsDropdown.options.Add(new Dropdown.OptionData() { text = musicSongsList[i].Name });
                }
            }
            else
            {
                // With no songs, the dropdown is shown but disabled and has no options, so step
                // one can't be completed for this genre.
                musicSongsDropdown.interactable = false;
                musicSongsDropdown.captionText.text = LocaleManager.getLiteral("_no_tienes_canciones");
            }
        }
        else
        {
            // With no genre chosen, the song dropdown is hidden. Its value is left as it was.
            musicSongsDropdown.gameObject.SetActive(false);
        }
    }

    private void FillDataCollaborators()
    {
        for (int i = 0; i < infoCollaboratorBox.Length; i++)
        {
            // Box 0 is always enabled for the first collaborator. Box 1 needs the Dueto or the
            // RockBand talent. Boxes 2 and up need RockBand. Boxes without a collaborator follow
            // the same talent rules through InitializeDataEmpty.
            if (i < collaboratorsList.Count)
            {
                if (i == 0)
                {
                    infoCollaboratorBox[i].GetComponent<UIConcertCollaboratorBox>().InitializeData(this, collaboratorsList[i], true, i);
                }
                else if (i < 2 && Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.Dueto))
                {
                    infoCollaboratorBox[i].GetComponent<UIConcertCollaboratorBox>().InitializeData(this, collaboratorsList[i], true, i);
                }
                else if (Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.RockBand))
                {
                    infoCollaboratorBox[i].GetComponent<UIConcertCollaboratorBox>().InitializeData(this, collaboratorsList[i], true, i);
                }
                else
                {
                    infoCollaboratorBox[i].GetComponent<UIConcertCollaboratorBox>().InitializeData(this, collaboratorsList[i], false, i);
                }

            }
            else
            {
                if (i < 2 && Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.Dueto))
                {
                    infoCollaboratorBox[i].GetComponent<UIConcertCollaboratorBox>().InitializeDataEmpty(true);
                }
                else if (Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.RockBand))
                {
                    infoCollaboratorBox[i].GetComponent<UIConcertCollaboratorBox>().InitializeDataEmpty(true);
                }
                else
                {
                    infoCollaboratorBox[i].GetComponent<UIConcertCollaboratorBox>().InitializeDataEmpty(false);
                }
            }
        }
    }

    void CheckMaxCollabsSelected()
    {
        // True while the venue still takes more musicians.
        if (numCollabsSelected < maxCollabsRequired)
        {
            maxCollabsBool = true;
        }
        else {
            maxCollabsBool = false;
        }
    }

    public void AddInstrumentList(DAO.Instrument_data instrument, int instrumentindex)
    {
        // Increments the counter only while under the venue limit.
        if (numCollabsSelected < maxCollabsRequired)
        { // solo incremento el contador de musicos si es menor que el maximo posible en el concierto, asi evitamos llegar a maximo < 2 si el concierto es de 1 y se clica de nuevo en otro
            numCollabsSelected++;
        }

        // One instrument per band: if another slot already holds this instrument, that slot is
        // cleared and the counter decremented. Example with a two-musician venue: slot 0 has
        // guitar (count 1), slot 1 picks guitar, so the count goes to 2, slot 0 is cleared and the
        // count goes back to 1, then slot 1 keeps guitar.
        for (var i = 0; i < collaboratorsList.Count; i++)
        {
            if (instrumentsSelected[i] == (int)instrument.Id)
            {
                if (i != instrumentindex)
                {
                    numCollabsSelected--;
                    CheckMaxCollabsSelected();
                    infoCollaboratorBox[i].GetComponent<UIConcertCollaboratorBox>().CleanSelection(maxCollabsBool);
                    collabsSelected[i] = -1;
                    instrumentsSelected[i] = -1;
                }
            }
        }

        CheckMaxCollabsSelected();

        // Stores the collaborator and instrument for this slot. instrumentindex is both the box
        // index and the collaboratorsList index.
        collabsSelected[instrumentindex] = collaboratorsList[instrumentindex].GetID();
        instrumentsSelected[instrumentindex] = (int)instrument.Id;

        // Every box gets the new selection and limit state so its instrument choices can be
        // refreshed.
        for (var i = 0; i < collaboratorsList.Count; i++)
        {
            infoCollaboratorBox[i].GetComponent<UIConcertCollaboratorBox>().RefreshInstruments(instrumentsSelected, maxCollabsBool);
        }

        CheckCreate();
    }

    public void ConcertCreate() 
    {
        if (predefinedConcert != null)
        {
            updatePredefined();
        }
        else
        {
            // skiptutorial is true when the final concert-creation objective is not active,
            // meaning the normal paid flow applies.
            bool skiptutorial = !Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.CrearConciertoFin);
            int totalPrice = 0;
            // Cost is the room price for the venue plus, optionally, the recording price. Example:
            // room 500 and recording 200 give 700. It is forced to 0 during the tutorial.
            if (recConcertToggle.isOn) totalPrice += ConcertDAO.concertRecordPrice[posToggle];
            totalPrice += ConcertDAO.concertSalaPrice[posToggle];
            if (!skiptutorial)
            {// Durante el tutorial no cobrar al organizarlo. (solo para la segunda batalla tabernil)
                totalPrice = 0;
            }

            // If the player can't pay, an alert is shown, the objective is completed and the
            // screen closes. This happens only when no other popup is visible.
            if (totalPrice > 0 && totalPrice > Engine.Get().Money && skiptutorial)
            {// Sala y grabacion demasiado caros
                if (!UIController.instance.IsTherePopupVisible()) {
                    UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("_no_tienes_dinero_alquilar_sala_desc"), null);
                    Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.CrearConciertoFin);
                    Out();
                }
                return;
            }

            if (skiptutorial)
                Engine.Get().PayConcertCreation(totalPrice);

            DAO.Event concertEvent = new DAO.Event();

            // Initial event id from the venue offset. It is replaced below when a matching
            // Event_datas row exists.
            concertEvent.Id_event = 26 + posToggle;

            // The date option is a number of weeks ahead. Example: current day 40 and a two-week
            // option give day 54. If day 54 already has an event and day 55 is free, the concert
            // lands on 55.
            int day = (int)Game.instance.GetEngine().current_day + ConcertDAO.concertDatesInWeeks[dateDropdown.value - 1] * 7;
            DAO.Event eventInDay = EventDAO.GetEventByDay(day);
            while (eventInDay != null)
            { //  search for the next empty day
                day++;
                eventInDay = EventDAO.GetEventByDay(day);
            }
            concertEvent.Day = day;

            concertEvent.Name = nameConcertInputField.text;
            concertEvent.Assisted = 0;
            concertEvent.Dresscode_color = 0;
            concertEvent.Id_savegame = Engine.GetSavegame();
            // The ticket price comes from the price option, shifted by one for "none". The event
            // starts as paid.
            concertEvent.Cost = concertPrices[priceDropdown.value - 1];
            concertEvent.Payed = 1;
            concertEvent.Is_game = 1;
            concertEvent.Friends_ids = "10_x_x";
            concertEvent.Dresscode = 0;

            DAO.Event_datas concertEventDatas = new DAO.Event_datas();

            // Venue index 0, 1 or 2 selects Event_datas of type 11, 12 or 13. The first matching
            // row becomes the event id.
            switch (selectedConcert)
            {
                case 0:
                    concertEventDatas.FillData(o => o.Type == 11);
                    break;
                case 1:
                    concertEventDatas.FillData(o => o.Type == 12);
                    break;
                case 2:
                    concertEventDatas.FillData(o => o.Type == 13);
                    break;
            }

            if (concertEventDatas != null && concertEventDatas.Count > 0)
                concertEvent.Id_event = concertEventDatas[0].Id;


            // OrganizeConcert returns the concert id, which is stored in Param1.
            // fillPredefinedInfo and updatePredefined use it later to find this event again.
            concertEvent.Param1 = ConcertDAO.OrganizeConcert(
                concertEvent,
                1,
                musicSongsList[musicSongsDropdown.value - 1].Id,
                Dificultad,
                recConcertToggle.isOn);

            concertEvent.Save();

            DAO.Concert_data concertData = ConcertDAO.GetConcertById(concertEvent.Param1);
            // Overrides the score to beat only in Casa6 between narrative steps 36 and 37.
            if ((Loader.ActualScene == Loader.Escenario.Casa6) && Engine.Get().narrativa.IsPasoCompleted(36) && !Engine.Get().narrativa.IsPasoCompleted(37))
            {
                concertData.Score_to_beat = DAO.DAOExcel.Game_balance_narrativa.Casa6_ConciertoScoreToBeat.Value;
            }
            // Writes the chosen musicians, instruments and song into the concert record, using the
            // parallel slot arrays.
            ConcertDAO.UpdateConcertData(
                concertData,
                collabsSelected,
                instrumentsSelected,
                musicSongsList[musicSongsDropdown.value - 1]);

            // Adds the concert to the agenda on its day, plus a notice createConcertFrequency days
            // from today.
            Engine.Get().agendaDAO.InsertNewRow(concertEvent.Day, (int)Game.instance.GetEngine().current_day, concertEvent.Name, YoutubersEnums.AgendaDAORowType.evento, concertEvent.Id.ToString()); 
            Engine.Get().agendaDAO.InsertNewRow(Game.instance.GetEngine().current_day + ConcertDAO.createConcertFrequency, (int)Game.instance.GetEngine().current_day, LocaleManager.getLiteral("_nuevo_concierto_disponible"), YoutubersEnums.AgendaDAORowType.aviso, "Noconcierto");

            Engine.Get().events.SyncEvents();

            Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.CrearConciertoFin);
        }

        // Both paths close the screen, which also clears predefinedConcert.
        Out();
    }

    private void updatePredefined() {
        // Confirms attendance by setting Payed and Read on the event, then stores the chosen song,
        // difficulty and line-up on the existing concert.
        DAO.Event e = EventDAO.GetEventByParam1((int)predefinedConcert.Id);
        e.Payed = 1;
        e.Read = 1;
        e.Save();
        Engine.Get().events.SyncEvents();

        predefinedConcert.Song = musicSongsList[musicSongsDropdown.value - 1].Id;
        predefinedConcert.Difficulty = Dificultad;
        predefinedConcert.Save();
        ConcertDAO.UpdateConcertData(
            predefinedConcert,
            collabsSelected,
            instrumentsSelected,
            musicSongsList[musicSongsDropdown.value - 1]);
    }

    public void checkShowRecHover() {
        // The hover appears only without the ConcertLive talent, the same condition that disables
        // recConcertToggle in DefaultSettings.
        if (!Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.ConcertLive))
        {
            if (!recHover.activeSelf) recHover.SetActive(true);
        }
    }

    public void hideRecHover() {
        recHover.SetActive(false);
    }
}
