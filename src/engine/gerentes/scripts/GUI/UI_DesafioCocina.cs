/*
 * Runs a two-step screen for setting up a cooking challenge. Step one picks a restaurant, a date,
 * dishes and an optional water option, and works out a patience value and a difficulty from them.
 * Step two assigns collaborators to the dish slots. Creating the challenge saves an event, its
 * challenge data and agenda rows, or updates an existing challenge that was passed in beforehand
 * through setPredefinedDesafio. Restaurants are used as indices 0 to 2. Restaurant i opens dish
 * slots 0 to i, and the arrays of per-slot widgets are indexed by those same slot numbers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIDesafioCocina : UIGenericScreen
{
    /// <summary>
    /// Its member names are combined with "_dificultad_" to build the localized label key, and its
    /// order sets the star shown.
    /// </summary>
    public enum Dificultad
    {
        Baja,
        Media,
        Alta
    }

    /// <summary>
    /// The topic of a date is its day number modulo the count of these members, so their order
    /// fixes which topic falls on which day.
    /// </summary>
    public enum TemasDelDia
    {
        DiaDelVegano,
        DiaDelCarnivoro,
        ALaItaliana,
        SweetParty,
        MolecularGourmet
    }

    /// <summary>
    /// The integer value of each dish indexes platosSprites, builds the "cook_minigame_food_" key
    /// and is compared with Alimento in TemaAlimentos.
    /// </summary>
    public enum Platos
    {
        Hamburguesa,
        Entrecot,
        Pollo,
        Pescado,
        Patatas,
        RollitoVerduras,
        Macarrones,
        Espaguetis,
        Aire,
        Gelatina,
        Pastel,
        Muffin
    }

    // Restaurantes disponibles: Horario, comensales por mesa
    public static int[] restautantPlayers = { 1, 2, 3 };
    /// <summary>
    /// These arrays are indexed by restaurant number 0 to 2. The restautantPlayers values minus one
    /// are also used as restaurant indices when a restaurant is forced.
    /// </summary>
    public static int[] restaurantComensales = { 15, 15, 20 };

    // Fechas disponibles para cada restaurante
    public static int[] restaurantDatesInDays = { 5, 6, 7, 8, 9 };

    // Constantes para saber la dificultad de cada restaurante
    public static int[] restaurant1DiffLimit = { 0, 9999 };
    /// <summary>
    /// Each pair is [lower, upper] for the difficulty rank. A rank above the lower value gives
    /// Media, and a rank above the upper value gives Alta.
    /// </summary>
    public static int[] restaurant2DiffLimit = { -10, 10 };
    public static int[] restaurant3DiffLimit = { -9999, 0 };

    public static Color32 lowDifficultyColor = new Color32(0, 149, 53, 255);
    public static Color32 midDifficultyColor = new Color32(248, 105, 41, 255);
    public static Color32 highDifficultyColor = new Color32(249, 61, 35, 255);

    /// <summary>
    /// recalculatePatience uses patienceRank / 6, which is 5 with integer division, as the
    /// threshold for the good and bad patience icons.
    /// </summary>
    public static int patienceRank = 30;
    /// <summary>
    /// checkDifficulty adds this value to the difficulty rank when water is chosen.
    /// </summary>
    public static int aguaPatienceModifier = 5;

    [Header("General")]
    public GameObject boxStep1;
    public GameObject boxStep2;
    public Button nextButton;
    public Button createButton;

    [Header("Restaurantes")]
    public Dropdown dateDropdown;

    [Header("Topic")]
    public Text topicText;
    public Image topicIcon;

    [Header("PlatosDelDia")]
    public Sprite[] platosSprites;
    public Animator[] AnimPlatosBoxes;
    public Button[] platosButtonSelect;
    public Image[] platosBlockImage;
    public GameObject[] platosUnselected;
    public GameObject[] platosActive;
    public GameObject[] Box1platosSelects;
    public GameObject[] Box2platosSelects;
    public GameObject[] Box3platosSelects;
    public Image[] BoxesPlatosIconSelected;
    public Text[] BoxesPlatosNameSelected;


    [Header("Agua")]
    public Button AguaButtonSelect;
    public Image[] AguaImageSelects;
    public Image aguaIconSelected;
    public Text aguaTextSelected;
    public Animator AnimAguaBox;
    public Sprite[] AguaSprites;
    public GameObject aguaUnselected;
    public GameObject aguaActive;

    [Header("Patience")]
    public Text patienceText;
    public Image patienceIcon;
    public Text difficultyResultText;

    [Header("GrabarDesafio")]
    public Text recDesafioText;
    public GameObject recHover;
    public Toggle recDesafioToggle;

    /// <summary>
    /// When set before In, the screen edits this existing challenge and does not create a new one.
    /// Out clears it.
    /// </summary>
    private DAO.Cocina_desafio_data predefinedDesafio;

    public Text titleRestaurant;
    public Text playersRestaurant;
    public Text comensalesRestaurant;
    public Text priceRestaurant;
    public Sprite[] ImageRestaurantSprite;
    public Image ImageRestaurant;

    public GameObject[] BoxesPlatos;
    public GameObject[] difficultyStars;

    [Header("Step2")]
    public UIDesafioCocinaColab[] colabBoxes;
    /// <summary>
    /// Set by fillSavedInfo when a saved participant fails the relation check, so the saved dishes
    /// are not restored.
    /// </summary>
    private bool toClear;

    //Variables
    private List<YoutuberController> collaboratorsList;
    private TemasDelDia topicSelected;
    /// <summary>
    /// The restaurant whose slot rules are currently applied, set only by onRestaurantSelected.
    /// </summary>
    private int restaurantSelected;
    /// <summary>
    /// The dish slot whose picker was last opened, so onPlatoSelected knows which slot to write.
    /// </summary>
    private int currentBox;
    private int aguaSelected;
    /// <summary>
    /// Holds one dish index per slot, or -1 when the slot is empty.
    /// </summary>
    private int[] platosSelected = { -1, -1, -1};
    private int desafioDay;
    private int desafioPatience;
    private Dificultad desafioDificultad;
    /// <summary>
    /// The cursor moved by the LB and RB handlers, kept apart from restaurantSelected.
    /// </summary>
    private int selected_restaurant;
    /// <summary>
    /// The highest restaurant index that LB and RB can reach, set from the house level in
    /// InitializeData.
    /// </summary>
    private int MaxRestaurantAllowed = 0;
    
    /// <summary>
    /// Cleared when a predefined challenge, a tutorial or a narrative step forces a restaurant.
    /// While false, LB and RB do nothing.
    /// </summary>
    private bool CanChangeRestaurant = true;

    /// <summary>
    /// Holds one collaborator per slot. collabSelected keeps any collaborator out of more than one
    /// slot.
    /// </summary>
    private YoutuberController[] collaboratorsSelected = new YoutuberController[3];

    private static DAO.Cocina_minijuego_tema_alimentos _temaAlimentos;
    /// <summary>
    /// Loads the topic-to-food table once, on first access, and keeps it in a static field shared
    /// by every instance of the screen.
    /// </summary>
    public static DAO.Cocina_minijuego_tema_alimentos TemaAlimentos
    {
        get
        {
            if (_temaAlimentos == null)
            {
                _temaAlimentos = new DAO.Cocina_minijuego_tema_alimentos();
                _temaAlimentos.GetAll();
            }
            return _temaAlimentos;
        }
    }

    /// <summary>
    /// These three ids are consecutive, so an event id minus 29 gives the restaurant index, and
    /// Restaurante1_Id plus an index gives the id back.
    /// </summary>
    private const long Restaurante1_Id = 29;
    private const long Restaurante2_Id = 30;
    private const long Restaurante3_Id = 31;

    /// <summary>
    /// Unsubscribes the input handlers that In subscribes, so closed screens stop reacting to
    /// cancel and tab input.
    /// </summary>
    public override void OnDisable()
    {
        base.OnDisable();
        InputEventManager.OnCancel -= ButtonClose;
        InputEventManager.OnTabRight -= RBClick;
        InputEventManager.OnTabLeft -= LBClick;
    }

    /// <summary>
    /// Skipped while the game is loading, so no data is read before the engine is ready.
    /// </summary>
    protected override void FillData()
    {
        if (Game.instance.loading) return;


        InitializeData();
    }

    /// <summary>
    /// Cancel closes the innermost open layer first: an open dish picker, then an open collaborator
    /// list, then step two. Only after that does it close the screen.
    /// </summary>
    public void ButtonClose()
    {
        if (BoxesPlatos[0].activeSelf || BoxesPlatos[1].activeSelf || BoxesPlatos[2].activeSelf)
        {
            BoxesPlatos[0].SetActive(false);
            BoxesPlatos[1].SetActive(false);
            BoxesPlatos[2].SetActive(false);
        }
        else if (boxStep2.activeSelf)
        {
            // With a collaborator list open, passing null closes all three lists. Otherwise cancel
            // goes back to step one.
            if(colabBoxes[0].CollabListGO.activeSelf || colabBoxes[1].CollabListGO.activeSelf || colabBoxes[2].CollabListGO.activeSelf)
            {
                CloseOtherCollabselectors(null);
            }
            else
            {
                onClickBack();
            }
            GamepadGUIController.instance.ResetPanel();

        }
        else
        {
            //Cerramos restaurante
            if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject)) return;
            // The screen cannot be closed by cancel while gamepad focus is inside an item or while
            // a tutorial is active.
            if (Engine.Get().tutorial.istutorialActive) return;
            Out();
        }
    }

    /// <summary>
    /// Data is filled before the input handlers are subscribed, so the handlers always act on an
    /// initialized screen.
    /// </summary>
    public override void In(delegate_InFinished callback = null)
    {
        base.In();
        FillData();
        if (callback != null) callback();
        InputEventManager.OnCancel += ButtonClose;
        InputEventManager.OnTabRight += RBClick;
        InputEventManager.OnTabLeft += LBClick;
    }


    /// <summary>
    /// Moves to the next restaurant and wraps from MaxRestaurantAllowed to 0. With a max of 1, the
    /// cursor goes 0, 1, 0.
    /// </summary>
    public void RBClick()
    {
        if(!CanChangeRestaurant) return;

        if (selected_restaurant < MaxRestaurantAllowed)
        {
            selected_restaurant += 1;
            loadLeftside(selected_restaurant);
        }
        else
        {
            // At the maximum the cursor wraps to 0. A cursor above the maximum stays where it is
            // and is reloaded.
            if (selected_restaurant == MaxRestaurantAllowed)
            {
                selected_restaurant = 0;
            }
            loadLeftside(selected_restaurant);
        }
    }


    /// <summary>
    /// Moves to the previous restaurant and wraps from 0 to MaxRestaurantAllowed.
    /// </summary>
    public void LBClick()
    {
        if (!CanChangeRestaurant) return;
        if (selected_restaurant > 0)
        {
            selected_restaurant -= 1;
            loadLeftside(selected_restaurant);
        }
        else
        {
            if (selected_restaurant == 0)
            {
                selected_restaurant = MaxRestaurantAllowed;
            }
            loadLeftside(selected_restaurant);
        }
    }

    /// <summary>
    /// Applies restaurant i and shows its name, player count, diners, price and picture. It does
    /// nothing unless step one is visible.
    /// </summary>
    private void loadLeftside(int i)
    {
        if (boxStep1.activeSelf)
        {
            onRestaurantSelected(i);
            titleRestaurant.text = LocaleManager.getLiteral("cook_minigame_restaurant_" + i);
            playersRestaurant.text = LocaleManager.formatNumber(restautantPlayers[i].ToString());
            comensalesRestaurant.text = LocaleManager.formatNumber(restaurantComensales[i].ToString());
            // The price shown here is the same room price that onClickCreateDesafio charges for
            // this restaurant.
            priceRestaurant.text = LocaleManager.formatMoneyShort(DesafioDAO.calculateDesafioSalaPrice(i), 0) + "";
            ImageRestaurant.sprite = ImageRestaurantSprite[i];
        }
    }

    public override void Out(delegate_OutFinished callback = null)
    {
        base.Out();
        predefinedDesafio = null;
        if(callback != null) callback();
    }    

    /// <summary>
    /// Order matters here: reset first, then add the date options, then restore any predefined
    /// challenge, and last load the restaurant. That last step runs onRestaurantSelected, which
    /// drops restored dishes from slots the restaurant does not open.
    /// </summary>
    private void InitializeData()
    {
        DefaultSettings();
        FillRestauranteData();

        collaboratorsList = Engine.Get().collaborators.Get();


        //Tutorial steps_________________________________

        //If we havent finish the tutorial of create event, we only show the youtuber in the collab selector
        bool CrearRestaurante = !Engine.Get().tutorial.IsCompleted<TutorialStateCrearRestaurante>();
        // These flags are true only between two narrative steps, for example after step 32 and
        // before step 33.
        bool ReyesMagos = Engine.Get().narrativa.IsPasoCompleted(32) && !Engine.Get().narrativa.IsPasoCompleted(33);
        bool SanValentin = Engine.Get().narrativa.IsPasoCompleted(35) && !Engine.Get().narrativa.IsPasoCompleted(36);

        //We force the restaurant available 
        if (Engine.Get().savegameData.House <= 2)
        {
            // Hamburguesa is the first Platos member, so this sets the maximum to 0 and only the
            // first restaurant can be reached. House 3 or 4 allows index 1, and higher houses
            // allow index 2.
            MaxRestaurantAllowed = (int)UIDesafioCocina.Platos.Hamburguesa;
        }
        else if (Engine.Get().savegameData.House <= 3)
        {
            MaxRestaurantAllowed = 1;
        }
        else if (Engine.Get().savegameData.House <= 4)
        {
            MaxRestaurantAllowed = 1;
        }
        else
        {
            MaxRestaurantAllowed = restautantPlayers.Length - 1;
        }

        // During the restaurant tutorial or either narrative window, only the player's own
        // youtuber is offered as a collaborator.
        if (CrearRestaurante || ReyesMagos || SanValentin)
        {
            collaboratorsList = new List<YoutuberController> { Engine.Get().youtuber };
        }
        

        // Stays 0 unless a predefined challenge exists. A zero id skips the event lookup.
        int id = 0;
        if (predefinedDesafio != null)
        {
            fillPredefinedInfo();
            id = (int)predefinedDesafio.Id;
        }

        DAO.Event evento = null;
        if(id != 0)
        {
            evento = EventDAO.GetEventByParam1(id);
        }


        // An event of a predefined challenge locks the screen to that event's restaurant. For
        // example, id 30 gives index 1.
        if (evento != null && evento.Id_event >= Restaurante1_Id &&  evento.Id_event <= Restaurante3_Id)
        {
            CanChangeRestaurant = false;
            // Maps the event ids 29 to 31 onto restaurant indices 0 to 2.
            loadLeftside((int)evento.Id_event - 29);

        }
        else if (ReyesMagos)
        {
            CanChangeRestaurant = false;
            // restautantPlayers[1] is 2, so this forces restaurant index 1. The SanValentin branch
            // forces index 2, and the tutorial and default branches use index 0.
            loadLeftside((int)restautantPlayers[1]-1);
        }
        else if (SanValentin)
        {
            CanChangeRestaurant = false;
            loadLeftside((int)restautantPlayers[2]-1);
        }
        else if (CrearRestaurante)
        {
            CanChangeRestaurant = false;
            loadLeftside((int)restautantPlayers[0] - 1);
        }
        else
        {
            CanChangeRestaurant = true;
            loadLeftside((int)restautantPlayers[0] - 1);
        }
    }

    /// <summary>
    /// Puts step one back to a blank state each time the screen fills: no dishes, water, patience
    /// or date, step two hidden, both buttons disabled.
    /// </summary>
    private void DefaultSettings()
    {
        
        selected_restaurant = 0;
        //Reset
        platosSelected = new int[] { -1, -1, -1 };
        // A value of -1 means no water. onWaterSelected sets 0 when the toggle is on.
        aguaSelected = -1;
        desafioPatience = 0;
        desafioDay = 0;

        //Box1 platos
        topicText.text = string.Empty;
        topicIcon.sprite = Resources.Load<Sprite>("GUI2.0/Cocina/Minigame/icon_tema_unknown");
        patienceIcon.sprite = Resources.Load<Sprite>("GUI2.0/Cocina/Minigame/icon_128_patience_mid");
        boxStep1.SetActive(true);
        boxStep2.SetActive(false);
        recDesafioToggle.isOn = false;
        nextButton.interactable = false;
        createButton.interactable = false;

        //Box1 Restaurantes Opciones         
        dateDropdown.value = 0;
        // The options are rebuilt each time. Option 0 is the "none" entry and FillRestauranteData
        // appends the real dates after it.
        dateDropdown.options.Clear();
        dateDropdown.captionText.text = LocaleManager.getLiteral("_elige_fecha");
        dateDropdown.options.Add(new Dropdown.OptionData() { text = LocaleManager.getLiteral("none") });

        // Default Platos
        for (int i = 0; i < platosButtonSelect.Length; i++)
        {
            BoxesPlatosIconSelected[i].sprite = null;
            platosButtonSelect[i].interactable = true;
            platosActive[i].SetActive(false);
            platosUnselected[i].SetActive(true);
            platosBlockImage[i].gameObject.SetActive(false);
        }

        //Default Restaurante
        onRestaurantSelected(0);

        dateDropdown.interactable = true;
        recDesafioToggle.interactable = true;

        // Step 2
        aguaUnselected.SetActive(true);
        aguaActive.SetActive(false);
    }

    /// <summary>
    /// Adds one option per offset, so dropdown option k maps to restaurantDatesInDays[k - 1].
    /// Option 1 means 5 days ahead.
    /// </summary>
    private void FillRestauranteData()
    {
        // Dias que faltan
        for (int i = 0; i < restaurantDatesInDays.Length; i++)
        {
            dateDropdown.options.Add(new Dropdown.OptionData() { text = LocaleManager.getLiteral("cook_minigame_date_days", "num", restaurantDatesInDays[i].ToString()) });
        }

    }

    /// <summary>
    /// Opens the picker for one dish slot and marks the dish already chosen there. The restaurant
    /// check stops slots the restaurant does not open: with restaurant 0, only slot 0 opens.
    /// </summary>
    public void onOpenBoxPlato(int slotPlato)
    {
        GameObject[] platosSelects = null;
        // This is read before the switch, so the marker reflects the stored choice even while the
        // picker is switching.
        int openPlatoSelected = platosSelected[slotPlato];

        //Let check if we can continue opening the boxes
        if (restaurantSelected - slotPlato < 0) return;

        //Cerramos o abrimos el box seleccionado y seleccionamos el que estaba elegido
        switch (slotPlato)
        {
            case 0:
                platosSelects = Box1platosSelects;
                BoxesPlatos[0].SetActive(true);
                BoxesPlatos[1].SetActive(false);
                BoxesPlatos[2].SetActive(false);
                break;
            case 1:
                platosSelects = Box2platosSelects;
                BoxesPlatos[0].SetActive(false);
                BoxesPlatos[1].SetActive(true);
                BoxesPlatos[2].SetActive(false);
                break;
            case 2:
                platosSelects = Box3platosSelects;
                BoxesPlatos[0].SetActive(false);
                BoxesPlatos[1].SetActive(false);
                BoxesPlatos[2].SetActive(true);
                break;
        }

        // Desactivamos todos
        for (int i = 0; i < platosSelects.Length; i++)
        {
            // Activamos el seleccionado
            platosSelects[i].gameObject.SetActive(false);

            // Only the entry matching the slot's stored dish index stays visible. A value of -1
            // leaves none shown.
            if (i == openPlatoSelected)
            {
                platosSelects[i].gameObject.SetActive(true);
            }
        }

        // Recorded last, so onPlatoSelected writes into the slot that was just opened.
        currentBox = slotPlato;

    }

    /// <summary>
    /// Toggles a dish in the current slot. Choosing the dish already there empties the slot.
    /// Choosing a new one takes it out of any other slot, so each dish sits in at most one slot.
    /// Patience and the Next button are then recalculated.
    /// </summary>
    public void onPlatoSelected(int indexPlato)
    {
 


        // Check si cambiaos de seleccion en base a lo seleccionado anteriormente
        if (platosSelected[currentBox] == indexPlato)
        {
            // Only the slot state is reset here. The icon and name from the previous choice are
            // left as they were.
            platosSelected[currentBox] = -1;

            platosUnselected[currentBox].SetActive(true);
            platosActive[currentBox].SetActive(false);
        }
        else
        {
            platosSelected[currentBox] = indexPlato;

            platosUnselected[currentBox].SetActive(false);
            platosActive[currentBox].SetActive(true);

            // Quitamos la seleccion del platillo del slot anterior
            for (int i = 0; i < platosSelected.Length; i++)
            {
                // If slot 0 holds dish 3 and dish 3 is picked for slot 1, slot 0 goes back to -1
                // and shows its unselected state.
                if (i != currentBox && indexPlato == platosSelected[i])
                {
                    platosSelected[i] = -1;
                    platosUnselected[i].SetActive(true);
                    platosActive[i].SetActive(false);
                }
            }

            // Modificamos la imagen y el texto del plato seleccionado
            BoxesPlatosIconSelected[currentBox].sprite = platosSprites[indexPlato];
            BoxesPlatosNameSelected[currentBox].text = LocaleManager.getLiteral("cook_minigame_food_" + indexPlato.ToString());
        }


        // The picker closes after each choice. fillSavedInfo also relies on this when it replays
        // saved dishes.
        BoxesPlatos[currentBox].SetActive(false);

        recalculatePatience();
        checkNextStep();
    }

    /// <summary>
    /// The range check keeps the BoxesPlatos index valid for the three slots.
    /// </summary>
    public void onClosePlatoBox()
    {
        if (currentBox >= 0 && currentBox < 3)
            BoxesPlatos[currentBox].SetActive(false);
    }

    #region Funciones agua
    /// <summary>
    /// Only the first two markers are handled. A selection of -1 shows neither.
    /// </summary>
    public void onOpenWaterBox()
    {
        AguaImageSelects[0].gameObject.SetActive(false);
        AguaImageSelects[1].gameObject.SetActive(false);

        // Set el seleccionado
        if (aguaSelected == 0)
        {
            AguaImageSelects[0].gameObject.SetActive(true);
        }
        else if (aguaSelected == 1)
        {
            AguaImageSelects[1].gameObject.SetActive(true);
        }


        AnimAguaBox.SetTrigger("In");
    }

    /// <summary>
    /// Toggle on means water, option 0. Off means no water, -1. Difficulty is recomputed from the
    /// stored patience, because water changes only the rank and not the patience.
    /// </summary>
    public void onWaterSelected(Toggle m_Toggle)
    {
        if (m_Toggle.isOn)
            aguaSelected = 0;
        else
            aguaSelected = -1;

        checkNextStep();
        checkDifficulty();
    }

    public void onCloseWater()
    {
        AnimAguaBox.SetTrigger("Out");
    }
    #endregion

    #region funciones restaurante
    /// <summary>
    /// Restaurant n opens dish slots 0 to n and locks the rest. Dishes in locked slots are cleared,
    /// so a move from restaurant 2 down to 0 drops the dishes in slots 1 and 2.
    /// </summary>
    public void onRestaurantSelected(int restaurantNumber)
    {
        restaurantSelected = restaurantNumber;

        // The loops assume three slots. A restaurant index above 2 would go past the per-slot
        // arrays.
        for (int i = 0; i <= restaurantSelected; i++)
        {
            platosButtonSelect[i].interactable = true;
            platosActive[i].SetActive(true);
            platosUnselected[i].SetActive(false);
            platosBlockImage[i].gameObject.SetActive(false);
        }

        for (int i = (restaurantSelected + 1); i < 3; i++)
        {
            platosButtonSelect[i].interactable = false;
            platosActive[i].SetActive(false);
            platosUnselected[i].SetActive(true);
            platosBlockImage[i].gameObject.SetActive(true);

            // Clearing here keeps locked slots out of patience, of the Next check and of step two.
            platosSelected[i] = -1;
        }

        // The recording price of the current restaurant is put into the localized record label.
        string recPrice = LocaleManager.formatMoneyShortDigits(DesafioDAO.restaurantRecPrices[restaurantSelected], 0, digits: 3);
        recDesafioText.text = LocaleManager.getLiteral("cook_minigame_record", "price", recPrice);

        checkNextStep();
        checkDifficulty();
    }
    #endregion

    #region Desafio data
    /// <summary>
    /// Turns the chosen dropdown option into an absolute game day and sets the day's topic. Option
    /// 0 clears the date and disables Next.
    /// </summary>
    public void onDateChanged()
    {
        int dateOption = dateDropdown.value;

        if (dateOption == 0)
        {
            desafioDay = 0;
            checkNextStep();
            return;
        }

        if (predefinedDesafio == null)
        {
            // Option k adds restaurantDatesInDays[k - 1] days to today. On day 10, option 1 gives
            // day 15.
            int day = (int)Game.instance.GetEngine().current_day + restaurantDatesInDays[dateDropdown.value - 1];

            DAO.Event checkEvent = EventDAO.GetEventByDay(day);
            // Moves forward past days that already hold an event. If days 15 and 16 are taken, the
            // challenge lands on day 17.
            while (checkEvent != null)
            {
                day += 1;
                checkEvent = EventDAO.GetEventByDay(day);
            }

            desafioDay = day;
        }
        else
        {
            // A predefined challenge keeps its event's day and ignores the chosen option's offset.
            DAO.Event checkEvent = EventDAO.GetEventByParam1((int)predefinedDesafio.Id);
            desafioDay = (int)checkEvent.Day;
        }

        // Five topics, so day 17 gives topic 17 % 5 = 2, ALaItaliana.
        int temasNum = System.Enum.GetValues(typeof(TemasDelDia)).Length;
        setDayTopic((TemasDelDia)(desafioDay % temasNum));
        checkNextStep();
    }

    /// <summary>
    /// Stores the topic, loads its icon and label, and recalculates patience, because patience
    /// depends on the topic.
    /// </summary>
    private void setDayTopic(TemasDelDia topic)
    {
        topicSelected = topic;
        topicIcon.sprite = Resources.Load<Sprite>("GUI2.0/Cocina/Minigame/icon_tema_" + topicSelected.ToString());
        topicText.text = LocaleManager.getLiteral("cook_minigame_topic_" + (int)topicSelected).ToUpper();

        recalculatePatience();
    }

    /// <summary>
    /// Adds Booster and subtracts Detractor for each chosen dish under the current topic, then
    /// picks the icon and updates difficulty.
    /// </summary>
    private void recalculatePatience()
    {
        int patience = 0;

        // Without a date there is no topic yet. The stored patience, the icon and the difficulty
        // are left as they are.
        if (desafioDay == 0)
        {
            return;
        }

        // Platos Selected
        for (int i = 0; i < platosSelected.Length; i++)
        {
            if (platosSelected[i] != -1)
            {
                // A dish with no row for this topic adds nothing. If slot 0 holds a dish with
                // Booster 4 and Detractor 1, patience is 3.
                DAO.Cocina_minijuego_tema_alimento temaAlimento = TemaAlimentos.Find(ta => ta.Tema == (int)topicSelected && ta.Alimento == platosSelected[i]);
                if (temaAlimento != null)
                {
                    patience += (int)temaAlimento.Booster;
                    patience -= (int)temaAlimento.Detractor;
                }
            }
        }

        // With the threshold of 5, a patience of -5 or less shows bad, 5 or more shows good, and 3
        // shows mid.
        desafioPatience = patience;

        //Update icon color
        if (desafioPatience <= -(patienceRank / 6))
        {
            patienceIcon.sprite = Resources.Load<Sprite>("GUI2.0/Cocina/Minigame/icon_128_patience_bad");
        }
        else if (desafioPatience >= (patienceRank / 6))
        {
            patienceIcon.sprite = Resources.Load<Sprite>("GUI2.0/Cocina/Minigame/icon_128_patience_good");
        }
        else
        {
            patienceIcon.sprite = Resources.Load<Sprite>("GUI2.0/Cocina/Minigame/icon_128_patience_mid");
        }

        checkDifficulty();
    }
    #endregion

    /// <summary>
    /// Next becomes clickable only when a date is set and at least one slot holds a dish.
    /// </summary>
    private void checkNextStep()
    {
        nextButton.interactable = false;

        if (desafioDay > 0)
        {
            for (int i = 0; i < platosSelected.Length; i++)
            {
                if (platosSelected[i] != -1)
                {
                    nextButton.interactable = true;
                    return;
                }
            }
        }

    }

    /// <summary>
    /// Rank is the negated patience, plus the water modifier. It is then compared with the current
    /// restaurant's limits.
    /// </summary>
    private void checkDifficulty()
    {
        // A patience of 3 with water gives -3 + 5 = 2. For restaurant 1, with limits -10 and 10,
        // that is Media. For restaurant 2, with limits -9999 and 0, it is Alta.
        int rankFinal = -desafioPatience;
        if (aguaSelected == 0)
        {
            rankFinal += aguaPatienceModifier;
        }


        int[] restaurantDiffLimit;
        // Any index other than 0 or 1 uses the third restaurant's limits.
        if (restaurantSelected == 0)
        {
            restaurantDiffLimit = restaurant1DiffLimit;
        }
        else if (restaurantSelected == 1)
        {
            restaurantDiffLimit = restaurant2DiffLimit;
        }
        else
        {
            restaurantDiffLimit = restaurant3DiffLimit;
        }

        // Starts at Baja. The two checks below raise it in turn, so only the last one that passes
        // decides the stars and the color.
        desafioDificultad = Dificultad.Baja;
        difficultyResultText.color = lowDifficultyColor;

        difficultyStars[0].SetActive(true);
        difficultyStars[1].SetActive(false);
        difficultyStars[2].SetActive(false);

        if (rankFinal > restaurantDiffLimit[0])
        {
            desafioDificultad = Dificultad.Media;
            difficultyResultText.color = midDifficultyColor;

            difficultyStars[0].SetActive(false);
            difficultyStars[1].SetActive(true);
            difficultyStars[2].SetActive(false);

        }
        if (rankFinal > restaurantDiffLimit[1])
        {
            desafioDificultad = Dificultad.Alta;
            difficultyResultText.color = highDifficultyColor;

            difficultyStars[0].SetActive(false);
            difficultyStars[1].SetActive(false);
            difficultyStars[2].SetActive(true);
        }

        difficultyResultText.text = LocaleManager.getLiteral("_dificultad_" + desafioDificultad.ToString());

    }

    /// <summary>
    /// Moves to step two and prepares the collaborator slots from the current dishes, then marks
    /// the tutorial objective for this step done.
    /// </summary>
    public void onClickNextStep()
    {
        boxStep1.SetActive(false);
        boxStep2.SetActive(true);
        initStep2();

        Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.CrearConciertoSiguiente);
    }

    /// <summary>
    /// Going back only swaps the boxes. Dishes and collaborators already chosen are kept.
    /// </summary>
    public void onClickBack()
    {
        boxStep1.SetActive(true);
        boxStep2.SetActive(false);
    }

    /// <summary>
    /// Each slot with a dish gets a collaborator box that loads game data. Slots without a dish are
    /// shown empty.
    /// </summary>
    private void initStep2()
    {
        CSVBasedGameData csvData = new CSVBasedGameData();
        csvData.LoadData();


        for (int i = 0; i < platosSelected.Length; i++)
        {
            if (platosSelected[i] != -1)
            {
                colabBoxes[i].init(platosSelected[i], csvData, collaboratorsList, this, i);
                // The first collaborators in the list are pre-assigned to slots in order. With a
                // one-entry list, only slot 0 gets one, which is the player's youtuber during the
                // tutorial or narrative windows.
                if (i < collaboratorsList.Count)
                {
                    colabBoxes[i].onSelectColab(collaboratorsList[i]);
                }
            }
            else
            {
                colabBoxes[i].initEmpty();
            }
        }
    }

    /// <summary>
    /// Puts the collaborator in the slot and removes the same collaborator, matched by id, from the
    /// other slots. Then it refreshes every box and re-checks the Create button.
    /// </summary>
    public void collabSelected(YoutuberController collab, int slot)
    {
        collaboratorsSelected[slot] = collab;

        for (int i = 0; i < 3; i++)
        {
            if (collaboratorsSelected[i] != null && i != slot && collaboratorsSelected[i].GetID() == collab.GetID())
            {
                collaboratorsSelected[i] = null;
                colabBoxes[i].clearSelection();
            }
        }

        // Every box is refreshed, so each one can show which collaborators are taken elsewhere.
        for (int i = 0; i < 3; i++)
        {
            colabBoxes[i].refreshSelecteds(collaboratorsSelected);
        }

        checkCreateDesafio();
    }

    /// <summary>
    /// Closes every collaborator list except the given one. Null closes all three.
    /// </summary>
    public void CloseOtherCollabselectors(UIDesafioCocinaColab ignore)
    {
        if(colabBoxes[0]!= null && colabBoxes[0] !=ignore)
            colabBoxes[0].onCloseSelectColab();

        if (colabBoxes[1] != null && colabBoxes[1] != ignore)
            colabBoxes[1].onCloseSelectColab();
        
        if (colabBoxes[2] != null && colabBoxes[2] != ignore)
            colabBoxes[2].onCloseSelectColab();
    }

    /// <summary>
    /// Empties one slot, refreshes the boxes of the slots the restaurant opens, and re-checks
    /// Create.
    /// </summary>
    public void collabSelectionDeleted(int slot)
    {
        collaboratorsSelected[slot] = null;

        for (int i = 0; i <= restaurantSelected; i++)
        {
            colabBoxes[i].refreshSelecteds(collaboratorsSelected);
        }

        checkCreateDesafio();

    }

    /// <summary>
    /// Create is enabled only while the player's own youtuber fills one of the slots. Other
    /// collaborators alone are not enough.
    /// </summary>
    private void checkCreateDesafio()
    {
        createButton.interactable = false;
        for (int i = 0; i < collaboratorsSelected.Length; i++)
        {
            if (collaboratorsSelected[i] != null && collaboratorsSelected[i].GetID() == Engine.Get().youtuber.GetID())
            {
                createButton.interactable = true;
            }
        }
    }

    /// <summary>
    /// A predefined challenge is updated in place. Otherwise a new event and its challenge data are
    /// created and paid for. The screen closes either way, except when the money check shows a
    /// popup or finds one already open.
    /// </summary>
    public void onClickCreateDesafio()
    {
        // Si tenemos un desafio predefinido actualizamos
        if (predefinedDesafio != null)
        {
            updatePredefined();
        }
        else
        {
            // firstConcert is true when the CrearConciertoFin objective is not active. While that
            // objective is active, the cost becomes 0 and nothing is charged.
            bool firstConcert = !Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.CrearConciertoFin);

            // cost
            int cost = 0;
            if (recDesafioToggle.isOn)
            {
                cost += DesafioDAO.restaurantRecPrices[restaurantSelected];
            }
            cost += DesafioDAO.calculateDesafioSalaPrice(restaurantSelected);

            // The cost is the recording price, if the toggle is on, plus the room price of the
            // restaurant.
            if (!firstConcert)
            {
                cost = 0;
            }

            // When the player cannot pay, an alert is shown, the objective is completed and the
            // screen closes. If a popup is already visible, the method only returns and the screen
            // stays open.
            if (cost > 0 && cost > Engine.Get().Money && firstConcert)
            {
                if (!UIController.instance.IsTherePopupVisible())
                {
                    UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("cook_minigame_no_money_restaurant_desc"), null);
                    Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.CrearConciertoFin);
                    Out();
                }
                return;
            }

            if (firstConcert)
            {
                Engine.Get().PayConcertCreation(cost);
            }

            DAO.Event evento = new DAO.Event();
            // Restaurant index 0 to 2 becomes event id 29 to 31. InitializeData reverses this when
            // the challenge is reopened.
            evento.Id_event = Restaurante1_Id + restaurantSelected; // Ids del restaurante
            evento.Day = desafioDay;
            evento.Name = LocaleManager.getLiteral("DesafioCocina_" + restaurantSelected);
            evento.Assisted = 0;
            evento.Cost = 0;
            evento.Payed = 1;
            evento.Is_game = 1;
            evento.Dresscode = 0;
            evento.Dresscode_color = 0;
            evento.Id_savegame = Engine.GetSavegame();
            evento.Friends_ids = "10_x_x";
            // OrganizeDesafio returns the challenge id, which is stored in Param1. That is how
            // later lookups by Param1 find this event.
            evento.Param1 = DesafioDAO.OrganizeDesafio(evento, (int)desafioDificultad, recDesafioToggle.isOn);
            evento.Save();

            // The challenge row is read back by that id so the topic and any score override can be
            // written before the final update.
            DAO.Cocina_desafio_data desafioData = DesafioDAO.GetDesafioById(evento.Param1);
            desafioData.Tema_del_dia = (int)topicSelected;
            // In the Casa6 scene, between narrative steps 35 and 36, the score to beat is set to
            // 1.
            if (Loader.ActualScene == Loader.Escenario.Casa6 && Engine.Get().narrativa.IsPasoCompleted(35) && !Engine.Get().narrativa.IsPasoCompleted(36))
            {
                desafioData.Puntuacion_a_superar = 1;
            }

            bool bWater = false;
            if (aguaSelected == 0)
            {
                bWater = true;
            }

            DesafioDAO.UpdateDesafioData(desafioData, collaboratorsSelected, platosSelected, bWater);

            // One agenda row marks the event's day. The next row marks when a new challenge can be
            // created, createDesafioFrequency days from today.
            Engine.Get().agendaDAO.InsertNewRow(evento.Day, (int)Game.instance.GetEngine().current_day, evento.Name, YoutubersEnums.AgendaDAORowType.evento, evento.Id.ToString());
            Engine.Get().agendaDAO.InsertNewRow(Game.instance.GetEngine().current_day + DesafioDAO.createDesafioFrequency, (int)Game.instance.GetEngine().current_day, LocaleManager.getLiteral("cook_new_minigame_available"), YoutubersEnums.AgendaDAORowType.aviso, "Noconcierto");

            Engine.Get().events.SyncEvents();

            Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.CrearConciertoFin);
        }

        Out();
    }

    /// <summary>
    /// Rewrites the existing event with the chosen restaurant and day, and marks it paid and read.
    /// It then stores topic, patience and difficulty in the predefined challenge before saving its
    /// players and dishes.
    /// </summary>
    private void updatePredefined()
    {
        DAO.Event checkDesafioEvent = EventDAO.GetEventByParam1((int)predefinedDesafio.Id);
        checkDesafioEvent.Id_event = Restaurante1_Id + restaurantSelected; // Ids del restaurante
        checkDesafioEvent.Day = desafioDay;
        checkDesafioEvent.Payed = 1;
        checkDesafioEvent.Read = 1;      
        checkDesafioEvent.Save();

        Engine.Get().events.SyncEvents();

        predefinedDesafio.Tema_del_dia = (int)topicSelected;
        predefinedDesafio.Paciencia_tipo = desafioPatience;
        predefinedDesafio.Dificultad = (int)desafioDificultad;

        bool bWater = false;
        if (aguaSelected == 0)
        {
            bWater = true;
        }

        DesafioDAO.UpdateDesafioData(predefinedDesafio, collaboratorsSelected, platosSelected, bWater);
    }

    /// <summary>
    /// The date and recording options of a predefined challenge are locked. The dropdown is set to
    /// the first real date option, and the actual day comes from the challenge's event in
    /// onDateChanged.
    /// </summary>
    private void fillPredefinedInfo()
    {
        dateDropdown.interactable = false;
        dateDropdown.value = 1;
        recDesafioToggle.interactable = false;
        fillSavedInfo();
    }
    /// <summary>
    /// Restores a predefined challenge's dishes, unless some participant other than the player no
    /// longer has relation 4. In that case the event is marked unpaid and nothing is restored.
    /// </summary>
    private void fillSavedInfo()
    {

        toClear = false;

        YoutuberController[] desafioPlayers = DesafioDAO.GetDesafioPlayers(predefinedDesafio);

        List<int> desafioPlatos = DesafioDAO.GetDesafioPlatos(predefinedDesafio);

        // With no saved dishes there is nothing to check or restore.
        if (desafioPlatos.Count == 0)
        {
            return;
        }

        // Check players veracity
        for (int i = 0; i < desafioPlayers.Length; i++)
        {
            if(desafioPlayers[i].GetID() != Engine.Get().youtuber.GetID())
            {
                DAO.Friend_data friend = FriendData.GetByYoutuber(desafioPlayers[i].GetID());
                // A single participant without relation 4 is enough to stop restoring, so the loop
                // breaks.
                if (friend.Relation != 4)
                {
                    toClear = true;
                    break;
                }            

            }
        }

        // Check Platos
        if (toClear)
        {
            // Quit asistencia
            setNotAssisting();
        }
        else
        {
            // This loaded data object is not passed to any call in this block.
            CSVBasedGameData csvData = new CSVBasedGameData();
            csvData.LoadData();
            for (int i = 0; i < desafioPlatos.Count; i++)
            {
                if (desafioPlatos[i] != -1)
                {
                    // currentBox is set before each replay, so onPlatoSelected fills the slot
                    // matching the saved index and rebuilds patience and the Next state as a
                    // manual pick would.
                    currentBox = i;
                    onPlatoSelected(desafioPlatos[i]);
                }
            }
        }

    }

    /// <summary>
    /// Marks the challenge's event as not paid and syncs events, so the engine sees the change.
    /// </summary>
    private void setNotAssisting()
    {
        DAO.Event checkDesafioEvent = EventDAO.GetEventByParam1((int)predefinedDesafio.Id);
        checkDesafioEvent.Payed = 0;
        checkDesafioEvent.Save();

        Engine.Get().events.SyncEvents();
    }

    /// <summary>
    /// Must be called before In for the screen to open in edit mode. Out clears the value again.
    /// </summary>
    public void setPredefinedDesafio(DAO.Cocina_desafio_data desafioDAta)
    {
        this.predefinedDesafio = desafioDAta;
    }
}
