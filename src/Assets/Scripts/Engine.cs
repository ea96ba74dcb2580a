/*
 * Engine is the central game-logic object: it builds and owns the gameplay subsystems, holds
 * money, personality points and the in-game clock, and tracks every VideoMaker in progress. Each
 * frame, Update advances current_day by real frame time divided by a per-day duration chosen from
 * the player's action, the place and the house. When an hour, day, week or month boundary is
 * crossed, it starts a coroutine on Game.instance that spreads that period's work over several
 * frames. createNewGame fills a fresh savegame with NPC youtubers, channels, avatars and
 * libraries, while load restores a stored row and calls InitEngine to initialise the subsystems
 * and rebuild the video list. Purchases go through SpendMoney, then record ownership, a delivery
 * and an agenda row and save, and the Complete methods later finalise the item held in
 * deliverySystem.currentItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using YoutubersEnums;

/// <summary>
/// Clase con la lógica del juego, se carga al principio y se mantiene hasta el final
/// </summary>
public class Engine
{
    /// <summary>
    /// Static events raised by the On... methods further down, passing the int those methods
    /// receive; being static, their handlers stay attached at class level rather than to one Engine
    /// instance.
    /// </summary>
    public static event System.Action<int> eventVideoCompleted;
    public static event System.Action<int> eventRestingCompleted;
    public static event System.Action<int> eventCourseCompleted;
    public static event System.Action<int> eventOnFriendComplete;
    public static event System.Action<int> eventVideoStateChanged;
    public static event System.Action<int> eventJobFinished;
    public static event System.Action<int> eventSocialNetworkPost;
    public static event System.Action eventGamePaused;
    public static event System.Action eventGameResumed;
    public static event System.Action OnCreateMusicFinished;
    public static event OnShowCursorPad_delegate OnShowCursorPadEvent;

    /// <summary>
    /// Starting real-time lengths, in seconds, of one in-game day for each situation; InitEngine
    /// overwrites all but the thinking value with the Game_balance table, and UpdateTimeValues
    /// picks one and divides it by speed_factor.
    /// </summary>
    public static float seconds_per_day_default = 60f;
    public static float seconds_per_day_cine_actes = 200f;
    private static float seconds_per_day_waiting_for_pc = 5f;
    private static float seconds_per_day_outside_house = 20f;
    private static float seconds_per_day_party_convention = 300f;
    private static float seconds_per_day_party_disco = 400f;
    /// <summary>
    /// Until InitEngine replaces it, 1e8 seconds per day all but freezes the clock: at 60 fps a
    /// frame adds about 1/60 / 1e8 ≈ 1.7e-10 of a day.
    /// </summary>
    private static float seconds_per_day_concert_mine = 1e8f;
    private static float seconds_per_day_concert_public = 400f;
    private static float seconds_per_day_restaurante = 1e8f;
    public static float seconds_per_day_resting = 20f;
    private static float seconds_per_day_studying_house = 30f;
    private static float seconds_per_day_default_house3 = 80f;
    private static float seconds_per_day_default_house4 = 100f;
    private static float seconds_per_day_default_house5 = 120f;
    private static float seconds_per_day_default_house6 = 120f;

    public static ChannelDAO.ChannelType InitialChannelType;

    public static bool MusicChannelPurchased;

    public static bool CookingChannelPurchased;

    public const float friend_relation_decrease = 0.2f;
    /// <summary>
    /// Unlike the other per-day durations, this one is a constant and InitEngine does not reload it
    /// from the balance table.
    /// </summary>
    private const float seconds_per_day_thinking = 50f;

    /// <summary>
    /// Fraction of an in-game day that elapsed this frame, set by UpdateTimeValues; for example at
    /// 60 fps with 60 seconds per day it is (1/60)/60 ≈ 0.00028.
    /// </summary>
    public float delta_time;
    /// <summary>
    /// The -1 values mark "no period seen yet": on the first running frame Update sets them to 0
    /// and skips the periodic update instead of firing it. last_hour counts hundredths of a day,
    /// not clock hours.
    /// </summary>
    public int last_hour = -1;
    public int last_day = -1;
    public int last_week = -1;
    public int last_month = -1;
    /// <summary>
    /// Money the player starts with; also written into the new savegame row.
    /// </summary>
    const float starting_money = 100f;
    /// <summary>
    /// Number of NPC youtuber rows that createNewGame generates.
    /// </summary>
    const int total_num_npcs = 99;
    /// <summary>
    /// How many random non-player youtubers receive channels in a new Gaming game; the Music and
    /// Cooking setups use total_num_youtubers_music instead.
    /// </summary>
    public const int total_num_youtubers = 50;
    public const int total_num_youtubers_music = 80;
    private static int lastday;
    /// <summary>
    /// Id of the youtuber the UI has selected; -1 until SelectYoutuber or SelectYoutuberAt(0)
    /// writes it.
    /// </summary>
    private int _youtuberSelected = -1;

    /// <summary>
    /// Changed through SpendMoney, SpendWithoutCheck, AddMoney and load; saveTime copies it into
    /// savegameData.
    /// </summary>
    float money;
    /// <summary>
    /// Spent through SpendPersonalityPoint and raised through AddPersonalityPoint; saveTime
    /// persists it.
    /// </summary>
    long personality_points;
    /// <summary>
    /// In-game time in days since the start; the integer part is the day number and each hundredth
    /// of a day is treated as one "hour" by Update.
    /// </summary>
    public float current_day;
    public float previous_day;
    /// <summary>
    /// Real seconds that one in-game day lasts right now; set to 0 whenever the clock is stopped so
    /// readers see no progress.
    /// </summary>
    public float seconds_per_day;

    /// <summary>
    /// Index of the house the player lives in; indices 2 to 5 select the longer house-specific day
    /// lengths in UpdateTimeValues.
    /// </summary>
    public int current_house;

    /// <summary>
    /// Divides every per-day duration, so 2 makes days pass twice as fast; Update only advances
    /// time while it is above 0.
    /// </summary>
    private float speed_factor = 1f;

    /// <summary>
    /// Latch that makes RadioDAO.CheckNewRadios run once per day whose number is a multiple of 5,
    /// rather than on every frame of that day.
    /// </summary>
    public bool heMiradoNuevasRadios = false;
    // guardamos cantidades de productos congeladores
    public Dictionary<FoodData.TYPE, int> foodStorage;
    // valores guardados en DB
    public YoutuberController youtuber;
    public UnexpectedIntruders unexpectedIntruders;
    public DeliverySystem deliverySystem;
    public Courses courses;
    public NPCController npc;
    public Events events;
    public TutorialManager tutorial;
    /// <summary>
    /// Persisted as Work_hours and cleared by the weekly exam check together with the study
    /// counters.
    /// </summary>
    public float numHoursWork = 0;
    public string lastSavedTime = "";
    public WeeklyExpenses weeklyexpenses;
    public SocialNetworkDAO socialNetworkDAO;
    public LifeObjectivesDAO lifeObjectives;
    public AgendaDAO agendaDAO;
    /// <summary>
    /// Set by pause and resume, which also pause the Game and raise events; isTimePaused below
    /// stops only the clock.
    /// </summary>
    public bool game_paused = false;
    public EventController eventController;
    public Missions missions;
    public ProgressController progress;
    public MiniHistorias miniHistorias;
    public TalentTreeController talentController;
    public Narrativa narrativa;
    public ObjetivosNarrativa objetivos;
    public Collaborators collaborators;
    public ObjectsLoader objectsLoader;
    public StoryFactory storyFactory;
    public AudioCore2 audioCore;
    public bool isTimePaused = false;
    /// <summary>
    /// The single savegame row; CheckShowGameOver reads it, so it must be set by createNewGame or
    /// load before InitEngine runs.
    /// </summary>
    public DAO.Savegame savegameData;
    /// <summary>
    /// Cached friend rows, filled by createNewGame and load; SaveAsync and DailyUpdateAsync save
    /// every entry.
    /// </summary>
    private List<DAO.Friend_data> friendDatas;
    /// <summary>
    /// Every VideoMaker the engine updates each frame and hour, including released videos loaded
    /// from the database.
    /// </summary>
    public List<VideoMaker> videoMaker;
    /// <summary>
    /// Video currently being worked on; LoadVideos re-inserts it into videoMaker when it has no
    /// database id yet.
    /// </summary>
    public VideoMaker currentWorkingVideoMaker;
    /// <summary>
    /// Video being set up before it joins videoMaker; the lookup methods check it before the list.
    /// </summary>
    public VideoMaker pendingWorkingVideoMaker;
    public GameShelf gamesShelf;
    /// <summary>
    /// Value of current_day at the last hourly pass; HourlyUpdateAsync subtracts it to get the real
    /// elapsed fraction of a day.
    /// </summary>
    private float last_hourly_time;

    /// <summary>
    /// Constructor, just here because it is called in Loader, and we don't want to do initialization here
    /// Because it confuses Unity3D
    /// </summary>
    public Engine()
    {
        // Only allocates the subsystems with default state; the data-driven setup happens in
        // createNewGame, load and InitEngine.
        Debug.Log("Allocating engine");
        videoMaker = new List<VideoMaker>();
        // Static DAO state is reset here, before any subsystem that may read it is built.
        YoutuberDAO.Reset();
        FriendData.InitFriendsAll();
        GamingPlatformDAO.ResetPlatforms();
        // food items
        foodStorage = new Dictionary<FoodData.TYPE, int>();
        // agenda
        agendaDAO = new AgendaDAO(this, current_day);
        // expenses
        weeklyexpenses = new WeeklyExpenses();
        // social life
        socialNetworkDAO = new SocialNetworkDAO();
        lifeObjectives = new LifeObjectivesDAO();
        // UnexpectedIntruders
        unexpectedIntruders = new UnexpectedIntruders();
        deliverySystem = new DeliverySystem();
        // Courses
        courses = new Courses();
        // NPC
        npc = new NPCController();
        // events
        events = new Events();
        tutorial = new TutorialManager();
        youtuber = new YoutuberController();

        eventController = new EventController();

        progress = new ProgressController();

        miniHistorias = new MiniHistorias();
        narrativa = new Narrativa();
        objetivos = new ObjetivosNarrativa();
        talentController = new TalentTreeController();
        collaborators = new Collaborators();

        objectsLoader = new ObjectsLoader();

        storyFactory = new StoryFactory();

        // The starting values below match the fresh-game values that createNewGame writes into the
        // savegame row.
        youtuber.currentChannelIndex = 0;
        money = starting_money;
        personality_points = 0;
        previous_day = 0;
        current_day = 0;
        last_hourly_time = 0;
    }

    /// <summary>
    /// Read-only view of money; writes go through the spend and add methods so sound, save and
    /// money-change events stay in step.
    /// </summary>
    public float Money
    {
        get
        {
            return money;
        }
    }

    public long Personality_Points
    {
        get
        {
            return personality_points;
        }
    }

    public int youtuberSelected
    {
        get
        {
            return _youtuberSelected;
        }
    }

    public float SpeedFactor
    {
        get
        {
            return speed_factor;
        }
    }

    /// <summary>
    /// Id of the active savegame, used as a filter by video queries, NPC rows and library creation;
    /// createNewGame sets it from savegameData.Id.
    /// </summary>
    private static int savegame;

    /// <summary>
    /// Lo de savegame es temporal, ahora no nos importan save games porque no se guardan entre sesiones
    /// </summary>
    /// <returns> The savegame.</returns>
    public static int GetSavegame()
    {
        return savegame;
    }

    public static void SetSavegame(int save)
    {
        savegame = save;
    }

    /// <summary>
    /// Get this instance, no longer use Engine.instance, instead call Engine.Get() now directly
    /// </summary>
    /// <returns>The get.</returns>
    public static Engine Get()
    {
        // The Unity implicit bool check treats a destroyed Game object as missing too, so Get
        // returns null both before the Game exists and after it is destroyed.
        if (Game.instance)
        {
            return Game.instance.GetEngine();
        }
        return null;
    }
    public static ChannelDAO.ChannelType GetChannelType()
    {
        // Falls back to Gaming when no channel exists yet; the stored type is cast through int
        // into the enum.
        DAO.Channel channel = ChannelDAO.getChannel();

        if (channel != null)
        {
            return (ChannelDAO.ChannelType)((int)channel.Type);
        }

        return ChannelDAO.ChannelType.Gaming;
    }

    public void GiveInitialStuff()
    {
        // Gives a new game its starting PC platform in station group 0, makes it active, and adds
        // the basic PC technology for the same group.
        GamingPlatformDAO.PurchaseConsoleImmeadiate((int)GamingPlatformDAO.GamingPlatform.PC, 0);
        GamingPlatformDAO.SetActive(GamingPlatformDAO.GamingPlatform.PC, 0);
        TechnologyDAO.AddPurchaseBasicPC(0);
    }

    private void insertPrePurchasedCloth(CustomizerDAO.ClothType type, int sex)
    {
        // Registers the cloth that matches the avatar's current piece for this slot as purchased,
        // so the starting outfit counts as owned; does nothing when no cloth matches the piece and
        // sex.
        var piece = youtuber.avatar.GetPiece(type);
        var cloth = ClothDAO.GetClothByPiece(piece, sex);
        if (cloth != null)
        {
            ClothDAO.AddPurchaseCloth((int)cloth.Id);
        }
    }

    /// <summary>
    /// Coroutine that must be driven by StartCoroutine; it yields between steps so the loading bar
    /// can move from 0.57 to 0.65. The order matters: the savegame row comes first so its id can
    /// tag the NPCs, NPCs are inserted before channels and avatars, and YoutuberDAO.Reset runs
    /// after the bulk inserts so later reads see the new rows.
    /// </summary>
    public IEnumerator createNewGame(ChannelDAO.ChannelType type)
    {
        // main table has 1 record always
        savegameData = new DAO.Savegame();

        Debug.Log("Create New Game: " + Game.createdYoutuber.name);
        savegameData.Id = 1;
        savegameData.Current_date = 0;
        // The "s" format gives a sortable yyyy-MM-ddTHH:mm:ss string in local time.
        savegameData.Save_date = System.DateTime.UtcNow.ToLocalTime().ToString("s");
        savegameData.Name = Game.createdYoutuber.name;
        savegameData.Money = starting_money;
        savegameData.Personality_points = 0;
        savegameData.Work_hours = 0;
        savegameData.Study_hours = 0;
        savegameData.Study_times = 0;
        savegameData.Last_week = 0;
        savegameData.Last_month = 0;
        savegameData.Arrow_times = 0;
        savegameData.Db_version = 0;
        // Hash of a random 7-digit number (Range upper bound 9999999 is exclusive for ints), the
        // player name and the channel name, so two games with equal names still get different
        // values.
        savegameData.Random_hash = Utils.Md5Sum(UnityEngine.Random.Range(1000000, 9999999) + "_" + savegameData.Name + "_" + Game.newChannelName);
        savegameData.Save();
        // Save file name built from player name, channel name and a yyyyMMddHHmmss timestamp.
        GameSaver.SetSaveGameName(LocaleManager.getValidFilenameSecure(savegameData.Name, Game.newChannelName, System.DateTime.UtcNow.ToLocalTime().ToString("yyyyMMddHHmmss")));

        UILoading.instance.SetPercent(0.57f);
        yield return null;
        // Read back after Save so the NPC rows below carry the savegame's id.
        savegame = (int)savegameData.Id;

        // create player youtuber
        if (Game.createdYoutuber != null)
        {
            // When no created youtuber is waiting, the controller allocated in the constructor
            // stays as the player.
            youtuber = Game.createdYoutuber;

            // Each of the nine avatar slots is registered, so every piece the player starts
            // wearing is owned.
            insertPrePurchasedCloth(CustomizerDAO.ClothType.glasses, (int)youtuber.avatar.sex);
            insertPrePurchasedCloth(CustomizerDAO.ClothType.hat, (int)youtuber.avatar.sex);
            insertPrePurchasedCloth(CustomizerDAO.ClothType.head, (int)youtuber.avatar.sex);
            insertPrePurchasedCloth(CustomizerDAO.ClothType.headset, (int)youtuber.avatar.sex);
            insertPrePurchasedCloth(CustomizerDAO.ClothType.legs, (int)youtuber.avatar.sex);
            insertPrePurchasedCloth(CustomizerDAO.ClothType.neck, (int)youtuber.avatar.sex);
            insertPrePurchasedCloth(CustomizerDAO.ClothType.piercing, (int)youtuber.avatar.sex);
            insertPrePurchasedCloth(CustomizerDAO.ClothType.shoes, (int)youtuber.avatar.sex);
            insertPrePurchasedCloth(CustomizerDAO.ClothType.torso, (int)youtuber.avatar.sex);

            // Cleared so a later createNewGame cannot reuse the same created youtuber.
            Game.createdYoutuber = null;
        }
        // The player is marked professional before saving, like the NPCs that receive channels
        // later.
        youtuber.data.Is_professional = 1;
        youtuber.Save();
        UILoading.instance.SetPercent(0.58f);
        yield return null;

        // create NPCs
        List<DAO.Youtuber> youtubers = new List<DAO.Youtuber>();
        // Builds the 99 NPC rows in memory and inserts them in one batch afterwards; it yields
        // when i is a multiple of 5, so 20 times for i = 0, 5, …, 95.
        for (int i = 0; i < total_num_npcs; i++)
        {
            DAO.Youtuber data = new DAO.Youtuber();
            data.Id_savegame = savegame;
            // Integer Random.Range excludes its upper bound: sex is 0 or 1, perk 1 to 6 and voice
            // type 1 to 3.
            data.Sex = UnityEngine.Random.Range(0, 2);
            // Player_controlled = -1 marks an NPC row, so these can be picked by
            // GetRandomYoutubersNotControlled below.
            data.Player_controlled = -1;
            data.Is_professional = 0;
            data.Name = YoutuberController.GetRandomName((AvatarData.ESex)(int)data.Sex);
            data.Perk = UnityEngine.Random.Range(0, 6) + 1;
            data.Acting = 1;
            data.Scripting = 1;
            data.Effects = 1;
            data.Sound = 1;
            data.Editing = 1;
            data.Voice_type = UnityEngine.Random.Range(1, 4);
            youtubers.Add(data);

            if (i % 5 == 0)
            {
                yield return null;
            }
        }
        YoutuberDAO.InsertMultipleYoutubers(youtubers);

        UILoading.instance.SetPercent(0.59f);


        yield return null;

        // Music game: 80 random NPCs are drawn; the first 40 get Music channels and full Music
        // skills, the other 40 get random channel types, and every non-controlled youtuber outside
        // the first 40 gets basic Music skills.
        if (type == ChannelDAO.ChannelType.Music)
        {

            YoutuberSkillDAO.generatePlayerInitialSkills(YoutuberDAO.GetYoutuber(Get().youtuber.GetID()), ChannelDAO.ChannelType.Music);

            var lYt = YoutuberDAO.GetRandomYoutubersNotControlled(total_num_youtubers_music);
            // splitrange is 40; GetRange needs lYt to hold at least 40 entries or it throws
            // ArgumentException.
            int splitrange = (int)Mathf.Min(40);
            var listMusics = lYt.GetRange(0, splitrange);
            var listRandom = lYt.GetRange(splitrange, lYt.Count - splitrange);


            // The random flag makes setYoutubersChannel ignore the Music type passed and pick a
            // type per youtuber.
            yield return setYoutubersChannel(listMusics, ChannelDAO.ChannelType.Music);
            yield return setYoutubersChannel(listRandom, ChannelDAO.ChannelType.Music, true);

            Debug.Log("YOUTUBERS MUSICS = " + listMusics.Count);

            YoutuberSkillDAO.generateYoutubersSkills(ChannelDAO.ChannelType.Music, (listMusics));
            // The list is replaced by all non-controlled youtubers not in listMusics, which
            // includes the 40 with random channel types and the NPCs that got no channel.
            lYt = YoutuberDAO.getRandomYoutubersNotControlledNotIn(listMusics);
            YoutuberSkillDAO.generateYoutubersBasicSkills(ChannelDAO.ChannelType.Music, (lYt));
        }
        else if (type == ChannelDAO.ChannelType.Cocina)
        {
            // Cooking game: same 40 themed plus 40 random split as the Music branch, with Cocina
            // channels and skills.
            YoutuberSkillDAO.generatePlayerInitialSkills(YoutuberDAO.GetYoutuber(Get().youtuber.GetID()), ChannelDAO.ChannelType.Cocina);

            var lYt = YoutuberDAO.GetRandomYoutubersNotControlled(total_num_youtubers_music);
            int splitrange = (int)Mathf.Min(40);
            var listCocina = lYt.GetRange(0, splitrange);
            var listRandom = lYt.GetRange(splitrange, lYt.Count - splitrange);

            yield return setYoutubersChannel(listCocina, ChannelDAO.ChannelType.Cocina);
            yield return setYoutubersChannel(listRandom, ChannelDAO.ChannelType.Cocina, true);

            Debug.Log("YOUTUBERS COCINAS = " + listCocina.Count);

            YoutuberSkillDAO.generateYoutubersSkills(ChannelDAO.ChannelType.Cocina, (listCocina));
            lYt = YoutuberDAO.getRandomYoutubersNotControlledNotIn(listCocina);
            YoutuberSkillDAO.generateYoutubersBasicSkills(ChannelDAO.ChannelType.Cocina, (lYt));
        }
        else
        {
            // Gaming game: 50 NPCs each receive a channel of a random type; no skills are
            // generated in this branch.
            var lYt = YoutuberDAO.GetRandomYoutubersNotControlled(total_num_youtubers);
            yield return setYoutubersChannel(lYt, ChannelDAO.ChannelType.Gaming, true);
        }


        UILoading.instance.SetPercent(0.6f);
        // create NPC avatars
        int count = 0;
        // Collects avatar pieces for all non-player youtubers; the first
        // custom_avatars_pieces.Length of them get the custom avatar at that index and the rest
        // get random ones, so with 10 custom sets youtubers 0 to 9 are custom.
        DAO.Avatar_pieces aps = new DAO.Avatar_pieces();
        youtubers = new List<DAO.Youtuber>(YoutuberDAO.GetOtherYoutubers().ToArray());
        foreach (DAO.Youtuber yt in youtubers)
        {
            if (count < AvataDataDAO.custom_avatars_pieces.Length)
            {
                aps.AddRange(AvataDataDAO.CreateCustom(yt, count));
            }
            else
            {
                aps.AddRange(AvataDataDAO.CreateRandom(yt));
            }
            count++;
        }


        UILoading.instance.SetPercent(0.61f);
        yield return null;
        // bulk insert of avatar data
        AvataDataDAO.InsertMultipleAvatarPieces(aps);

        UILoading.instance.SetPercent(0.62f);
        yield return null;

        // so all youtubers are loaded again
        YoutuberDAO.Reset();
        // The first exam is scheduled relative to day 0, since current_day has not moved yet.
        ExamDAO.ScheduleNewExam(this, current_day);

        UILoading.instance.SetPercent(0.63f);

        // create channel for player
        ChannelDAO.createChannel(type, MarketData.MarketLanguages.English, youtuber.GetID(), Game.newChannelName, 0);
        // Cleared only after being used for the hash, file name and channel, so those steps must
        // stay above this line.
        Game.newChannelName = string.Empty;

        yield return null;
        CardsDAO.createDefaultCards(type, savegame);
        Debug.Log("New Savegame id: " + savegame);

        //create objects

        GiveInitialStuff();
        UILoading.instance.SetPercent(0.64f);
        yield return null;

        // The player starts with the initial relations, 2 random "Someone" relations and 2 random
        // friends, and the result is cached in friendDatas for saving.
        FriendData.CreateInitialRelations();
        FriendData.CreateRandomRelations(2, FriendData.EFriendRelation.Someone);
        FriendData.CreateRandomRelations(2, FriendData.EFriendRelation.Friend);
        friendDatas = FriendData.FindFriends();

        UILoading.instance.SetPercent(0.65f);
        yield return null;
        CompanyDAO.Init();

        // juegos
        if (type == ChannelDAO.ChannelType.Gaming)
            GamingGameLibraryDAO.createLibrary(this, savegame);
        else if (type == ChannelDAO.ChannelType.Music)
        {
            MusicLibraryDAO.Init();
            RadioDAO.Init();
            InstrumentDAO.Init();
            MusicLibraryDAO.createLibrary(this, savegame);
        }
        else if (type == ChannelDAO.ChannelType.Cocina)
        {
            UtensilioDAO.Init();
            CocinaLibraryDAO.createLibrary(this, savegame);
        }

        yield return null;

        // Adds the empty cloth entries for the player's sex when they are missing.
        ClothDAO.addEmptyIfNeed((int)this.youtuber.avatar.sex);
    }

    /// <summary>
    /// Creates a channel for each youtuber in the list, raises its channel experience by the new
    /// channel's views, recomputes its main level and saves it as professional.
    /// </summary>
    private IEnumerator setYoutubersChannel(List<DAO.Youtuber> list, ChannelDAO.ChannelType type, bool random = false)
    {
        // Channel order index starting at 1, because the player's channel uses 0.
        int current = 1;
        foreach (var yt in list)
        {
            if (random)
                type = (ChannelDAO.ChannelType)MathFuncs.RandomRange(0, Enum.GetValues(typeof(ChannelDAO.ChannelType)).Cast<ChannelDAO.ChannelType>().Distinct().Count() - 1);

            var ch = ChannelDAO.createChannel(type, MarketData.MarketLanguages.English, yt.Id, ChannelDAO.GetRandomChannelName(yt, type), current);
            YoutuberController.incYoutuberChannelExperience(yt, type, ch.Views);
            YoutuberController.UpdateYoutuberMainLevel(yt);
            yt.Is_professional = 1;
            yt.Save();
            current++;

            // Yields when the counter reaches a multiple of 5 after incrementing, so 50 youtubers
            // cause 10 yields (counter values 5, 10, …, 50).
            if (current % 5 == 0)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Copies the clock, money, points, house, week, month and work hours into the savegame row and
    /// saves it; before a game exists savegameData is null and nothing happens.
    /// </summary>
    private void saveTime()
    {
        if (savegameData == null)
            return;
        // A UTC timestamp in "s" format, also kept in lastSavedTime for other readers.
        lastSavedTime = System.DateTime.UtcNow.ToString("s");
        savegameData.Current_date = current_day;
        savegameData.Save_date = lastSavedTime;
        savegameData.Money = Money;
        savegameData.Personality_points = Personality_Points;
        if (!string.IsNullOrEmpty(lastSavedTime))
        {
            // The save row's Name becomes the player's name followed by the save time formatted as
            // dd-MM-yyyy HH:mm.
            savegameData.Name = youtuber.data.Name + " " + DateTime.Parse(lastSavedTime).ToString("dd-MM-yyyy HH:mm");
        }
        else
        {
            savegameData.Name = youtuber.data.Name + " " + System.DateTime.UtcNow.ToLocalTime().ToString("dd-MM-yyyy HH:mm");
        }
        savegameData.House = current_house;
        savegameData.Last_week = last_week;
        savegameData.Last_month = last_month;
        savegameData.Work_hours = numHoursWork;
        savegameData.Save();
    }

    /// <summary>
    /// Runs SaveAsync as a coroutine on Game.instance and returns before anything is written; pass
    /// a callback to act after the save finishes.
    /// </summary>
    public void save(OnSaveDataComplete _completeCallback = null)
    {
        Game.instance.StartCoroutine(SaveAsync(_completeCallback));
    }

    private IEnumerator SaveAsync(OnSaveDataComplete _completeCallback = null)
    {
        // Saving is skipped while the video mini-game popup is open, but the callback at the end
        // still runs either way.
        bool isSavingBlocked = false;
        if (UIController.instance != null && UIController.instance.activePopup != null && UIController.instance.activePopup is UIVideoMiniGame)
        {
            isSavingBlocked = true;
        }

        if (!isSavingBlocked)
        {
            // The savegame row is written first, then one category per frame to spread the
            // database work.
            saveTime();
            yield return null;
            {
                // Save friend data
                if (friendDatas != null)
                {
                    foreach (DAO.Friend_data friend in friendDatas)
                    {
                        friend.Save();
                    }
                }
                yield return null;
                // save youtubers
                yield return YoutuberDAO.SaveYoutubers();
                // save player
                youtuber.Save();
                yield return null;
                // queue youtubers
                PlayerStateManager psm = null;
                // Saves the youtubers of other player slots, skipping the main player already
                // saved just above.
                for (int i = 0; i < Game.instance.player.Length; i++)
                {
                    psm = Game.instance.player[i];
                    if (psm != null && psm.youtuber != null && psm.youtuberID != youtuber.GetID())
                    {
                        psm.youtuber.Save();
                    }
                }
                yield return null;
                // exams
                ExamDAO.Save();
                yield return null;
                // save channel
                ChannelDAO.Save();
                yield return null;
            }
        }
        else
        {
            Debug.Log("not saved as it's blocked");
        }

        if (_completeCallback != null)
        {
            _completeCallback();
        }
    }

    /// <summary>
    /// Restores the engine from the savegame row with this id, then runs InitEngine; exceptions are
    /// logged and swallowed, which can leave the engine partly filled.
    /// </summary>
    public void load(int id_savegame)
    {
        Debug.Log("ENGINE LOAD : " + id_savegame);
        try
        {

            DAO.Savegames savegames = new DAO.Savegames();
            savegames.FillData(o => o.Id == id_savegame);
            if (savegames.Count > 0)
            {
                // gets the first one
                this.savegameData = savegames[0];

                // A stored date that is NaN or infinite would break the clock, so it is replaced
                // by the newest video's publish date, or 0 when there are no videos, and saved
                // back.
                if (float.IsInfinity(savegameData.Current_date) || float.IsNaN(savegameData.Current_date))
                {
                    Debug.Log("Es inifinity, cagada");
                    DAO.Videos vids = new DAO.Videos();
                    vids.FillData(null, (p1, p2) =>
                    {
                        // Comparing p2 with p1 sorts newest first, so vids[0] holds the latest
                        // publish date.
                        var compare = p2.Publish_date.CompareTo(p1.Publish_date);
                        return compare;
                    }, 1);
                    if (vids.Count > 0)
                        savegameData.Current_date = vids[0].Publish_date;
                    else
                        savegameData.Current_date = (0.0f);
                    savegameData.Save();
                }

                current_day = savegameData.Current_date;
                // Aligns the hourly reference with the loaded date; otherwise the first hourly
                // delta would cover the whole game, for example 120.5 days when loading at day
                // 120.5.
                last_hourly_time = savegameData.Current_date;
                last_week = (int)savegameData.Last_week;
                last_month = (int)savegameData.Last_month;
                var date = LocaleManager.getDateTime(savegameData.Current_date);
                // The month computed from current_day replaces the stored Last_month, so Update's
                // month comparison uses the same getDateTime calendar.
                last_month = date.Month;
                money = savegameData.Money;
                personality_points = savegameData.Personality_points;
                current_house = (int)savegameData.House;
                numHoursWork = savegameData.Work_hours;
                // The player controller must exist before InitEngine, which calls
                // youtuber.SetOffsetAttributes and reads the player's id.
                youtuber = new YoutuberController();
                youtuber.Init(YoutuberDAO.GetYoutuberPlayer());
                InitEngine();
                // Friends are cached after InitEngine so DailyUpdateAsync and SaveAsync have rows
                // to save.
                friendDatas = FriendData.FindFriends();
                AnalyticsTracker.TrackEvent("Game", "GameSettings", "ContinueGame", 1);
            }
            else
            {
                Debug.Log("no saves");
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            Debug.LogError(e.StackTrace);
            Debug.Log("wrong database");
        }
    }

    /// <summary>
    /// Rebuilds videoMaker from the database for the active savegame while keeping in-memory videos
    /// that have no database id yet.
    /// </summary>
    private void LoadVideos()
    {
        // this gets ALL videos for this savegame, meaning it includes RELEASED videos, no need for anything else
        DAO.Videos vids = new DAO.Videos();
        // Automatic videos still in the Thinking state are deleted from the database before
        // loading, so they never come back into memory.
        DAO.DAOExcel.Video.DeleteData(o => o.Id_savegame == Engine.GetSavegame() && o.Status == (int)VideoMaker.EState.Thinking && o.Automatic == 1);
        // Loads videos that are not None or Canceled and whose status is Rendering or later, or
        // Ended.
        vids.FillData(o => o.Id_savegame == Engine.GetSavegame()
        && o.Status != (int)VideoMaker.EState.None
        && o.Status != (int)VideoMaker.EState.Canceled
        && (o.Status >= (int)VideoMaker.EState.Rendering || o.Status == (int)VideoMaker.EState.Ended));

        // keep this if we are loading second time, to save after loading, because deleting the PendingVideoMaker and re-assign it in game would cause a memory leak.
        if (videoMaker != null)
        {
            // Entries with no data or an id below 1 are kept because they are not in the database
            // and would otherwise be lost; stored videos are dropped here since the loop below
            // recreates them.
            List<VideoMaker> vms = videoMaker;
            videoMaker = new List<VideoMaker>();
            foreach (VideoMaker vm in vms)
            {
                // don't insert twice if current or pending
                if (vm.data == null || vm.data.Id < 1)
                {
                    videoMaker.Add(vm);
                }
            }
        }
        else
        {
            videoMaker = new List<VideoMaker>();
        }
        // add all videos in memory but don't add the pending video to memory
        foreach (DAO.Video v in vids)
        {
            VideoMaker video;

            // The video type's Channel_type picks the VideoMaker subclass: 0 gaming, 4 music, 3
            // cooking, any other value generic.
            DAO.Video_type videoTypeData = VideoMaker.GetVideoTypeDAO((VideoMaker.VideoType)v.Video_type);
            if (videoTypeData.Channel_type == 0L)
            {
                video = new VideoMakerGaming();
            }
            else if (videoTypeData.Channel_type == 4)
            {
                video = new VideoMakerMusic();
            }
            else if (videoTypeData.Channel_type == 3)
            {
                video = new VideoMakerCocina();
            }
            else
            {
                video = new VideoMakerGeneric();
            }
            // Each video loads its state relative to the current day.
            video.Load(v, current_day);
            videoMaker.Add(video);
        }
        // recovering pending video into the videoMaker list, on next hourly update it will get assigned to whoever it belongs.
        if (currentWorkingVideoMaker != null && currentWorkingVideoMaker.data.Id == 0)
        {
            VideoMaker lastVideo = Engine.Get().videoMaker.Find(v => v.data.Id == currentWorkingVideoMaker.data.Id);
            if (lastVideo == null)
            {
                // if we don't have the id in video list it means it's a video that wasn't inserted in DB yet because of too recent load call, must add and not replace.
                videoMaker.Add(currentWorkingVideoMaker);
            }
            else
            {
                // in very specific cases, before the VideoMaker was assigned into the video list, another one was already created when loading up
                // the save and this now removes this copy in order to insert the pending one (the good one that is in use somewhere)
                videoMaker.Remove(lastVideo);
                videoMaker.Add(currentWorkingVideoMaker);
            }
        }
        // The pending video is only re-attached while the house scene is loaded, using the same
        // replace-or-add rule as above.
        if (Loader.IsInHouse() && pendingWorkingVideoMaker != null)
        {
            VideoMaker lastVideo = Engine.Get().videoMaker.Find(v => v.data.Id == pendingWorkingVideoMaker.data.Id);
            if (lastVideo == null)
            {
                // if we don't have the id in video list it means it's a video that wasn't inserted in DB yet because of too recent load call, must add and not replace.
                videoMaker.Add(pendingWorkingVideoMaker);
            }
            else
            {
                // in very specific cases, before the VideoMaker was assigned into the video list, another one was already created when loading up
                // the save and this now removes this copy in order to insert the pending one (the good one that is in use somewhere)
                videoMaker.Remove(lastVideo);
                videoMaker.Add(pendingWorkingVideoMaker);
            }
        }

    }

    /// <summary>
    /// Initialises all subsystems for an already loaded or created savegame. It needs a player
    /// channel, since getChannel().Type is read directly, and savegameData, since CheckShowGameOver
    /// reads it.
    /// </summary>
    public void InitEngine()
    {
        Debug.Log("InitEngine");

        // Loads the per-day durations from the balance table; seconds_per_day_thinking stays at
        // its constant.
        var vv = DAO.DAOExcel.Game_balance;
        seconds_per_day_default = vv.time_seconds_per_day_default.Value;
        seconds_per_day_cine_actes = vv.time_seconds_per_day_cine_actes.Value;
        seconds_per_day_waiting_for_pc = vv.time_seconds_per_day_waiting_for_pc.Value;
        seconds_per_day_outside_house = vv.time_seconds_per_day_outside_house.Value;
        seconds_per_day_party_convention = vv.time_seconds_per_day_party_convention.Value;
        seconds_per_day_party_disco = vv.time_seconds_per_day_party_disco.Value;
        seconds_per_day_concert_mine = vv.time_seconds_per_day_concert_mine.Value;
        seconds_per_day_concert_public = vv.time_seconds_per_day_concert_public.Value;
        seconds_per_day_restaurante = vv.time_seconds_per_day_restaurante.Value;
        seconds_per_day_resting = vv.time_seconds_per_day_resting.Value;
        seconds_per_day_studying_house = vv.time_seconds_per_day_studying_house.Value;
        seconds_per_day_default_house3 = vv.time_seconds_per_day_default_house3.Value;
        seconds_per_day_default_house4 = vv.time_seconds_per_day_default_house4.Value;
        seconds_per_day_default_house5 = vv.time_seconds_per_day_default_house5.Value;
        seconds_per_day_default_house6 = vv.time_seconds_per_day_default_house6.Value;

        // Runs before the subsystems start so they see the converted technology items instead of
        // the old platform rows.
        RepairPreviousDatabaseState();

        Logros.Init();

        // initialize
        socialNetworkDAO.RechargeFriends();
        socialNetworkDAO.RechargeMessages(Socialmedia_Type.all);
        deliverySystem.Init();
        courses.Init();
        npc.Init();
        lastSavedTime = string.Empty;
        events.Initialize();
        ExamDAO.Init();
        courses.ReUpdate();
        CastigDAO.Init();
        agendaDAO.Init();
        // A fresh Missions object on each InitEngine; its missions are preloaded further down,
        // after the channel-dependent systems.
        missions = new Missions();
        eventController.Init();
        miniHistorias.Init();
        deliverySystem.isShowing = false;
        deliverySystem.SetDeliveries();
        game_paused = false;
        isTimePaused = false;
        youtuber.SetOffsetAttributes();
        unexpectedIntruders.Init();
        TechnologyDAO.SetHighestModelLevelActive();
        ChannelDAO.Init();

        MissionDAO.Reset();

        YoutuberSkillDAO.InitChannel();

        // inicializamos cada canal
        LoadVideos();

        ChannelDAO.ChannelType canal = (ChannelDAO.ChannelType)((int)ChannelDAO.getChannel().Type);


        CompanyDAO.Init();

        MusicLibraryDAO.Init();
        InstrumentDAO.Init();

        GamingGameLibraryDAO.Init();

        narrativa.Init(canal);
        tutorial.Init(canal);
        storyFactory.InitFactory(canal);
        lifeObjectives.Init();
        talentController.loadTalents(canal);

        missions.PreloadMissions();
        CardsDAO.checkActiveCards();


        // Once the notification table holds more than 30 rows, DeleteData is called with no
        // filter.
        List<DAO.Notificaciones> a = DAO.DAOExcel.Notificaciones.fill();
        if (a.Count > 30)
            DAO.DAOExcel.Notificaciones.DeleteData(null);

        // The UI is initialised before CheckShowGameOver, which may show a game-over popup through
        // it.
        UIController.instance.Initialize();
        this.CheckShowGameOver();

        storyFactory.CheckCreateStories(Story.StoryEvent.GameStart);

        // Runs last; for non-Music channels it does nothing.
        CreateAudiocore();
    }

    /// <summary>
    /// Lets callers rebuild the audio core without running the whole InitEngine.
    /// </summary>
    public void initSoloAudioCore()
    {
        CreateAudiocore();
    }
    /// <summary>
    /// For Music channels only, replaces any AudioCore2 under the Game object (the true argument
    /// also finds inactive ones) with a freshly created one parented to Game.
    /// </summary>
    void CreateAudiocore()
    {
        if (GetChannelType() != ChannelDAO.ChannelType.Music)
        {
            return;
        }
        AudioCore2 tempAudioCore = Game.instance.GetComponentInChildren<AudioCore2>(true);

        if (tempAudioCore != null)
        {
            // Unity destroys objects at the end of the frame, so the old audio core briefly
            // coexists with the new one.
            GameObject.Destroy(tempAudioCore.gameObject);
        }

        GameObject audioCoreGO = new GameObject("AudioCore2");

        audioCore = audioCoreGO.AddComponent<AudioCore2>();
        // Relies on an AudioSource being on the object after AddComponent; playOnAwake is turned
        // off so it stays silent until used.
        audioCoreGO.GetComponent<AudioSource>().playOnAwake = false;
        audioCoreGO.transform.SetParent(Game.instance.transform);
    }

    /// <summary>
    /// Returns false for the closet, video cards game and missions screens and true for any other
    /// screen, including null.
    /// </summary>
    public bool is_animation_pausable_screen(UIGenericScreen screen)
    {
        if (screen is UIClosetScreen ||
            screen is UIVideoCardsGame ||
            screen is UIMissions)
        {
            return false;
        }
        return true;
    }

    public float getGlobalStatus()
    {
        return ChannelDAO.average_status;
    }

    /// <summary>
    /// Order: music paused (Music channels only), flag set, Game paused, eventGamePaused raised,
    /// then speed 0 broadcast so listeners show the clock stopped.
    /// </summary>
    public void pause()
    {
        if (GetChannelType() == ChannelDAO.ChannelType.Music && audioCore != null)
            audioCore.PauseMusic();

        game_paused = true;
        Game.instance.Pause();
        if (eventGamePaused != null)
        {
            eventGamePaused();
        }
        EventMessagingManager.TriggerEvent(new EventSpeedFactorChange(0));
    }

    /// <summary>
    /// Mirror of pause; the broadcast restores the stored speed_factor rather than a fixed value.
    /// </summary>
    public void resume()
    {
        if (GetChannelType() == ChannelDAO.ChannelType.Music && Get().audioCore != null)
            Get().audioCore.UnPauseMusic();

        game_paused = false;
        Game.instance.Resum();
        if (eventGameResumed != null)
        {
            eventGameResumed();
        }
        EventMessagingManager.TriggerEvent(new EventSpeedFactorChange(speed_factor));
    }

    /// <summary>
    /// Picks the day length by priority: resting, thinking, a party outside the cooking challenge,
    /// the cooking challenge, waiting for PC, outside activities, studying, house index 2 to 5, and
    /// otherwise the default. For example, a default of 60 at speed 2 gives 30 seconds per day.
    /// </summary>
    private void UpdateTimeValues()
    {
        seconds_per_day = seconds_per_day_default / speed_factor;

        if (youtuber.action == YoutuberController.YoutuberAction.Resting)
        {
            seconds_per_day = seconds_per_day_resting / speed_factor;
        }
        else if (youtuber.action == YoutuberController.YoutuberAction.Thinking)
        {
            seconds_per_day = seconds_per_day_thinking / speed_factor;
        }
        else if ((Game.instance.isParty || Game.instance.isPartyOutside) && !(Game.instance.place is DesafioCocina))
        {
            // A party at a place matching none of these types keeps the default length set at the
            // top.
            if (Game.instance.place != null && Game.instance.place is Discoteca)
            {
                seconds_per_day = seconds_per_day_party_disco / speed_factor;
            }
            else
            if (Game.instance.place != null && (Game.instance.place is CineMobile || Game.instance.place is Cine || Game.instance.place is Actes))
            {
                seconds_per_day = seconds_per_day_cine_actes / speed_factor;
            }
            else if (Game.instance.place != null && Game.instance.place is Presentacio)
            {
                seconds_per_day = seconds_per_day_party_convention / speed_factor;
            }
            else if (Game.instance.place != null && Game.instance.place is Concierto)
            {
                // Concerts flagged Is_game == 1 use the concert_mine length; any other concert
                // uses the public one.
                if (Concierto.musicBand != null && Concierto.musicBand.evento != null && Concierto.musicBand.evento.Is_game == 1)
                    seconds_per_day = seconds_per_day_concert_mine / speed_factor;
                else
                    seconds_per_day = seconds_per_day_concert_public / speed_factor;
            }
        }
        else if (Game.instance.place != null && Game.instance.place is DesafioCocina)
        {
            this.seconds_per_day = seconds_per_day_restaurante / speed_factor;
        }
        else if (youtuber.action == YoutuberController.YoutuberAction.WaitingForPC)
        {
            seconds_per_day = seconds_per_day_waiting_for_pc;
        }
        else if (youtuber.action == YoutuberController.YoutuberAction.DoingJob ||
          youtuber.action == YoutuberController.YoutuberAction.Exam ||
          youtuber.action == YoutuberController.YoutuberAction.VideoOutside)
        {
            seconds_per_day = seconds_per_day_outside_house / speed_factor;
        }
        else if (youtuber.action == YoutuberController.YoutuberAction.Studying)
        {
            seconds_per_day = seconds_per_day_studying_house / speed_factor;
        }
        else if (current_house == 2)
        {
            seconds_per_day = seconds_per_day_default_house3 / speed_factor;
        }
        else if (current_house == 3)
        {
            seconds_per_day = seconds_per_day_default_house4 / speed_factor;
        }
        else if (current_house == 4)
        {
            seconds_per_day = seconds_per_day_default_house5 / speed_factor;
        }
        else if (current_house == 5)
        {
            seconds_per_day = seconds_per_day_default_house6 / speed_factor;
        }

        // For example, a 1/60 s frame with a 30-second day gives delta_time ≈ 0.00056 of a day.
        delta_time = Time.deltaTime / seconds_per_day;
    }

    /// <summary>
    /// Called once per frame; does nothing while the Game is missing or loading.
    /// </summary>
    public void Update()
    {
        if (Game.instance == null || Game.instance.loading)
        {
            return;
        }

        // The tutorial updates even while the game or the clock is paused.
        tutorial.Update();

        if (!game_paused)
        {
            // speed_factor > 0 also keeps UpdateTimeValues from dividing by zero.
            if (!isTimePaused && speed_factor > 0)
            {
                UpdateTimeValues();

                previous_day = current_day;
                current_day += delta_time;
                // One "hour" is a hundredth of a day: at current_day 3.257 new_hour is 325 and
                // new_day is 3.
                int new_hour = (int)Mathf.Floor(current_day * 100);
                int new_day = (int)current_day;
                // The cast binds to (current_day + 1) before the integer division, so the week
                // changes on days 6, 13, 20…: day 5.5 gives 6/7 = 0 and day 6.2 gives 7/7 = 1.
                int new_week = (int)(current_day + 1) / 7;
                var date = LocaleManager.getDateTime(current_day);
                int new_month = date.Month;

                // real time update 1 hour.

                if (new_hour != last_hour)
                {
                    if (last_hour == -1)
                        last_hour = 0;
                    else
                        HourlyUpdate();
                }

                if (new_day != last_day)
                {
                    if (last_day == -1)
                        last_day = 0;
                    else
                        DailyUpdate(new_day);

                    // Week and month are only compared on frames where the day changes, with the
                    // weekly update started before the monthly one.
                    if (new_week != last_week)
                    {
                        if (last_week == -1)
                            last_week = 0;
                        else
                            WeeklyUpdate(new_week);
                    }
                    // The month comes from the localised calendar date for current_day, not from a
                    // fixed 30-day count.
                    if (new_month != last_month)
                    {
                        if (last_month == -1)
                            last_month = 0;
                        else
                            MonthlyUpdate(new_month);
                    }
                    // Game-over conditions are re-checked once per new day.
                    CheckShowGameOver();
                }

                ChannelDAO.updateBufsDuration(delta_time);

                if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
                {
                    var ant = (int)current_day;

                    // Day 10 runs the radio check once and sets the latch, day 11 clears it, and
                    // day 15 checks again.
                    if (ant % 5 == 0 && !heMiradoNuevasRadios)
                    {
                        RadioDAO.CheckNewRadios(current_day);
                        heMiradoNuevasRadios = true;
                    }
                    else if (ant % 5 != 0 && heMiradoNuevasRadios == true)
                    {
                        heMiradoNuevasRadios = false;
                    }
                }

                // Per-frame updates run on every frame the clock advances, after the periodic
                // coroutines have been started.
                RealTimeUpdate(new_day);
                // The last_* values are updated after the coroutines start, so their first
                // synchronous step still sees the previous values.
                last_month = new_month;
                last_week = new_week;
                last_day = new_day;
                last_hour = new_hour;
            }
            else
            {
                // With the clock stopped, both values are zeroed so code reading them sees no
                // progress.
                seconds_per_day = 0;
                delta_time = 0;
            }
        }
        else
        {
            seconds_per_day = 0;
            delta_time = 0;
        }

        // Runs on every frame, paused or not.
        moraleExposure();
    }

    void resumeQueueActions()
    {
    }

    /// <summary>
    /// Per-frame work: every player slot's youtuber status is advanced by delta_time, every TObject
    /// with hasUpdate runs MyUpdate, and each VideoMaker updates its PC health.
    /// </summary>
    private void RealTimeUpdate(int new_day)
    {
        // queue
        PlayerStateManager psm = null;
        for (int i = 0; i < Game.instance.player.Length; i++)
        {
            psm = Game.instance.player[i];
            if (psm != null && psm.youtuber != null)
            {
                psm.youtuber.UpdateStatus(current_day, delta_time);
            }
        }
        // update all TObjects logic
        TObject tObject = null;
        for (int i = 0; i < Game.instance.tObjects.Count; i++)
        {
            tObject = Game.instance.tObjects[i];
            if (tObject != null && tObject.hasUpdate)
            {
                tObject.MyUpdate();
            }
        }
        for (int i = 0; i < videoMaker.Count; i++)
        {
            VideoMaker v = videoMaker[i];
            v.UpdateHealthPC();
        }
    }

    /// <summary>
    /// Outside the house, morale changes each frame by the action's Add spread over one default
    /// day, so at 60 seconds per day an Add of 6 gives 0.1 per second. Time.deltaTime is used
    /// unscaled, so neither pause nor speed_factor affects it.
    /// </summary>
    void moraleExposure()
    {
        if (!Loader.IsInHouse())//si estamos en la casa no perdemos moral
        {
            var channel = ChannelDAO.getChannel();
            var moral = 10f;
            // The morale action is looked up by the channel's subscriber count.
            var moralSystem = MoralSystemDAO.GetMoralAction(MoralSystemDAO.Type.expose, MoralSystemDAO.Action.evento, channel.Subscribers);
            if (moralSystem != null)
            {
                moral = moralSystem.Add / Engine.seconds_per_day_default * Time.deltaTime;
            }
            else
            {
                moral = 10f;
            }
            ChannelDAO.UpdateMoral(channel, 0, 0, moral, false);
        }
    }

    /// <summary>
    /// Runs the hourly work as a coroutine so its steps are spread over frames.
    /// </summary>
    private void HourlyUpdate()
    {
        Game.instance.StartCoroutine(HourlyUpdateAsync());
    }

    private IEnumerator HourlyUpdateAsync()
    {
        // Normally about 0.01 of a day; for example a previous pass at 5.30 and now 5.312 gives
        // 0.012.
        float hourly_delta = current_day - last_hourly_time;
        last_hourly_time = current_day;

        // Because the steps below are separated by yields, current_day may have moved on by the
        // time later steps run.
        ExamDAO.Update(current_day);
        CastigDAO.Update(current_day);
        yield return null;
        events.Update();
        unexpectedIntruders.Update();
        yield return null;
        npc.HourlyUpdate();

        yield return null;
        agendaDAO.HourlyUpdate();

        yield return null;
        miniHistorias.Update();

        yield return null;
        // Each video advances its state by the elapsed delta and runs its hourly story checks,
        // then yields, so a long list is spread over as many frames.
        for (int i = 0; i < videoMaker.Count; i++)
        {
            VideoMaker vm = videoMaker[i];
            vm.UpdateCurrentState(current_day, hourly_delta);
            storyFactory.CheckStories(Story.StoryEvent.VideoHourlyUpdate, vm, false);
            yield return null;
        }
        // Story creation runs before story checks, so stories created this hour are checked in the
        // same pass.
        storyFactory.CheckCreateStories(Story.StoryEvent.HourlyUpdate);
        storyFactory.CheckStories(Story.StoryEvent.HourlyUpdate, null, false);
        yield return null;
        // channel
        ChannelDAO.updateHourStatus(savegame, youtuber.GetID(), hourly_delta);

        deliverySystem.Update();

        yield return null;

        narrativa.OnNewHourEvent();

        yield return null;

        // The clock and money are written to the savegame at the end of every hourly pass.
        saveTime();

        yield return null;
    }

    private void DailyUpdate(int day)
    {
        Game.instance.StartCoroutine(DailyUpdateAsync(day));
    }

    /// <summary>
    /// Daily work for the new integer day, spread over frames; the channel type selects which
    /// library and skill updates run.
    /// </summary>
    private IEnumerator DailyUpdateAsync(int day)
    {
        weeklyexpenses.UpdateDay(day, current_house);

        SubscriberTrophies.DailyCheck();
        yield return null;
        // Channel type 0 is compared as an int here; Gaming also refreshes owned games.
        if ((int)Engine.GetChannelType() == 0)
        {
            yield return GamingGameLibraryDAO.Update(current_day, day, savegame, 1f);
            GamingGamesOwnedDAO.UpdateOwneds();
            yield return null;
        }
        else if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
        {
            yield return MusicLibraryDAO.Update(current_day, day, savegame, 1f);
            yield return YoutuberSkillDAO.Update(current_day, day, savegame, 1f);
        }
        else if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina)
        {
            yield return CocinaLibraryDAO.Update(current_day, day, savegame, 1f);
            yield return YoutuberSkillDAO.Update(current_day, day, savegame, 1f);
        }
        // Companies update for every channel type.
        yield return CompanyDAO.Update(current_day, day, savegame, 1f);

        FriendData.DailyDecreaseRelation();

        npc.DailyUpdate();

        yield return null;

        // friendDatas must have been filled by createNewGame or load, since foreach on null
        // throws. Each engaged friend can add a wedding event with an agenda row on day
        // floor(current_day) + 10, and every friend row is saved.
        foreach (DAO.Friend_data friend in friendDatas)
        {
            if (friend.Relation == (long)FriendData.EFriendRelation.Engaged)
            {
                DAO.Event eventItem = EventDAO.AddWeddingEvent((int)friend.Youtuber);
                if (eventItem != null)
                {
                    Engine.Get().agendaDAO.InsertNewRow(Mathf.FloorToInt(Engine.Get().current_day) + 10f, Mathf.FloorToInt(Engine.Get().current_day), "event_name_wedding", YoutubersEnums.AgendaDAORowType.wedding, string.Empty);
                    Engine.Get().events.AddIncomingEvent(eventItem);
                }
            }
            friend.Save();
        }

        ExamDAO.Save();
        yield return null;

        courses.Save();
        yield return null; // didn't work without the yield return
        // The other channels update in their own coroutine, one channel per frame, and this method
        // continues without waiting for it.
        Game.instance.StartCoroutine(UpdateOtherChannels());
        yield return null;

        events.CheckNewEventTypes();
        yield return null;

        ChannelDAO.UpdateDailyChannelStats(savegame, youtuber.GetID(), 1f);

        yield return null;

        socialNetworkDAO.DaylyUpdate();
        yield return null;

        // remove banneds
        NetworkDAO.DeleteBanneds();

        yield return null;

        narrativa.OnNewDayEvent();
        yield return null;

        // Old savegame data is cleared relative to the current day.
        GameSaver.ClearOldSavegameData(current_day);

        yield return null;

        storyFactory.CheckCreateStories(Story.StoryEvent.DailyUpdate);
        yield return null;

        // Collaborators are updated last with the day and house.
        collaborators.UpdateDay(current_day, current_house);
    }

    private void WeeklyUpdate(int new_week)
    {
        Game.instance.StartCoroutine(WeeklyUpdateAsync(new_week));
    }

    /// <summary>
    /// Weekly expenses and collaborators update first; missions are reloaded every week.
    /// </summary>
    private IEnumerator WeeklyUpdateAsync(int new_week)
    {
        weeklyexpenses.UpdateWeek(new_week, current_house);
        collaborators.UpdateWeek(new_week, current_house);
        // check exam study hours and possibly send parents here
        if (Loader.ActualScene == Loader.Escenario.Casa1 && ExamDAO.GetNext() != null && (Get().youtuber.action != YoutuberController.YoutuberAction.WaitingForPC))
        {
            AI_Mom.numHoursStudy = ExamDAO.GetNext().Hours_study_week;
            Game.instance.GetEngine().unexpectedIntruders.MakeMomAppearence(AI_Mom.WhatToDo.MONITORING);
            ExamDAO.GetNext().Hours_study_week = 0;
            ExamDAO.GetNext().Times_study_week = 0;
            Game.instance.GetEngine().numHoursWork = 0;

            ExamDAO.GetNext().Save();
        }

        missions.ReloadMissions(true);

        yield break;
    }

    private void MonthlyUpdate(int new_month)
    {
        Game.instance.StartCoroutine(MonthlyUpdateAsync(new_month));
    }

    /// <summary>
    /// StartCoroutine runs this body up to its first yield inside Update, before Update writes
    /// last_month, so UpdateMonth receives the month that just ended.
    /// </summary>
    private IEnumerator MonthlyUpdateAsync(int new_month)
    {
        float moneyUpdate = weeklyexpenses.UpdateMonth(last_month, current_house);
        // Charges under 1 are skipped; larger ones are taken with SpendWithoutCheck, so money can
        // go negative.
        if (moneyUpdate >= 1)
        {
            SpendWithoutCheck(moneyUpdate);
        }
        yield return null;
        NetworkDAO.ResetMonthlyStats();
        // Autosave happens only with no unpaid bills and when failed exams are at most 1, there is
        // no marked exam, or the last mark is above 4; for example 2 failed exams with a last mark
        // of 6 still saves.
        bool canSaveMoney = Get().savegameData.Unpayed == 0;
        bool canSaveExam = Get().savegameData.Failed_exams <= 1;
        var exam = ExamDAO.GetLastExamWithMark();
        canSaveExam |= exam == null || exam.Mark > 4;
        if (canSaveMoney && canSaveExam)
        {
            Game.instance.AutoSave();
        }
        TrackGameState("Progression_time_" + GetChannelType().ToString(), "Month_" + new_month);
    }

    /// <summary>
    /// Updates every AI channel with its non-banned network user, which may be null, one channel
    /// per frame, then saves all channels and network users in two batches.
    /// </summary>
    private IEnumerator UpdateOtherChannels()
    {
        DAO.Network_users netUsers = NetworkDAO.GetAllNetworkUsers();
        List<DAO.Channel> other_channels = ChannelDAO.getOthersChannelsList();

        yield return null;

        DAO.Network_user networkUser = null;
        int num = 0;
        foreach (DAO.Channel channel in other_channels)
        {
            if (channel == null)
            {
                continue;
            }

            networkUser = netUsers.Find(nu => nu.Id_channel == channel.Id && nu.Banned == 0);
            ChannelDAO.updateAIChannel(channel, networkUser, current_day, num);

            // num counts only non-null channels and is passed as the position to updateAIChannel.
            num++;
            yield return null;
        }
        ChannelDAO.SaveOtherChannelChanges(other_channels);
        NetworkDAO.SaveOtherNetworkChanges(netUsers);
    }

    /// <summary>
    /// Takes the money even if the balance goes negative, then saves, plays the purchase sound and
    /// broadcasts the negative change.
    /// </summary>
    public void SpendWithoutCheck(float price)
    {
        money -= price;
        save();
        SoundManager.playSound("purchase");
        EventMessagingManager.TriggerEvent(new EventMoneyChange(-price));
    }


    /// <summary>
    /// Spend the specified money, return true if we had enough to spend, false if we did not.
    /// </summary>
    public bool SpendMoney(float price)
    {
        // A price equal to the balance is allowed: 100 money and a price of 100 leave 0 and return
        // true. When it returns false nothing changes, so callers must check the result.
        if (Money >= price)
        {
            money -= price;
            save();
            SoundManager.playSound("purchase");
            EventMessagingManager.TriggerEvent(new EventMoneyChange(-price));
            return true;
        }
        return false;
    }

    /// <summary>
    /// No range check: 0 or a negative value stops the clock, because Update advances time only
    /// while speed_factor &gt; 0.
    /// </summary>
    public void SetSpeedFactor(float newVal)
    {
        speed_factor = newVal;
        EventMessagingManager.TriggerEvent(new EventSpeedFactorChange(speed_factor));
    }

    /// <summary>
    /// Forwards to the two-argument overload with save_data set to true.
    /// </summary>
    public void AddMoney(float price)
    {
        AddMoney(price, true);
    }

    /// <summary>
    /// Adds points and shows a floating "+points" effect above the first player; the new total is
    /// not saved here and reaches the savegame on the next saveTime.
    /// </summary>
    public void AddPersonalityPoint(long points)
    {
        // Affordability is sampled before and after the addition so the card notification fires
        // only when this addition crosses the threshold.
        bool enoughCardsBefore = CardsDAO.enoughtToBuyCards();

        personality_points += points;
        Vector3 youtuberPos = Vector3.zero;
        // in case the user in the video has died or is null, let's not stop, just position at 0,0,0
        if (Game.instance.player[0] != null)
        {
            // Positions the effect at the first player's BipedBones; when that slot is empty the
            // effect spawns at the origin instead.
            youtuberPos = Game.instance.player[0].gameObject.GetComponentInChildren<BipedBones>().transform.position;
        }

        UISpawner.StartExpFX(youtuberPos + Vector3.up * .6f, delegate
            {
            }
        , FXType.carisma, UIController.instance.uiGame.uiLevelBox, false, "+" + points);

        bool enoughCards = CardsDAO.enoughtToBuyCards();

        if (enoughCards && !enoughCardsBefore)
        {
            // The notification is queued only if one of this type is not already showing, but
            // cards_unread is incremented on every threshold crossing.
            if (UIController.instance != null && !UIController.instance.uiNotificationsManager.notification.IsNotificationActive(UINotification.EType.NEW_CARDS))
            {
                UINotification.Data d = new UINotification.Data(UINotification.EType.NEW_CARDS);
                d.title = LocaleManager.getLiteral("_notification_progress_card_title");
                d.des = LocaleManager.getLiteral("_notification_progress_card_desc");
                d.resting = 0;
                d.waitTime = 10f;
                d.on_top = false;
                d.type = UINotification.EType.NEW_CARDS;
                d.sprite = UIController.instance.uiNotificationsManager.notification.alert_icons[(int)d.type];
                d.color = UINotification.eventcolor.yellow;
                d.callback =
                    (UINotificationBox ubox) =>
                    {
                        UIController.instance.ShowScreen(UIController.EPopup.CardsAlbum,
                            () => { UIController.instance.uiGame.HideBoxOptions(0); }
                        );
                    };
                UIController.instance.uiNotificationsManager.EnqueueNotification(d, null);
            }
            CardsDAO.cards_unread += 1;
        }
    }

    /// <summary>
    /// Same check-then-spend rule as SpendMoney, but no money-change event is raised.
    /// </summary>
    public bool SpendPersonalityPoint(long points)
    {
        if (personality_points >= points)
        {
            personality_points -= points;
            save();
            SoundManager.playSound("purchase");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds the money. ##### WARNING #####
    /// </summary>
    /// <param name="price">Price.</param>
    /// <param name="save_data">If set to <c>true</c> save data.</param>
    public void AddMoney(float price, bool save_data)
    {
        // Plays the sound, adds the money, lets the narrative react to the new total and
        // broadcasts the positive change; nothing in this method saves.
        SoundManager.playSound("purchase");
        money += price;
        narrativa.OnAddMoneyEvent(money);
        EventMessagingManager.TriggerEvent(new EventMoneyChange(price));
    }

    /// <summary>
    /// Checks if the player has money, and shows game over popup, also if the player has not done the exams
    /// </summary>
    public void CheckShowGameOver()
    {

        if (savegameData.Unpayed >= 2)
        {
            VideoMaker v = GetMyYoutuberWorkingVideo();
            if (v != null && v.data.Automatic == 0)
            {
                if (v.status == VideoMaker.EState.Recording || v.status == VideoMaker.EState.Editing)
                {
                    // This return leaves the whole method, so the exam check below is also skipped
                    // for this call; it runs again on the next day change.
                    return;
                }
            }
            UIController.instance.ShowGameOver_Money();
            string channel = Engine.GetChannelType().ToString();
            AnalyticsTracker.TrackEvent("Game", "GameOver", "Channel_" + channel, 1);
            AnalyticsTracker.TrackEvent("Game", "GameOver", "Time_" + channel, (long)current_day);
            AnalyticsTracker.TrackEvent("Game", "GameOver", "House_" + channel, (long)current_house);
        }
        if (savegameData.Failed_exams >= 3)
        {
            VideoMaker v = GetMyYoutuberWorkingVideo();
            if (v != null && v.data.Automatic == 0)
            {
                if (v.status == VideoMaker.EState.Recording || v.status == VideoMaker.EState.Editing)
                {
                    return;
                }
            }
            UIController.instance.ShowGameOver_Exam();
            string channel = Engine.GetChannelType().ToString();
            AnalyticsTracker.TrackEvent("Game", "GameOver", "Channel_" + channel, 1);
            AnalyticsTracker.TrackEvent("Game", "GameOver", "Time_" + channel, (long)current_day);
            AnalyticsTracker.TrackEvent("Game", "GameOver", "House_" + channel, (long)current_house);
        }
    }
    /// <summary>
    /// The console price depends on the current day; after payment the platform is registered, a
    /// delivery and a matching agenda row are scheduled for current_day plus the delivery time, and
    /// the game saves.
    /// </summary>
    public void purchaseConsole(GamingPlatformDAO.GamingPlatform platf, int group)
    {
        var item = DAO.DAOExcel.Gaming_platform.getByid((int)platf);
        float price = GamingGameLibraryDAO.GetConsolePrice(item, current_day);
        bool success = SpendMoney(price);
        if (success)
        {
            GamingPlatformDAO.PurchaseConsole((int)platf, group);
            DeliveryDataDAO.AddConsoleDelivery(item, group, Engine.Get().current_day + deliverySystem.GetDeliveryTime());
            Engine.Get().agendaDAO.InsertNewRow(Engine.Get().current_day + deliverySystem.GetDeliveryTime(), Mathf.FloorToInt(Engine.Get().current_day), "agenda_delivery", YoutubersEnums.AgendaDAORowType.delivery, "console_" + (int)platf);
            save();

            // Buying this platform also unlocks its achievement.
            if (platf == GamingPlatformDAO.GamingPlatform.ConsoleB2G2)
                Logros.Unlock(Logros.LogroID.ACH_PLAYSTUDIOS);
        }
    }

    public void purchaseGame(DAO.Gaming_game game)
    {
        // A game whose launch date is still ahead is paid for and stored as Delivering, but no
        // delivery or agenda row is created for it here.
        bool success = SpendMoney(GamingGameLibraryDAO.GetEditionPrice(game));
        if (success)
        {
            //check fecha lanzamiento
            if (game.Launch_date <= Engine.Get().current_day)
            {
                DeliveryDataDAO.AddGameDelivery(game, Engine.Get().current_day + deliverySystem.GetDeliveryTime());
                Engine.Get().agendaDAO.InsertNewRow(Engine.Get().current_day + deliverySystem.GetDeliveryTime(), Mathf.FloorToInt(Engine.Get().current_day), "agenda_delivery", YoutubersEnums.AgendaDAORowType.delivery, "game_" + (int)game.Id);
            }
            GamingGamesOwnedDAO.AddPurchasedGame((int)game.Id, StoreDAO.PuchaseState.Delivering);
            save();
            // Each purchase adds 1 to the buy-game mission objective.
            Engine.Get().missions.SetProgressByObjective("mis_buy_game", 1);
        }
    }

    /// <summary>
    /// Free gift: the same delivery, agenda row and Delivering entry as a purchase, with no charge.
    /// </summary>
    public void CompanyGamePresent(DAO.Gaming_game game)
    {
        DeliveryDataDAO.AddGameDelivery(game, Engine.Get().current_day + deliverySystem.GetDeliveryTime());
        Engine.Get().agendaDAO.InsertNewRow(Engine.Get().current_day + deliverySystem.GetDeliveryTime(), Mathf.FloorToInt(Engine.Get().current_day), "agenda_present_delivery", YoutubersEnums.AgendaDAORowType.delivery, "game_" + (int)game.Id);
        GamingGamesOwnedDAO.AddPurchasedGame((int)game.Id, StoreDAO.PuchaseState.Delivering);
        save();
    }

    /// <summary>
    /// Free song gift: an agenda row and a Delivering song entry are created with no charge.
    /// </summary>
    public void CompanySongPresent(DAO.Music_song song)
    {
        Engine.Get().agendaDAO.InsertNewRow(Engine.Get().current_day + deliverySystem.GetDeliveryTime(), Mathf.FloorToInt(Engine.Get().current_day), "_song_delivery_agenda", YoutubersEnums.AgendaDAORowType.delivery, "song_" + (int)song.Id);
        MusicSongsOwnedDAO.AddPurchasedSong((int)song.Id, StoreDAO.PuchaseState.Delivering);
        save();
    }
    /// <summary>
    /// Free recipe gift with a delivery, an agenda row and a Delivering entry.
    /// </summary>
    public void CompanyRecetaPresent(DAO.Cocina_receta receta)
    {
        DeliveryDataDAO.AddRecetaDelivery(receta, Engine.Get().current_day + deliverySystem.GetDeliveryTime());
        Engine.Get().agendaDAO.InsertNewRow(Engine.Get().current_day + deliverySystem.GetDeliveryTime(), Mathf.FloorToInt(Engine.Get().current_day), "cook_recipe_delivery_agenda", YoutubersEnums.AgendaDAORowType.delivery, "receta_" + (int)receta.Id);
        CocinaRecetaOwnedDAO.AddPurchasedReceta((int)receta.Id, StoreDAO.PuchaseState.Delivering);
        save();
    }

    public void purchaseSong(DAO.Music_song song)
    {
        // Songs launched later are paid for and marked Delivering without a delivery or agenda
        // row.
        bool success = SpendMoney(song.Price);
        if (success)
        {
            //check fecha lanzamiento
            if (song.Launch_date <= Engine.Get().current_day)
            {
                DeliveryDataDAO.AddSongDelivery(song, Engine.Get().current_day + deliverySystem.GetDeliveryTime());
                Engine.Get().agendaDAO.InsertNewRow(Engine.Get().current_day + deliverySystem.GetDeliveryTime(), Mathf.FloorToInt(Engine.Get().current_day), "agenda_delivery", YoutubersEnums.AgendaDAORowType.delivery, "song_" + (int)song.Id);
            }
            MusicSongsOwnedDAO.AddPurchasedSong((int)song.Id, StoreDAO.PuchaseState.Delivering);
            save();
            Engine.Get().missions.SetProgressByObjective("mis_buy_song", 1);
        }

    }

    /// <summary>
    /// Pays the song price again and refreshes its licence; no save is made here.
    /// </summary>
    public void refreshSongLicence(DAO.Music_song song)
    {
        bool success = SpendMoney(song.Price);
        if (success)
        {
            MusicSongsOwnedDAO.refreshSongLicence((int)song.Id);
        }
    }

    public void purchaseInstrument(DAO.Instrument_data instrument)
    {
        // Paid instruments are registered, delivered one unit after the delivery time and the game
        // saved; then the instrument-specific and full-collection achievements are checked.
        bool success = SpendMoney(instrument.Price);
        if (success)
        {
            InstrumentDAO.PurchaseInstrument(instrument);

            DeliveryDataDAO.AddInstrumentDelivery(instrument, 1, Engine.Get().current_day + deliverySystem.GetDeliveryTime());
            Engine.Get().agendaDAO.InsertNewRow(Engine.Get().current_day + deliverySystem.GetDeliveryTime(), Mathf.FloorToInt(Engine.Get().current_day), "agenda_delivery", YoutubersEnums.AgendaDAORowType.delivery, "instrument_" + (int)instrument.Id);
            save();

            if (instrument.Id == 24)
                Logros.Unlock(Logros.LogroID.ACH_VIOLIN);

            checkLogroFullInstrumentos();
        }
    }

    /// <summary>
    /// Raises the royalty level, updates the licences of owned songs and recalculates song prices,
    /// but only when the payment succeeds; the save runs in both cases.
    /// </summary>
    public void purchaseLicenseUpgrade(DAO.Royalty_data royalty)
    {
        bool success = SpendMoney(royalty.Price);
        if (success)
        {
            MusicLibraryDAO.setRoyaltyLevel((int)royalty.Id);
            MusicSongsOwnedDAO.updateSongLicences((int)royalty.Id);
            MusicLibraryDAO.recalculateSongPrices();
        }
        save();
    }

    public void PayConcertCreation(float amount)
    {
        bool success = SpendMoney(amount);
        save();
    }

    /// <summary>
    /// The total is price times amount, for example 3 units at 2.5 cost 7.5; on success the
    /// ingredients are added with no delivery.
    /// </summary>
    public void purchaseIngredient(DAO.Cocina_ingrediente_data ingredient, int amount, float price)
    {
        bool success = SpendMoney(price * amount);
        if (success)
        {
            IngredienteDAO.PurchaseIngredient((int)ingredient.Id, amount);
        }
    }

    /// <summary>
    /// Successful payments register the utensil and schedule one unit for delivery with an agenda
    /// row; the achievement checks below run after the payment check.
    /// </summary>
    public void purchaseUtensilio(DAO.Cocina_utensilio_data utensilio, float price)
    {
        bool success = SpendMoney(price);
        if (success)
        {
            UtensilioDAO.PurchaseUtensilio(utensilio);
            DeliveryDataDAO.AddUtensilioDelivery(utensilio, 1, Engine.Get().current_day + deliverySystem.GetDeliveryTime());
            Engine.Get().agendaDAO.InsertNewRow(Engine.Get().current_day + deliverySystem.GetDeliveryTime(), Mathf.FloorToInt(Engine.Get().current_day), "agenda_delivery", YoutubersEnums.AgendaDAORowType.delivery, "utensilio_" + (int)utensilio.Id);
        }
        if (utensilio.Id == 26)
        {
            Logros.Unlock(Logros.LogroID.ACH_CHEFDESK);
        }
        checkLogroFullUtensilios();
    }

    /// <returns>true if the learning process starts</returns>
    public bool PurchaseCourse(DAO.Course c)
    {
        // The shop-price powerup scales the price, so a powerup of 0.2 makes a 50 course cost 60;
        // true means the money was taken.
        float lifePrice = 1 + Get().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.ShopPrices);
        return SpendMoney(c.Price * lifePrice);
    }

    /// <summary>
    /// The first lookup of a type stores and returns 99 for it; later lookups return the stored
    /// count.
    /// </summary>
    public int checkStorage(FoodData.TYPE _type)
    {
        if (!foodStorage.ContainsKey(_type))
        {
            foodStorage.Add(_type, 99);
        }
        return foodStorage[_type];
    }

    /// <summary>
    /// Cuando la receta es infinita se le pasa una recompensa que le corresponde (Cerveza infinita)
    /// </summary>
    public void EatFood(DAO.Food_data food, PlayerStateManager player = null, bool endless = false, float reward = -1.0f)
    {
        if (player == null)
        {
            player = Game.instance.player[0];
        }
        if (player == null)
        {
            return;
        }
        if (food == null)
        {
            // Every early exit that has a player resets its current action, so it is not left
            // stuck on eating.
            player.currentAction = EPlayerActions.PA_None;
            return;
        }
        // salimos de pausa para que el tiempo en juego continue a pesar de tener el interfono o la cámara abiertos
        if (Engine.Get() != null && Engine.Get().game_paused)
        {
            Engine.Get().resume();
        }

        var food_saved = FoodDAO.GetOwned((FoodData.TYPE)food.Type);

        if (food_saved == null)
        {
            player.currentAction = EPlayerActions.PA_None;
            return;
        }
        if (!endless)
        {
            reward = food.Hunger_reward;
        }
        // Endless foods, or an endless call, are allowed at zero quantity and the count is only
        // lowered when above 0; otherwise a zero stock cancels the action.
        if (food.Endless == 1 || endless || food_saved.Quantity > 0)
        {
            if (food_saved.Quantity > 0)
            {
                food_saved.Quantity--;
            }
            food_saved.Save();

            // Rewards reach the player only when the player is in the freezer state, which starts
            // the increment.
            if (player.currentState != null && player.currentState is PlayerUseFreezerState)
            {
                (player.currentState as PlayerUseFreezerState).totalHungerReward = reward;
                (player.currentState as PlayerUseFreezerState).totalEnergyReward = food.Energy_reward;
                (player.currentState as PlayerUseFreezerState).StartIncrement();
            }

            // Non-solid food (Solid == 0) plays the drinking variant of the animation.
            player.AnimatorSetBool("freezerDrink", food.Solid == 0);
            player.AnimatorSetTrigger("freezer_in");
        }
        else
        {
            player.currentAction = EPlayerActions.PA_None;
        }
    }

    /// <summary>
    /// The price is scaled by the shop-price powerup and multiplied by the count; on success both
    /// the in-memory storage and the database are increased by _n, starting from 0 for a new type.
    /// </summary>
    public void PurchaseFood(FoodData.TYPE _type, int _n)
    {
        DAO.Food_data foodData = FoodDAO.GetFood(_type);
        float perkMult = 1 + Get().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.ShopPrices);
        bool success = SpendMoney(foodData.Price * perkMult * _n);
        if (success)
        {
            if (!foodStorage.ContainsKey(_type))
            {
                foodStorage.Add(_type, 0);
            }
            foodStorage[_type] += _n;
            FoodDAO.AddPurchaseFood(foodData, _n);
            save();

            CheckLogroSeasons();
        }
    }

    /// <summary>
    /// Price scaled by the shop-price powerup; on success the cloth is owned at once with no
    /// delivery, then the superhero, seasonal and full-wardrobe achievements are checked.
    /// </summary>
    public bool PurchaseCloth(DAO.Cloth_item item)
    {
        float perkMult = 1 + Get().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.ShopPrices);
        bool success = SpendMoney(item.Price * perkMult);
        if (success)
        {
            ClothDAO.AddPurchaseCloth((int)item.Id);
            save();

            // The superhero achievement needs dress code 3 and a dress-code colour whose enum name
            // contains "Superhero_".
            if (item.Dresscode == 3) //if are superhero costume
            {
                string dressCodeColor = ((ClothDAO.DresscodeColor)item.Dresscode_color).ToString();
                if (dressCodeColor.Contains("Superhero_"))
                {
                    Logros.Unlock(Logros.LogroID.ACH_SUPERHEROE);
                }
            }
            CheckLogroSeasons();
            checkLogroFullRopa();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Buys a random unowned decoration with instant delivery; returns null when none is left or
    /// the money is not enough.
    /// </summary>
    public DAO.Decoration_item PurchaseRandomDecoration()
    {
        DAO.Decoration_item decorationItem = DecorationDAO.GetRandomDecorationItemNotOwned();
        if (decorationItem != null && PurchaseDecoration(decorationItem, true))
        {
            return decorationItem;
        }

        return null;
    }

    /// <summary>
    /// Buys a random unowned cloth for the player's sex; returns null when none is left or the
    /// money is not enough.
    /// </summary>
    public DAO.Cloth_item PurchaseRandomCloth()
    {
        DAO.Cloth_item item = ClothDAO.GetRandomClothItemNotOwned(youtuber.data.Sex);
        if (item != null && PurchaseCloth(item))
        {
            return item;
        }

        return null;
    }

    /// <summary>
    /// Only the Halloween and Christmas seasons have achievements to check.
    /// </summary>
    private void CheckLogroSeasons()
    {
        if (SeasonCustomizer.GetCurrentSeason() == SeasonCustomizer.SeasonName.Halloween)
        {
            CheckLogroHalloween();

        }
        else
        if (SeasonCustomizer.GetCurrentSeason() == SeasonCustomizer.SeasonName.Christmas)
        {
            CheckLogroChristmas();
        }
    }

    /// <summary>
    /// The season achievement needs at least one owned item tagged with that season in each of the
    /// cloth, decoration and food tables.
    /// </summary>
    private void CheckLogroSeason(SeasonCustomizer.SeasonName sname, Logros.LogroID lid)
    {
        List<long> ids;
        ids = DAO.DAOExcel.Cloth_item.GetIdsList(o => o.Season == (int)sname);
        DAO.Cloth_owneds clothOwneds = new DAO.Cloth_owneds();
        clothOwneds.FillData(o => ids.Contains(o.Id_cloth));

        ids = DAO.DAOExcel.Decoration_item.GetIdsList(o => o.Season == (int)sname);
        DAO.Decoration_owneds decoOwneds = new DAO.Decoration_owneds();
        decoOwneds.FillData(o => ids.Contains(o.Id_decoration));

        ids = DAO.DAOExcel.Food_data.GetIdsList(o => o.Season == (int)sname);
        DAO.Food_owneds foodOwneds = new DAO.Food_owneds();
        foodOwneds.FillData(o => ids.Contains(o.Id_food));
        // check if we own seasonal items of every kind
        if (clothOwneds.Count > 0 && decoOwneds.Count > 0 && foodOwneds.Count > 0)
        {
            Logros.Unlock(lid);
        }
    }


    private void CheckLogroHalloween()
    {

        CheckLogroSeason(SeasonCustomizer.SeasonName.Halloween, Logros.LogroID.ACH_HALLOWEEN);

    }

    private void CheckLogroChristmas()
    {

        CheckLogroSeason(SeasonCustomizer.SeasonName.Christmas, Logros.LogroID.ACH_CRHISTMAS);
    }
    public void PurchaseRandomItem()
    {
        // Integer Range(0, 2) yields 0 or 1, so decoration and cloth are equally likely.
        int rand = UnityEngine.Random.Range(0, 2);
        if (rand == 0)
        {
            PurchaseRandomDecoration();
        }
        else
        {
            PurchaseRandomCloth();
        }
    }

    /// <summary>
    /// Paid with the shop-price powerup; the basic PC and its PC platform are added to the group
    /// immediately, with no delivery.
    /// </summary>
    public bool PurchaseBasicPC(int group, float price)
    {
        float perkMult = 1 + Get().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.ShopPrices);
        if (SpendMoney(price * perkMult))
        {
            Debug.Log("Add pc basic " + group);
            // Basic PC stuff
            TechnologyDAO.AddPurchaseBasicPC(group);
            GamingPlatformDAO.PurchaseConsoleImmeadiate((int)GamingPlatformDAO.GamingPlatform.PC, group);
            save();
            AnalyticsTracker.TrackEvent("FeatureUsage", "PurchaseBasicPC", "StationGroup_" + group, 1);
            return true;
        }
        return false;
    }

    public void PurchaseTech(DAO.Technology_item item, int pcgroup)
    {
        float price = TechnologyDAO.GetTechPrice(item);
        bool success = SpendMoney(price);
        if (success)
        {
            // Items with model 8 or 9 always go to group 0, whatever group was requested.
            if (item.Model == 8 || item.Model == 9)
            {
                pcgroup = 0;
            }

            // After payment the tech is registered in the group, a delivery and agenda row are
            // scheduled, and the game saves.
            TechnologyDAO.AddPurchaseTech(item, pcgroup, false);
            DeliveryDataDAO.AddTechDelivery((int)item.Id, pcgroup, Engine.Get().current_day + deliverySystem.GetDeliveryTime());
            Engine.Get().agendaDAO.InsertNewRow(Engine.Get().current_day + deliverySystem.GetDeliveryTime(), Mathf.FloorToInt(Engine.Get().current_day), "agenda_delivery", YoutubersEnums.AgendaDAORowType.delivery, "tech_" + (int)item.Id);
            save();
        }
    }

    /// <summary>
    /// add multiplies every reward, so 1 applies the cloth's bonuses and -1 removes them.
    /// </summary>
    private void AddStatsCloth(DAO.Cloth_item item, int add)
    {
        youtuber.sound += item.Reward_audio * add;
        youtuber.editing += item.Reward_edition * add;
        youtuber.acting += item.Reward_interpret * add;
        youtuber.motivation += item.Reward_motivation * add;
        youtuber.scripting += item.Reward_script * add;
        youtuber.social_life += item.Reward_social * add;
    }

    /// <summary>
    /// Same as AddStatsCloth for technology, without the motivation and social bonuses.
    /// </summary>
    private void AddStatsTech(DAO.Technology_item item, int add)
    {
        youtuber.sound += item.Reward_audio * add;
        youtuber.editing += item.Reward_edition * add;
        youtuber.acting += item.Reward_interpret * add;
        youtuber.scripting += item.Reward_script * add;
    }

    /// <summary>
    /// Hay que resetear las variables al completar la instalación de un PC nuevo
    /// </summary>
    public void CompleteConsole()
    {
        // get console and set as completed
        GamingPlatformDAO.GamingPlatform platform = deliverySystem.currentItem.referenceDataConsole;
        int group = deliverySystem.currentItem.referenceConsoleGroup;
        GamingPlatformDAO.SetConsoleCompleted((int)platform, group);

        // Check if no other console is being played in this group, SetActive consoleType
        bool hasConsolePlaying = false;
        // The new platform is made active only if no console of that group (other than the
        // computer) is in use, so a player's session is not switched mid-play.
        foreach (TObject o in Game.instance.tObjects.FindAll(o => (o is TGenericConsole) && (o.GetGroup() == group)))
        {
            if (o.isBeingUsed && !(o is TComputer))
            {
                hasConsolePlaying = true;
                break;
            }
        }
        if (!hasConsolePlaying)
        {
            GamingPlatformDAO.SetActive(platform, group);
        }

        (Engine.Get().objectsLoader as ObjectsLoader).ReUpdateConsoles();

        // When no platform is left unowned, the full-consoles achievement unlocks.
        var consolesListNotOwned = GamingPlatformDAO.GetAllPlatformsNotOwned();
        if (consolesListNotOwned.Count <= 0)
        {
            Logros.Unlock(Logros.LogroID.ACH_CONSOLES_FULL);
        }
    }

    /// <summary>
    /// Hay que resetear las variables al completar la instalación de un juego nuevo
    /// </summary>
    public void CompleteGame()
    {
        // get game and set as completed
        int game = deliverySystem.currentItem.referenceDataGame;
        GamingGamesOwnedDAO.setGameOwnedState(game, StoreDAO.PuchaseState.Purchased);
    }

    public void CompleteSong()
    {
        // Marks the song in the current delivery item as purchased.
        int song = deliverySystem.currentItem.referenceSong;
        MusicSongsOwnedDAO.setSongOwnedState(song, StoreDAO.PuchaseState.Purchased);
    }

    public void CompleteReceta()
    {
        // Marks the recipe in the current delivery item as purchased.
        int receta = deliverySystem.currentItem.referenceReceta;
        CocinaRecetaOwnedDAO.SetRecetaOwnedState(receta, StoreDAO.PuchaseState.Purchased);
    }

    public void CompleteInstrument()
    {
        // Marks the instrument in the current delivery item as purchased.
        int instrument = deliverySystem.currentItem.referenceInstrument;
        InstrumentDAO.SetInstrumentOwnedState(instrument, StoreDAO.PuchaseState.Purchased);
    }

    public void CompleteUtensilio()
    {
        // Marks the utensil in the current delivery item as purchased.
        int utensilio = deliverySystem.currentItem.referenceUtensilio;
        UtensilioDAO.SetUtensilioOwnedState(utensilio, StoreDAO.PuchaseState.Purchased);
    }

    public void CompleteDeco(int deco_id, GameObject goItem)
    {
        // Marks the decoration as purchased and hands the placed object to the objects loader.
        DecorationDAO.SetDecoState(deco_id, StoreDAO.PuchaseState.Purchased);

        (Get().objectsLoader as ObjectsLoader).FinishDecorationColocation(deco_id, goItem);
    }

    public void CompleteTech(int pc_group, GameObject goItem)
    {
        // The database update uses the group stored in the delivery item, while placement in the
        // scene uses the pc_group argument.
        int techId = deliverySystem.currentItem.referenceDataTech;
        int group = deliverySystem.currentItem.referenceDataTechGroup;
        TechnologyDAO.SetTechOwnedState(techId, StoreDAO.PuchaseState.Purchased, group);
        DAO.Technology_item tech = DAO.DAOExcel.Technology_item.getByid(techId);
        TechnologyDAO.SetActive(tech, group);

        (Get().objectsLoader as ObjectsLoader).FinishTechColocation(pc_group, tech, goItem);

        // Unlocks the full-PC achievement as soon as any PC is complete.
        bool pcFull = TechnologyDAO.HasAnyPcComplete();
        if (pcFull)
        {
            Logros.Unlock(Logros.LogroID.ACH_PC_FULL);
        }
    }

    /// <summary>
    /// With instant_delivery the delivery is due now and no agenda row is added; otherwise it
    /// arrives after the delivery time. Either way it starts as Delivering and the game saves.
    /// </summary>
    public bool PurchaseDecoration(DAO.Decoration_item iItem, bool instant_delivery = false)
    {
        float perkMult = 1 + Get().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.ShopPrices);
        bool success = SpendMoney(iItem.Price * perkMult);
        if (success)
        {
            DecorationDAO.AddOwned((DecorationDAO.TYPE)iItem.Id, StoreDAO.PuchaseState.Delivering);
            if (instant_delivery)
            {
                DeliveryDataDAO.AddDecoDelivery((int)iItem.Id, Engine.Get().current_day);
            }
            else
            {
                DeliveryDataDAO.AddDecoDelivery((int)iItem.Id, Engine.Get().current_day + deliverySystem.GetDeliveryTime());
                Engine.Get().agendaDAO.InsertNewRow(Engine.Get().current_day + deliverySystem.GetDeliveryTime(), Mathf.FloorToInt(Engine.Get().current_day), "agenda_delivery", YoutubersEnums.AgendaDAORowType.delivery, "deco_" + (int)iItem.Id);
            }
            save();
            CheckLogroSeasons();
            checkLogroFullDeco();
            return true;
        }

        return false;
    }

    public void checkLogroFullDeco()
    {
        // Seasonal items are excluded, so the achievement depends only on the regular catalogue.
        DAO.Decoration_items AllOwned = DecorationDAO.GetAllNonSeasonNonOwnedItems();
        if (AllOwned.Count == 0)
        {
            Debug.Log("ALL DECO");
            Logros.Unlock(Logros.LogroID.ACH_FULL_DECO);
        }
    }
    public void checkLogroFullInstrumentos()
    {
        // Unlocks when no instrument is left unowned.
        DAO.Instrument_datas AllOwned = InstrumentDAO.GetALLNotOwnedInstruments();
        if (AllOwned.Count == 0)
        {
            Debug.Log("LOGRO FULL INSTRUMENTOS");
            Logros.Unlock(Logros.LogroID.ACH_FULL_INSTRUMENTOS);
        }
    }
    public void checkLogroFullUtensilios()
    {
        // Unlocks when no utensil is left unowned.
        DAO.Cocina_utensilio_datas AllOwned = UtensilioDAO.GetALLNotOwnedUtensilios();
        if (AllOwned.Count == 0)
        {
            Debug.Log("FULL UTENSILIOS");
            Logros.Unlock(Logros.LogroID.ACH_FULL_UTENSILIOS);
        }
    }
    public void checkLogroFullRopa()
    {
        // Counts only non-seasonal clothes for the player's sex.
        DAO.Cloth_items AllOwned = ClothDAO.GetAllNotOwnedNonSeason(Get().youtuber.data.Sex);
        if (AllOwned.Count == 0)
        {
            Debug.Log("Logro FULL CLOTH");
            Logros.Unlock(Logros.LogroID.ACH_FULL_ROPA);
        }
    }
    public void checkLogroFullCards()
    {
    }
    public void Party(float inc, float price)
    {
        // Social life rises by inc only when the discounted price is paid.
        float perkMult = 1 + Get().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.ShopPrices);
        bool success = SpendMoney(price * perkMult);
        if (success)
        {
            youtuber.socialLifeIncrease(inc);
        }
    }

    public void OnJobFinished(int _player)
    {
        if (eventJobFinished != null)
        {
            eventJobFinished(_player);
        }
    }

    public void OnVideoStateChanged(int _player)
    {
        if (eventVideoStateChanged != null)
            eventVideoStateChanged(_player);
    }

    public void OnCourseComplete(int _player)
    {
        if (eventCourseCompleted != null)
        {
            eventCourseCompleted(_player);
        }
    }

    public void OnFriendChatComplete(int _player)
    {
        if (eventOnFriendComplete != null)
        {
            eventOnFriendComplete(_player);
        }
    }

    public void OnRestingComplete(int _player)
    {
        if (eventRestingCompleted != null)
        {
            eventRestingCompleted(_player);
        }
    }

    /// <summary>
    /// Besides raising the event, the player's own youtuber is set to Idle whatever _player was
    /// passed.
    /// </summary>
    public void OnVideoComplete(int _player)
    {
        if (eventVideoCompleted != null)
        {
            eventVideoCompleted(_player);
        }
        youtuber.action = YoutuberController.YoutuberAction.Idle;
    }

    public YoutuberController GetSelectedYoutuber()
    {
    	// Looks up the player slot for the selected id and returns its controller, or null when
    	// none matches.
    	PlayerStateManager player = Game.instance.GetPlayerFromId(youtuberSelected, true);
        return player != null? player.youtuber : null;
    }

    /// <summary>
    /// Stores the id, moves the view to that player's floor when a state manager is found, and
    /// notifies listeners.
    /// </summary>
    public void SelectYoutuber(int idYoutuber)
    {
        _youtuberSelected = idYoutuber;
        PlayerStateManager p = Game.instance.GetSelectedPlayerStateManager();
        if (p != null)
        {
            Game.instance.SetCurrentFloor(p.currentFloor);
        }
        Game.FireYoutuberChangedEvent();
    }

    public void SelectYoutuberAt(int pos)
    {
        // The index is clamped into the player array, so -1 becomes 0 and large values become the
        // last slot. Only slot 0 writes _youtuberSelected; other slots change the floor and fire
        // the event.
        pos = Mathf.Clamp(pos, 0, Game.instance.player.Length - 1);
        PlayerStateManager p = Game.instance.player[pos];
        if (p == null)
        {
            return;
        }
        if (pos == 0)
        {
            _youtuberSelected = p.youtuberID;
        }
        Game.instance.SetCurrentFloor(p.currentFloor);

        Game.FireYoutuberChangedEvent();
    }

    /// <summary>
    /// Returns an array index, not an id: the slot after the selected one, wrapping to 0, and 0
    /// when no slot matches. Slots whose collaborator is on vacation are skipped, at most 5 times;
    /// with 4 slots and index 3 selected, next is 0, or 1 if slot 0 is on vacation.
    /// </summary>
    public int SelectNextYoutuber()
    {
        int next = 0; // set by default to player

        for (int i = 0; i < Game.instance.player.Length; i++)
        {
            if (Game.instance.player[i].youtuberID == _youtuberSelected)
            {
                if (i == Game.instance.player.Length - 1)
                {
                    next = 0;
                }
                else
                {
                    next = i + 1;
                }
            }
        }

        int MaxIter = 5;
        DAO.Collaborator_contract contract = Engine.Get().collaborators.GetContract(Game.instance.player[next].youtuberID);
        while (contract != null && contract.Is_on_vacation == 1 && (MaxIter > 0))
        {
            MaxIter--;
            next++;
            if (next >= Game.instance.player.Length)
            {
                next = 0;
            }
            contract = Engine.Get().collaborators.GetContract(Game.instance.player[next].youtuberID);
        }

        return next;

    }

    public bool IsSelectedYoutuberInteractable()
    {
        // Interactable means a player slot matches the selected id and that id is above 0.
        return Game.instance.GetPlayerFromId(youtuberSelected, false) != null && Game.instance.GetPlayerFromId(youtuberSelected, false).youtuberID > 0;
    }

    /// <summary>
    /// The pending video wins if it belongs to this youtuber and is in an active state; otherwise
    /// the list is scanned from the end, so the newest matching active video is returned.
    /// WaitingNeeds counts as active only in the list scan.
    /// </summary>
    public VideoMaker GetCurrentWorkingVideo(long id_youtuber)
    {
        if (pendingWorkingVideoMaker != null && pendingWorkingVideoMaker.data != null && pendingWorkingVideoMaker.data.Id_youtuber == id_youtuber)
        {
            if (pendingWorkingVideoMaker.status == VideoMaker.EState.None || pendingWorkingVideoMaker.status == VideoMaker.EState.Thinking || pendingWorkingVideoMaker.status == VideoMaker.EState.Recording || pendingWorkingVideoMaker.status == VideoMaker.EState.Editing || pendingWorkingVideoMaker.status == VideoMaker.EState.Pending)
            {
                return pendingWorkingVideoMaker;
            }
        }

        if (videoMaker != null)
        {
            for (int i = videoMaker.Count - 1; i >= 0; i--)
            {
                // let's skip released and null videos (and produced ?)
                if (videoMaker[i] != null && videoMaker[i].data != null && videoMaker[i].data.Id_youtuber == id_youtuber)
                {
                    if (videoMaker[i].status == VideoMaker.EState.None || videoMaker[i].status == VideoMaker.EState.Thinking
                     || videoMaker[i].status == VideoMaker.EState.Recording || videoMaker[i].status == VideoMaker.EState.Editing
                     || videoMaker[i].status == VideoMaker.EState.Pending || videoMaker[i].status == VideoMaker.EState.WaitingNeeds)
                    {
                        return videoMaker[i];
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Clears the pending video if it belongs to the youtuber, drops null entries, then removes
    /// only that youtuber's videos in the Editing state.
    /// </summary>
    public void RemoveAllVideosInProgress(long id_youtuber)
    {
        if (pendingWorkingVideoMaker != null && pendingWorkingVideoMaker.data.Id_youtuber == id_youtuber)
        {
            pendingWorkingVideoMaker = null;
        }
        videoMaker.RemoveAll(v => v == null);
        List<VideoMaker> toDelete = new List<VideoMaker>();
        for (int i = 0; i < videoMaker.Count; i++)
        {
            if (videoMaker[i] == null)
                continue;
            if (videoMaker[i].data.Id_youtuber == id_youtuber && videoMaker[i].status == VideoMaker.EState.Editing)
            {
                toDelete.Add(videoMaker[i]);
            }
        }
        videoMaker.RemoveAll(v => toDelete.Contains(v));
    }

    /// <summary>
    /// The pending video is checked first; the backwards scan returns the last list entry with that
    /// id.
    /// </summary>
    public VideoMaker GetVideoInProgressByID(long id_video)
    {
        if (pendingWorkingVideoMaker != null && pendingWorkingVideoMaker.data.Id == id_video)
        {
            return pendingWorkingVideoMaker;
        }
        for (int i = videoMaker.Count - 1; i >= 0; i--)
        {
            if (i >= videoMaker.Count)
            {
                continue;
            }
            if (videoMaker[i].data.Id == id_video)
            {
                return videoMaker[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike GetCurrentWorkingVideo, this matches a video in any state, including released ones.
    /// </summary>
    public VideoMaker GetVideoInProgressByYoutuber(long id_youtuber)
    {
        if (pendingWorkingVideoMaker != null && pendingWorkingVideoMaker.data.Id_youtuber == id_youtuber)
        {
            return pendingWorkingVideoMaker;
        }
        for (int i = videoMaker.Count - 1; i >= 0; i--)
        {
            if (i >= videoMaker.Count)
            {
                continue;
            }
            if (videoMaker[i].data.Id_youtuber == id_youtuber)
            {
                return videoMaker[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Same search as GetVideoInProgressByYoutuber, but each candidate must also pass the story's
    /// IsValidVideo check; a null story or story data gives null.
    /// </summary>
    public VideoMaker GetVideoInProgressByYoutuberStory(long id_youtuber, Story st)
    {
        if (st == null)
            return null;
        if (st.data == null)
            return null;
        if (pendingWorkingVideoMaker != null && pendingWorkingVideoMaker.data.Id_youtuber == id_youtuber && st.IsValidVideo(pendingWorkingVideoMaker))
        {
            return pendingWorkingVideoMaker;
        }
        for (int i = videoMaker.Count - 1; i >= 0; i--)
        {
            if (i >= videoMaker.Count)
            {
                continue;
            }
            if (videoMaker[i].data.Id_youtuber == id_youtuber && st.IsValidVideo(videoMaker[i]))
            {
                return videoMaker[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Cancels the youtuber's active video, notifies its next step, deletes it from the database
    /// and the list and lowers motivation; a pending video of that youtuber is also dropped with
    /// another motivation hit. currentWorkingVideoMaker is cleared in every case.
    /// </summary>
    public void CancelCurrentWorkingVideo(long youtuberID)
    {
        VideoMaker v = GetCurrentWorkingVideo(youtuberID);
        if (v != null)
        {
            v.SetAsCanceled();
            v.FireEvent_VideoNextStep();
            VideoMaker.DeleteVideoFromDatabase(v.data.Id);
            // remove from the videomakers list in engine
            videoMaker.Remove(v);
            youtuber.motivationAction(YoutuberController.YoutuberMotivationLevels.Bad);
        }
        if (pendingWorkingVideoMaker != null && pendingWorkingVideoMaker.data.Id_youtuber == youtuberID)
        {
            // the VideoCreationManager has the references to it, so when cancel button is pressed it removes
            // the pendingWorkingVideoMaker in this VideoMaker Engine reference
            youtuber.motivationAction(YoutuberController.YoutuberMotivationLevels.Bad);
            pendingWorkingVideoMaker.FireEvent_VideoNextStep();
            pendingWorkingVideoMaker = null;
        }

        currentWorkingVideoMaker = null;
    }

    /// <summary>
    /// Active video of the player's own youtuber, with the same rules as GetCurrentWorkingVideo.
    /// </summary>
    public VideoMaker GetMyYoutuberWorkingVideo()
    {
        return GetCurrentWorkingVideo(Engine.Get().youtuber.GetID());
    }

    public VideoMaker GetYoutuberCollaborationWorkingVideo(int y)
    {
        return GetCurrentWorkingVideo(y);
    }

    /// <summary>
    /// True as soon as any manual video (Automatic == 0) is in a state where no new video may be
    /// created.
    /// </summary>
    public bool IsManualVideoInProgress()
    {
        bool youtuberIsWorkingOnManual = false;
        foreach (VideoMaker video in videoMaker)
        {
            if (video == null)
            {
                continue;
            }

            if (video.data.Automatic == 0 && !VideoMaker.CanCreateNewVideo(video.status))
            {
                youtuberIsWorkingOnManual = true;
                break;
            }
        }
        return youtuberIsWorkingOnManual;
    }

    /// <returns><c>true</c>, if a video (of the player) is in production, producing, editing, recording, or pending, <c>false</c> otherwise.</returns>
    public bool IsPlayerVideoInProgress()
    {
        bool isPlayerWorkingOnAnyVideo = false;
        foreach (VideoMaker video in videoMaker)
        {
            if (video == null)
            {
                continue;
            }

            if (video.PlayerManager != null && video.PlayerManager.IsMainPlayer && !VideoMaker.CanCreateNewVideo(video.status))
            {
                isPlayerWorkingOnAnyVideo = true;
                break;
            }
        }
        return isPlayerWorkingOnAnyVideo;
    }

    /// <summary>
    /// True when a main-player video is in a post-production state, as decided by
    /// VideoMaker.IsVideoPostProducing.
    /// </summary>
    public bool IsPlayerVideoPostProducing()
    {

        bool isPlayerWorkingOnAnyPostProductionVideo = false;
        foreach (VideoMaker video in videoMaker)
        {
            if (video == null)
            {
                continue;
            }

            if (video.PlayerManager != null && video.PlayerManager.IsMainPlayer && VideoMaker.IsVideoPostProducing(video.status))
            {
                isPlayerWorkingOnAnyPostProductionVideo = true;
                break;
            }
        }
        return isPlayerWorkingOnAnyPostProductionVideo;
    }

    /// <summary>
    /// Checks the current, pending and listed videos in that order and stops at the first one using
    /// the instrument.
    /// </summary>
    public bool IsVideoInProgressWithInstrument(InstrumentDAO.Instrument instrument)
    {
        if (IsVideoUsingInstrument(currentWorkingVideoMaker, instrument))
        {
            return true;
        }
        if (IsVideoUsingInstrument(pendingWorkingVideoMaker, instrument))
        {
            return true;
        }

        foreach (VideoMaker video in videoMaker)
        {
            if (video == null)
            {
                continue;
            }

            if (IsVideoUsingInstrument(video, instrument))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only videos in the None, Thinking, Recording, Editing or WaitingNeeds states count, and only
    /// music videos, which can hold the instrument in either of two slots.
    /// </summary>
    private bool IsVideoUsingInstrument(VideoMaker v, InstrumentDAO.Instrument instrument)
    {
        if (v != null)
        {
            if (v.status != VideoMaker.EState.None && v.status != VideoMaker.EState.Thinking
                && v.status != VideoMaker.EState.Recording && v.status != VideoMaker.EState.Editing
                && v.status != VideoMaker.EState.WaitingNeeds)
            {
                return false;
            }
            if (v is VideoMakerMusic)
            {
                VideoMakerMusic vmm = (VideoMakerMusic)v;
                if (vmm.instrument != null && (int)instrument == (int)vmm.instrument.Id)
                {
                    return true;
                }
                if (vmm.instrument2 != null && (int)instrument == (int)vmm.instrument2.Id)
                {
                    return true;
                }
            }

        }
        return false;
    }

    public void SaveVideos()
    {
        // Saves every video in the list; current or pending videos not in the list are not saved
        // here.
        for (int i = 0; i < videoMaker.Count; i++)
        {
            videoMaker[i].Save();
        }

    }

    /// <summary>
    /// Starts the playing instrument.
    /// </summary>
    /// <param name="manager">Manager.</param>
    /// <param name="instrumentObject">Instrument object.</param>
    public void StartPlayingInstrument(PlayerStateManager manager, TGenericInstrument instrumentObject)
    {
        ObjectsLoaderMusic_SeatDefinition seat = (Game.instance.GetEngine().objectsLoader as ObjectsLoader).GetFreeMusicSeat(manager, instrumentObject);
        if (seat != null)
        {
            instrumentObject.assignedPlaySeat = seat;

            instrumentObject.trStart = instrumentObject.assignedPlaySeat.positionActive;
            instrumentObject.trDuoPassive = instrumentObject.assignedPlaySeat.positionPasive;

            // enqueue the action here, or directly to the extra manager
            manager.EnqueueAction(new OrderQueue(EOrderActions.OA_PlayMusic, manager, instrumentObject));
        }
    }
    public void TriggerEventSocialNetworkPost(int mediaID)
    {
        if (eventSocialNetworkPost != null)
        {
            eventSocialNetworkPost(mediaID);
        }
    }
    /// <summary>
    /// Converts stored platform rows with ids 1, 2, 5 and 6 into mobile technology items in group 0
    /// and deletes each converted row.
    /// </summary>
    private void RepairPreviousDatabaseState()
    {
        DAO.Gaming_platforms_owneds gaming_platforms_owneds = new DAO.Gaming_platforms_owneds();
        gaming_platforms_owneds.FillData(o => o.Id_platform == 1 || o.Id_platform == 2 || o.Id_platform == 5 || o.Id_platform == 6);
        if (gaming_platforms_owneds.Count > 0)
        {
            foreach (DAO.Gaming_platforms_owned gaming_platform in gaming_platforms_owneds)
            {
                if (gaming_platform.Id_platform == 1)
                {
                    DAO.Technology_item player = TechnologyDAO.GetMobile(TechnologyDAO.EMobiles.Nokia);
                    TechnologyDAO.AddPurchaseTech(player, 0, true);
                    gaming_platform.Delete();
                }
                else if (gaming_platform.Id_platform == 2)
                {
                    DAO.Technology_item player = TechnologyDAO.GetMobile(TechnologyDAO.EMobiles.Blackberry);
                    TechnologyDAO.AddPurchaseTech(player, 0, true);
                    gaming_platform.Delete();
                }
                if (gaming_platform.Id_platform == 5)
                {
                    DAO.Technology_item player = TechnologyDAO.GetMobile(TechnologyDAO.EMobiles.Samsung);
                    TechnologyDAO.AddPurchaseTech(player, 0, true);
                    gaming_platform.Delete();
                }
                if (gaming_platform.Id_platform == 6)
                {
                    DAO.Technology_item player = TechnologyDAO.GetMobile(TechnologyDAO.EMobiles.Iphone);
                    TechnologyDAO.AddPurchaseTech(player, 0, true);
                    gaming_platform.Delete();
                }
            }
        }
    }

    public void Fire_OnCreateMusicFinished()
    {
        if (OnCreateMusicFinished != null)
        {
            OnCreateMusicFinished();
        }
    }

    /// <summary>
    /// Sends one analytics event per counter (money, points, subscribers, views, ranking, time,
    /// video counts, relationships, owned items, house), all under the same category and label.
    /// </summary>
    public void TrackGameState(string main_category, string main_label)
    {
        AnalyticsTracker.TrackEvent(main_category, "Money", main_label, (long)money);
        AnalyticsTracker.TrackEvent(main_category, "Personality_Points", main_label, personality_points);
        AnalyticsTracker.TrackEvent(main_category, "Subscribers", main_label, ChannelDAO.total_subscribers);
        AnalyticsTracker.TrackEvent(main_category, "Views", main_label, ChannelDAO.total_views);
        AnalyticsTracker.TrackEvent(main_category, "Ranking", main_label, YoutuberDAO.GetRanking(youtuber.data));

        AnalyticsTracker.TrackEvent(main_category, "Time", main_label, (long)current_day);

        AnalyticsTracker.TrackEvent(main_category, "NumVideos", main_label, ChannelDAO.GetTotalVideosDone());
        AnalyticsTracker.TrackEvent(main_category, "NumVideosCollab", main_label, ChannelDAO.GetTotalVideosOfCollabsDone());

        AnalyticsTracker.TrackEvent(main_category, "NumCollaborators", main_label, FriendData.FindFriends(FriendData.EFriendRelation.Colaborator).Count);
        AnalyticsTracker.TrackEvent(main_category, "NumDating", main_label, FriendData.FindFriends(FriendData.EFriendRelation.Dating).Count);
        AnalyticsTracker.TrackEvent(main_category, "NumEngaged", main_label, FriendData.FindFriends(FriendData.EFriendRelation.Engaged).Count);
        AnalyticsTracker.TrackEvent(main_category, "NumFriend", main_label, FriendData.FindFriends(FriendData.EFriendRelation.Friend).Count);
        AnalyticsTracker.TrackEvent(main_category, "NumHater", main_label, FriendData.FindFriends(FriendData.EFriendRelation.Hater).Count);
        AnalyticsTracker.TrackEvent(main_category, "NumMarried", main_label, FriendData.FindFriends(FriendData.EFriendRelation.Married).Count);
        AnalyticsTracker.TrackEvent(main_category, "NumMore_than_friends", main_label, FriendData.FindFriends(FriendData.EFriendRelation.More_than_friends).Count);
        AnalyticsTracker.TrackEvent(main_category, "NumSomeone", main_label, FriendData.FindFriends(FriendData.EFriendRelation.Someone).Count);

        AnalyticsTracker.TrackEvent(main_category, "NumGamesOwned", main_label, GamingGamesOwnedDAO.GetGamesOwned().Count);
        AnalyticsTracker.TrackEvent(main_category, "NumConsolesOwned", main_label, GamingPlatformDAO.GetPlatformsOwned().Count);
        AnalyticsTracker.TrackEvent(main_category, "NumSongsOwned", main_label, MusicSongsOwnedDAO.GetSongsOwned().Count);
        AnalyticsTracker.TrackEvent(main_category, "NumInstrumentsOwned", main_label, InstrumentDAO.GetAllOwnedInstruments().Count);
        AnalyticsTracker.TrackEvent(main_category, "NumDecorationOwned", main_label, DecorationDAO.GetItemsOwned().Count);
        AnalyticsTracker.TrackEvent(main_category, "NumTechOwned", main_label, TechnologyDAO.GetAllOwneds().Count);
        AnalyticsTracker.TrackEvent(main_category, "NumClothOwned", main_label, ClothDAO.GetOwned().Count);
        AnalyticsTracker.TrackEvent(main_category, "House", main_label, Engine.Get().current_house);

    }

    /// <summary>
    /// Callback type passed to save and SaveAsync, invoked after the save coroutine ends even when
    /// saving was blocked.
    /// </summary>
    public delegate void OnSaveDataComplete();
    public delegate void OnShowCursorPad_delegate(bool value);
}
