/*
 * Runs one scene: it owns the players and the other characters spawned there, performs the staged
 * one-time scene load, and turns engine events into character state changes. Initialize resets the
 * per-scene lists and calls StartGame, which starts the cUpdate coroutine. cUpdate finds the scene
 * helpers, gets an Engine, spawns characters, sets up floors and computer zones, then sets loading
 * false and loaded true, after which Update starts ticking the engine. Before a scene change, the
 * running Engine is parked in the static currentEngine and loading is set, so the next scene's
 * Game reuses that engine instead of building a new one. The static slotToLoad and slotToSave
 * carry the save slot across scenes. Other code reaches the per-group use queues, free-object
 * lookups and spawn coroutines through the singleton instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Xml.Serialization;

using DAO;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.AI;

public class Game : MonoBehaviour
{
    /// <summary>
    /// Characters spawned here that are not the user. SpawnOtherYoutuber, both overloads, and
    /// SpawnTechnician append to this list. The companion and lover references are read from its
    /// last entry after their spawn. Initialize recreates the list; party setup and
    /// cDismissFriendsParty clear it.
    /// </summary>
    public List<PlayerStateManager> friends;
    /// <summary>
    /// Set by SpawnMom. cSetupIntruderMom polls it to decide whether to spawn a new mom or reuse
    /// the existing character.
    /// </summary>
    public PlayerStateManager momReference;
    public PlayerStateManager companionReference;
    public PlayerStateManager loverReference;

    /// <summary>
    /// SpawnUserPlayer replaces this with a new one-element array each time it runs, so index 0 is
    /// always the user's character. GetPlayerFromId falls back to that entry and many handlers
    /// address it directly.
    /// </summary>
    public PlayerStateManager[] player;
    /// <summary>
    /// Recreated empty by Initialize. Near the end of loading, every non-null entry collects its
    /// child components and refreshes its visibility; null entries only log a warning.
    /// </summary>
    public List<ObjectFloor>    floorObjects;

    public int                  currentActiveFloor;                         // Guess what = 0 is floor zero; 1 = floor one; 2 = floor two...

    public LayerMask            wallShooterLayerMask;                       //This is the LayerMask that the walls will use to cast a ray back to the player

    /// <summary>
    /// Copied from engine.current_house once the engine exists. The ghost-PC purchase setup only
    /// runs in the house when this is greater than 1.
    /// </summary>
    public int                  num_house               = 0;

    /// <summary>
    /// Set true by cSetUpParty; reset to false by Initialize and by cDismissFriendsParty.
    /// </summary>
    public bool                 isParty                 = false;            // bool if is a party mode
    /// <summary>
    /// Only when this is true, and no minigame is open, does quickDissmiss offer to end the outside
    /// party.
    /// </summary>
    public bool                 isPartyOutside          = false;

    /// <summary>
    /// Sprite shown on every dresscode notification that CheckEvent queues.
    /// </summary>
    public Sprite   iconParty;


    // Public Class References
    [HideInInspector]
    public Door door;                                                   // Door reference
    /// <summary>
    /// Interactive scene objects. The door, computers, consoles, instruments and closets are found
    /// by filtering this list on type and on GetGroup().
    /// </summary>
    public List<TObject> tObjects;

    [HideInInspector]
    public GenerateYoutubers youtubeGen;
    [HideInInspector]
    public GameObject[] glassArrow;

    private Engine          engine;
    /// <summary>
    /// Returns null until cUpdate assigns the engine during loading.
    /// </summary>
    public Engine           GetEngine()             { return engine; }
    public void             SetEngine(Engine _new)  { engine = _new; }

    /// <summary>
    /// Blocks a second Initialize while a load is running and, together with loaded, keeps Update
    /// from ticking the engine. OnPlayerExitDoor also sets it just before loading another scene.
    /// </summary>
    public bool             loading = false;
    /// <summary>
    /// Set once, at the end of the load body in cUpdate. After that the body never runs again on
    /// this instance, even if loading is set true again.
    /// </summary>
    public bool             loaded  = false;

    [HideInInspector]
    public AssetsLoader     assets;
    [HideInInspector]
    public int              numberOfZones;

    /// <summary>
    /// Raised once, after loading and loaded have been set. OnEnable subscribes CheckDebug to it.
    /// </summary>
    public static event System.Action eventLoadingCompleted;
    public static event System.Action eventYoutuberSelected;
    /// <summary>
    /// Raised by SetCurrentFloor, CheckChangeFloorEvent, FireYoutuberChangedEvent, a successful
    /// ghost-PC purchase and the end of loading, so listeners can refresh anything that depends on
    /// floor or selection.
    /// </summary>
    public static event System.Action eventSceneChangeFloor;
    /// <summary>
    /// Raised during loading after the main camera is enabled again and before the loading screen
    /// is hidden.
    /// </summary>
    public static event System.Action eventUIShouldInit;
    /// <summary>
    /// AddPausableElement fills this without duplicates. Pause and Resum walk it and skip null
    /// entries. cDismissFriendsParty removes departing friends from it.
    /// </summary>
    public List<IPausable> pausableElements;

    // Shaders
    [HideInInspector]
    public Shader myShaderDoubleSided   = null;
    /// <summary>
    /// Awake assigns both shader fields the same shader, looked up by name; Shader.Find gives null
    /// when that shader is not present in the build.
    /// </summary>
    [HideInInspector]
    public Shader myShader              = null;

    [HideInInspector]
    public ActionPositions actionPositions;
    [HideInInspector]
    public CameraControllers cameras;
    [HideInInspector]
    public ItemsAssigner itemsAssigner;
    [HideInInspector]
    public Place place;
    [HideInInspector]
    public BoxPresent box;
    [HideInInspector]
    public List<PlayerSpawn> spawns;

    /// <summary>
    /// The character prefab used for the user and for every other youtuber. The mom and technician
    /// come from their own prefabs loaded in cLoadNeededPlayers.
    /// </summary>
    public GameObject prefabPlayer = null;

    private static Game _instance = null;

    /// <summary>
    /// Hand-off slot for the running Engine across a scene change. OnPlayerExitDoor fills it;
    /// cUpdate consumes it once and clears it, then calls InitEngine instead of creating or loading
    /// a game.
    /// </summary>
    public static Engine currentEngine;
    public static YoutuberController createdYoutuber;
    /// <summary>
    /// Filled in Initialize with the Id of the newest save when the scene was not reached through
    /// the main menu.
    /// </summary>
    public static int slotToSave;

    // Singleton instance
    public static Game instance
    {
        get
        {
            // Lazily finds the first Game in the scene when Awake has not set one yet.
            // instanceLight below never searches and can therefore return null.
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<Game>();
            }

            return _instance;
        }
    }
    public static Game instanceLight
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Every subscription here has a matching removal in OnDisable. The events are static, so
    /// without the removal they would keep calling handlers on a disabled or destroyed Game.
    /// </summary>
    void OnEnable()
    {
        Debug.Log("**** GAME ENABLED ****");
        
        Engine.eventVideoCompleted += OnVideoFinished;
        Engine.eventRestingCompleted += OnRestingComplete;
        Engine.eventCourseCompleted += OnCourseComplete;
        Engine.eventVideoStateChanged += OnVideoStateChanged;
        Engine.eventOnFriendComplete += OnCompleteSomething;
        Engine.eventJobFinished += OnJobFinished;
    
        
        eventLoadingCompleted += CheckDebug;

        // The Alt1 input opens the outside-party dismissal prompt; quickDissmiss and
        // sQuickDissmiss also remove and re-add this handler.
        InputEventManager.OnAlt1 += quickDissmiss;
    }

    void OnDisable()
    {
        Debug.Log("**** GAME DISABLED ****");
        
        Engine.eventVideoCompleted -= OnVideoFinished;
        Engine.eventRestingCompleted -= OnRestingComplete;
        Engine.eventCourseCompleted -= OnCourseComplete;
        Engine.eventVideoStateChanged -= OnVideoStateChanged;
        Engine.eventOnFriendComplete -= OnCompleteSomething;
        Engine.eventJobFinished -= OnJobFinished;

        eventLoadingCompleted -= CheckDebug;

        InputEventManager.OnAlt1 -= quickDissmiss;
    }

    /// <summary>
    /// Runs through eventLoadingCompleted after every scene load, but only does work in the house.
    /// It can show a debug button, runs the enter-house and video-publish story checks, and starts
    /// post-tutorials.
    /// </summary>
    private void CheckDebug()
    {
        if (Loader.IsInHouse())
        {     

            // The debug button appears only when both the youtuber name and the channel name equal
            // these two fixed strings, and only if a DebugInfoManager exists in the scene.
            if ( (Engine.Get().youtuber.name == "RENMETRA") && (ChannelDAO.getChannel().Name == "FOSTERIANOS"))
            {
                DebugInfoManager debinfm = GameObject.FindObjectOfType<DebugInfoManager>();

                if (debinfm)
                {
                    debinfm.ShowDebugButton();
                }

            }
            
            
            // Checks stories for the EnterHouse event with the user's character, then asks the
            // factory whether stories tied to VideoPublish should be created.
            Engine.Get().storyFactory.CheckStories(Story.StoryEvent.EnterHouse, player[0], false);
            Engine.Get().storyFactory.CheckCreateStories(Story.StoryEvent.VideoPublish);


            // The two checks are independent, so when both progress elements are reached, both
            // post-tutorials are started in the same call.
            if (Engine.Get().progress.CheckProgressElement(ProgressController.ProgressElement.Cinema))
            {
                Engine.Get().tutorial.StartPostTutorial(TutorialManager.PostTutorial.Cine);
            }
            if (Engine.Get().progress.CheckProgressElement(ProgressController.ProgressElement.Disco))
            {
                Engine.Get().tutorial.StartPostTutorial(TutorialManager.PostTutorial.Fiesta);
            }

        }
    }
    /// <summary>
    /// Only the first Game to wake becomes the singleton; a later one keeps running but does not
    /// overwrite _instance.
    /// </summary>
    void Awake()
    {
        if (_instance == null) _instance = this;

        AudioListenerFollower.instance.CleanOtherListeners();
            
        myShader = Shader.Find("Legacy Shaders/Diffuse");
        myShaderDoubleSided = myShader;
    }


    /// <summary>
    /// Entry point for a scene load. It returns at once while a load is in progress, resets the
    /// party flags and the per-scene lists, may pick the newest save slot, and then calls
    /// StartGame.
    /// </summary>
    public void Initialize()
    {
        if (loading) return;

        Debug.Log("Game.Initialize 1");

        // Adds the messaging component only once; the end of loading raises EventOnSceneLoaded
        // through EventMessagingManager.
        if (gameObject.GetComponent<EventMessagingManager>() == null)
        {
            gameObject.AddComponent<EventMessagingManager>();
        }

        isPartyOutside = false;
        isParty = false;
        // The reset to floor 0 raises eventSceneChangeFloor before loading is set true; the real
        // floor is applied later from the selected player.
        SetCurrentFloor(0);                                                                       //quiere decir, por defecto, las plantas de abajo
        loading = true;

        UISpawner.HideRelationBox();

        floorObjects = new List<ObjectFloor>();
        pausableElements = new List<IPausable>();
        friends = new List<PlayerStateManager>();

        Debug.Log("Game.Initialize 2");

        // Used when a scene is started directly. The comparer orders saves newest first (p2 before
        // p1), so with saves dated earlier A and later B, B's Id becomes both slotToSave and
        // slotToLoad, and cUpdate then loads it instead of starting a new game.
        if (!UIMain.Test_CameThroughMainMenu)
        {
            DAO.Savegames _saves = new DAO.Savegames();
            _saves.FillData(null, delegate (DAO.Savegame p1, DAO.Savegame p2)
            {
                int datetimes = p2.Save_date.CompareTo(p1.Save_date);
                return datetimes;
            }, 1, false);

            if ( _saves .Count >= 1)
            {
                slotToSave = (int)_saves[0].Id;
                slotToLoad = (int)_saves[0].Id;
            }
        }

        Debug.Log("Game.Initialize 3");

        StartGame();

        Debug.Log("Game.Initialize 4");
    }

    /// <summary>
    /// Locates the scene Door, then stops every coroutine on this component, including spawns and
    /// party coroutines, so that exactly one cUpdate runs. On an inactive object no coroutine
    /// starts and loading stays true.
    /// </summary>
    void StartGame()
    {
        door = FindObjectOfType(typeof(Door)) as Door;

        StopAllCoroutines();

        Debug.Log("Game.StartGame 1");

        if (gameObject.activeSelf)
        {
            StartCoroutine(cUpdate());
        }

        Debug.Log("Game.StartGame 2");
    }


    /// <summary>
    /// Endless per-frame loop. The body runs when loading is true and loaded is false, and sets
    /// loaded at its end, so a given Game instance loads only once. Percentages sent to UILoading
    /// rise from 0.2 to 1 across the steps.
    /// </summary>
    IEnumerator cUpdate()
    {
        Debug.Log("Game.cUpdate 1");

        while (true)
        {
            if (loading)
            {
                Debug.Log("cargando!!!: loaded:" + loaded);

                if (!loaded)
                {
                    Debug.Log("StartGame 1");
                    ClothDAO.GetAll();


                    Debug.Log("StartGame 2");
                    yield return null;


                    // Scene helpers are looked up one per frame, with a yield between most
                    // lookups, so the work is spread over several frames behind the loading
                    // screen.
                    youtubeGen = FindObjectOfType<GenerateYoutubers>();

                    Debug.Log("StartGame 3");
                    glassArrow = GameObject.FindGameObjectsWithTag("GlassArrow");
      

                    actionPositions = FindObjectOfType<ActionPositions>();
                    Debug.Log("StartGame 4");
                    yield return null;

                    cameras = FindObjectOfType<CameraControllers>();
                    Debug.Log("StartGame 5");
                    yield return null;

                    itemsAssigner = FindObjectOfType<ItemsAssigner>();

                    Debug.Log("StartGame 6");
                    yield return null;

                    place = FindObjectOfType<Place>();

                    Debug.Log("StartGame 7");
                    yield return null;

                    box = FindObjectOfType<BoxPresent>();

                    Debug.Log("StartGame 8");
                    yield return null;

                    spawns = new List<PlayerSpawn>(FindObjectsOfType<PlayerSpawn>());
                    Debug.Log("StartGame 9");
                    yield return null;

                    // The main camera stays off until every character is placed; it is turned back
                    // on near the end of loading.
                    if (cameras != null && cameras.mainCamera != null)
                        cameras.mainCamera.enabled = false;
                    Debug.Log("StartGame 10");
                    yield return null;

                    UILoading.instance.SetPercent(0.2f);

                    yield return itemsAssigner.Inizialize(true);

                    UILoading.instance.SetPercent(0.4f);

                    yield return StartCoroutine(AssetsLoader.Instance.cLoadUIImages());



                    // Three ways to get an engine: reuse the one handed over from the previous
                    // scene, create a new game when slotToLoad is -1, or load the save in
                    // slotToLoad. currentEngine is cleared after use, so it serves only one scene.
                    if (currentEngine != null)
                    {
                        engine = currentEngine;
                        currentEngine = null;
                        engine.InitEngine();

                        UILoading.instance.SetPercent(0.70f);

                    }
                    else
                    {
                        if (slotToLoad == -1)
                        {
                            engine = new Engine();

                            Debug.Log("ENGINE createNewGame");

                            UILoading.instance.SetPercent(0.56f);
                            yield return null;

                            yield return engine.createNewGame(Engine.InitialChannelType);

                            UILoading.instance.SetPercent(0.66f);
                            yield return null;

                            engine.InitEngine();
                            // A new game always starts in house 0, and num_house is kept equal to
                            // it.
                            engine.current_house = 0;
                            num_house = 0;

                            
                            UILoading.instance.SetPercent(0.7f);
                            yield return null;

                            // New-game analytics: one event for the new game itself, and one each
                            // for the channel type, the character's sex and the character's perk.
                            AnalyticsTracker.TrackEvent("Game", "GameSettings", "NewGame");
                            AnalyticsTracker.TrackEvent("Game", "GameSettings", "Channel_" + Engine.GetChannelType());
                            AnalyticsTracker.TrackEvent("Game", "GameSettings", "CharSex_" + engine.youtuber.data.Sex);
                            AnalyticsTracker.TrackEvent("Game", "GameSettings", "CharPerk_" + (YoutuberDAO.Perks)engine.youtuber.data.Perk);

                            engine.TrackGameState("Progression_house_" + Engine.GetChannelType(), "House_" + Engine.Get().current_house);
                        }
                        else
                        {
                            GameSaver.LoadGame(slotToLoad);

                            UILoading.instance.SetPercent(0.70f);

                        }
                    }

                    // After any of the three engine paths, num_house mirrors the engine's current
                    // house.
                    num_house = engine.current_house;
                    yield return null;

                    UILoading.instance.SetPercent(0.72f);
                    // Loads the mom, technician and arrow prefabs that fit this scene; SpawnMom,
                    // SpawnTechnician and SetupIntruderArrow need them later.
                    yield return StartCoroutine(cLoadNeededPlayers());

                    Debug.Log("Game Load 0");

                    // The house path resets the intruder state, starts the scene objects, checks
                    // stored progress, zeroes the youtuber's base need speeds, spawns the user and
                    // brings in the collaborators. Other scenes only spawn the user and run Place
                    // setup.
                    if (Loader.IsInHouse())
                    {
                        Debug.Log("Game Load 01");

                        Engine.Get().unexpectedIntruders.isThereIntruder = false;
                        Debug.Log("Game Load 02");
                        Engine.Get().unexpectedIntruders.ResetMom();
                        Debug.Log("Game Load 03");
                        Engine.Get().unexpectedIntruders.ResetTechnician();
                        Debug.Log("Game Load 04");

                        UILoading.instance.SetPercent(0.73f);
                        yield return Engine.Get().objectsLoader.InitScene();
                        Debug.Log("Game Load 1");

                        yield return null;
                        UILoading.instance.SetPercent(0.77f);
                        Debug.Log("Game Load 2");

                        Engine.Get().progress.CheckBDProgress();
                        Debug.Log("Game Load 3");

                        // All four base speeds go to zero in the house; cSetUpParty later sets
                        // them from the event's per-hour rates.
                        Engine.Get().youtuber.base_energy_speed = 0;
                        Engine.Get().youtuber.base_hunger_speed = 0;
                        Engine.Get().youtuber.base_motivation_speed = 0;
                        Engine.Get().youtuber.base_social_speed = 0;
                        Debug.Log("Game Load 4");

                        yield return null;
                        Debug.Log("Game Load 5");

                        UILoading.instance.SetPercent(0.8f);
                        Debug.Log("Game Load 6");

                        yield return SpawnPlayer();
                        yield return Engine.Get().collaborators.InitCollaboratorsAsync();

                        UILoading.instance.SetPercent(0.88f);
                        Debug.Log("Game Load 7");
                    }
                    else
                    {
                        Debug.Log("Game Load a");

                        // The three restaurant scenes spawn the user with dresscode 3 and colour
                        // 3's partner value 5, which SpawnUserPlayer turns into an outfit; every
                        // other scene keeps the stored avatar.
                        if (Loader.ActualScene == Loader.Escenario.Restaurante1 || Loader.ActualScene == Loader.Escenario.Restaurante2 || Loader.ActualScene == Loader.Escenario.Restaurante3)
                        {
                            Debug.Log("Game Load b");

                            yield return StartCoroutine(SpawnPlayer(null, null, 3, 5));
                        }
                        else
                        {
                            Debug.Log("Game Load c");
                            yield return StartCoroutine(SpawnPlayer());
                        }

                        if (place != null)
                        {
                            Debug.Log("Game Load d");
                            yield return StartCoroutine(place.cSetup());
                        }
                    }


                    UILoading.instance.SetPercent(0.89f);
                    yield return null;
                    yield return null;
                    UILoading.instance.SetPercent(0.9f);

                    if (UIController.instance != null)
                    {
                        UIController.instance.HideAllScreens();
                    }

                    yield return null;

                    // Objetos de los players
                    PlayerStateManager currentP = GetSelectedPlayerStateManager();
                    // Moves the active floor to the floor of the selected player, which raises
                    // eventSceneChangeFloor again.
                    if (currentP != null)
                    {
                        SetCurrentFloor(currentP.currentFloor);
                    }

                    foreach (ObjectFloor floorObject in floorObjects)
                    {
                        if (floorObject != null)
                        {
                            floorObject.CollectChildcomponents();
                            floorObject._UpdateFloorVisibility(true);
                        }
                        else
                        {
                            Debug.LogWarning("Warning! item ObjectFloor is null in floorObjects List");
                        }
                    }
                    UILoading.instance.SetPercent(0.95f);

                    //Constructing ghost PCs
                    numberOfZones = 0;
                    List<TObject> pcs = Game.instance.tObjects.FindAll(o => o is TComputer);
                    foreach (TObject obj in pcs)
                    {
                        if (obj.GetGroup() > numberOfZones)
                        {
                            numberOfZones = obj.GetGroup();
                        }
                    }
                    for (int i = 0; i <= numberOfZones; i++)
                    {
                        // Only in the house with num_house above 1: a zone with an incomplete
                        // computer group gets a ghost purchase point, while a complete group has
                        // its computer object activated.
                        if (Loader.IsInHouse() && num_house > 1)
                        {
                            if (!IsPCGroupComplete(i))
                            {
                                CreateGhostPCBasic(i);
                            }
                            else
                            {
                                EnablePcAt(i);
                            }
                        }
                    }

                    UILoading.instance.SetPercent(0.98f);

                    Debug.Log("Game Load 8");

                    if (Loader.IsInHouse())
                    {
                        // Re-queues automatic videos that are not yet published and not set to
                        // publish as soon as possible, by giving their youtuber a create-video
                        // order. Youtubers without a character in the scene are skipped.
                        for (int i = 0; i < Engine.Get().videoMaker.Count; i++)
                        {
                            VideoMaker vm = Engine.Get().videoMaker[i];

                            if (vm == null || vm.data == null) continue;

                            if (vm.data.Automatic == 1 && !VideoMaker.IsVideoPublished(vm) && vm.data.Publish_asap == 0 )
                            {

                                PlayerStateManager actor = GetPlayerFromId((int)vm.data.Id_youtuber, false);
                                if (actor == null) continue;

                                Debug.Log("frito estoy");
                                // The UI's selected PC group is set to the video's group just
                                // before each order is queued.
                                UIController.instance.pc_group_selected = (int)vm.data.Id_group_pc;
                                actor.EnqueueAction(new OrderQueue(EOrderActions.OA_CreateVideo, actor));

                                
                            }

                            yield return null;
                        }

                    }

                    Debug.Log("Game Load 9");

                    yield return null;

                    // The engine was idle during loading; it is resumed at normal speed before the
                    // camera is enabled and the UI is initialized.
                    Engine.Get().resume();
                    Engine.Get().SetSpeedFactor(1f);

                    Debug.Log("Game Load 10");

                    yield return null;

                    if (cameras != null && cameras.mainCamera != null)
                    {
                        cameras.mainCamera.enabled = true;
                    }

                    yield return null;

                    if (eventUIShouldInit != null)
                    {
                        eventUIShouldInit();
                    }

                    yield return null;

                    Debug.Log("Game Load 11");

                    Resources.UnloadUnusedAssets();

                    Debug.Log("Game Load 12");

                    yield return null;

                    UILoading.instance.HideLoading();

                    Debug.Log("Game Load 13");

                    // check intro start house
                    IntroStartHouseController introHouse = FindObjectOfType<IntroStartHouseController>();
                    if ( introHouse != null && UIInfoHouse.changeHouse)
                    {
                        introHouse.StartAnimation();

                        cameras.mainCamera.enabled = false;

                        TDoor _door = instance.tObjects.Find(o => o is TDoor) as TDoor;

                        if (_door != null)
                        {
                            instance.player[0].chrMoveto.GetAgent().Warp(_door.trEndPosition.position);
                            instance.player[0].ChangeState(EPlayerStates.PS_EnterHouse);
                        }

                        UIInfoHouse.changeHouse = false;
                    }

                    Debug.Log("Game Load 14");
                    yield return new WaitForEndOfFrame();

                    // From here on Update ticks the engine, and the load body will not run again
                    // on this instance.
                    loading = false;
                    loaded = true;

                    yield return null;

                    UIController.instance.uiGame.Init();

                    yield return null;

                    // The floor event is raised before the completion event, so floor-dependent
                    // listeners have refreshed by the time CheckDebug and other completion
                    // handlers run.
                    if (eventSceneChangeFloor != null)
                    {
                        eventSceneChangeFloor();
                    }

                    if (eventLoadingCompleted != null)
                    {
                        eventLoadingCompleted();
                    }

                    Debug.Log("Game Load 15");

                    Engine.Get().narrativa.OnLoadSceneEvent();
                    yield return null;

                    UILoading.instance.SetPercent(1f);

                    EventMessagingManager.TriggerEvent(new EventOnSceneLoaded());

                    Debug.Log("Game Load 16");


                    // Each house index from 1 to 5 unlocks its own achievement when a scene
                    // finishes loading there; house 0 unlocks none.
                    if (Engine.Get().current_house == 1)
                    {
                        Logros.Unlock(Logros.LogroID.ACH_HOUSE2);
                    }
                    else if (Engine.Get().current_house == 2) {
                        Logros.Unlock(Logros.LogroID.ACH_HOUSE3);
                    }
                    else if (Engine.Get().current_house == 3)
                    {
                        Logros.Unlock(Logros.LogroID.ACH_HOUSE4);
                    }
                    else if (Engine.Get().current_house == 4)
                    {
                        Logros.Unlock(Logros.LogroID.ACH_HOUSE5);
                    }
                    else if (Engine.Get().current_house == 5)
                    {
                        Logros.Unlock(Logros.LogroID.ACH_HOUSE6);
                    }

                    Debug.Log("Game Load 17");
                }
            }
            yield return null;
        }
    }


    /// <summary>
    /// Changing the floor always raises eventSceneChangeFloor, even when the value does not change.
    /// </summary>
    public void SetCurrentFloor(int nFloor)
    {
        currentActiveFloor = nFloor;
        if (eventSceneChangeFloor != null)
        {
            eventSceneChangeFloor();
        }
    }

    public void CheckChangeFloorEvent()
    {
        if (eventSceneChangeFloor != null)
        {
            eventSceneChangeFloor();
        }
    }

    /// <summary>
    /// Does nothing until loading has finished. It then ticks the engine every frame and handles a
    /// pending wedding once.
    /// </summary>
    void Update()
    {
        if (loading || !loaded)
        {
            return;
        }

        engine.Update();

        // Wedding relation increase
        if (Wedding.justMarriedYoutuberID != -1)
        {
            FriendData.IncreaseRelation(FriendData.GetByYoutuber(Wedding.justMarriedYoutuberID),true);

            // Marry others are broken
            List<DAO.Friend_data> everyone = FriendData.GetAll();
            List<DAO.Friend_data> otherWeddings = everyone.FindAll(
                delegate (DAO.Friend_data obj)
                {
                    return (int)obj.Relation == (int)FriendData.EFriendRelation.Married 
                        && obj.Youtuber != Wedding.justMarriedYoutuberID;
                }
            );

            for (int i = 0; i < otherWeddings.Count; ++i)
            {
                if (otherWeddings[i] == null)
                    continue;

                FriendData.BreakMarriedBecauseAlreadyMarriedOther(otherWeddings[i]);
            }
            Wedding.justMarriedYoutuberID = -1;
        }

    }


    /// <summary>
    /// Turns on the ghost purchase point for a zone. The callback gets the zone back as boxed data
    /// and buys a basic PC at the price from the balance table. Only on a successful purchase are
    /// the ghost removed, the tech refreshed, the floor event raised and the narrative notified.
    /// </summary>
    void CreateGhostPCBasic(int zone)
    {
        instance.EnablePositionObjectChooser(zone, delegate (object dat) {
            int zone2 = (int)dat;
            if (instance.GetEngine().PurchaseBasicPC(zone2, DAO.DAOExcel.Game_balance_narrativa.Casa3_PrecioPC.Value))
            {
                RemoveGhosts(zone2);
                Engine.Get().objectsLoader.ReUpdateTech();
                if (eventSceneChangeFloor != null)
                {
                    eventSceneChangeFloor();
                }

                Engine.Get().narrativa.OnNewPCPurchasedEvent();
            }
        });
    }

    void RemoveGhosts(int zone)
    {
        Engine.Get().objectsLoader.DisableGhostAt(zone);
    }

    /// <summary>
    /// Activates the first computer in the group, if there is one.
    /// </summary>
    public void EnablePcAt(int zone)
    {
        TComputer tpc = (TComputer)tObjects.Find(o => o.GetGroup() == zone && o is TComputer);
        if (tpc != null)
        {
            tpc.gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// Runs when a job finishes. It shows the user again and warps them to the door unless their
    /// current order is eating, plays idle and enters the house. It then clears the action and
    /// closes the time-wait popup.
    /// </summary>
    public void OnJobFinished(int p)
    {
        if (!instance.player[0].gameObject.activeSelf)
        {
            instance.player[0].gameObject.SetActive(true);
        }

        TDoor _door = tObjects.Find(o => o is TDoor) as TDoor;

        if (instance.player[0].currentOrder != EOrderActions.OA_Eat)
        {
            instance.player[0].chrMoveto.GetAgent().Warp(_door.trEndPosition.position);
        }

        instance.player[0].AnimatorPlay("anim_stand_idle", 0);
        instance.player[0].ChangeState(EPlayerStates.PS_EnterHouse);
        instance.player[0].currentAction = EPlayerActions.PA_None;

        UIController.instance.HideScreen(UIController.EPopup.TimeWait);
    }

    /// <summary>
    /// Puts the user back at the door entrance. Movement is disabled before the direct transform
    /// move and made static afterward; the queued actions are cleared, the user goes idle and the
    /// Door opens if one was found.
    /// </summary>
    void OnPartyFinished(int p)
    {
        instance.player[0].gameObject.SetActive(true);

        instance.player[0].chrMoveto.Disable();
        instance.player[0].transform.position = instance.actionPositions.trDoorEntrance.position;

        instance.player[0].chrMoveto.MakeStatic();
        instance.player[0].actionQueue.Clear();
        instance.player[0].ChangeState(EPlayerStates.PS_Idle);
        instance.player[0].AnimatorPlay("anim_stand_idle", 0);
        instance.player[0].currentAction = EPlayerActions.PA_None;

        if (door != null) door.OpenDoor();
    }

    /// <summary>
    /// GetPlayerFromId is called with its fallback on, so an id with no character resolves to
    /// player[0]. The action is cleared only when the youtuber's next action is Idle.
    /// </summary>
    void OnVideoFinished(int youtuberId)
    {
        PlayerStateManager psm = instance.GetPlayerFromId(youtuberId);

        if (psm.youtuber.nextAction == YoutuberController.YoutuberAction.Idle)
        {
            psm.currentAction = EPlayerActions.PA_None;
        }
    }

    /// <summary>
    /// For the user, this only clears the action when the next action is Idle. Any other youtuber
    /// without a contract, or not on vacation, is reactivated and warped to the door end. Their
    /// queue is cleared and they walk back in with an empty order aimed at the door.
    /// </summary>
    void OnRestingComplete(int youtuberId)
    {
        PlayerStateManager psm = instance.GetPlayerFromId(youtuberId);
        if (psm.youtuberID == Engine.Get().youtuber.GetID())
        {
            if (psm.youtuber.nextAction == YoutuberController.YoutuberAction.Idle)
            {
                psm.currentAction = EPlayerActions.PA_None;
            }
        }
        else
        {
            DAO.Collaborator_contract cc = Engine.Get().collaborators.GetContract(psm.youtuberID);
            if (cc == null || cc.Is_on_vacation==0)
            {
                psm.gameObject.SetActive(true);
                psm.actionQueue.Clear();

                psm.youtuber.setAction(YoutuberController.YoutuberAction.Idle);
                TDoor _door = instance.tObjects.Find(o => o is TDoor) as TDoor;

                psm.chrMoveto.GetAgent().Warp(_door.trEndPosition.position);

                psm.currentOrderQueue = new OrderQueue(EOrderActions.OA_None, psm, _door);
                psm.currentAction = EPlayerActions.PA_EnterHouse;

                psm.youtuber.SetFutureAction(YoutuberController.YoutuberAction.Idle);
            }
        }
    }

    void OnCourseComplete(int youtuberId)
    {
        PlayerStateManager psm = instance.GetPlayerFromId(youtuberId);
        if (psm.youtuber.nextAction == YoutuberController.YoutuberAction.Idle)
        {
            psm.currentAction = EPlayerActions.PA_None;
        }
    }

    void OnCompleteSomething(int youtuberId)
    {
        PlayerStateManager psm = instance.GetPlayerFromId(youtuberId);
        if (psm.youtuber.nextAction == YoutuberController.YoutuberAction.Idle)
        {
            psm.currentAction = EPlayerActions.PA_None;
        }

    }

    /// <summary>
    /// Drives the character from the state of its current video: recording, editing and thinking
    /// send it to the matching helper. Pending, or no current video, changes nothing.
    /// </summary>
    void OnVideoStateChanged(int youtuberId)
    {
        VideoMaker vm = engine.GetCurrentWorkingVideo(youtuberId);
        if (vm == null)
        {
            return;
        }

        if (vm.status == VideoMaker.EState.Recording)
        {
            PlayerCreateVideoHelper.GoRecord(instance.GetPlayerFromId(youtuberId));
        }
        else if (vm.status == VideoMaker.EState.Editing)
        {
            // Unboxing videos fire the box-finish animation trigger before the character moves on
            // to editing.
            if (vm.videoType == VideoMaker.VideoType.Game_Unboxing)
            {
                instance.GetPlayerFromId(youtuberId).AnimatorSetTrigger("finish_box_open");
            }
            PlayerCreateVideoHelper.GoEdit(instance.GetPlayerFromId(youtuberId));
        }
        else if (vm.status == VideoMaker.EState.Thinking)
        {
            PlayerCreateVideoHelper.GoThink(instance.GetPlayerFromId(youtuberId));
        }
        else if (vm.status == VideoMaker.EState.Pending)
        {

        }

    }

    /// <summary>
    /// Duplicates are ignored, so Pause and Resum reach each element once.
    /// </summary>
    public void AddPausableElement(IPausable p)
    {
        if (!pausableElements.Contains(p))
        {
            pausableElements.Add(p);
        }
    }

    public void Pause()
    {
        foreach (IPausable p in pausableElements)
        {
            if (p != null)
            {
                p.OnPause();
            }
        }
    }

    public void Resum()
    {
        foreach (IPausable p in pausableElements)
        {
            if (p != null)
            {
                p.OnResum();
            }
        }
    }


    void OnApplicationFocus(bool hasFocus)
    {
    }

    public void SetUpParty()
    {
    }

    public void SetUpIntruderAsync()
    {
        StartCoroutine(cSetUpIntruder());
    }

    public void OnPartyOutsideFinished()
    {
        StartCoroutine(place.cEnd());
    }

    public void AppearCompanion()
    {
        StartCoroutine(cAppearCompanion());
    }

    public void AppearLover(int id_youtuber)
    {
        StartCoroutine(cAppearLover(id_youtuber));
    }

    /// <summary>
    /// Starts the in-house mom spawn without waiting for it; a mom who is already referenced is set
    /// to idle.
    /// </summary>
    public void AppearMomClean()
    {
        StartCoroutine(instance.SpawnPlayer(null, typeof(AI_MomInHouse)));

        if( instance.momReference == null)
        {

        }
        else
        {
            instance.momReference.ChangeState(EPlayerStates.PS_Idle);
        }
    }


    /// <summary>
    /// Waits for the spawn, then takes the last entry of friends as the lover, which is where
    /// SpawnOtherYoutuber appends a newly spawned character.
    /// </summary>
    System.Collections.IEnumerator cAppearLover(int id_youtuber)
    {
        YoutuberController yc = YoutuberDAO.GetYoutuberController(id_youtuber);

        yield return StartCoroutine(instance.SpawnPlayer(yc.data, typeof(AI_Lover)));

        if (instance.friends != null && instance.friends.Count > 0)
        {
            loverReference = instance.friends[instance.friends.Count - 1];
        }
    }

    System.Collections.IEnumerator cAppearCompanion()
    {
        YoutuberController yc = Narrativa.GetYoutuberController();
        
        yield return StartCoroutine(instance.SpawnPlayer(yc.data, typeof(AI_Companion)));

        if (instance.friends != null && instance.friends.Count > 0)
        {
            companionReference = instance.friends[instance.friends.Count - 1];
        }

    }

    /// <summary>
    /// Turns the current mom into the intruder mom. With no mom referenced, a new one is spawned.
    /// An existing AI_Mom is waited out until the reference clears, and then a new one is spawned.
    /// Otherwise her current AI is removed, and once she is idle she gets a fresh AI_Mom with its
    /// to-do list and enters the house.
    /// </summary>
    System.Collections.IEnumerator cSetupIntruderMom()
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so the
        // coroutine stops if this Game is gone.
        if (this == null)
        {
            yield break;
        }

        AI_Base aiMom = null;
        if (momReference != null)
        {
            aiMom = momReference.GetComponent<AI_Base>();
        }

        if (momReference == null)
        {
            StartCoroutine(SpawnPlayer(null, typeof(AI_Mom)));
            yield break;
        }

        if (aiMom != null &&  aiMom is AI_Mom)
        {
            while(momReference != null)
            {
                yield return null;
            }
            StartCoroutine(SpawnPlayer(null, typeof(AI_Mom)));
            yield break;
        }


        // Destroy old AiMom
        if (aiMom != null)
        {
            Destroy(aiMom);
        }

        momReference.currentAction = EPlayerActions.PA_None;

        // The new AI is added only after the character reaches idle; if the mom disappears while
        // this waits, nothing is added.
        while(momReference != null && momReference.currentStateEnum != EPlayerStates.PS_Idle )
        {
            yield return null;
        }

        if (momReference != null && momReference.gameObject != null )
        {
            AI_Mom ai = momReference.gameObject.AddComponent<AI_Mom>();

            if (ai != null)
            {
                momReference.currentAI = ai;

                if (Engine.Get().unexpectedIntruders != null)
                {
                    ai.SetTodo(Engine.Get().unexpectedIntruders.momBehaviour);
                }

                momReference.ChangeState(EPlayerStates.PS_EnterHouse);

                ai.Init();
            }
        }

    }

    /// <summary>
    /// House 0 uses the first arrow prefab, every other house the second; both come from
    /// cLoadNeededPlayers. The active camera stays hidden until the arrow's completion callback
    /// turns it back on and clears the one-time arrow flag.
    /// </summary>
    void SetupIntruderArrow()
    {
        GameObject go = Instantiate(Engine.Get().current_house == 0 ? arrow0 : arrow1) as GameObject;

        if( go != null)
        {
            cameras.GetActiveCamera().gameObject.SetActive(false);
            go.GetComponent<ArrowPrefabsEventListener>().Init(delegate () {
                engine.unexpectedIntruders.oneTimeArrow = false;
                cameras.GetActiveCamera().gameObject.SetActive(true);
            });
        }
    }

    /// <summary>
    /// Chooses what to spawn from currentIntruder: 201 leads to the mom logic, 202 to the
    /// technician, 203 to the arrow, 200 to nothing. Any other value is treated as a youtuber id
    /// spawned with AI_Dummy. When cSetupIntruderMom takes over, the flags at the end are not set.
    /// </summary>
    System.Collections.IEnumerator cSetUpIntruder()
    {
        if (Engine.Get().unexpectedIntruders != null)
        {
            if (Engine.Get().unexpectedIntruders.currentIntruder == 201)
            {
                if (momReference == null)
                {
                    StartCoroutine(SpawnPlayer(null, typeof(AI_Mom)));
                    
                }
                else
                {
                    StartCoroutine(cSetupIntruderMom());
                    yield break;
                }

            }
            else if (Engine.Get().unexpectedIntruders.currentIntruder == 200)
            {
                // Ok not used
            }
            else if (Engine.Get().unexpectedIntruders.currentIntruder == 202)
            {
                StartCoroutine(SpawnPlayer(null, typeof(AI_Technician)));
            }
            else if(Engine.Get().unexpectedIntruders.currentIntruder == 203)
            {
                SetupIntruderArrow();
            }
            else
            {
                YoutuberController yc = YoutuberDAO.GetYoutuberController(Engine.Get().unexpectedIntruders.currentIntruder);
                StartCoroutine(SpawnPlayer(yc.data, typeof(AI_Dummy)));
            }

            Engine.Get().unexpectedIntruders.isThereIntruder = true;
            Engine.Get().unexpectedIntruders.willShow = true;
            Engine.Get().unexpectedIntruders.isGeneratingIntruder = false;
        }

        yield break;
    }

    /// <summary>
    /// Occupancy is only reported in scenes whose name contains "habitacio"; elsewhere every object
    /// counts as free.
    /// </summary>
    public bool IsActionOccupied(EPlayerActions action, TObject obj)
    {
        if (!SceneManager.GetActiveScene().name.Contains("habitacio"))
        {
            return false;
        }
        return obj.isBeingUsed;
        
    }

    /// <summary>
    /// Sets up an in-house party. The event's per-hour rates are multiplied by 24 to give the base
    /// speeds, so an Energy_per_hour of 2 gives 48. Each invited friend is spawned two seconds
    /// after the previous one, without waiting for its spawn to finish, and then the event and
    /// dresscode score are applied.
    /// </summary>
    IEnumerator cSetUpParty()
    {
        instance.isParty = true;

        friends.Clear();

        // select party
        DAO.Event partySelected = instance.GetEngine().youtuber.GetFutureParty();
        DAO.Event_data eventData  = EventDAO.GetEventData((int)partySelected.Id_event);

        instance.GetEngine().youtuber.base_energy_speed = eventData.Energy_per_hour * 24;
        instance.GetEngine().youtuber.base_social_speed = eventData.Social_per_hour * 24;
        instance.GetEngine().youtuber.base_motivation_speed = eventData.Motivation_per_hour * 24;
        instance.GetEngine().youtuber.base_hunger_speed = eventData.Hunger_per_hour * 24;

        // Spawn Friends
        for (int i = 0; i < instance.GetEngine().youtuber.currentFriendsParty.Length; ++i)
        {
            DAO.Friend_data f = instance.GetEngine().youtuber.currentFriendsParty[i];
            StartCoroutine(SpawnPlayer(YoutuberDAO.GetYoutuber((int)(f.Youtuber)), typeof(AI_Party)));
            yield return new WaitForSeconds(2);
        }

        // hi guest star!
        instance.GetEngine().eventController.SetEvent(partySelected, engine.youtuber.data);
        // add dresscode score , auto refresh Score UI

        instance.GetEngine().eventController.AddDresscodeScore();
    }

    /// <summary>
    /// Queues the user's trip to an event. Nothing happens if a party order is already queued or if
    /// the time popup is open. The closet change is queued first; events whose type name contains
    /// "casa" then queue an invite, and all others queue a walk out through the door.
    /// </summary>
    public void InitParty(DAO.Event eventToDo)
    {
        Debug.Log("**** InitParty");

        if (instance.player[0].IsOrderEnqueued(EOrderActions.OA_GoParty) || instance.player[0].IsOrderEnqueued(EOrderActions.OA_PartyInvite))
        {
            return;
        }

        if ( UIController.instance.activePopup != null && UIController.instance.activePopup.GetType() == typeof(UITime) )
        {
            Debug.Log("RETURN PORQUE HAY RELOJ");
            return;
        }

        // get friends for last time to be ready in events

        List<DAO.Friend_data> listFriendsToUse = new List<Friend_data>();

        // Friends_ids holds youtuber ids joined by underscores. For "12_40", only friends whose
        // Youtuber is 12 or 40 are kept; an empty result stores null rather than an empty array.
        string invFriendsStr = eventToDo.Friends_ids;
        string[] invFriendsArr = invFriendsStr.Split('_');

        List<DAO.Friend_data> allFriends = new List<Friend_data>();
 
        if (invFriendsArr.Length > 0)
        {
            allFriends = FriendData.GetAll().FindAll(f =>
            {
                return System.Array.IndexOf(invFriendsArr, f.Youtuber.ToString()) >= 0;
            });
        }

        foreach (DAO.Friend_data fd in allFriends)
        {
            listFriendsToUse.Add(fd);
        }


        instance.GetEngine().youtuber.currentFriendsParty = listFriendsToUse.Count == 0 ? null : listFriendsToUse.ToArray();

        DAO.Event_data evd = EventDAO.GetEventData((int)eventToDo.Id_event);

        EventDAO.EType type = (EventDAO.EType)(int)evd.Type;        

        instance.GetEngine().youtuber.SetFutureParty(eventToDo);
         
        // The event length is divided by 24 before it is stored as remaining time, so an event
        // Time of 48 is stored as 2.
        instance.GetEngine().youtuber.SetPartyRemainingTime(evd.Time / 24);

        instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_ClothingPreparty, instance.player[0], instance.tObjects.Find(o => o is TClothCloset)));

        if(type.ToString().ToLower().Contains("casa"))
        {
            instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_PartyInvite, instance.player[0]));

        }
        else
        {
            // All three presentation targets are reset first. For a presentation with a positive
            // Param1, Is_game picks which one receives it: 2 sets the tech id, 1 the game index,
            // and anything else the console.
            Actes.consoleToPresent = -1;
            Actes.indexGameToPresentInGames = -1;
            Actes.idTechToPresent = -1;

            if ((type == EventDAO.EType.Presentacion) && (eventToDo.Param1 > 0) )
            {
                if (eventToDo.Is_game == 2)
                {
                    Actes.idTechToPresent = (int)eventToDo.Param1;
                }
                else if (eventToDo.Is_game == 1)
                {
                    Actes.indexGameToPresentInGames = (int)eventToDo.Param1; 
                }
                else
                {
                    Actes.consoleToPresent = (int)eventToDo.Param1;
                }

            }


            TDoor _door = instance.tObjects.Find(o => o is TDoor) as TDoor;
            instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_GoParty, instance.player[0], _door, YoutuberController.YoutuberAction.EventParty));
            Engine.Get().missions.SetProgressByObjective("mis_go_disco", 1);
        }

        instance.GetEngine().lifeObjectives.CheckObjective("_mission_personality_party");
    }

    /// <summary>
    /// Queues a notification about the event's dress rules. Dresscode and colour values of -1 or 0
    /// both mean "not set". Both set, code only and colour only each use their own text; with
    /// neither set nothing is shown. An empty event name falls back to the localized "Event".
    /// </summary>
    public void CheckEvent(DAO.Event eventToDo)
    {
        DAO.Event_data evd = EventDAO.GetEventData((int)eventToDo.Id_event);

        if (string.IsNullOrEmpty(eventToDo.Name))
            eventToDo.Name = LocaleManager.getLiteral("Event");

        if (evd.Dresscode != -1 && evd.Dresscode != 0)
        {
            if (evd.Dresscode_color != -1 && evd.Dresscode_color != 0)
            {
                UINotification.Data data = new UINotification.Data(UINotification.EType.WARNING);
                data.title = LocaleManager.getLiteral("_notification_event_dresscode_title", "nameParty", eventToDo.Name.ToUpper());
                data.des = LocaleManager.getLiteral("_notification_event_desscode_both_desc", "dresscode", LocaleManager.getLiteral("_dress_code_" + evd.Dresscode).ToUpper(), "dresscolor", LocaleManager.getLiteral("_dress_code_color_" + evd.Dresscode_color).ToUpper());
                data.type = UINotification.EType.WARNING;
                data.sprite = iconParty;
                data.waitTime = 10;
                data.color = UINotification.eventcolor.blue;
                data.callback = delegate (UINotificationBox ubox) {
                    ubox.HideNotification(2f);
                };
                UIController.instance.uiNotificationsManager.EnqueueNotification(data);
            }
            else
            {
                UINotification.Data data = new UINotification.Data(UINotification.EType.WARNING);
                data.title = LocaleManager.getLiteral("_notification_event_dresscode_title", "nameParty", eventToDo.Name.ToUpper());
                data.des = LocaleManager.getLiteral("_notification_event_desscode_onlycode_desc", "dresscode", LocaleManager.getLiteral("_dress_code_" + evd.Dresscode).ToUpper());
                data.type = UINotification.EType.WARNING;
                data.sprite = iconParty;
                data.waitTime = 10;
                data.color = UINotification.eventcolor.blue;
                data.callback = delegate (UINotificationBox ubox) {
                    ubox.HideNotification(2f);
                };
                UIController.instance.uiNotificationsManager.EnqueueNotification(data);
            }
        }
        else
        {
            if (evd.Dresscode_color != -1 && evd.Dresscode_color != 0)
            {
                UINotification.Data data = new UINotification.Data(UINotification.EType.WARNING);
                data.title = LocaleManager.getLiteral("_notification_event_dresscode_title", "nameParty", eventToDo.Name.ToUpper());
                data.des = LocaleManager.getLiteral("_notification_event_desscode_onlycolo_desc", "dresscolor", LocaleManager.getLiteral("_dress_code_color_" + evd.Dresscode_color).ToUpper());
                data.type = UINotification.EType.WARNING;
                data.sprite = iconParty;
                data.waitTime = 10;
                data.color = UINotification.eventcolor.blue;
                data.callback = delegate (UINotificationBox ubox) {
                    ubox.HideNotification(2f);
                };
                UIController.instance.uiNotificationsManager.EnqueueNotification(data);
            }
        }
    }

    public void DismissFriendsParty()
    {
        StartCoroutine(cDismissFriendsParty());
    }

    /// <summary>
    /// Called when a youtuber walks out through the door. If the user's order leaves for an event,
    /// the engine is parked in currentEngine, loading is set and the event's scene is loaded, then
    /// the house is cleaned up. Otherwise jobs, exams and outside videos jump ahead behind the
    /// time-wait popup, whose callback restores normal speed.
    /// </summary>
    public void OnPlayerExitDoor(YoutuberController youtuber)
    {
        if (instance.player[0].currentOrderQueue != null && instance.player[0].currentOrderQueue.exitDoorAction == YoutuberController.YoutuberAction.EventParty)
        {
            DAO.Event eventPC = instance.GetEngine().youtuber.GetFutureParty();
            DAO.Event_data evd = EventDAO.GetEventData((int)eventPC.Id_event);
            EventDAO.EType type = (EventDAO.EType)(int)evd.Type;

            if (type == EventDAO.EType.Fiesta)
            {
                youtuber.setAction(YoutuberController.YoutuberAction.Idle);
                currentEngine = Engine.Get();
                instance.loading = true;
                Loader.LoadScene("discoteca");
            }
            else if (type == EventDAO.EType.Cine)
            {
                Engine.Get().missions.SetProgressByObjective("mis_go_cinema", 1);

                currentEngine = Engine.Get();
                instance.loading = true;
                Loader.LoadScene("Photocall");
            }
            else if(type == EventDAO.EType.Feria1)
            {
                currentEngine = Engine.Get();
                instance.loading = true;
                Loader.LoadScene("convenciones1");
            }

            else if (type == EventDAO.EType.Feria2)
            {
                currentEngine = Engine.Get();
                instance.loading = true;
                Loader.LoadScene("convenciones2");
            }
            else if (type == EventDAO.EType.Feria3)
            {
                currentEngine = Engine.Get();
                instance.loading = true;
                Loader.LoadScene("convenciones3");
            }
            else if (type == EventDAO.EType.Presentacion)
            {
                Engine.Get().missions.SetProgressByObjective("mis_go_presentation", 1);

                currentEngine = Engine.Get();
                instance.loading = true;
                Loader.LoadScene("sala_actes");
            }
            else if(type == EventDAO.EType.Yate)
            {
                youtuber.setAction(YoutuberController.YoutuberAction.Idle);
                currentEngine = Engine.Get();
                instance.loading = true;
                Loader.LoadScene("barco");
            }
            else if (type == EventDAO.EType.Premio)
            {
                currentEngine = Engine.Get();
                instance.loading = true;
                Loader.LoadScene("entrega premio");
            }
            else if (type == EventDAO.EType.Boda)
            {
                // A wedding requires the first invited friend to still be Engaged. If not, the
                // user's action is cancelled and the method returns before any scene load or
                // cleanup.
                int targetID = (int)Engine.Get().youtuber.currentFriendsParty[0].Youtuber;
                DAO.Friend_data fd = FriendData.GetByYoutuber(targetID);
                if ( fd.Relation != (int)FriendData.EFriendRelation.Engaged)
                {
                    player[0].CancelCurrentAction();
                    return;
                }
                youtuber.setAction(YoutuberController.YoutuberAction.Idle);
                currentEngine = Engine.Get();
                instance.loading = true;
                Loader.LoadScene("Cinematica Boda");
            }
            else if (type.ToString().Contains("Concierto"))
            {
                Concierto.SetConcertData(eventPC, type);

                currentEngine = Engine.Get();
                instance.loading = true;

                // The go-to-concert mission only advances when Is_game is 0.
                if (eventPC.Is_game == 0)
                {
                    Engine.Get().missions.SetProgressByObjective("mis_go_concert", 1);
                }

                if (type == EventDAO.EType.Concierto1)
                {
                    Debug.Log("concierto 0");
                    Loader.LoadScene("Sala_Conciertos_00");
                    Logros.Unlock(Logros.LogroID.ACH_CONCERT1);
                }
                else if (type == EventDAO.EType.Concierto2)
                {
                    Debug.Log("concierto 1");
                    Loader.LoadScene("Sala_Conciertos_01");
                    Logros.Unlock(Logros.LogroID.ACH_CONCERT2);
                }
                else if(type == EventDAO.EType.Concierto3)
                {
                    Debug.Log("concierto 2");
                    DAO.Concert_data conc = ConcertDAO.GetConcertData(eventPC);

                    if ((Engine.Get().current_house == 4))
                    {
                        Loader.LoadScene("Sala_Conciertos_02");
                    }
                    else
                    {
                        Loader.LoadScene("Sala_Conciertos_02");
                    }

                }
            }
            else if (type.ToString().Contains("Restaurante"))
            {
                DAO.Cocina_desafio_data cook = DesafioDAO.GetDesafioData(eventPC);
                DesafioCocina.SetDesafioData(cook);

                currentEngine = Engine.Get();
                instance.loading = true;

                Engine.Get().missions.SetProgressByObjective("mis_go_restaurant", 1);

                if (type == EventDAO.EType.Restaurante1)
                {
                    Loader.LoadScene("CocinaMinigame");
                    Logros.Unlock(Logros.LogroID.ACH_RESTAURANT1);
                }
                else if (type == EventDAO.EType.Restaurante2)
                {
                    Loader.LoadScene("CocinaMinigame_01");
                    Logros.Unlock(Logros.LogroID.ACH_RESTAURANT2);
                }
                else if (type == EventDAO.EType.Restaurante3)
                {
                    Loader.LoadScene("CocinaMinigame_02");
                }


            }

            // Clean Scene
            CleanSceneBeforeLeavingHouse(youtuber);

        }
        else if (youtuber.nextAction == YoutuberController.YoutuberAction.DoingJob)
        {
            youtuber.JumpState(YoutuberController.YoutuberAction.DoingJob);
            SoundManager.playSound("tiempo_rapido", 0.0f);
            UIController.instance.ShowScreen(UIController.EPopup.TimeWait, delegate () {
                if( Engine.Get().SpeedFactor != 1f)
                {
                    Engine.Get().SetSpeedFactor(1f);
                }
            } );
        }
        else if (youtuber.nextAction == YoutuberController.YoutuberAction.Exam)
        {
            youtuber.JumpState(YoutuberController.YoutuberAction.Exam);
            SoundManager.playSound("tiempo_rapido", 0.0f);
            UIController.instance.ShowScreen(UIController.EPopup.TimeWait, delegate () {
                if (Engine.Get().SpeedFactor != 1f)
                {
                    Engine.Get().SetSpeedFactor(1f);
                }
            });
        }
        else if (youtuber.nextAction == YoutuberController.YoutuberAction.VideoOutside)
        {
            youtuber.JumpState(YoutuberController.YoutuberAction.VideoOutside);
            SoundManager.playSound("tiempo_rapido", 0.0f);
            UIController.instance.ShowScreen(UIController.EPopup.TimeWait, delegate () {
                if (Engine.Get().SpeedFactor != 1f)
                {
                    Engine.Get().SetSpeedFactor(1f);
                }
            });
        }
        else if (youtuber.nextAction == YoutuberController.YoutuberAction.Resting)
        {
            youtuber.JumpState(YoutuberController.YoutuberAction.Resting);
        }        
    }

    /// <summary>
    /// Before leaving the house, active comment or info boxes are closed. A box is closed when it
    /// belongs to the user, or when the user is the one leaving, in which case every active box
    /// with a youtuber is closed. Videos that other characters have not yet started are cancelled,
    /// and the user's departure also saves videos and restores normal speed.
    /// </summary>
    private void CleanSceneBeforeLeavingHouse(YoutuberController youtuber)
    {
        // Clean boxes and stuff
        UIBoxComments[] boxes = FindObjectsOfType<UIBoxComments>();
        for (int i = 0; i < boxes.Length; ++i)
        {
            if (boxes[i].gameObject.activeSelf && boxes[i].Youtuber != null)
            {
                if (boxes[i].Youtuber.GetID() == Engine.Get().youtuber.GetID() || Engine.Get().youtuber.GetID() == youtuber.GetID())
                {
                    if (boxes[i].GetBoxType == UIBoxComments.BoxType.Comments)
                    {
                        boxes[i].endComments();
                    }
                    else
                    {
                        boxes[i].Hide();
                    }
                }
            }
        }

        // resets as non current those videos not owned by the user
        for (int i = 0; i < player.Length;++i)
        {
            if (player[i] == null || player[i].youtuberID == Engine.Get().youtuber.GetID())
                continue;
            VideoMaker vmc = Engine.Get().GetCurrentWorkingVideo(player[i].youtuberID);
            if (vmc != null)
            {
                if (vmc.data.Id_youtuber != Engine.Get().youtuber.GetID())
                {
                    // Only videos in Thinking or None are cancelled, and only those not owned by
                    // the user.
                    if (vmc.status == VideoMaker.EState.Thinking || vmc.status == VideoMaker.EState.None)
                    {
                        Engine.Get().CancelCurrentWorkingVideo(vmc.data.Id_youtuber);
                    }
                }
            }
        }

        if (youtuber.GetID() == Engine.Get().youtuber.GetID())
        {
            Engine.Get().SaveVideos();

            if (Engine.Get().SpeedFactor != 1f)
            {
                Engine.Get().SetSpeedFactor(1f);
            }        
        }
    }

    /// <summary>
    /// Sends party guests away one every half second. Each is removed from the pausables, told to
    /// exit through whichever party AI it has, and has obstacle avoidance turned off. Afterwards
    /// every player's action is reset, friends is cleared, any minigame is closed and the future
    /// party is cleared.
    /// </summary>
    IEnumerator cDismissFriendsParty()
    {
        instance.isParty = false;

        for (int i = 0; i < friends.Count; ++i)
        {
            if (friends[i] == null) continue;

            if (pausableElements.Contains(friends[i]))
            {
                pausableElements.Remove(friends[i]);
            }

            AI_Party aiP = friends[i].gameObject.GetComponent<AI_Party>();
            AI_IntruderPlay aiPlay = friends[i].gameObject.GetComponent<AI_IntruderPlay>();

            if (aiP != null)
            {
                aiP.exitNow = true;
            }

            if (aiPlay != null)
            {
                aiPlay.exitNow = true;
            }

            friends[i].GetComponent<NavMeshAgent>().obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;

            yield return new WaitForSeconds(0.5f);
        }

        // Reset estado
        for (int i = 0; i < player.Length; ++i)
        {
            player[i].currentAction = EPlayerActions.PA_None;
        }


        friends.Clear();

        MiniGameController.CloseCurrentMinigame();


        Engine.Get().youtuber.SetFutureParty(null);
    }

    /// <summary>
    /// Looks only at the first computer found for the group; a group with no computer counts as
    /// incomplete.
    /// </summary>
    public bool IsPCGroupComplete(int g)
    {
        TComputer c = (TComputer)tObjects.Find(o => o is TComputer && o.GetGroup() == g);
        if (c == null)
        {
            return false;
        }

        return c.IsComplete();
    }

    /// <summary>
    /// Any TComputer that passes the TGenericConsole filter is skipped, so only non-computer
    /// consoles in the group count.
    /// </summary>
    public bool IsAnyConsoleBeingUsedInGroup(int g)
    {
        List<TObject> allObj = tObjects.FindAll(o => o is TGenericConsole && (o as TGenericConsole).group == g);

        for (int i = 0; i < allObj.Count; ++i)
        {
            if (allObj[i] is TComputer) continue;
            if (allObj[i].isBeingUsed) return true;
        }

        return false;
    }

    public delegate void OnPositionChose(object data);
    /// <summary>
    /// data must be a boxed int zone. It sets the ghost's group and is handed back unchanged to the
    /// callback when the ghost is chosen.
    /// </summary>
    public void EnablePositionObjectChooser(object data, OnPositionChose _callback)
    {
        TBasicPCBuyer ghost = Engine.Get().objectsLoader.EnableGhostAt((int)data);
        ghost.SetGroup((int)data);
        ghost.SetData(data);                                
        ghost.SetCallback( _callback );
        ghost.trStart = ghost.transform;
    }



    public bool CheckIfAnyPlayerIsWillBeUsing(TObject _object, PlayerStateManager _playerExclude)
	{  
		return false;
	}


	public bool IsTherePlayerInSceneWithAITalk()
	{
        return false;
    }

	/// <summary>
	/// Returns the first player, then the first friend, other than the excluded one, whose current
	/// order targets exactly this object. A null object returns null before the search.
	/// </summary>
	public PlayerStateManager PlayerIsWillBeUsingObjectOrOtherFromSameGroup(TObject _object, PlayerStateManager _playerExclude)
    {        
        if (_object == null)
        {
            return null;
        }
        
        // player
        for (int i = 0; i < player.Length; ++i)
        {
            if ( (player[i] == null) || (player[i] == _playerExclude) )
            {
                continue;
            }        

            if (player[i].currentOrderQueue != null && player[i].currentOrderQueue.targetObject == _object)
            {
                return player[i];
            }
        }

        // party
        for (int i = 0; i < friends.Count; ++i)
        {
            if ( (friends[i] == null) || (friends[i] == _playerExclude) )
            {
                continue;
            }

            if (friends[i].currentOrderQueue != null && friends[i].currentOrderQueue.targetObject == _object)
            {
                return friends[i];
            }
        }
        
        return null;
    }
    /// <summary>
    /// Same search as the method above, without the null guard on the object.
    /// </summary>
    public PlayerStateManager PlayerIsWillBeUsing(TObject _object, PlayerStateManager _playerExclude)
    {
        // player
        for (int i = 0; i < player.Length; ++i)
        {
            if ((player[i] == null) || (player[i] == _playerExclude))
            {
                continue;
            }

            if (player[i].currentOrderQueue != null && player[i].currentOrderQueue.targetObject == _object)
            {
                return player[i];
            }
        }

        // party
        for (int i = 0; i < friends.Count; ++i)
        {
            if ((friends[i] == null) || (friends[i] == _playerExclude))
            {
                continue;
            }

            if (friends[i].currentOrderQueue != null && friends[i].currentOrderQueue.targetObject == _object)
            {
                return friends[i];
            }
        }

        return null;
    }


    /// <summary>
    /// Checks only the engine's collaborators that have a character in the scene, skipping the
    /// excluded youtuber by id. A match counts only when it is the user, or when its order is a
    /// create-video order. _playerExclude must not be null.
    /// </summary>
    public bool MainPlayersAnyIsWillBeUsing(TObject _object, PlayerStateManager _playerExclude)
    {
        List<YoutuberController> allOurYoutubers = engine.collaborators.Get();

        for (int i = 0; i < allOurYoutubers.Count; ++i )
        {
            PlayerStateManager psmToCheck = GetPlayerFromId(allOurYoutubers[i].GetID());

            if (psmToCheck == null || psmToCheck.youtuberID == _playerExclude.youtuberID)
            {
                continue;
            }

            if (psmToCheck.currentOrderQueue != null && psmToCheck.currentOrderQueue.targetObject == _object)
            {
                if( psmToCheck.youtuberID == Engine.Get().youtuber.GetID() ||
                    psmToCheck.currentOrderQueue.order == EOrderActions.OA_CreateVideo)
                {
                    return true;
                }                
            }
        }
        
        
        return false;
    }

    /// <summary>
    /// The computer is free when its queue has no next user, or when the next user is the excluded
    /// youtuber.
    /// </summary>
    public bool IsComputerFree(TComputer computer, PlayerStateManager _playerExclude)
    {
        // player
        PlayerStateManager other = computer.NextUser();
        if (other != null && other.youtuberID != _playerExclude.youtuberID)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the first computer in a complete group whose next user is nobody or the caller, in
    /// tObjects order; null when none qualifies.
    /// </summary>
    public TComputer GetRealFreeComputer(PlayerStateManager _playerExclude)
    {
        TComputer computer;

        List<TObject> allObj = instance.tObjects.FindAll(o => (o is TComputer) && instance.IsPCGroupComplete(o.GetGroup()) );
        for (int i = 0; i < allObj.Count; ++i)
        {
            computer = (TComputer)allObj[i];
            // player
            PlayerStateManager other = computer.NextUser();
            if (other == null || other.youtuberID == _playerExclude.youtuberID)
            {
                return computer;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the complete-group computer with the highest group number; on equal groups the
    /// earlier one in tObjects wins. Null when no group is complete.
    /// </summary>
    public TComputer GetBestRealComputer()
    {
        TComputer best=null;
        TComputer computer;

        List<TObject> allObj = instance.tObjects.FindAll(o => (o is TComputer) && instance.IsPCGroupComplete(o.GetGroup()));
        for (int i = 0; i < allObj.Count; ++i)
        {
            computer = (TComputer)allObj[i];
            if (best == null)
            {
                best = computer;
            }
            else if (computer.group > best.group)
            {
                best = computer;
            }
        }

        return best;
    }


    /// <summary>
    /// Starts a video using the best computer's group. Webcam and microphone come from that group,
    /// the chroma from group 0, and nothing happens without both webcam and microphone. Music
    /// channels derive miscFeature from the chroma: model level 0 gives 2, level 1 gives 4, and
    /// level 2 gives 6, capped to 5. Non-clip music videos use 0, and other channels use -1.
    /// </summary>
    public void CreateBestVideoTechnology(VideoMaker vm)
    {
        int comGroup = GetBestRealComputer().group;
        Technology_item webCam = TechnologyDAO.GetItemTypeOwned(comGroup, TechonolgyItem.TYPE.WEBCAM);
        Technology_item micro = TechnologyDAO.GetItemTypeOwned(comGroup, TechonolgyItem.TYPE.MICRO);
        Technology_item croma = TechnologyDAO.GetItemTypeOwned(0, TechonolgyItem.TYPE.CROMA);

        if (webCam == null || micro == null)
        {
            return;
        }

        long camFeatures = 1;
        if (webCam != null)
        {
            camFeatures = webCam.Special_feature_1;
        }

        long microFeatures = 1;
        long microDist     = 1;
        if (micro != null)
        {
            microFeatures = micro.Special_feature_1;
            microDist     = micro.Special_feature_2;
        }

        long miscFeature = -1;

        if( Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
        {
            miscFeature = 0;
            if (croma != null)
            {
                miscFeature = croma.Model_level*2 + 2;
                if (miscFeature > 5) miscFeature = 5;
            }

            if (vm.videoType != VideoMaker.VideoType.VideoClip)
            {
                miscFeature = 0;
            }
        }

        vm.CreateVideo(1, comGroup, (int)camFeatures, (int)microFeatures, (int)microDist, (int)miscFeature);
    }

    /// <summary>
    /// Only consoles with a start point qualify; the first whose next user is nobody or the caller
    /// is returned.
    /// </summary>
    public TConsole GetRealFreeConsole(PlayerStateManager _playerExclude)
    {
        TConsole console;

        List<TObject> allObj = instance.tObjects.FindAll(o => (o is TConsole) && (((TConsole)o).trStart != null));
        for (int i = 0; i < allObj.Count; ++i)
        {
            console = (TConsole)allObj[i];
            // player
            PlayerStateManager other = console.NextUser();
            if (other == null || other.youtuberID == _playerExclude.youtuberID)
            {
                return console;
            }
        }

        return null;
    }


    /// <summary>
    /// Finds a different console in the same group, excluding computers, that another youtuber is
    /// next to use on a different platform than the given console.
    /// </summary>
    public TGenericConsole GetUsedConsoleInGroup(PlayerStateManager _playerExclude, TGenericConsole _objectExclude)
    {
        TGenericConsole console;

        List<TObject> allObj = instance.tObjects.FindAll(o => (o is TGenericConsole) && o.GetGroup() == _objectExclude.GetGroup() && !(o is TComputer) );
        for (int i = 0; i < allObj.Count; ++i)
        {
            console = (TGenericConsole)allObj[i];
            // player
            PlayerStateManager other = console.NextUser();
            if ( other != null && other.youtuberID != _playerExclude.youtuberID && _objectExclude.platform != console.platform)
            {
                return console;
            }
        }

        return null;
    }

    /// <summary>
    /// Marks the console's platform active for its group, then reloads the consoles so the scene
    /// shows the change.
    /// </summary>
    public void SetConsoleOntheTable(TGenericConsole console)
    {
        GamingPlatformDAO.SetActive(console.platform, console.GetGroup());
        Engine.Get().objectsLoader.ReUpdateConsoles();
    }


    /// <summary>
    /// Per-group waiting lists of characters. NextUser expects computer groups to be offset by 10:
    /// a computer in group 1 uses key 11, while a console in group 1 uses key 1.
    /// </summary>
    Dictionary<int, List<PlayerStateManager>> objectUseQueue;

    /// <summary>
    /// Creates the dictionary and the group's list on demand, and appends without checking for
    /// duplicates.
    /// </summary>
    public void AddToUseQueue(int groupNum, PlayerStateManager pmanager)
    {
        if (objectUseQueue == null)
        {
            objectUseQueue = new Dictionary<int, List<PlayerStateManager>>();
        }

        if (!objectUseQueue.ContainsKey(groupNum))
        {
            objectUseQueue.Add(groupNum, new List<PlayerStateManager>());
        }
       
        objectUseQueue[groupNum].Add(pmanager);
    }

    /// <summary>
    /// Returns the head of a group's queue after pruning it. A missing key is created empty and
    /// gives null. If no entry has an order with a target, it returns null without pruning.
    /// Otherwise entries that are null, have no order or no target, or whose target group (plus 10
    /// for computers) differs from the key are removed.
    /// </summary>
    public PlayerStateManager NextUser(int groupNum)
    { 
        if (objectUseQueue == null)
        {
            objectUseQueue = new Dictionary<int, List<PlayerStateManager>>();
        }

        if (!objectUseQueue.ContainsKey(groupNum))
        {
            objectUseQueue.Add(groupNum, new List<PlayerStateManager>());
            return null;
        }

        List<PlayerStateManager> l = objectUseQueue[groupNum];

        if (l == null) return null;

        // avoid people with order none
        bool allNones = true;
        foreach (PlayerStateManager bpsm in l)
        {
            if (bpsm != null)
            {
                if (bpsm.currentOrderQueue != null && (bpsm.currentOrderQueue.targetObject != null))
                {
                    allNones = false;
                }
            }
        }

        if (allNones)
        {
            return null;
        }


        // extra security: if you havent the right queue: remove from queue
        // check for properties to assure it
        int pos = 0;
        while (l!=null &&  pos < l.Count)
        {
            if (l[pos] == null || l[pos].currentOrderQueue == null)
            {
                l.RemoveAt(pos);
                continue;
            }
            else if ( l[pos].currentOrderQueue.targetObject != null)
            {
                int group = l[pos].currentOrderQueue.targetObject.GetGroup();
                if (l[pos].currentOrderQueue.targetObject is TComputer)
                {
                    group +=10;
                }


                if (group != groupNum)
                {
                    l.RemoveAt(pos);
                    continue;
                }
            }  
            else
            {
                Debug.LogError("Game.NextUser() found a manager with no targetObject!!");
                l.RemoveAt(pos);
                continue;
            }
            pos++;
        }
       
        if (l != null && l.Count > 0)
        {
            return l[0];
        }

        return null;
    }

    /// <summary>
    /// An empty queue counts as "your turn" for anyone, even for a null manager; otherwise the head
    /// and the manager are compared by youtuber id.
    /// </summary>
    public bool IsNextUser(int groupNum, PlayerStateManager pmanager)
    {
        PlayerStateManager bpsm = NextUser(groupNum);
        if (bpsm == null)
        {
            return true;
        }

        if (pmanager == null)
        {
            return false;
        }

        return bpsm.youtuberID == pmanager.youtuberID;       
    }

    /// <summary>
    /// Removes only the first entry with the same youtuber id. Entries and pmanager must not be
    /// null, because their ids are read directly.
    /// </summary>
    public void RemoveFromQueue(int groupNum, PlayerStateManager pmanager)
    {
        if (objectUseQueue == null)
        {
            objectUseQueue = new Dictionary<int, List<PlayerStateManager>>();
        }

        if (!objectUseQueue.ContainsKey(groupNum))
        {
            objectUseQueue.Add(groupNum, new List<PlayerStateManager>());
        }

        List<PlayerStateManager> l = objectUseQueue[groupNum];

        for (int i = 0; i < l.Count; ++i)
        {
            if (l[i].youtuberID == pmanager.youtuberID)
            {
                l.RemoveAt(i);
                break;
            }
        }
    }


	public List<GameObject> ghosts;
    /// <summary>
    /// Destroys every object in ghosts; the list itself is not cleared.
    /// </summary>
    public void RemoveGhosts()
    {
        foreach (GameObject pc in ghosts)
        {
            Destroy(pc);
        }
    }


    // SAVE GAME
    public static string newChannelName = string.Empty;
    /// <summary>
    /// -1 makes cUpdate create a new game; any other value is treated as a save slot to load.
    /// </summary>
    public static int slotToLoad = -1;

    /// <summary>
    /// The callback only logs the result; a failed save changes nothing else.
    /// </summary>
    public void AutoSave()
    {
        Debug.Log("AutoSave Game");
        GameSaver.SaveGameAuto( delegate(bool saved_ok) {
            if (saved_ok)
            {
                Debug.Log("AutoSave Game Ok");
            }
            else
            {
                Debug.Log("AutoSave Game failed --> No Disk Space?");
            }
        });
    }

    //  Players getters
    public PlayerStateManager GetPlayerFromId(long youtuberID, bool forceOne = true)
    {
        foreach (PlayerStateManager psm in player)
        {
            if (psm == null)
            {
                continue;
            }

            if (psm.youtuberID == youtuberID)
            {
                return psm;
            }
        }

        if ( forceOne )
        {
            return player[0]; // if none, we get first
        }
        return null;
    }

    /// <summary>
    /// Looks among players without the fallback first, then among non-null friends; null when the
    /// id is in neither.
    /// </summary>
    public PlayerStateManager GetPlayerInSceneWithId(int id)
    {
        PlayerStateManager psm = null;

        psm = GetPlayerFromId(id, false);
        if (psm == null)
        {
            psm = friends.Find(f => f != null && f.youtuberID == id);
        }
        return psm;
    }

    public PlayerStateManager GetSelectedPlayerStateManager()
    {
        return GetPlayerFromId(GetEngine().youtuberSelected);
    }

    public bool IsInPlayers(int youtuberId)
    {
        return System.Array.Exists(player, pm => pm != null && pm.youtuberID == youtuberId);
    }

    /// <summary>
    /// Uses GetPlayerFromId with its fallback, so an id with no matching player reports player[0]'s
    /// active state.
    /// </summary>
    public bool IsPlayerVisible(int youtuberId)
    {
        PlayerStateManager psm = GetPlayerFromId(youtuberId);
        return psm != null && psm.gameObject.activeSelf;
    }

    /// <summary>
    /// Raises the selection event, then the floor event, so floor-dependent views also refresh for
    /// the new youtuber.
    /// </summary>
    public static void FireYoutuberChangedEvent()
    {
        if (eventYoutuberSelected != null)
        {
            eventYoutuberSelected();
        }

        if (eventSceneChangeFloor != null)
        {
            eventSceneChangeFloor();
        }
    }

    public delegate bool GetCloser_ExtraQuery(TObject obj);

    /// <summary>
    /// Picks the nearest object of exactly objectType (subclasses do not match) that also passes
    /// extraQuery when one is given. Distance is doubled when the height difference is above 1.5:
    /// an object 4 away but 3 higher scores 8 and loses to a same-floor one 6 away. Null when
    /// nothing matches.
    /// </summary>
    public TObject GetCloser(PlayerStateManager pmanager, System.Type objectType, GetCloser_ExtraQuery extraQuery)
    {
        TObject best = null;
        float betterResult = float.PositiveInfinity;
        List<TObject> objs;
        // To get closer object with extra query and correct type
        if (extraQuery != null)
        {
            objs = tObjects.FindAll(
                delegate (TObject o)
                {
                    return o.GetType() == objectType
                        && extraQuery(o);
                }
             );
        }
        else
        {
            objs = tObjects.FindAll(
                 delegate (TObject o)
                 {
                     return o.GetType() == objectType;
                 }
              );
        }

        

        for (int i = 0; i < objs.Count; ++i)
        {
            float measure = (objs[i].transform.position - pmanager.transform.position).magnitude;
            // Try to not allow multifloor objects to be selected
            if (Mathf.Abs(objs[i].transform.position.y - pmanager.transform.position.y) > 1.5f) 
            {
                measure *= 2;
            }
            if (measure < betterResult)
            {
                betterResult = measure;
                best = objs[i];
            }
        }
        return best;
    }

    /// <summary>
    /// A computer is blocked while any video on its group is rendering or uploading.
    /// </summary>
    public bool IsComputerRenderingOrUploading(TComputer wantedPc)
    {
        bool blocked = false;
        foreach (VideoMaker vm in Engine.Get().videoMaker)
        {
            if (vm != null)
                {
                if (vm.status == VideoMaker.EState.Rendering || vm.status == VideoMaker.EState.Uploading)
                {
                    if (wantedPc.GetGroup() == (int)vm.data.Id_group_pc)
                    {
                        blocked = true;
                        break;
                    }
                }
            }
        }
        return blocked;
    }


    /// <summary>
    /// Finds another instrument in the same group that a different youtuber is next to use and that
    /// is a different instrument from the given one.
    /// </summary>
    public TGenericInstrument GetUsedInstrumentInGroup(PlayerStateManager _playerExclude, TGenericInstrument _objectExclude)
    {
        TGenericInstrument ins;

        List<TObject> allObj = instance.tObjects.FindAll(o => (o is TGenericInstrument) && o.GetGroup() == _objectExclude.GetGroup() );
        for (int i = 0; i < allObj.Count; ++i)
        {
            ins = (TGenericInstrument)allObj[i];
            // player
            PlayerStateManager other = ins.NextUser();
            if ( other != null && other.youtuberID != _playerExclude.youtuberID && _objectExclude.instrument != ins.instrument)
            {
                return ins;
            }
        }

        return null;
    }
    /// <summary>
    /// A null npc means the user. Collaborators, and anyone shown for hiring, get the stats screen;
    /// everyone else opens the phone's friend info box filled with that youtuber.
    /// </summary>
    public void ShowProfile(YoutuberController npc, bool contratar = false, bool parentScreen = false, bool fromBoxmenu = true)
    {
        if (npc == null)
            npc = Engine.Get().youtuber;

        List<YoutuberController> collabs = Engine.Get().collaborators.Get();
        YoutuberController yc = collabs.Find(c => c.GetID() == npc.GetID());

        if (yc != null || contratar)
        {
            UIController.instance.ShowStats(npc, UIController.EPopup.EventComplete, fromBoxmenu);
        }
        else
        {
            player[0].SetMobileScreen(UIMobileDevice.ScreenType.Friends);
            UIController.instance.ShowScreen(UIController.EPopup.Mobile);
            UIMobileDevice mobileScreen = (UIMobileDevice)UIController.instance.GetScreen(UIController.EPopup.Mobile);

            mobileScreen.friendListBox.SetActive(false);
            mobileScreen.friendInfoBox.SetActive(true);
            mobileScreen.uiFriendInfoBox.FillData(npc);
        }
    }


    /// <summary>
    /// Ignored while the game is paused or time is stopped. During an outside party with no
    /// minigame open, it asks for confirmation. Accepting unsubscribes the handler first, so
    /// further presses do nothing, and then ends the party through Place.
    /// </summary>
    public void quickDissmiss()
    {

        if( Engine.Get().game_paused || Time.timeScale == 0)
        {
            return;
        }

        if ( (MiniGameController.currentMiniGame == null) && instance.isPartyOutside )
        {
            Debug.Log("quick dismiss:" + instance.isPartyOutside);

            UIController.instance.ShowConfirmPopup(LocaleManager.getLiteral("_dismiss_party"), LocaleManager.getLiteral("_aceptar"), LocaleManager.getLiteral("_cancelar"),
                    delegate (bool ok) {
                        if (ok)
                        {
                            InputEventManager.OnAlt1 -= quickDissmiss;
                            instance.OnPartyOutsideFinished();                     
                        }
                    }
                );
        }
    }
    
    /// <summary>
    /// Removing before adding leaves exactly one subscription, however many times this is called.
    /// </summary>
    public void sQuickDissmiss()
    {
        InputEventManager.OnAlt1 -= quickDissmiss;
        InputEventManager.OnAlt1 += quickDissmiss;
    }


    #region SpawnPlayerMethods
    GameObject prefabMom = null;
    GameObject prefabTechnician = null;

    Object arrow0;
    Object arrow1;
    public void ReleaseLoadedPlayers()
    {
        prefabMom = null;
        prefabTechnician = null;
        arrow0 = null;
        arrow1 = null;
    }

    /// <summary>
    /// Prefabs are loaded per scene: Casa1 loads the mom and the first arrow, Casa2 the second
    /// arrow, and every house the technician. Each asynchronous request is waited on before its
    /// asset is read.
    /// </summary>
    public IEnumerator cLoadNeededPlayers()
    {
        prefabMom = null;
        prefabTechnician = null;



        if (Loader.ActualScene == Loader.Escenario.Casa1)
        {
            ResourceRequest asset = Resources.LoadAsync("Prefabs/Player_final_mom");
            yield return asset;
            prefabMom = asset.asset as GameObject;

            asset = Resources.LoadAsync("Prefabs/ArrowAnimationHabitacion0");
            yield return asset;
            arrow0 = asset.asset;
        }
        if (Loader.ActualScene == Loader.Escenario.Casa2)
        {
            ResourceRequest asset = Resources.LoadAsync("Prefabs/ArrowAnimationHabitacion1");
            yield return asset;
            arrow1 = asset.asset;
        }
        if (Loader.IsInHouse())
        {
            ResourceRequest asset = Resources.LoadAsync("Prefabs/Player_final_technician");
            yield return asset;
            prefabTechnician = asset.asset as GameObject;
        }


    }


    // SPAWN PLAYER

    public delegate void OnPlayerSpawned(PlayerStateManager m);


    /// <summary>
    /// Dispatches on the arguments. The special AI types are AI_Mom, AI_MomInHouse, AI_Arrow,
    /// AI_Technician and AI_Xaxa. No youtuber with a non-special AI spawns the user, and a youtuber
    /// with a non-special AI spawns or reuses that youtuber. The mom types go to SpawnMom and
    /// AI_Technician to SpawnTechnician. AI_Arrow and AI_Xaxa reach the exception.
    /// </summary>
    public IEnumerator SpawnPlayer(DAO.Youtuber youtuber = null, System.Type ai = null,  int dresscode=-1, int dresscode_color=-1, OnPlayerSpawned _callback = null)
    {
        if (youtuber == null && (ai==null || (ai != typeof(AI_Mom) && ai != typeof(AI_MomInHouse) && ai != typeof(AI_Arrow) && ai != typeof(AI_Technician) && ai != typeof(AI_Xaxa))  )  )
        {
            // main citizen            
            yield return SpawnUserPlayer(_callback, dresscode, dresscode_color);
        }
        else if (ai == null || (ai != typeof(AI_Mom)  && ai != typeof(AI_MomInHouse) && ai != typeof(AI_Arrow) && ai != typeof(AI_Technician) && ai != typeof(AI_Xaxa)))
        {
            // Other youtubers
            bool friendOnScene = false;
            PlayerStateManager sceneFriend = null;
            // Reuses a friend already in the scene with this id; the user's own id is skipped.
            for( int i = 0; i < friends.Count; ++i)
            {
                if( friends[i] == null || friends[i].youtuber == null || friends[i].youtuber.GetID() == Engine.Get().youtuber.GetID())
                {
                    continue;
                }
                if(friends[i].youtuber.GetID() == youtuber.Id)
                {
                    sceneFriend = friends[i];
                    friendOnScene = true;
                    break;
                }
            }

            // A youtuber already in the player array is reactivated and reused instead of being
            // spawned again.
            if (instance.player != null && instance.IsInPlayers((int)youtuber.Id))
            {
                sceneFriend = instance.GetPlayerFromId(youtuber.Id);
                sceneFriend.gameObject.SetActive(true);
                friendOnScene = true;
            }

            if (!friendOnScene)
            {
                yield return SpawnOtherYoutuber(youtuber, ai, dresscode, dresscode_color, _callback);
            }
            else if (sceneFriend != null)
            {
                AI_Base baseAi = sceneFriend.gameObject.GetComponent<AI_Base>();
                // The character keeps its AI only if that AI is an AI_Talk marked isNarrativa;
                // otherwise the old AI is destroyed and the requested one is added and
                // initialized.
                if (!(baseAi is AI_Talk) || !(baseAi is AI_Talk && (baseAi as AI_Talk).isNarrativa))
                {
                    if (baseAi != null)
                    {
                        Destroy(baseAi);
                    }

                    AI_Base ai_comp = sceneFriend.gameObject.AddComponent(ai) as AI_Base;
                    if (ai_comp is AI_Colaborator)
                    {
                        (ai_comp as AI_Colaborator).colaborator = sceneFriend.youtuber;
                    }
                    ai_comp.Init();
                }

                if (_callback != null)
                {
                    _callback(sceneFriend);
                }
            }
        }
        else if (ai == typeof(AI_Mom) || ai == typeof(AI_MomInHouse))
        {
            yield return SpawnMom(ai, _callback);
        }
        else if (ai == typeof(AI_Technician))
        {
            yield return SpawnTechnician( _callback);
        }
        else
        {
            throw new System.NotImplementedException("Cacha not yet implemented!");
        }

        
    }

    /// <summary>
    /// Spawns the mom only in Casa1, and only when her prefab and a door exist. The agent is
    /// disabled while the character is placed, warped to the door and enabled again. She is
    /// referenced by momReference, not added to friends. Only AI_Mom enters the house and receives
    /// the to-do list; AI_MomInHouse just initializes.
    /// </summary>
    IEnumerator SpawnMom(System.Type ai_type, OnPlayerSpawned _callback = null)
    {
        if (Loader.ActualScene != Loader.Escenario.Casa1)
        {
            yield break;
        }
        
        if( prefabMom == null)
        {
            yield break;
        }

        TDoor _door = instance.tObjects.Find(o => o is TDoor) as TDoor;
        if (_door == null)
        {
            yield break;
        }
    
        GameObject playerMom = Instantiate(prefabMom, _door.trEndPosition.position, _door.trEndPosition.rotation);
        playerMom.name = "Youtuber_MOM";

        NavMeshAgent navMeshAgent = playerMom.GetComponent<NavMeshAgent>();
        navMeshAgent.enabled = false;

        PlayerStateManager psManager = playerMom.GetComponent<PlayerStateManager>();
        psManager.uiBubble.enabled = false;
        psManager.chrMoveto.GetAgent().Warp(_door.trEndPosition.position);

        navMeshAgent.enabled = true;
        psManager.Initialize(-1);
        psManager.isMom = true;
        psManager.isFriend = true;
        psManager.uiBubble.enabled = true;

        momReference = psManager;

        // The Estropajo child under the right hand bone is looked up once and hidden by default.
        if (psManager.estropajo == null)
        {
            Transform scourer = psManager.GetBipedbones().handBoneR.Find("Estropajo");
            if (scourer != null)
            {
                psManager.estropajo = scourer.gameObject;
            }
            if (psManager.estropajo != null)
            {
                psManager.estropajo.SetActive(false);
            }
        }

        AI_Base aiMom = playerMom.AddComponent(ai_type) as AI_Base;

        if (aiMom is AI_Mom)
        {
            psManager.ChangeState(EPlayerStates.PS_EnterHouse);
            (aiMom as AI_Mom).SetTodo(instance.GetEngine().unexpectedIntruders.momBehaviour);
        }
        aiMom.Init();

        psManager.currentAI = aiMom;

        if(_callback != null)
        {
            _callback(psManager);
        }
       
    }

    /// <summary>
    /// Spawns the technician at the door's end point, adds him to friends, and points his AI at the
    /// intruder object, which must be a TComputer.
    /// </summary>
    IEnumerator SpawnTechnician(OnPlayerSpawned _callback = null)
    {
        TDoor _door = instance.tObjects.Find(o => o is TDoor) as TDoor;


        GameObject playerMom = Instantiate(prefabTechnician, _door.trEndPosition.position, _door.trEndPosition.rotation);
        playerMom.name = "Youtuber_Technician";

        NavMeshAgent navMeshAgent = playerMom.GetComponent<NavMeshAgent>();
        navMeshAgent.enabled = false;

        PlayerStateManager psManager = playerMom.GetComponent<PlayerStateManager>();
        psManager.uiBubble.enabled = false;
        psManager.chrMoveto.GetAgent().Warp(_door.trEndPosition.position);

        navMeshAgent.enabled = true;
        psManager.Initialize(-1);
        psManager.isTechnician = true;
        psManager.isFriend = true;

        instance.friends.Add(psManager);
        
        psManager.ChangeState(EPlayerStates.PS_EnterHouse);

        AI_Base aiMom = playerMom.AddComponent(typeof(AI_Technician)) as AI_Base;
        (aiMom as AI_Technician).SetObj((TComputer)instance.GetEngine().unexpectedIntruders.tObject);
        aiMom.Init();

        psManager.currentAI = aiMom;

        if (_callback != null)
        {
            _callback(psManager);
        }
        yield break;
    }

    /// <summary>
    /// Returns a copy of the avatar with a fixed white torso and fixed legs. Males get leg
    /// variation 0 from sex 0 items, everyone else variation 2 from sex 1 items. The original
    /// avatar is left unchanged.
    /// </summary>
    public AvatarData GetOldAvatar(AvatarData originalAvatar)
    {
        AvatarData aviData = originalAvatar.GetCopy();

        Cloth_item cpiece = ClothDAO.GetCloth(CustomizerDAO.ClothType.torso).Find(
        (Cloth_item c) =>
        {
            return ((c.Model == (long)EModel.monoblanco) && (c.Variation == 0) && (c.Color == 0));
        }
         );
        aviData.SetPiece(CustomizerDAO.ClothType.torso, (int)cpiece.Model);
        aviData.SetVariation(CustomizerDAO.ClothType.torso, (int)cpiece.Variation);
        aviData.SetColor(CustomizerDAO.ClothType.torso, (int)cpiece.Color);


        Cloth_item lpiece;
        if (aviData.sex == AvatarData.ESex.Male)
        {
            lpiece = ClothDAO.GetCloth(CustomizerDAO.ClothType.legs).Find(c => c.Model == ((long)EModel.leg_2) && (c.Variation == 0) && (c.Color == 0) && c.Sex == 0);
        }
        else
        {
            lpiece = ClothDAO.GetCloth(CustomizerDAO.ClothType.legs).Find(c => c.Model == ((long)EModel.leg_2) && (c.Variation == 2) && (c.Color == 0) && c.Sex == 1);
        }

        aviData.SetPiece(CustomizerDAO.ClothType.legs, (int)lpiece.Model);
        aviData.SetVariation(CustomizerDAO.ClothType.legs, (int)lpiece.Variation);
        aviData.SetColor(CustomizerDAO.ClothType.legs, (int)lpiece.Color);

        return aviData;
    }


    /// <summary>
    /// Builds a copy with a random torso, legs and shoes matching the dresscode, colour and sex. If
    /// the torso chosen is a rainbow piece, its own colour is used to pick legs and shoes so they
    /// match. A slot with no candidates keeps its current piece.
    /// </summary>
    public AvatarData GetNewAvatarFromDresscodes(AvatarData originalAvatar, int dresscode, int dresscode_color)
    {
        AvatarData avData = originalAvatar.GetCopy();

        // torso
        List<Cloth_item> piezasPosiblesTorso = ClothDAO.GetCloth(CustomizerDAO.ClothType.torso, dresscode, dresscode_color, (int)avData.sex);
        Cloth_item chosenPiece = SetRandomPiece(avData, CustomizerDAO.ClothType.torso, piezasPosiblesTorso);
        // if we choosed a shirt auto combination we update color
        if (chosenPiece != null && chosenPiece.Dresscode == (int)EventDAO.DressCode.Arco_iris)
        {
            dresscode_color = (int)chosenPiece.Dresscode_color;
        }

        // legs        
        List<Cloth_item> legsPossible = ClothDAO.GetCloth(CustomizerDAO.ClothType.legs, dresscode, dresscode_color, (int)avData.sex);
        SetRandomPiece(avData, CustomizerDAO.ClothType.legs, legsPossible);

        // shoes
        List<Cloth_item> shoesPosible = ClothDAO.GetCloth(CustomizerDAO.ClothType.shoes, dresscode, dresscode_color, (int)avData.sex);
        SetRandomPiece(avData, CustomizerDAO.ClothType.shoes, shoesPosible);

        return avData;
    }


    /// <summary>
    /// Instantiates the youtuber parked at y -100 with the agent off, then warps it to the door end
    /// point, or to the entrance when there is no door. The rainbow-plus-versatile pair selects
    /// kitchen clothes, any other dresscode except -1 builds a random outfit, and -1 keeps the
    /// stored avatar.
    /// </summary>
    IEnumerator SpawnOtherYoutuber(DAO.Youtuber youtuber, System.Type ai_type, int dresscode=-1, int dresscode_color=-1, OnPlayerSpawned _callback = null)
    {
        GameObject playerFriend = Instantiate(prefabPlayer, new Vector3(0, -100, 0), Quaternion.identity);
        playerFriend.name = "Youtuber_" + youtuber.Name;

        NavMeshAgent navMeshAgent = playerFriend.GetComponent<NavMeshAgent>();
        navMeshAgent.enabled = false;
        // Parking pos for youtuber
        playerFriend.transform.position = new Vector3(0, -100, 0);

        PlayerStateManager psManager = playerFriend.GetComponent<PlayerStateManager>();

        TDoor _door = instance.tObjects.Find(o => o is TDoor) as TDoor;

        if (_door != null && _door.trEndPosition != null)
        {
            psManager.chrMoveto.GetAgent().Warp(_door.trEndPosition.position);
        }
        else if (actionPositions != null && actionPositions.trDoorEntrance != null)
        {
            psManager.chrMoveto.GetAgent().Warp(actionPositions.trDoorEntrance.position);
        }

        psManager.uiBubble.enabled = false;

        YoutuberController yc = YoutuberDAO.GetYoutuberController((int)youtuber.Id);

        AvatarData realAvData = yc.avatar.GetCopy();

        if (dresscode == (int)EventDAO.DressCode.Arco_iris && dresscode_color == (int)EventDAO.DressCodeColor.versatil)
        {
            realAvData.SetRopaDeCocina();
        }
        else if (dresscode != -1)
        {
             realAvData = GetNewAvatarFromDresscodes(realAvData, dresscode, dresscode_color);
        }

        psManager.customizer.Customize(realAvData, null, true);

        navMeshAgent.enabled = true;
        psManager.Initialize((int)youtuber.Id);
        psManager.isFriend = true;
        psManager.uiBubble.enabled = true;
        instance.friends.Add(psManager);

        // Only scenes with a door make the youtuber walk in; elsewhere it stays where it was
        // warped.
        if (_door != null)
        {
            // if there is a door in scene we set it in
            psManager.ChangeState(EPlayerStates.PS_EnterHouse);
        }

        // If wanted to add something to youtuber after spawing for example AI_Talk ai:
        if (ai_type != null)
        {
            AI_Base ai_comp = playerFriend.AddComponent(ai_type) as AI_Base;

            if (ai_comp is AI_Colaborator)
            {
                (ai_comp as AI_Colaborator).colaborator = psManager.youtuber;
            }

            psManager.currentAI = ai_comp;
            ai_comp.Init();
        }

        if (_callback != null)
        {
            _callback(psManager);
        }
        yield break;
    }

    /// <summary>
    /// Picks one candidate uniformly; Random.Range with ints excludes the maximum, so the index
    /// runs from 0 to Count-1. Model, variation and colour are copied into the avatar, and the
    /// chosen item is returned. Nothing is changed for an empty or null list.
    /// </summary>
    DAO.Cloth_item SetRandomPiece(AvatarData a, CustomizerDAO.ClothType type, List<DAO.Cloth_item> possibles)
    {
        if (possibles == null || possibles.Count == 0)
        {
            return null;
        }

        possibles = possibles.FindAll(p => p != null);

        DAO.Cloth_item c = possibles[UnityEngine.Random.Range(0, possibles.Count)];

        a.SetPiece(type, (int)c.Model);
        a.SetVariation(type, (int)c.Variation);
        a.SetColor(type, (int)c.Color);

        return c;
    }

    /// <summary>
    /// Creates the user's character at the starting transform from actionPositions, or, when that
    /// is missing, at the PlayerSpawn marked isMainPlayer. Either way, player becomes a new
    /// one-element array before the customization coroutine runs. Dresscode handling matches
    /// SpawnOtherYoutuber.
    /// </summary>
    IEnumerator SpawnUserPlayer(OnPlayerSpawned _callback = null, int dresscode = -1, int dresscode_color = -1)
    {
        // Instanciate Player
        if ((actionPositions == null) || (actionPositions.trStartingPlayer == null))
        {
            PlayerSpawn spawn = spawns.Find(obj => obj.isMainPlayer);

            if (spawn != null)
            {
                GameObject newYT = Instantiate(prefabPlayer, spawn.transform.position, spawn.transform.rotation);
                newYT.name = "Youtuber_" + engine.youtuber.name;
                PlayerStateManager psManager = newYT.GetComponent<PlayerStateManager>();

                player = new PlayerStateManager[1];
                player[0] = psManager;

                AvatarData realAvData = Engine.Get().youtuber.avatar.GetCopy();

                if (dresscode == (int)EventDAO.DressCode.Arco_iris && dresscode_color == (int)EventDAO.DressCodeColor.versatil)
                {
                    realAvData.SetRopaDeCocina();
                }
                else if (dresscode != -1)
                {
                    realAvData = GetNewAvatarFromDresscodes(realAvData, dresscode, dresscode_color);
                }

                yield return StartCoroutine(player[0].customizer.cCustomize(realAvData, null, true, false));
                // On the spawn-point path the agent is warped to the spawn position after
                // customization and before initialization.
                psManager.chrMoveto.GetAgent().Warp(spawn.transform.position);
                player[0].Initialize(engine.youtuber.GetID());
            }
        }
        else
        {

            GameObject newYT = Instantiate(prefabPlayer, actionPositions.trStartingPlayer.position, actionPositions.trStartingPlayer.rotation);
            newYT.name = "Youtuber_" + engine.youtuber.name;
            PlayerStateManager psManager = newYT.GetComponent<PlayerStateManager>();

            player = new PlayerStateManager[1];
            player[0] = psManager;

            AvatarData realAvData = Engine.Get().youtuber.avatar.GetCopy();

            if( dresscode == (int)EventDAO.DressCode.Arco_iris && dresscode_color == (int)EventDAO.DressCodeColor.versatil)
            {
                realAvData.SetRopaDeCocina();
            }
            else if(dresscode!=-1)
            {
                realAvData = GetNewAvatarFromDresscodes(realAvData, dresscode, dresscode_color);
            }
            
            yield return StartCoroutine(player[0].customizer.cCustomize(realAvData, null, true, false));
            player[0].Initialize(engine.youtuber.GetID());
        }

        if (_callback != null)
        {
            _callback(player[0]);
        }

    }

    /// <summary>
    /// Places a youtuber at a PlayerSpawn; a spawner that overrides the dresscode replaces both
    /// values. The outfit is always built through GetNewAvatarFromDresscodes from the youtuber's
    /// stored avatar. The character is added to friends, and the spawner receives it through
    /// SetupPlayer.
    /// </summary>
    public IEnumerator SpawnOtherYoutuber(DAO.Youtuber youtuber, PlayerSpawn spawner, int dresscode = -1, int dresscode_color = -1, OnPlayerSpawned _callback = null)
    {
        if (spawner != null)
        {
            if( spawner.overrideDresscode)
            {
                dresscode = (int)spawner.dresscode; 
                dresscode_color = (int)spawner.color;
            }
        }


        GameObject playerFriend = Instantiate(prefabPlayer, new Vector3(0, -100, 0), Quaternion.identity);
        playerFriend.name = "Youtuber_" + youtuber.Name;

        NavMeshAgent navMeshAgent = playerFriend.GetComponent<NavMeshAgent>();
        navMeshAgent.enabled = false;
        // Parking pos for youtuber
        playerFriend.transform.position = new Vector3(0, -100, 0);

        PlayerStateManager psManager = playerFriend.GetComponent<PlayerStateManager>();
        psManager.uiBubble.enabled = false;


        AvatarData newAvatar = GetNewAvatarFromDresscodes(YoutuberDAO.GetYoutuberController((int)youtuber.Id).avatar, dresscode, dresscode_color);
        psManager.customizer.Customize(newAvatar, null, false);
        


        navMeshAgent.enabled = true;
        psManager.Initialize((int)youtuber.Id);
        psManager.isFriend = true;
        psManager.uiBubble.enabled = true;
        instance.friends.Add(psManager);

        if (spawner != null)
        {
            psManager.chrMoveto.GetAgent().Warp(spawner.transform.position);
            psManager.transform.rotation = spawner.transform.rotation;
            spawner.SetupPlayer(psManager);
        }

        if (_callback != null)
        {
            _callback(psManager);
        }
        yield break;
    }

    #endregion

}
