/*
 * Runs a panel of test actions that lives across scene loads. The component is a singleton that
 * opens and closes its panel when InputEventManager raises OnDebug, and while the panel is open it
 * shows a frame-rate average that refreshes once a second. Each public On handler acts directly on
 * shared game state through Engine.Get(), Game.instance and the DAO helpers. They grant resources,
 * complete narrative steps, build DAO.Event records and pass them to events.letsParty, or replace
 * an NPC's AI. Awake sets the singleton and hides the panel, and Start creates the sample list
 * that Update fills once the panel is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIDebugMenu : MonoBehaviour
{
    /// <summary>
    /// Holds the first instance to run Awake; any later copy destroys itself, so this stays the
    /// single live menu.
    /// </summary>
    public static UIDebugMenu instance;
    public GameObject panel;
    public Text textFPS;

    /// <summary>
    /// Gates opening in OnDebug: while false the panel can be closed but never opened. Start resets
    /// it to false, and it is hidden from the Inspector, so only code can set it.
    /// </summary>
    [HideInInspector]
    public bool debug_gui = false;

    /// <summary>
    /// Seconds gathered in the current averaging window; UpdateFPSAvarage resets it to zero once it
    /// reaches one second.
    /// </summary>
    float timeFps;
    int fps;
    /// <summary>
    /// Per-frame frame-rate samples for the current window, summed and cleared when the window
    /// closes.
    /// </summary>
    List<int> fpsAvarageList;
    /// <summary>
    /// Last whole-number average, shown in textFPS; it changes only when a window closes.
    /// </summary>
    int fpsAvarage;

    private void Awake()
    {
        // A copy that arrives with a later scene finds instance already set and is destroyed at
        // once, before it can subscribe in OnEnable or touch the panel.
        if (instance)
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        instance = this;
        // Keeps the menu alive across scene loads, which OnCasa triggers through Loader.
        DontDestroyOnLoad(this.gameObject);

        // The panel starts hidden, so Update does no FPS work until OnDebug opens it.
        panel.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        // Creates a fresh sample list and window timer; UpdateFPSAvarage needs the list to exist
        // before the panel is first shown.
        timeFps = 0;
        fpsAvarageList = new List<int>();
        debug_gui = false;
    }

    private void OnEnable()
    {
        // Subscribes to a static event, so OnDisable must unsubscribe; otherwise the event keeps a
        // reference to a disabled or destroyed component.
        InputEventManager.OnDebug += OnDebug;
    }

    private void OnDisable()
    {
        InputEventManager.OnDebug -= OnDebug;
    }

    /// <summary>
    /// Toggles the panel. Opening needs a loaded game, debug_gui set to true, an existing
    /// UIController and no active tutorial. Closing needs only a loaded game. The gamepad
    /// controller is told about each change when it exists.
    /// </summary>
    public void OnDebug()
    {
        // Without a loaded game, neither opening nor closing happens.
        if (!Game.instance || !Game.instance.loaded)
            return;

        if (panel.activeSelf == false)
        {
            bool openMenu = false;

            if (debug_gui)
            {
                openMenu = true;
            }

            if (openMenu)
            {
                // Returns without opening while UIController is missing or a tutorial is running.
                if (UIController.instance == null || Engine.Get().tutorial.istutorialActive) return;

                panel.SetActive(true);

                if (GamepadGUIController.instance != null)
                {
                    // Registers this object with the gamepad controller so gamepad navigation can
                    // reach the panel; EndPanel undoes this on close.
                    GamepadGUIController.instance.StartPanel(this.gameObject);
                }
            }
}
        else
        {
            panel.SetActive(false);
            if (GamepadGUIController.instance != null)
            {
                GamepadGUIController.instance.EndPanel(this.gameObject);
            }
        }
    }

    /// <summary>
    /// Adds one frame-rate sample per frame until one second has gathered, then stores the integer
    /// mean of those samples and starts a new window. At a steady 0.02 s per frame, about fifty
    /// samples of 50 are gathered, so the average shows 50. The frame that crosses one second is
    /// not sampled.
    /// </summary>
    void UpdateFPSAvarage()
    {
        timeFps += Time.deltaTime;

        if (timeFps < 1)
        {
            // A zero deltaTime counts as 0 instead of dividing by zero; otherwise 1/deltaTime is
            // truncated, so 0.03 s gives 33.
            fpsAvarageList.Add(Time.deltaTime == 0 ? 0 : (int)(1 / Time.deltaTime));
        }
        else
        {
            // Setting the timer to zero drops any overshoot past one second, so each window starts
            // fresh.
            timeFps = 0;
            int sum = 0;
            foreach (int i in fpsAvarageList)
            {
                sum += i;
            }

            // Integer division truncates: samples 59, 60 and 60 sum to 179, which gives 59.
            fpsAvarage = sum / fpsAvarageList.Count;
            fpsAvarageList.Clear();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Sampling runs only while the panel is visible, so a hidden menu costs nothing per frame.
        if (panel.activeSelf == true)
        {
            UpdateFPSAvarage();

            // The instantaneous value is computed here but the label shows only the one-second
            // average.
            fps = Time.deltaTime == 0 ? 0 : (int)(1 / Time.deltaTime);
            textFPS.text = "FPS Avarage: " + fpsAvarage;
        }
    }

    /// <summary>
    /// Passes the factor straight to the engine's speed setting.
    /// </summary>
    public void OnSpeed(int factor)
    {
        Engine.Get().SetSpeedFactor(factor);
    }

    /// <summary>
    /// A value of 1 raises the selected youtuber's hunger by 25; any other value lowers it by 25.
    /// This method applies no clamping.
    /// </summary>
    public void OnHunger(int value)
    {
        if (value == 1)
        {
            Engine.Get().GetSelectedYoutuber().hunger += 25f;
        }
        else
        {
            Engine.Get().GetSelectedYoutuber().hunger -= 25f;
        }
    }

    /// <summary>
    /// Triggers the newspaper key point check in the mini-story system.
    /// </summary>
    public void OnMiniHistoria()
    {
        Engine.Get().miniHistorias.CheckKeyPoint(MiniHistorias.KeyPoint.Periodico);
    }

    /// <summary>
    /// Same pattern as OnHunger, applied to energy: 1 adds 25 and anything else subtracts 25.
    /// </summary>
    public void OnEnergy(int value)
    {
        if (value == 1)
        {
            Engine.Get().GetSelectedYoutuber().energy += 25f;
        }
        else
        {
            Engine.Get().GetSelectedYoutuber().energy -= 25f;
        }
    }

    /// <summary>
    /// Completes the narrative steps tied to the current house for the active channel type, then
    /// moves on. At house 5 it loads the final cinematic. At any other house it increments
    /// current_house and loads the next room. The step ids and their order differ per channel and
    /// are passed as given.
    /// </summary>
    public void OnCasa()
    {
        // Each channel type has its own step list, so the same house index completes different
        // step ids on a Gaming, Music or Cocina channel.
        if(Engine.GetChannelType() == ChannelDAO.ChannelType.Gaming)
        {
            if (Engine.Get().current_house == 0)
            {
                Engine.Get().narrativa.CompletarPaso(2);
                Engine.Get().narrativa.CompletarPaso(35);
                Engine.Get().narrativa.CompletarPaso(36);
                Engine.Get().narrativa.CompletarPaso(3);
                Engine.Get().narrativa.CompletarPaso(4);
                Engine.Get().narrativa.CompletarPaso(5);
                Engine.Get().narrativa.CompletarPaso(6);
                Engine.Get().narrativa.CompletarPaso(7);
                Engine.Get().narrativa.CompletarPaso(8);
            }
            else if (Engine.Get().current_house == 1)
            {
                Engine.Get().narrativa.CompletarPaso(9);
                Engine.Get().narrativa.CompletarPaso(10);
                Engine.Get().narrativa.CompletarPaso(11);
                Engine.Get().narrativa.CompletarPaso(12);
                Engine.Get().narrativa.CompletarPaso(32);
                Engine.Get().narrativa.CompletarPaso(13);
                Engine.Get().narrativa.CompletarPaso(14);
            }
            else if (Engine.Get().current_house == 2)
            {
                Engine.Get().narrativa.CompletarPaso(15);
                Engine.Get().narrativa.CompletarPaso(16);
                Engine.Get().narrativa.CompletarPaso(18);
                Engine.Get().narrativa.CompletarPaso(19);
                Engine.Get().narrativa.CompletarPaso(20);
            }
            else if (Engine.Get().current_house == 3)
            {
                Engine.Get().narrativa.CompletarPaso(21);
                Engine.Get().narrativa.CompletarPaso(33);
                Engine.Get().narrativa.CompletarPaso(22);
                Engine.Get().narrativa.CompletarPaso(23);
                Engine.Get().narrativa.CompletarPaso(24);
                Engine.Get().narrativa.CompletarPaso(34);
                Engine.Get().narrativa.CompletarPaso(25);
            }
            else if (Engine.Get().current_house == 4)
            {
                Engine.Get().narrativa.CompletarPaso(26);
                Engine.Get().narrativa.CompletarPaso(27);
                Engine.Get().narrativa.CompletarPaso(28);
                Engine.Get().narrativa.CompletarPaso(29);
                Engine.Get().narrativa.CompletarPaso(30);
            }
        }
        else if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
        {
            if (Engine.Get().current_house == 0)
            {
                Engine.Get().narrativa.CompletarPaso(2);
                Engine.Get().narrativa.CompletarPaso(41);
                Engine.Get().narrativa.CompletarPaso(42);
                Engine.Get().narrativa.CompletarPaso(3);
                Engine.Get().narrativa.CompletarPaso(4);
                Engine.Get().narrativa.CompletarPaso(5);
                Engine.Get().narrativa.CompletarPaso(6);
                Engine.Get().narrativa.CompletarPaso(7);
                Engine.Get().narrativa.CompletarPaso(8);
                Engine.Get().narrativa.CompletarPaso(9);
            }
            else if (Engine.Get().current_house == 1)
            {
                Engine.Get().narrativa.CompletarPaso(10);
                Engine.Get().narrativa.CompletarPaso(11);
                Engine.Get().narrativa.CompletarPaso(12);
                Engine.Get().narrativa.CompletarPaso(13);
                Engine.Get().narrativa.CompletarPaso(14);
                Engine.Get().narrativa.CompletarPaso(38);
                Engine.Get().narrativa.CompletarPaso(15);
                Engine.Get().narrativa.CompletarPaso(16);
            }
            else if (Engine.Get().current_house == 2)
            {
                Engine.Get().narrativa.CompletarPaso(17);
                Engine.Get().narrativa.CompletarPaso(18);
                Engine.Get().narrativa.CompletarPaso(20);
                Engine.Get().narrativa.CompletarPaso(21);
                Engine.Get().narrativa.CompletarPaso(22);
            }
            else if (Engine.Get().current_house == 3)
            {
                Engine.Get().narrativa.CompletarPaso(23);
                Engine.Get().narrativa.CompletarPaso(39);
                Engine.Get().narrativa.CompletarPaso(24);
                Engine.Get().narrativa.CompletarPaso(25);
                Engine.Get().narrativa.CompletarPaso(26);
                Engine.Get().narrativa.CompletarPaso(40);
                Engine.Get().narrativa.CompletarPaso(27);
            }
            else if (Engine.Get().current_house == 4)
            {
                Engine.Get().narrativa.CompletarPaso(28);
                Engine.Get().narrativa.CompletarPaso(29);
                Engine.Get().narrativa.CompletarPaso(30);
                Engine.Get().narrativa.CompletarPaso(32);
                Engine.Get().narrativa.CompletarPaso(33);
                Engine.Get().narrativa.CompletarPaso(31);
                Engine.Get().narrativa.CompletarPaso(34);
            }
        } else if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina)
        {
            if (Engine.Get().current_house == 0)
            {
                Engine.Get().narrativa.CompletarPaso(2);
                Engine.Get().narrativa.CompletarPaso(40);
                Engine.Get().narrativa.CompletarPaso(41);
                Engine.Get().narrativa.CompletarPaso(3);
                Engine.Get().narrativa.CompletarPaso(4);
                Engine.Get().narrativa.CompletarPaso(5);
                Engine.Get().narrativa.CompletarPaso(6);
                Engine.Get().narrativa.CompletarPaso(7);
                Engine.Get().narrativa.CompletarPaso(8);
                Engine.Get().narrativa.CompletarPaso(9);
            }
            else if (Engine.Get().current_house == 1)
            {
                Engine.Get().narrativa.CompletarPaso(10);
                Engine.Get().narrativa.CompletarPaso(11);
                Engine.Get().narrativa.CompletarPaso(12);
                Engine.Get().narrativa.CompletarPaso(13);
                Engine.Get().narrativa.CompletarPaso(14);
                Engine.Get().narrativa.CompletarPaso(37);
                Engine.Get().narrativa.CompletarPaso(15);
                Engine.Get().narrativa.CompletarPaso(16);
            }
            else if (Engine.Get().current_house == 2)
            {
                Engine.Get().narrativa.CompletarPaso(17);
                Engine.Get().narrativa.CompletarPaso(18);
                Engine.Get().narrativa.CompletarPaso(20);
                Engine.Get().narrativa.CompletarPaso(21);
                Engine.Get().narrativa.CompletarPaso(22);
            }
            else if (Engine.Get().current_house == 3)
            {
                Engine.Get().narrativa.CompletarPaso(23);
                Engine.Get().narrativa.CompletarPaso(38);
                Engine.Get().narrativa.CompletarPaso(24);
                Engine.Get().narrativa.CompletarPaso(25);
                Engine.Get().narrativa.CompletarPaso(26);
                Engine.Get().narrativa.CompletarPaso(39);
                Engine.Get().narrativa.CompletarPaso(27);
            }
            else if (Engine.Get().current_house == 4)
            {
                Engine.Get().narrativa.CompletarPaso(28);
                Engine.Get().narrativa.CompletarPaso(29);
                Engine.Get().narrativa.CompletarPaso(30);
                Engine.Get().narrativa.CompletarPaso(32);
                Engine.Get().narrativa.CompletarPaso(33);
                Engine.Get().narrativa.CompletarPaso(31);
                Engine.Get().narrativa.CompletarPaso(34);
            }
        }

        // Marks the game as loading and hands the current engine to Game before any scene change
        // starts, so the loader can find it.
        Game.instance.loading = true;
        Game.currentEngine = Engine.Get();

        // House 5 has no step list above; it ends the run with the cinematic scene instead of
        // incrementing the house.
        if (Engine.Get().current_house == 5)
        {
            Loader.LoadScene("Final Cinematic");
        }
        else
        {
        // The increment happens before LoadRoom, so the room that loads is the next house.
        Engine.Get().current_house++;
        Loader.LoadRoom();

        // An autosave runs only right after leaving the first house, that is, when the counter has
        // just become 1.
        if (Engine.Get().current_house == 1)
        {
            Game.instance.AutoSave();
        }
    }
    }

    /// <summary>
    /// Adds 25 plus half the current subscribers, rounded down. At 101 subscribers the gain is 25 +
    /// floor(50.5) = 75. It then rechecks the channel's score thresholds.
    /// </summary>
    public void OnAddSubs()
    {
        DAO.Channel dao_channel = ChannelDAO.getChannel();

        ChannelDAO.IncreaseChannelSubscribers(dao_channel, (25 + Mathf.FloorToInt(dao_channel.Subscribers * .5f)));
        ChannelDAO.checkChannelScores(dao_channel);
    }

    /// <summary>
    /// Plays the XP effect above the first player's skeleton. The callback grants the gap between
    /// the experience totals for the current level and the next one, read when the callback runs.
    /// </summary>
    public void OnAddXP()
    {
        UISpawner.StartExpFX(Game.instance.player[0].gameObject.GetComponentInChildren<BipedBones>().transform.position + Vector3.up * .6f,
            () =>
            {
                // If level 3 needs 1000 and level 4 needs 1600, the callback adds 600.
                long exp_old = YoutuberController.getExperienciePerLevel(Game.instance.GetEngine().youtuber.GetLevel());
                long exp_new = YoutuberController.getExperienciePerLevel(Game.instance.GetEngine().youtuber.GetLevel() + 1);
                Game.instance.GetEngine().youtuber.AddMainExp(exp_new-exp_old);
            },
            YoutubersEnums.FXType.xp);
    }

    /// <summary>
    /// Adds 1000 personality points at once. The money change happens inside the effect callback,
    /// which targets the UI money box.
    /// </summary>
    public void OnAddMoney()
    {
        Engine.Get().AddPersonalityPoint(1000);

        UISpawner.StartExpFX(Game.instance.player[0].gameObject.GetComponentInChildren<BipedBones>().transform.position + Vector3.up * .6f,
            () =>
            {
                // Half the current balance is added. A balance of 200 adds 100. A negative balance
                // of -40 first gives -20, which is replaced by +40, so the sum reaches zero. A
                // zero balance adds a fixed 69.
                float add_money = Engine.Get().Money * 0.5f;
                if (add_money < 0)
                    add_money = -Engine.Get().Money;
                else if (add_money == 0)
                    add_money = 69;

                Game.instance.GetEngine().AddMoney(add_money);
            },
            YoutubersEnums.FXType.money, UIController.instance.uiGame.uiMoneyBox, true );
    }

    /// <summary>
    /// Adds 10 to the first moral value, then logs a localized literal. It also looks up the
    /// content-type "encargo" action for the current subscriber count and logs its fields, or a
    /// message when no action matches.
    /// </summary>
    public void OnContextStats()
    {
        DAO.Channel dao_channel = ChannelDAO.getChannel();

        ChannelDAO.UpdateMoral(dao_channel, 10.0f, 0.0f, 0.0f, true);

        Debug.Log(LocaleManager.getLiteral("_twitter_share_image_title"));

        DAO.Moral_system_actions_data action = MoralSystemDAO.GetMoralAction(MoralSystemDAO.Type.content, MoralSystemDAO.Action.encargo, dao_channel.Subscribers);
        if (action != null)
            Debug.Log(action.Id + " " + action.Subs + " " + dao_channel.Subscribers + " " + action.Add);
        else
            Debug.Log("es null");
    }

    /// <summary>
    /// Adds 10 to the second moral value only.
    /// </summary>
    public void OnPublishStats()
    {
        DAO.Channel dao_channel = ChannelDAO.getChannel();

        ChannelDAO.UpdateMoral(dao_channel, 0.0f, 10.0f, 0.0f, true);
    }

    /// <summary>
    /// Adds 10 to the third moral value only.
    /// </summary>
    public void OnExposureStats()
    {
        DAO.Channel dao_channel = ChannelDAO.getChannel();

        ChannelDAO.UpdateMoral(dao_channel, 0.0f, 0.0f, 10.0f, true);
    }

    /// <summary>
    /// Takes the first TComputer in the game's object list and sets its remaining lifetime to zero.
    /// </summary>
    public void OnPC30()
    {
        TComputer computer = (TComputer)Game.instance.tObjects.Find((TObject o) => { return o is TComputer; });
        computer.SetRemainingLifetime(0);
    }

    /// <summary>
    /// Builds a paid, zero-cost event with id 4 for today. The first friend record is invited
    /// through the "_x" suffixed id string.
    /// </summary>
    public void OnCine()
    {
        DAO.Event itemObj = new DAO.Event();
        itemObj.Id_event = 4;
        itemObj.Id_savegame = Engine.GetSavegame();
        itemObj.Cost = 0;
        itemObj.Day = Game.instance.GetEngine().current_day;
        itemObj.Payed = 1;
        itemObj.Friends_ids = FriendData.GetAll()[0].Youtuber + "_x";
        itemObj.Dresscode = -1;
        itemObj.Name = "Cine";

        PlayerStateManager player = Game.instance.player[0];

        // When three or more actions are queued, it cancels each one except video creation, exam
        // attendance and video waiting before the event starts.
        if(player.actionQueue != null && player.actionQueue.Count >= 3)
        {
            for(int i = 0; i < player.actionQueue.Count; i++)
            {
                if(player.actionQueue[i].order != EOrderActions.OA_CreateVideo &&
                    player.actionQueue[i].order != EOrderActions.OA_GoExam &&
                    player.actionQueue[i].order != EOrderActions.OA_WaitVideo)
                {
                    player.CancelCurrentAction(player.actionQueue[i].id);
                }
            }
        }

        Game.instance.GetEngine().events.letsParty(itemObj);
    }

    /// <summary>
    /// Same event setup as OnCine with id 1, but the player's action queue is left alone.
    /// </summary>
    public void OnDisco()
    {
        DAO.Event itemObj = new DAO.Event();
        itemObj.Id_event = 1;
        itemObj.Id_savegame = Engine.GetSavegame();
        itemObj.Cost = 0;
        itemObj.Day = Game.instance.GetEngine().current_day;
        itemObj.Payed = 1;
        itemObj.Friends_ids = FriendData.GetAll()[0].Youtuber + "_x";
        itemObj.Dresscode = -1;
        itemObj.Name = "disco";
        Game.instance.GetEngine().events.letsParty(itemObj);
    }

    public void OnEvento()
    {
        // Creates a reference cinema event for two days ahead, then adds an agenda row for that
        // event's day, keyed by the new event's id.
        DAO.Event e = Engine.Get().storyFactory.CreateReferenceEvent(EventDAO.EType.Cine, Mathf.FloorToInt(Engine.Get().current_day + 2), "X_X_X", 0, false, 0);
        Engine.Get().agendaDAO.InsertNewRow(e.Day, Mathf.FloorToInt(Engine.Get().current_day - 1), "Cinecito", YoutubersEnums.AgendaDAORowType.evento, e.Id.ToString());
    }

    /// <summary>
    /// Runs only on Gaming channels and starts the event whose id is passed in, with no friends
    /// invited.
    /// </summary>
    public void OnFeria(int id)
    {
        if (Engine.GetChannelType() != ChannelDAO.ChannelType.Gaming) return;

        DAO.Event itemObj = new DAO.Event();
        itemObj.Id_event = id;
        itemObj.Id_savegame = Engine.GetSavegame();
        itemObj.Cost = 0;
        itemObj.Day = Game.instance.GetEngine().current_day;
        itemObj.Payed = 1;
        itemObj.Friends_ids = "";
        itemObj.Dresscode = -1;
        Game.instance.GetEngine().events.letsParty(itemObj);
    }

    /// <summary>
    /// Runs only on Music channels. Concert data is created from the event first, because its id
    /// becomes Param1 and the data is then updated with fixed values. The event is saved before
    /// letsParty, so the stored record carries Param1.
    /// </summary>
    public void OnConcierto(int id)
    {
        if (Engine.GetChannelType() != ChannelDAO.ChannelType.Music) return;

        DAO.Event ev = new DAO.Event();
        ev.Id_event = id;
        ev.Day = Game.instance.GetEngine().current_day;
        ev.Name = "Pepino Concierto";
        ev.Assisted = 0;
        ev.Dresscode_color = 0;
        ev.Id_savegame = Engine.GetSavegame();
        ev.Cost = 0;
        ev.Payed = 1;
        ev.Is_game = 0;
        ev.Friends_ids = "10_x_x";
        ev.Dresscode = 0;
        ev.Param1 = ConcertDAO.CreateConcertData(ev, 2, 1, 0, false);

        {
            DAO.Concert_data conc = ConcertDAO.GetConcertById(ev.Param1);
            ConcertDAO.UpdateConcertData(conc, new int[] { 20, 13 });
        }

        ev.Save();

        Game.instance.GetEngine().events.letsParty(ev);
    }

    /// <summary>
    /// Music-only concert played by the player. The option is the id minus 26, so id 27 gives
    /// option 1 and a second argument of 3 to CreateConcertData. A random song is picked from the
    /// library.
    /// </summary>
    public void OnMyConcert(int id)
    {
        if (Engine.GetChannelType() != ChannelDAO.ChannelType.Music) return;

        int concertOption = id - 26;

        DAO.Event ev = new DAO.Event();
        ev.Id_event = id;
        ev.Day = Game.instance.GetEngine().current_day;
        ev.Name = "Pepino Concierto";
        ev.Assisted = 0;
        ev.Dresscode_color = 0;
        ev.Id_savegame = Engine.GetSavegame();
        ev.Cost = 0;
        ev.Payed = 1;
        ev.Friends_ids = "10_x_x";
        ev.Dresscode = 0;
        ev.Is_game = 1;

        ev.Param1 = ConcertDAO.CreateConcertData(ev, 2+concertOption, MusicLibraryDAO.GetRandomSong().Id, concertOption, true);

        {
            // Two performers with one instrument each, at matching indices: the player's youtuber
            // with instrument 1, and youtuber 10 with instrument 10.
            YoutuberController[] s_win = new YoutuberController[2];
            s_win[0] = Engine.Get().youtuber;
            s_win[1] = YoutuberDAO.GetYoutuberController(10);

            DAO.Instrument_data[] instru = new DAO.Instrument_data[2];
            instru[0] = DAO.DAOExcel.Instrument_data.getByid(1);
            instru[1] = DAO.DAOExcel.Instrument_data.getByid(10);

            ConcertDAO.UpdateConcertData(ConcertDAO.GetConcertData(ev), s_win, instru);
        }

        ev.Save();

        Game.instance.GetEngine().events.letsParty(ev);
    }

    /// <summary>
    /// Cocina-only challenge set four days ahead. OrganizeDesafio returns the id of the new
    /// challenge record, which is then filled with fixed values. The static rival flag is set, and
    /// the id is stored in Param1 before the event is saved and started.
    /// </summary>
    public void OnRestaurante(int idRest)
    {
        if (Engine.GetChannelType() != ChannelDAO.ChannelType.Cocina) return;

        DAO.Event itemObj = new DAO.Event();
        itemObj.Id_event = idRest;
        itemObj.Id_savegame = Engine.GetSavegame();
        itemObj.Cost = 0;
        itemObj.Payed = 1;
        itemObj.Friends_ids = "";
        itemObj.Day = Engine.Get().current_day + 4;
        itemObj.Dresscode = -1;

        int id_desafio = (int)DesafioDAO.OrganizeDesafio(itemObj, 0, true);
        Debug.Log("ID = " + id_desafio);

        DAO.Cocina_desafio_data desData = DesafioDAO.GetDesafioById(id_desafio);
        Debug.Log("ID DESFIO = " + desData.Id);
        DesafioDAO.UpdateDesafioData(desData, new int[] { 2, -1, -1 }, new int[] { 3, 5, 4 }, true);
        DesafioCocina.m_isThereRival = true;

        itemObj.Param1 = id_desafio;

        itemObj.Save();

        Game.instance.GetEngine().events.letsParty(itemObj);
    }

    /// <summary>
    /// Clears every order on the first player.
    /// </summary>
    public void OnCancelOrders()
    {
        Game.instance.player[0].CancelAllOrders();
    }

    /// <summary>
    /// Calls rankUp with its flag set to true for each talent in the tree.
    /// </summary>
    public void OnTalents()
    {
        TalentTreeController talentController = Engine.Get().talentController;
        foreach (var t in talentController.talentTree.talentsData)
        {
            talentController.rankUp(t.Value.id,true);
        }
    }

    /// <summary>
    /// Picks a random good friend, builds a controller for that youtuber and fetches its photo.
    /// When the photo arrives, a yes/no popup appears, and only a yes performs the InviteParty
    /// action with that friend.
    /// </summary>
    public void OnInvParty()
    {
        YoutuberController yc = new YoutuberController();
        DAO.Friend_data fr = FriendData.GetRandomGoodFriend();
        yc.Init(YoutuberDAO.GetYoutuber((int)fr.Youtuber));

        Game.instance.youtubeGen.GetPhoto(yc, delegate (Sprite s, UnityEngine.Object data) {

            UIController.instance.ShowGenericPopupBi(
                LocaleManager.getLiteral(yc.name),
                LocaleManager.getLiteral("_npc_proactive_" + FriendData.EFriendActions.InviteParty),
                s,
                delegate (bool ok) {

                    if (ok)
                    {
                        FriendData.EFriendActions action = FriendData.EFriendActions.InviteParty;
                        Engine.Get().npc.PerformAction(Game.instance.player[0], null, action, null, fr);
                    }
                });
        }, null);
    }

    public void OnTalk()
    {
        // Needs at least one friend; Random.Range with ints excludes the upper bound, so the index
        // stays valid.
        if (Game.instance.friends.Count == 0)
            return;

        // Makes a random friend NPC run the talking AI: an existing AI_Talk is reinitialized, and
        // any other AI is replaced.
        PlayerStateManager f = Game.instance.friends[UnityEngine.Random.Range(0, Game.instance.friends.Count)];
        if (f != null)
        {
            AI_Base npcai = f.gameObject.GetComponent<AI_Base>();
            if (npcai != null)
            {
                if(npcai is AI_Talk)
                {
                    (npcai as AI_Talk).Init();
                }
                else
                {
                    // Unity's Destroy takes effect at the end of the frame, so the old AI and the
                    // new AI_Talk coexist until then.
                    Destroy(npcai); // Destroy previous AI

                    npcai = f.gameObject.AddComponent<AI_Talk>(); // Add talking AI so the NPC will run towards the player instead of other NPCs
                    npcai.Init();
                }
            }
            else
            {
                npcai = f.gameObject.AddComponent<AI_Talk>();
                npcai.Init();
            }
        }
    }

    /// <summary>
    /// Attempts a decoration card reward at the player's main level, passing 100.
    /// </summary>
    public void OnCarta()
    {
        CardsDAO.rewardNewCardIfAvailable(Engine.GetSavegame(), Engine.Get().youtuber.mainLevel, 100, "CardDecoration");
    }

    /// <summary>
    /// Creates a boat event with 10 for the current day.
    /// </summary>
    public void OnBarco()
    {
        Engine.Get().events.CreateBarcoEvent(10, Engine.Get().current_day);
    }

    /// <summary>
    /// Starts the decoration post-tutorial.
    /// </summary>
    public void OnTutoDeco()
    {
        Engine.Get().tutorial.StartPostTutorial(TutorialManager.PostTutorial.Decoracion);
    }

    /// <summary>
    /// Reloads life-objective data, sets the subscriber objective to a large value, then broadcasts
    /// EventMissionRefresh so listeners rebuild their mission view.
    /// </summary>
    public void OnLifeObjective()
    {
        Game.instance.GetEngine().lifeObjectives.RechargeMyData();
        Game.instance.GetEngine().lifeObjectives.SetValueObjective("obj_subscriptores", 1234567890);

        Game.instance.GetEngine().lifeObjectives.SetValueObjective("obj_subscriptores", 1234567890);
        EventMessagingManager.TriggerEvent(new EventMissionRefresh());
    }

    /// <summary>
    /// Stores a random cinema event between 3 and 6 days ahead. The float overload of Random.Range
    /// includes both ends, so the offset is fractional.
    /// </summary>
    public void OnAgendaCine()
    {
        Engine.Get().events.createEventInBD(Engine.Get().events.getRandomCinemaEvent(), Game.instance.GetEngine().current_day + UnityEngine.Random.Range(3f, 6f));
    }

    /// <summary>
    /// Music-only. Both music paths are stopped before the generated song loads. The generator's
    /// string output is wrapped as the song's core data, then loaded and played through the
    /// engine's audio core.
    /// </summary>
    public void OnGeneraCancion()
    {
        if (Engine.GetChannelType() != ChannelDAO.ChannelType.Music) return;

        SoundManager.stopMusic();
        Engine.Get().audioCore.StopMusic();

        string myLoadThread = AudioCore2.GenerarCancion(EnumUtil.GetOneRandom<MusicLibraryDAO.MusicSongGenre>());

        DAO.Music_song mSong = new DAO.Music_song();
        mSong.Core_data = myLoadThread;

        Engine.Get().audioCore.CargarCancion(mSong);
        Engine.Get().audioCore.PlayMusic();
    }

    /// <summary>
    /// Sets the relation of youtuber 2's friend record to 6 and adds a wedding event for that
    /// youtuber. An agenda row is placed ten days after today's whole day, and the event is queued
    /// as incoming.
    /// </summary>
    public void OnEngageSomeone()
    {
        DAO.Friend_data fr = FriendData.GetByYoutuber(2);
        fr.Relation = 6;

        DAO.Event itemObj = EventDAO.AddWeddingEvent((int)fr.Youtuber);
        Game.instance.GetEngine().agendaDAO.InsertNewRow(Mathf.FloorToInt(Game.instance.GetEngine().current_day)+10,Mathf.FloorToInt(Game.instance.GetEngine().current_day), "event_name_wedding", YoutubersEnums.AgendaDAORowType.wedding, string.Empty);
        Game.instance.GetEngine().events.AddIncomingEvent(itemObj);
    }

    /// <summary>
    /// Cocina-only; creates and saves 200 random recipes one at a time.
    /// </summary>
    public void OnGenerate200Recipes()
    {
        if (Engine.GetChannelType() != ChannelDAO.ChannelType.Cocina) return;

        for (int i = 0; i < 200; i++)
        {
            var receta = CocinaLibraryDAO.CreateRandomReceta();
            receta.Save();
        }
    }

    /// <summary>
    /// Collects the types of stories already created, then keeps the story definitions for this
    /// channel's video stories. A definition is kept if it can repeat, or if it cannot repeat and
    /// its id is not among those types. One of them is picked at random and created.
    /// </summary>
    public void OnStory()
    {
        DAO.Storys dao_ss = new DAO.Storys();
        dao_ss.GetAll();
        List<long> stids = new List<long>();
        foreach (DAO.Story s in dao_ss)
        {
            stids.Add(s.Type);
        }

        DAO.Story_datas dao_s = new DAO.Story_datas();
        if(Engine.GetChannelType() == ChannelDAO.ChannelType.Gaming)
        {
            // The filter checks each definition's Id against the collected story Type values;
            // Can_repeat 1 bypasses that check.
            dao_s.FillData(o => ((o.Can_repeat == 0 && !stids.Contains(o.Id)) || o.Can_repeat == 1) && o.Name == "MakeVideoGaming");
        }
        else if(Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
        {
            dao_s.FillData(o => ((o.Can_repeat == 0 && !stids.Contains(o.Id)) || o.Can_repeat == 1) && o.Name == "MakeVideoMusic");
        }
        else if(Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina)
        {
            dao_s.FillData(o => ((o.Can_repeat == 0 && !stids.Contains(o.Id)) || o.Can_repeat == 1) && o.Name == "MakeVideoCocina");
        }

        // The int overload of Random.Range excludes the maximum, so the index runs from 0 to Count
        // - 1.
        DAO.Story_data dao_st = dao_s[UnityEngine.Random.Range(0, dao_s.Count)];

        Engine.Get().storyFactory.createStory(dao_st);
    }

    /// <summary>
    /// Sets the console to present to 20, then starts event 22. Gaming channels put the first
    /// unowned game's id in Param1, and other channels put that console value there.
    /// </summary>
    public void OnActes()
    {
        Actes.consoleToPresent = 20;

        DAO.Event itemObj = new DAO.Event();
        itemObj.Id_event = 22;
        itemObj.Id_savegame = Engine.GetSavegame();
        itemObj.Cost = 0;
        itemObj.Day = Game.instance.GetEngine().current_day;
        itemObj.Payed = 1;
        itemObj.Friends_ids = "";
        itemObj.Dresscode = -1;
        itemObj.Is_game = 0;
        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Gaming)
            itemObj.Param1 = GamingGameLibraryDAO.GetNotOwnedGames()[0].Id;
        else
            itemObj.Param1 = Actes.consoleToPresent;

        Game.instance.GetEngine().events.letsParty(itemObj);
    }

    /// <summary>
    /// Acts only when the current scene's name contains "Restaurante", and then ends the first
    /// DesafioCocina found.
    /// </summary>
    public void OnEndDesafioCocina()
    {
        if (Loader.ActualScene.ToString().Contains("Restaurante"))
        {
            var d = FindObjectOfType<DesafioCocina>();
            if (d != null)
            {
                d.Debug_EndDesafio();
            }
        }
    }

    /// <summary>
    /// Makes collaborator candidate 1 a contracted collaborator. It fills hunger and energy to 100,
    /// sets the relation to 4 and the mood level from the configured initial value, signs a
    /// contract with 30 and 0 and reinitializes collaborators. It then attempts a collaborator card
    /// reward.
    /// </summary>
    public void OnColaborator()
    {
        YoutuberController youtuber = Narrativa.GetYoutuber_CollaboratorCandidate(1);
        youtuber.hunger = 100f;
        youtuber.energy = 100f;

        DAO.Friend_data friend = FriendData.GetByYoutuber(youtuber.GetID());
        friend.Relation = 4;
        friend.Level = (float)DAO.DAOExcel.Collaborator_keys.collaborator_initial_mood_points.Value;

        Engine.Get().collaborators.NewContract(youtuber.GetID(),30, 0);
        Engine.Get().collaborators.Init();

        CardsDAO.rewardNewCardIfAvailable(Engine.GetSavegame(), Engine.Get().youtuber.mainLevel, 80, "CardColaborator");
        DAO.Youtuber_skills yskills = YoutuberSkillDAO.getAllYoutuberSkills(youtuber.GetID());

        // Initial skills are generated only when the collaborator has none and the channel is
        // Music or Cocina; Gaming collaborators are left without generated skills.
        if (yskills.Count == 0)
        {
            if(Engine.GetChannelType() == ChannelDAO.ChannelType.Music || Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina)
            {
                YoutuberSkillDAO.generatePlayerInitialSkills(youtuber.data, Engine.GetChannelType());
            }
        }
    }

    public void OnArrow()
    {
        // Makes the arrow intruder appear.
        Engine.Get().unexpectedIntruders.MakeArrowAppearence();
    }

    public void SendReport()
    {
    }
}
