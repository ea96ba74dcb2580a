/*
 * Manages the game's UI: the canvases, the full-size screens loaded on demand, and a queue of
 * popups that are shown one at a time. GetScreen loads each screen prefab from Resources the first
 * time its EPopup is asked for and stores the instance in popups. If an inactive screen goes more
 * than 40 seconds without being requested again, a later GetScreen call destroys it. ShowScreen
 * plays the current screen's exit animation and then starts InternalShowScreen, which pauses the
 * engine, loads and shows the new screen, and records it in activePopup (the previous one goes to
 * lastPopup). Show*Popup methods add data to queuePopups, and Update hands them to
 * CheckQueuePopups only when gameplay allows it. Awake must run before any screen call, because it
 * allocates popups.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using DAO;

public class UIController : MonoBehaviour
{
    /// <summary>
    /// Every value except Empty is used directly as an index into popups and as a key into
    /// screenPrefabs. Values from Friends onward count up by one from 0, so inserting a value
    /// shifts every index after it.
    /// </summary>
    public enum EPopup
    {
        Empty = -1,
        Friends = 0,
        CreateVideo,
        Food,
        ProductionPhase,
        Shop,
        Party,
        Channel,
        Options,
        Courses,
        Closet,
        VdeoDetail,
        Promote,
        Stats,
        CollectionGames,
        MiniGames,
        Creativity,
        SellItem,
        Work,
        Selfie,
        TimeWait,
        InfoPC,
        InfoHouse,
        CollectionConsoles,
        Mobile,
        ExamPreview,
        EventComplete,
        MissionBrief,
        VideoResult,
        VideoComments,
        Promocionar,
        VideoCardsGame,
        CourseResults,
        WeeklyExpenses,
        CardsAlbum,
        Talents,
        CollectionMusic,
        Concert,
        ConcertResult,
        CreativityMusic,
        CreateComposition,
		Despensa,
		CollectionRecetas,
		CrearReceta,
		DesafioCocina,
		Recetario,
		DesafioCocinaResult,

		MissionPopup,
        Networks,
		EncargosNetwork,
            NewCard
    }

	/// <summary>
	/// Each canvas is toggled as a whole by the Show/Hide canvas methods below, so disabling one
	/// hides everything drawn on it.
	/// </summary>
	[Header("Canvas")]
	public Canvas canvasHUD;
	public Canvas canvasExtra;
	public Canvas canvasNotification;
	public Canvas canvasScreens;
	public Canvas canvasPopups;
	public Canvas canvasTutorial;

	/// <summary>
	/// Filled in Awake from the CanvasScaler on the canvas of the same name.
	/// </summary>
	[HideInInspector] public CanvasScaler canvasScalerHUD;
	[HideInInspector] public CanvasScaler canvasScalerExtra;
	[HideInInspector] public CanvasScaler canvasScalerNotification;
	[HideInInspector] public CanvasScaler canvasScalerScreens;
	[HideInInspector] public CanvasScaler canvasScalerPopups;
	[HideInInspector] public CanvasScaler canvasScalerTutorial;

	/// <summary>
	/// Cache used by the instance getter and cleared in OnDestroy.
	/// </summary>
	private static UIController _instance = null;

	#region REFERENCES
	[Header("UI references")]
	public UIGame				uiGame;
    public GameObject			uiGameOver;

	public Transform screenscontainer;
	public Transform HoverContainer;

	/// <summary>
	/// Holds the screen that the current one replaced, so HideAndActiveLastScreen and
	/// HideActiveScreen can go back to it. ShowScreen leaves it unchanged when the target is
	/// VdeoDetail, so the details screen returns to whatever was open before it.
	/// </summary>
	public UIGenericScreen lastPopup;
	/// <summary>
	/// The screen most recently brought in by InternalShowScreen. It is not cleared when that
	/// screen goes out, so it can point to an inactive object.
	/// </summary>
	public UIGenericScreen activePopup;
    
	public UINotificationsManager					uiNotificationsManager;

	#endregion

	#region CAMERAS
	[Header("Cameras")]
	public Camera			uiCamera;                       //camara ortogonal del HUD
	public SelfieCamera     selfieCamera;					//Camara para selfies
	#endregion

	//Variables
	private Sprite friendFace;										//sirve para guardar el avatar
	private Sprite oldMeFace;										//sirve para guardar el avatar
	/// <summary>
	/// Measured in seconds of Time.realtimeSinceStartup, so it keeps counting while the game is
	/// paused.
	/// </summary>
	private const int ScreenDiscardTime = 40;		//cada 40 segs se descargan las pantallas no usadas
	/// <summary>
	/// Maps each screen type to the realtime at which GetScreen last requested it.
	/// CheckScreenDiscardTimes reads it to decide which screens to destroy.
	/// </summary>
	public Dictionary<EPopup, float> screenTimeTable = new Dictionary<EPopup, float> ();


	/// <summary>
	/// Each path is appended to "New_GUI/" and loaded with Resources.Load. Promote and Promocionar
	/// share a prefab path but still get separate instances, because instances are stored per enum
	/// slot.
	/// </summary>
	public Dictionary<EPopup, String> screenPrefabs = new Dictionary<EPopup, String>()
	{
		{EPopup.Empty,""},
		{EPopup.Friends,"UIFriends/UIFriends"},
		{EPopup.CreateVideo,"UIcreateVideo/UICreateVideo"},
		{EPopup.Food,"UIFood/UIFood"},
		{EPopup.ProductionPhase,""},
		{EPopup.Shop,"UIShop/UIMonitorShop"},
		{EPopup.Party,""},
		{EPopup.Channel,"UIChannel/UIChannel"},
		{EPopup.Options,"UIOptions/UIOptions"},
		{EPopup.Courses,"UICourse/UICourse"},
		{EPopup.Closet,"UICloset/UICloset"},
		{EPopup.VdeoDetail,"UIVideoDetails/UIVideoDetails"},
		{EPopup.Promote,"UIPromocionar/UIPromocionar"},
		{EPopup.Stats,"UIProfile/UIMyInfo"},
		{EPopup.CollectionGames,"UIClosetGames/UIGameCollection"},
		{EPopup.MiniGames,"UIVideoMiniGame"},
		{EPopup.Creativity,"UICreativity/UICreativity"},
		{EPopup.SellItem,"UISellItem/UISellItem"},
		{EPopup.Work,"UIWork/UIWork"},
		{EPopup.Selfie,"UISelfie/UISelfie"},
		{EPopup.TimeWait,"UITime/UITime"},
		{EPopup.InfoPC,"UIInfoPc/UIInfoPc"},
		{EPopup.InfoHouse,"UIInfoHouse/UIInfoHouse"},
		{EPopup.CollectionConsoles,"UIClosetConsoles/UIClosetConsoles"},
		{EPopup.Mobile,"UIMobile/UIMobile"},
		{EPopup.ExamPreview,"UIInfoExamen/UIInfoExamen"},
		{EPopup.EventComplete,"UICompleteEvent/UICompleteEvent"},
		{EPopup.MissionBrief,"UIGame/UIInfoMission"},
		{EPopup.VideoResult,"UIResultadoVideo/UIResultadoVideo"},
		{EPopup.VideoComments,"UIComentarios/UIComentarios"},
		{EPopup.Promocionar,"UIPromocionar/UIPromocionar"},
		{EPopup.VideoCardsGame,"UIVideoCardsGame/UIVideoCardsGame"},
		{EPopup.CourseResults,"UIResultadoVideo/UIResultadoCurso"},
		{EPopup.WeeklyExpenses,"UIInfoGastos/UIInfoGastos"},
		{EPopup.CardsAlbum,"UIProfile/UIAlbum"},
		{EPopup.Talents,"UIProfile/UITalents"},
			//MUSIC
		{EPopup.CollectionMusic,"Music/MusicLibrary/UIMusicCollection"},
		{EPopup.Concert,"Music/MusicConcert/UIConcert"},
		{EPopup.ConcertResult,"Music/MusicConcert/UIConcertResult"},
		{EPopup.CreativityMusic,"Music/MusicCreativity/UICreativityMusic"},
		{EPopup.CreateComposition,"Music/MusicComposicion/UIComposition"},
			//COOKING
		{EPopup.Despensa,"Cocina/CookingDespensa/UIDespensa"},
		{EPopup.CollectionRecetas,"Cocina/CookingLibrary/UICookingCollection"},
		{EPopup.CrearReceta,"Cocina/CookingCrearReceta/UICrearReceta"},
		{EPopup.DesafioCocina,"Cocina/CookingDesafioCocina/UIDesafioCocina"},
		{EPopup.Recetario,"Cocina/CookingRecetario/UIRecetario"},
		{EPopup.DesafioCocinaResult,"Cocina/CookingDesafioCocina/UIDesafioCocinaResult"},
		{EPopup.MissionPopup,"UIMissions/UIMissions"},
		{EPopup.Networks,"UINetworks/UINetworks"},
		{EPopup.EncargosNetwork,"UIEncargos/UIEncargos"},
		{EPopup.NewCard,"UIProfile/UINewCard" }
	};

	
	
	/// <summary>
	/// Popups placed in the scene and referenced here, not loaded on demand. CheckQueuePopups and
	/// the Show methods drive them directly.
	/// </summary>
	[Header("Popups")]
	public UIGenericPopup					popBi;
	public UIGenericPopup					popupMark;
	public UIGenericPopupLevelup			popLevelup;
	public UIGenericPopupRival				popRival;
    public UIGenericPopupMiniHistoria       popMiniHistorias;
    public UIStrikeResolvePopup				popup_resolve;
	public UIAssignEncargo					assignEncargo;
	public UIMenuConfirmation               globalAlertPopup;
	public UIGenericPopupCPM				pupupCPM;
	public GameObject						notificationLevelUp;
	/// <summary>
	/// Set by ShowLevelNotification and cleared by HideLevelNotification.
	/// </summary>
	public bool								hasleveledup;

	[Space(5)]
	public GameObject						screenLoadingAlert;

	/// <summary>
	/// One slot per enum value, indexed by the EPopup integer. A null slot means that screen has
	/// not been loaded yet or has been destroyed.
	/// </summary>
	[HideInInspector] public UIGenericScreen[] popups;
	[HideInInspector] public UITutorial	tutorial;

	/// <summary>
	/// Reset to defaults in Initialize. pc_group_selected picks which TComputer
	/// ShowCreativityScreen uses.
	/// </summary>
	[HideInInspector] public bool openStore;
	[HideInInspector] public bool openVideoEditor;
	[HideInInspector] public int pc_group_selected;

	/// <summary>
	/// Finds the scene instance the first time it is needed, and again after OnDestroy clears the
	/// cache. Returns null if no UIController exists in the scene.
	/// </summary>
	public static UIController instance
	{
		get
		{
			if (_instance == null) {
				_instance = UnityEngine.Object.FindObjectOfType (typeof(UIController)) as UIController;
			}
			return _instance;
		}
	}

	/// <summary>
	/// Subscribes the disk-full handler, which OnDestroy removes. HideLevelNotification reads
	/// uiGame and notificationLevelUp, so both must be assigned in the inspector before Awake runs.
	/// </summary>
	public void Awake()
	{
        SaveGameDataManager.DiskFullExceptionAction += ShowDiskFullAdvise;
		// The array length is the number of enum values, Empty included.
		popups								= new UIGenericScreen[System.Enum.GetValues(typeof( EPopup )).Length];
		canvasScalerHUD						= canvasHUD.GetComponent<CanvasScaler>();
		canvasScalerExtra					= canvasExtra.GetComponent<CanvasScaler>();
		canvasScalerNotification			= canvasNotification.GetComponent<CanvasScaler>();
		canvasScalerScreens					= canvasScreens.GetComponent<CanvasScaler>();
		canvasScalerPopups					= canvasPopups.GetComponent<CanvasScaler>();
		canvasScalerTutorial					= canvasTutorial.GetComponent<CanvasScaler>();
		screenLoadingAlert.SetActive(false);
		HideLevelNotification();
	}

	/// <summary>
	/// Destroys every screen loaded so far and removes its time entry, so a new session starts with
	/// nothing loaded. After that it initialises the notification manager if one is assigned.
	/// </summary>
	public void Initialize()
	{
		openStore				= false;
		openVideoEditor			= false;
		pc_group_selected		= 0;
		RemoveAllScreensAtStart();
        if (uiNotificationsManager != null)
        {
            uiNotificationsManager.Init();
        }

    }

    /// <summary>
    /// Reset calls tutorial.Reset, so it depends on Start having already run.
    /// </summary>
    void Start()
	{
		tutorial = GetComponentInChildren<UITutorial>();
	}

	void setUISizes()
	{
	}

    void OnDestroy()
	{
		_instance							= null;
        SaveGameDataManager.DiskFullExceptionAction -= ShowDiskFullAdvise;
    }

    /// <summary>
    /// Returns the UI to a neutral state: caches cleared, each persistent popup closed without its
    /// exit callbacks, pending queued popups discarded, and HUD alerts hidden. Loaded screens are
    /// kept; Initialize is the method that destroys them.
    /// </summary>
    public void Reset()
    {
        friendFace						= null;
        oldMeFace						= null;
        openStore						= false;
        openVideoEditor				    = false;

		if (popBi != null) popBi.OutSilent();

		if (popLevelup != null) popLevelup.OutSilent();
		if (popMiniHistorias != null) popMiniHistorias.OutSilent();

        if (popRival != null) popRival.OutSilent();

		// Everything still waiting in the queue is dropped, not shown later.
		if (queuePopups != null)queuePopups.Clear();

		if (popup_resolve != null) popup_resolve.Close();

		if(assignEncargo!=null)assignEncargo.Close();

		if(globalAlertPopup != null) globalAlertPopup.Out();

		if(pupupCPM != null) pupupCPM.OutSilent();
		
		HideLevelNotification();

		if(uiGame.userInfo != null) uiGame.userInfo.expensesAlert.SetActive (false);

		if (uiGame.uiRec != null) uiGame.uiRec.alert_strikes.SetActive (false);

        UISpawner.Reset();

		tutorial.Reset();
	}

	/// <summary>
	/// The notification manager is turned back on only inside the house, while HideSupCanvasHUD
	/// always turns it off.
	/// </summary>
	public void ShowSupCanvasHUD()
	{
		Animator anim						= uiGame.GetComponent<Animator>();
		if (anim != null) 
		{
			anim.SetTrigger("InSupCanvas");
		}

		if (Loader.IsInHouse ()) {
			instance.uiNotificationsManager.gameObject.SetActive (true);		
		}
	}

	public void HideSupCanvasHUD()
	{
		Animator anim						= uiGame.GetComponent<Animator>();
		if (anim != null) 
		{
			anim.SetTrigger("OutSupCanvas");
		}
		instance.uiNotificationsManager.gameObject.SetActive (false);
	}

	/// <summary>
	/// The "In" trigger fires only when the HUD canvas was actually disabled before, so repeated
	/// calls do not replay the animation. The extra canvas is enabled with it either way.
	/// </summary>
	public void ShowCanvasHUD()
	{
		bool old						= canvasHUD.enabled;
		canvasHUD.enabled				= true;
		canvasExtra.enabled				= true;
		if (old != canvasHUD.enabled) 
		{
			Animator anim						= uiGame.GetComponent<Animator>();
			if (anim != null) 
			{
				anim.SetTrigger("In");
			}
		}
	}

	/// <summary>
	/// Same as ShowCanvasHUD in reverse: "Out" fires only on a real change from enabled to
	/// disabled.
	/// </summary>
	public void HideCanvasHUD()
	{
		bool old						= canvasHUD.enabled;
		canvasHUD.enabled				= false;
		canvasExtra.enabled				= false;
		if (old != canvasHUD.enabled) 
		{
			Animator anim						= uiGame.GetComponent<Animator>();
			if (anim != null) 
			{
				anim.SetTrigger("Out");
			}
		}
	}

	public void ShowCanvasScreens()
	{
		canvasScreens.enabled			= true;
	}

	public void HideCanvasScreens()
	{
		canvasScreens.enabled			= false;
	}

	/// <summary>
	/// The popup and notification canvases are always switched together.
	/// </summary>
	public void ShowCanvasPopups()
	{
		canvasPopups.enabled			= true;
		canvasNotification.enabled		= true;
	}

	public void HideCanvasPopups()
	{
		canvasPopups.enabled			= false;
		canvasNotification.enabled		= false;
	}

	public void ShowCanvasTutorial()
	{
		canvasTutorial.enabled			= true;
	}

	public void HideCanvasTutorial()
	{
		canvasTutorial.enabled			= false;
	}

	/// <summary>
	/// Checks the screen's own active flag (activeSelf), unlike IsScreenLoadedAndActive, which also
	/// requires its parents to be active. A screen that was never loaded counts as inactive.
	/// </summary>
	public bool IsScreenActive(EPopup type)
	{
		return popups[(int)type] != null && popups[(int)type].gameObject.activeSelf;
	}

	public bool isMobileActive()
	{
		return IsScreenActive (EPopup.Mobile);
	}

	/// <summary>
	/// Time may resume only if no loaded, active screen has StopsTime set and the options box in
	/// the HUD is closed. The first blocking screen found returns false.
	/// </summary>
	public bool canResumeTime()
	{
		foreach (UIGenericScreen gs in popups) 
		{
			if (gs != null && gs.StopsTime == true && gs.gameObject != null && gs.gameObject.activeSelf == true) 
			{
				return false;
			}
		}

		if (uiGame.uiBoxOptions.activeSelf ) {
			return false;
		}
		return true;
	}

	/*
	/////////////////////////
	//  S C R E E N    H A N D L E	
	/////////////////////////
	*/
	public void ShowScreen(EPopup pop, Action callback= null)
	{

		// Any visible persistent popup is closed without its callbacks first, so a new screen
		// never opens underneath one.
		if (IsTherePopupVisible ()) 
		{
			if (popBi.isVisible) popBi.OutSilent ();
			if (popRival.isVisible) popRival.OutSilent ();
			if (popupMark.isVisible) popupMark.OutSilent ();
			if (popLevelup.isVisible) popLevelup.OutSilent ();
            if (popMiniHistorias.isVisible) popMiniHistorias.OutSilent();
			if (pupupCPM.isVisible) pupupCPM.OutSilent ();
		}

		// When activePopup is set but its object is inactive, the request is dropped: nothing
		// loads and the loading alert is hidden. For the two collection screens, the shelf
		// camera's closing transition is also started.
		if (activePopup != null && !activePopup.gameObject.activeSelf) 
		{
			if (pop == EPopup.CollectionGames || pop == EPopup.CollectionConsoles) {
				Game.instance.GetEngine().gamesShelf.StartCloseCameraTransition ();
			}

			screenLoadingAlert.SetActive(false);
			return;	
		}
		
		// Empty means "close the current screen" and loads nothing.
		if (pop == EPopup.Empty) 
		{
			if(activePopup != null)
				activePopup.Out();
		}else
		{
			// If a screen other than VideoCardsGame, CreateVideo or Shop is visible, it animates
			// out first and the new screen starts loading only in Out's completion callback. Those
			// three are left on screen while the new one loads over them.
			if(activePopup != null && activePopup.gameObject.activeSelf)
			{
				if(popups[(int)EPopup.VideoCardsGame] == null || activePopup != popups[(int)EPopup.VideoCardsGame])
				{
					if(popups[(int)EPopup.CreateVideo] == null || activePopup != popups[(int)EPopup.CreateVideo])
					{
                        if (popups[(int)EPopup.Shop] == null || activePopup != popups[(int)EPopup.Shop])
                        {
                            if (pop != EPopup.VdeoDetail)
                                lastPopup = activePopup;

                            activePopup.Out(() =>
                                {
                                    // Stopping a pending show means only the latest request
                                    // completes. The callback of the request that was stopped
                                    // never runs.
                                    if (_internalShowscreenRoutine != null)
                                        StopCoroutine(_internalShowscreenRoutine);

                                    _internalShowscreenRoutine = StartCoroutine(InternalShowScreen(pop, callback));
                                }
                            );
                            return;
                        }
					}
				}
			}

            // This path runs when no screen is visible or one of the three exempt screens is. The
            // circular menu is removed, and lastPopup is cleared unless the target is VdeoDetail.
            UISpawner.RemoveMenu();

            if (pop != EPopup.VdeoDetail)
				lastPopup = null;

            if (_internalShowscreenRoutine != null)
                StopCoroutine(_internalShowscreenRoutine);

            _internalShowscreenRoutine = StartCoroutine(InternalShowScreen(pop, callback));
       }
	}

    /// <summary>
    /// Non-null while a show is in progress. ShowPause checks it so the pause screen is not opened
    /// in the middle of a load.
    /// </summary>
    Coroutine _internalShowscreenRoutine = null;
    /// <summary>
    /// Pauses the engine, shows the loading alert, and waits three frames so the alert is drawn
    /// before the synchronous Resources load in GetScreen. Then it brings the screen in and runs
    /// the callback one frame after In.
    /// </summary>
    private IEnumerator InternalShowScreen(EPopup pop, Action callback = null)
    {
        if (Engine.Get() != null && Engine.Get().game_paused == false)
        {
            Engine.Get().pause();
        }

        screenLoadingAlert.SetActive(true);

        yield return null;
        yield return null;
        yield return null;

        GetScreen(pop);
        activePopup = popups[(int)pop];

        // The engine stays paused only for screens whose StopsTime is true. Other screens let the
        // game resume as soon as they are loaded.
        if (!activePopup.StopsTime && Engine.Get() != null && Engine.Get().game_paused)
        {
            Engine.Get().resume();
        }

        if (activePopup != null)
        {
            activePopup.In();
            SoundManager.playSound("show_popup");
        }
		

        screenLoadingAlert.SetActive(false);

        // This extra frame lets the screen's In run before the caller's callback configures it.
        yield return null;

        if (callback != null)
            callback();

        _internalShowscreenRoutine = null;
    }

    /// <summary>
    /// Unlike IsScreenActive, this also requires every parent to be active (activeInHierarchy).
    /// </summary>
    public bool IsScreenLoadedAndActive(EPopup type)
	{
		return popups[ (int)type ] != null && popups[ (int)type ].gameObject.activeInHierarchy;
	}

	/// <summary>
	/// Returns the instance cached in popups. If the slot is empty, it loads the prefab, parents it
	/// under screenscontainer without keeping world position, and leaves it inactive until someone
	/// calls In. If the prefab is missing, it logs a warning and returns null. Each call also
	/// refreshes the type's timestamp and runs the discard check, so idle screens are only ever
	/// freed as a side effect of some GetScreen call.
	/// </summary>
	public UIGenericScreen GetScreen(EPopup type)
	{
		if (type == EPopup.Empty)
			return null;
		
		if (popups[ (int)type ] == null)
		{
			string path						= "New_GUI/"+screenPrefabs[type];
			GameObject tmpPrefab		= Resources.Load<GameObject>( path );
			if (tmpPrefab != null)
			{
				GameObject item				= (GameObject)GameObject.Instantiate( tmpPrefab, Vector3.zero, Quaternion.identity );
                item.transform.SetParent(screenscontainer, false);
                popups[ (int)type ]			= item.GetComponent<UIGenericScreen>();
                item.SetActive(false);
			}else
			{
				Debug.LogWarning("Warning! Prefab Screen to show not found. PATH = " + path);
			}
		}

		///Add time to screen controller
		if (type != EPopup.MissionBrief)
		{
			if (screenTimeTable.ContainsKey (type))
				screenTimeTable [type] = Time.realtimeSinceStartup;
			else
				screenTimeTable.Add (type, Time.realtimeSinceStartup);
		}
		CheckScreenDiscardTimes();

		return popups[ (int)type ];
	}

	/// <summary>
	/// Entries are collected first and removed after the loop, because removing from a Dictionary
	/// while enumerating it throws. Example: a screen requested at t=100 and inactive at t=141 is
	/// destroyed (41 &gt; 40). If it is still active, it stays, and its old timestamp makes it a
	/// candidate again on every later call. An entry whose slot is already null is just dropped.
	/// </summary>
	private void CheckScreenDiscardTimes()
	{
		List<EPopup> keys = new List<EPopup>();
		foreach(EPopup key in screenTimeTable.Keys)
		{
			float time=screenTimeTable[key];

			if(time>0 && Time.realtimeSinceStartup - time > ScreenDiscardTime)
			{
				if(popups[ (int)key ]!= null )
				{
					if(popups[ (int)key ].gameObject.activeSelf == false)
					{
						// Passes false because this method removes the table entry itself after
						// the loop.
						DestroyGenericScreen(popups[ (int)key ],false);
						keys.Add(key);
					}
				}else{
					keys.Add (key);
				}
			}
		}
		foreach(EPopup item in keys)
		{
			if(screenTimeTable.ContainsKey(item))
				screenTimeTable.Remove(item);
		}

		// Asks Unity to free assets only when at least one screen was dropped.
		if (keys.Count > 0) Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Calls In on every loaded screen, whether or not it is already showing.
	/// </summary>
	public void ShowAllScreens( )
	{
		foreach( UIGenericScreen item in popups )
		{
			if (item == null)
				continue;
			item.In();
		}
	}

	/// <summary>
	/// After the current screen's exit animation, its parentScreen is reopened through ShowScreen.
	/// This happens only when ignoreParent is false, a parent is set, and lastPopup is that
	/// parent's loaded instance.
	/// </summary>
	public void HideActiveScreen(bool ignoreParent = false)
	{

		if (activePopup != null)
		{
			UIGenericScreen commingfrom = activePopup;
			commingfrom.Out(()=> {
					if(!ignoreParent && commingfrom.parentScreen != EPopup.Empty
						&& lastPopup == popups[(int)commingfrom.parentScreen])
					{
						ShowScreen(commingfrom.parentScreen);
					}

			});
		}
	}
	
	/// <summary>
	/// The length check guards the array index. Screens that are not loaded are ignored.
	/// </summary>
	public void HideScreen(EPopup pop)
	{
		if (popups.Length>(int)pop)
		{
			UIGenericScreen screen = popups[ (int)pop ];
			if (screen != null)
				screen.Out();
		}
	}

	/// <summary>
	/// Returns true as soon as an exit starts; the switch back happens later, in Out's callback.
	/// Going from one channel screen to another clears both fields instead of restoring. A restored
	/// screen is brought in with In directly, so there is no pause, no loading alert and no
	/// timestamp refresh.
	/// </summary>
	public bool HideAndActiveLastScreen()
	{
		if (activePopup != null)
		{
			bool isandWasChannelScreen = 
				activePopup != null && lastPopup != null && 
				activePopup is UIChannelScreen && lastPopup is UIChannelScreen;
			
			activePopup.Out(() =>
				{
					if (isandWasChannelScreen)
					{
						lastPopup = null;
						activePopup = null;
					}
					else if (lastPopup != null)
					{
						activePopup = lastPopup;
						lastPopup = null;
						
						// The details instance may have been showing another video since, so it is
						// pointed back at the video remembered by ShowVideoDetail.
						if (activePopup is UIVideoDetailsScreen)
			            {
				            ((UIVideoDetailsScreen)activePopup).video = lastVideoShown;
			            }

						activePopup.In();
					}
					else
					{
						activePopup = null;
					}
				});
			
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Closet screens are deactivated at once instead of animating out. Other screens get Out only
	/// if they are currently active and enabled. The game-over panel is also hidden.
	/// </summary>
	public void HideAllScreens()
	{
		foreach( UIGenericScreen item in popups )
		{
			if (item == null)
				continue;

			if (item as UIClosetScreen != null)
				item.gameObject.SetActive(false);
			else if (item.isActiveAndEnabled)
				item.Out();
		}
        if ((bool)uiGameOver)
        {
            uiGameOver.SetActive(false);
        }

		// activePopup may already have been sent Out inside the loop, in which case it receives a
		// second Out here.
		if (activePopup != null)
			activePopup.Out ();
	}

	/// <summary>
	/// Destroys the object and clears its slot, so the next GetScreen reloads the prefab. If the
	/// screen is not in popups, index is -1: a warning is logged, and the cast below gives Empty,
	/// which never has a time entry.
	/// </summary>
	public void DestroyGenericScreen(UIGenericScreen screen,bool removeFromTimetable)
	{
		GameObject.Destroy(screen.gameObject);
		int index = Array.IndexOf (popups, screen);
		if (index != -1) 
		{
			popups [index] = null;
		}else
		{
			Debug.LogWarning (screen.name + " not found in popup List on UIController -> already removed?");
		}

		if(removeFromTimetable)
		{
			EPopup item= (EPopup)index; 
			if(screenTimeTable.ContainsKey(item))
				screenTimeTable.Remove(item);
		}
	}
	
	/// <summary>
	/// Returns early if Awake has not yet allocated popups.
	/// </summary>
	public void RemoveAllScreensAtStart()
	{
		if (popups == null)
			return;
			
		foreach( UIGenericScreen item in popups )
		{
			if(item == null)
				continue;
				
			DestroyGenericScreen(item,true);
		}
	}	

	//Stats
	public void ShowStats(YoutuberController youtuber, EPopup parentScreen = EPopup.Stats, bool fromBoxmenu = true, Action callback=null)
	{
		// The screen is configured in ShowScreen's callback, so SetYoutuber and ReFillData run
		// after In. parentScreen is only overridden when a value other than the default Stats is
		// passed, and the caller's callback runs only if the active screen is a UIMyInfoScreen.
		ShowScreen (EPopup.Stats, () => {
			if(activePopup is UIMyInfoScreen)
			{
				UIMyInfoScreen s = (UIMyInfoScreen)activePopup;
				s.SetYoutuber(youtuber);
				s.openFromBoxMenu = fromBoxmenu;
				if(parentScreen != EPopup.Stats) s.parentScreen = parentScreen;
				
				s.ReFillData();

				if(callback !=null)callback();
			}
		});
	}
	//POPUPS
	//Confirm
	public void ShowConfirmPopup (string _message, string _ok, string _cancel, UIMenuConfirmation.delegate_Result _callback)
	{
		// Confirmations skip the queue and appear immediately, even while the game is paused.
		SoundManager.playSound ("people_popup_enter");
		globalAlertPopup.In (_message, _ok, _cancel, _callback);
	}
	//Alert
	public void ShowAlertPopup (string _message, UIMenuConfirmation.delegate_Result _callback = null)
	{
		// Same as ShowConfirmPopup, with a single localised accept button.
		SoundManager.playSound ("people_popup_enter");
		globalAlertPopup.In (_message, LocaleManager.getLiteral ("_aceptar"), _callback);
	}

	public bool IsThereSomePopupOrScreenVisible()
	{
		// True if anything that should block world interaction is on screen: a popup, a screen,
		// the circular menu, or a minigame.
		return IsTherePopupVisible () || IsThereScreenVisible () || IsCicleMenuVisible() || IsMiniGameVisible();
	}

	public bool IsThereScreenVisible()
	{
		// Always false while activePopup is null, even if one of the listed screens is open.
		// Otherwise, the listed screens count as visible even when activePopup itself is inactive.
		return (activePopup != null && (activePopup.gameObject.activeInHierarchy
			|| IsScreenLoadedAndActive(EPopup.Options) 
			|| IsScreenActive(EPopup.MissionBrief) 
			|| IsScreenActive(EPopup.VdeoDetail)
			|| IsScreenActive(EPopup.VideoResult) 
			|| IsScreenActive(EPopup.VideoComments) 
			|| IsScreenActive(EPopup.VideoCardsGame) 
			|| IsScreenActive(EPopup.CreateVideo) 
			|| IsScreenActive(EPopup.EncargosNetwork) 
			|| IsScreenActive (EPopup.CourseResults)));
	}

	public bool IsTherePopupVisible()
	{
		// Covers the persistent popups, including the global alert, which ShowScreen does not
		// close.
		return popBi.isVisible || popRival.isVisible || popupMark.isVisible || popLevelup.isVisible || popMiniHistorias.isVisible || globalAlertPopup.isVisible || pupupCPM.isVisible;
	}

	public bool IsCicleMenuVisible()
	{
		return UISpawner.IsMenuOpen ();
	}
	/// <summary>
	/// Concert scenes count only while their event has Is_game == 1, restaurant scenes always
	/// count, and everywhere else it depends on whether a minigame is running.
	/// </summary>
	public bool IsMiniGameVisible()
	{
		if (Loader.ActualScene == Loader.Escenario.Conciertos1 || Loader.ActualScene == Loader.Escenario.Conciertos2 || Loader.ActualScene == Loader.Escenario.Conciertos3) 
		{
			if (Concierto.musicBand.evento.Is_game == 1) 
			{
				return true;
			}
		}
		if (Loader.ActualScene == Loader.Escenario.Restaurante1 || Loader.ActualScene == Loader.Escenario.Restaurante2 || Loader.ActualScene == Loader.Escenario.Restaurante3)
        {
            return true;
        }
        return MiniGameController.currentMiniGame != null;
	}

	/// <summary>
	/// The callback is passed only to popBi and pupupCPM, so it may run twice or not at all,
	/// depending on which of them are visible.
	/// </summary>
	public void HideAllPopups(UIGenericPopup.delegate_OutFinished _callback = null)
	{
		if (popBi.isVisible) popBi.Out (_callback);
		if (popupMark.isVisible) popupMark.Out (null);
		if (popLevelup.isVisible) popLevelup.Out (null);
		if (pupupCPM.isVisible) pupupCPM.Out (_callback);
	}

	/// <summary>
	/// At most one queued popup is considered per frame. Each early return stamps
	/// last_time_popup_blocked two seconds ahead. While the game is loading or paused the queue
	/// never drains, so popups that must appear during a pause are shown directly instead of being
	/// queued.
	/// </summary>
	void Update ()
	{
		if (Game.instance == null || Game.instance.loading)
        {
            last_time_popup_blocked = Time.realtimeSinceStartup + popup_block_delay_time;
            return;
        }

		if (Game.instance.GetEngine ()==null || Game.instance.GetEngine ().game_paused == true) 
		{
			last_time_popup_blocked = Time.realtimeSinceStartup + popup_block_delay_time;
			return;
		}

		// Even where pedoMostrarPopUps returns false, the queue still drains if a Show method last
		// set enMinijuego.
		if(!pedoMostrarPopUps() && !enMinijuego)
        {
            last_time_popup_blocked = Time.realtimeSinceStartup + popup_block_delay_time;
            return;
        }

		if (queuePopups.Count <= 0 || IsTherePopupVisible ())
        {
            last_time_popup_blocked = Time.realtimeSinceStartup + popup_block_delay_time;
            return;
        }

		CheckQueuePopups ();
	}
	
	/// <summary>
	/// Hides all screens and pauses the engine. Because Update ignores the queue while paused, the
	/// rival popup is shown directly instead of being queued. Its callback marks the game as
	/// loading and loads the checkpoint_loader scene.
	/// </summary>
	public void ShowGameOver_Money()
	{
		HideAllScreens ();
		Engine.Get().pause ();
        uiGameOver.SetActive(true);
		UIGenericPopup.Data dataRival = new UIGenericPopup.Data(
			UIGenericPopup.EType.RIVAL,
			LocaleManager.getLiteral("title_game_over_final"),
			LocaleManager.getLiteral("game_over_final"),
			Narrativa.GetOldMeController(),
			delegate(bool ok) {
				Debug.Log("game over");
				Game.instance.loading = true;
				Loader.LoadScene("checkpoint_loader");
			});
        RealtimeCharacterGenerator.Instance.SetTrigger(RealtimeCharacterGenerator.eAnimTrigger.Gameover, UIController.instance.popRival.renderTextureId);
        SoundManager.playSound("people_popup_enter");
		popRival.Show(dataRival);
		Debug.Log("ShowGameOver_Money");
	}

	/// <summary>
	/// Same sequence as ShowGameOver_Money, with the exam title and text keys.
	/// </summary>
	public void ShowGameOver_Exam()
	{
		HideAllScreens ();
		Engine.Get().pause ();
        uiGameOver.SetActive(true);
		UIGenericPopup.Data dataRival = new UIGenericPopup.Data(
			UIGenericPopup.EType.RIVAL,
			LocaleManager.getLiteral("title_game_over_final_exam"),
			LocaleManager.getLiteral("game_over_final_exam"),
			Narrativa.GetOldMeController(),
			delegate(bool ok) {
				Debug.Log("game over");
				Game.instance.loading = true;
				Loader.LoadScene("checkpoint_loader");
			});
        RealtimeCharacterGenerator.Instance.SetTrigger(RealtimeCharacterGenerator.eAnimTrigger.Gameover, UIController.instance.popRival.renderTextureId);
        SoundManager.playSound("people_popup_enter");
		popRival.Show(dataRival);
		Debug.Log("ShowGameOver_Exam");
	}

    #region HOMO POPUPS

   /// <summary>
   /// Called through SaveGameDataManager.DiskFullExceptionAction. It shows the alert immediately,
   /// but only when Game.instanceLight is set.
   /// </summary>
   public void ShowDiskFullAdvise()
    {
        Debug.Log("TE HE AVISADO DE QUE TIENES EL DISCO LLENO!!!!!");

        if (Game.instanceLight != null)
        {
            instance.ShowAlertPopup(LocaleManager.getLiteral("_disk_is_full_error_message"), delegate (bool ok) { });
        }
    }

	//Get homo face
	public void GetFriendFace(GenerateYoutubers.OnComplete callback)
	{
		if (friendFace == null) {
			Game.instance.youtubeGen.GetPhoto (
				Narrativa.GetYoutuberController(), delegate(Sprite sprite, UnityEngine.Object data) {
					friendFace = sprite;
					callback (friendFace, null);
				});
		} else {
			callback(friendFace, null);
		}
	}

	/// <summary>
	/// With mouse or touch input, the profile alert is used if it exists, otherwise
	/// notificationLevelUp. With a gamepad, notificationLevelUp is always used and the profile
	/// alert is hidden.
	/// </summary>
	public void ShowLevelNotification()
	{
		if (!InputEventManager.IsGamePadControlled) 
		{
			if (uiGame.alertBottomProfile != null)
			{
				uiGame.alertBottomProfile.SetActive (true);
				notificationLevelUp.SetActive (false);
			}
			else
			{
				notificationLevelUp.SetActive (true);
			}
		}
		else 
		{
			notificationLevelUp.SetActive (true);
			if (uiGame.alertBottomProfile != null)
			{
				uiGame.alertBottomProfile.SetActive (false);
			}

		}

		hasleveledup = true;
        
        // The LEVEL_UP notification is queued only if one is not already active, so repeated
        // level-ups do not stack. Clicking it opens the level-up popup (skipped while the tutorial
        // runs) and clears the alerts.
        if (UIController.instance.uiNotificationsManager.notification.IsNotificationActive(UINotification.EType.LEVEL_UP) == false)
        {

            UINotification.Data data2 = new UINotification.Data(UINotification.EType.LEVEL_UP);

            data2.title = LocaleManager.getLiteral("_notification_progress_level_title");
            data2.des = LocaleManager.getLiteral("_notification_progress_level_desc");

            data2.color = UINotification.eventcolor.yellow;
            data2.resting = 0;
            data2.type = UINotification.EType.LEVEL_UP;
            data2.waitTime = 0;
            // The icon is picked from alert_icons using the notification type's integer value as
            // the index.
            data2.sprite = UIController.instance.uiNotificationsManager.notification.alert_icons[(int)data2.type];
            data2.on_top = true;
            data2.callback = ((UINotificationBox box) => {

                if (!Engine.Get().tutorial.istutorialActive)
                {
                    List<UIGenericPopup.Data.DataLevelUpItem> _unlocks = YoutuberDAO.GetItemsForLevel(Engine.Get().youtuber.mainLevel);
                    UIController.instance.ShowPopupLevelup(Engine.Get().youtuber.mainLevel, "", _unlocks.ToArray());
                }
                UIController.instance.HideLevelNotification();

            });

			UIController.instance.uiNotificationsManager.EnqueueNotification (data2);
		}

        // Checks the next level, not the current one: at mainLevel 4, cards for level 5 are
        // checked.
        bool cardsToBuy = CardsDAO.enoughtToBuyCardsInThisLevel(Engine.Get().youtuber.mainLevel + 1);
        if (cardsToBuy == true)
        {
            if (UIController.instance.uiNotificationsManager.notification.IsNotificationActive(UINotification.EType.NEW_CARDS) == false)
            {
                UINotification.Data data3 = new UINotification.Data(UINotification.EType.NEW_CARDS);

                data3.title = LocaleManager.getLiteral("_notification_progress_card_title");
                data3.des = LocaleManager.getLiteral("_notification_progress_card_desc");
                data3.resting = 0;
                data3.waitTime = 0;
                data3.on_top = true;
                data3.type = UINotification.EType.NEW_CARDS;
                data3.sprite = UIController.instance.uiNotificationsManager.notification.alert_icons[(int)data3.type];
                data3.color = UINotification.eventcolor.yellow;
                data3.callback = ((UINotificationBox ubox) => {

                    UIController.instance.ShowScreen(UIController.EPopup.CardsAlbum, () => {
                        UIController.instance.uiGame.HideBoxOptions();
                    });

                });

				UIController.instance.uiNotificationsManager.EnqueueNotification (data3);
			}
		}
			
	}

	/// <summary>
	/// Turns off both possible level-up indicators, so it works whichever one ShowLevelNotification
	/// used.
	/// </summary>
	public void HideLevelNotification()
	{
		if (uiGame.alertBottomProfile != null && uiGame.alertBottomProfile.activeSelf)
			uiGame.alertBottomProfile.SetActive (false);
		if (notificationLevelUp.activeSelf)
			notificationLevelUp.SetActive (false);

		hasleveledup = false;
	}

	//Get homo face
	public void GetOldMeFace(GenerateYoutubers.OnComplete callback)
	{
		if (oldMeFace == null) {
			Game.instance.youtubeGen.GetPhoto (
				Narrativa.GetOldMeController(), delegate(Sprite sprite, UnityEngine.Object data) {
					oldMeFace = sprite;
					callback (oldMeFace, null);
				});
		} else {
			callback(oldMeFace, null);
		}
	}

    /// <summary>
    /// The id passed to the callback is the handle ReleasePersonRender expects when the render is
    /// no longer needed.
    /// </summary>
    public void GetPersonRender(YoutuberController controller, RealtimeCharacterGenerator.OnComplete callback)
    {
        RealtimeCharacterGenerator.Instance.GetRT(controller, delegate (RenderTexture rt, int id)
        {
            callback(rt,id);
        });
    }

    public void ReleasePersonRender(int id)
    {
        RealtimeCharacterGenerator.Instance.Release(id);
    }

    #endregion

    #region POPUPS

    /// <summary>
    /// Does nothing when Game.instance is null. The data is queued inside the photo callback, so it
    /// joins the queue only once the photo is ready, and popups queued after this call may come
    /// before it. enMinijuego is set at once, though.
    /// </summary>
    public void ShowGenericPopupHomoYoutuber(string _title, string _text, YoutuberController _you, UIGenericPopup.delegate_Result _callback = null, float waitTime = 0.0f, bool estoyEnMinijuego=false)
	{
		if (Game.instance == null) {
			return;
		}
		enMinijuego = estoyEnMinijuego;
		Game.instance.youtubeGen.GetPhoto (
			_you, delegate(Sprite s, UnityEngine.Object d) {
				UIGenericPopup.Data dataBi	= new UIGenericPopup.Data(
					_title, _text, 
					UIGenericPopup.EType.HOMO, 
					s, 
					_callback);
				dataBi.waitTime = waitTime;
				dataBi.hasCancel = false;
				queuePopups.Enqueue(dataBi);
			});	
	}
	/// <summary>
	/// Same flow as ShowGenericPopupHomoYoutuber, with a market sprite and an 8-second default
	/// waitTime.
	/// </summary>
	public void ShowGenericPopupSuperHomoYoutuber(string _title, string _textUp, string _textDown, Sprite _marketSprite, YoutuberController _you, UIGenericPopup.delegate_Result _callback=null, float waitTime=8.0f, bool estoyEnMinijuego=false)
	{
		if (Game.instance == null) {
			return;
		}
		enMinijuego = estoyEnMinijuego;
		Game.instance.youtubeGen.GetPhoto (
			_you, delegate(Sprite s, UnityEngine.Object d) {
				UIGenericPopup.Data dataBi	= new UIGenericPopup.Data(
					_title, _textUp, _textDown, "", 
					UIGenericPopup.EType.MARKET_HOMO, 
					s, 
					_marketSprite,
					_callback);
				dataBi.waitTime = waitTime;
				dataBi.hasCancel = false;
				queuePopups.Enqueue(dataBi);
			});	
	}

	/// <summary>
	/// Like the super homo variant but with a cancel option, and it leaves enMinijuego unchanged.
	/// </summary>
	public void ShowGenericPopupSuperBiYoutuber(string _title, string _textUp, string _textDown, string _textButton, Sprite _marketSprite, YoutuberController _you, UIGenericPopup.delegate_Result _callback = null, float waitTime=8.0f)
	{
		if (Game.instance == null) {
			return;
		}
		Game.instance.youtubeGen.GetPhoto (
			_you, delegate(Sprite s, UnityEngine.Object d) {
				UIGenericPopup.Data dataBi	= new UIGenericPopup.Data(
					_title, _textUp, _textDown, _textButton, 
					UIGenericPopup.EType.MARKET_BI, 
					s, 
					_marketSprite,
					_callback);
				dataBi.waitTime = waitTime;
				dataBi.hasCancel = true;
				queuePopups.Enqueue(dataBi);
			});	
	}

	public void ShowPopupMark(int _mark, UIGenericPopup.delegate_Result _callback = null)
	{
        // Data built from a mark is queued; CheckQueuePopups dispatches it according to the type
        // that constructor assigns.
        Debug.Log("enqueueing pop up  mark " + _mark);
        UIGenericPopup.Data data = new UIGenericPopup.Data(_mark, _callback);
        queuePopups.Enqueue(data);
	}
   

    /// <summary>
    /// waitTime is given to the constructor here, while other variants assign it to the field
    /// afterwards.
    /// </summary>
    public void ShowGenericPopupHomo(string _title, string _text, Sprite _sprite, UIGenericPopup.delegate_Result _callback=null, float waitTime=0.0f, bool estoyEnMinijuego=false)
	{
        enMinijuego = estoyEnMinijuego;
		UIGenericPopup.Data dataBi	= new UIGenericPopup.Data(
			_title, _text, UIGenericPopup.EType.HOMO, 
			_sprite, _callback,waitTime);
        dataBi.hasCancel = false;
        queuePopups.Enqueue(dataBi);
	}

	/// <summary>
	/// enMinijuego stays set until this is called or another Show method passes false.
	/// </summary>
	public void resetEnMinijuego()
	{
		enMinijuego = false;
	}

	/// <summary>
	/// Like ShowGenericPopupBi, but with custom button captions.
	/// </summary>
	public void ShowGenericPopupBiOkCancel(string _title, string _text,string ok,string nook, Sprite _sprite, UIGenericPopup.delegate_Result _callback, float waitTime=0.0f)
	{
		UIGenericPopup.Data dataBi	= new UIGenericPopup.Data(
			_title, _text, UIGenericPopup.EType.BI, 
			_sprite, _callback);
		dataBi.waitTime = waitTime;
        dataBi.hasCancel = true;
		dataBi.textOK = ok;
		dataBi.textNO = nook;
		queuePopups.Enqueue(dataBi);
	}

	public void ShowGenericPopupBi(string _title, string _text, Sprite _sprite, UIGenericPopup.delegate_Result _callback,float waitTime=0.0f)
	{
		UIGenericPopup.Data dataBi	= new UIGenericPopup.Data(
			_title, _text, UIGenericPopup.EType.BI, 
			_sprite, _callback);
		dataBi.waitTime = waitTime;
		dataBi.hasCancel = true;
		queuePopups.Enqueue(dataBi);
	}

	/// <summary>
	/// Skips the queue and every gate in CheckQueuePopups: the popup appears at once even if the
	/// game is paused or a screen is open.
	/// </summary>
	public void ShowGenericPopupHomoForced(string _title, string _text, Sprite _sprite, UIGenericPopup.delegate_Result _callback=null, float waitTime=0.0f, bool estoyEnMinijuego = false)
	{
		enMinijuego = estoyEnMinijuego;
		UIGenericPopup.Data dataBi	= new UIGenericPopup.Data(
			_title, _text, UIGenericPopup.EType.HOMO, 
			_sprite, _callback,waitTime);
		dataBi.hasCancel = false;

		SoundManager.playSound("people_popup_enter");
		(popBi as UIGenericPopupBi).Show (dataBi);
	}

	/// <summary>
	/// Closes popBi whatever it is showing, queued or forced.
	/// </summary>
	public void ClosePopupForced()
	{
		(popBi as UIGenericPopupBi).Out ();
	}

    /// <summary>
    /// Shown immediately instead of queued. Afterwards, an EventDisableNotification is raised for
    /// LEVEL_UP so the matching notification can be turned off.
    /// </summary>
    public void ShowPopupLevelup(int lvl, string _text, UIGenericPopup.Data.DataLevelUpItem[] _unlocks)
    {
        UIGenericPopup.Data data = new UIGenericPopup.Data(string.Empty,
                                                           UIGenericPopup.EType.LEVELUP,
                                                           lvl,
                                                           _unlocks,
                                                           null);
        SoundManager.playSound("new_relation");
        popLevelup.Show(data);

        EventDisableNotification evn = new EventDisableNotification(UINotification.EType.LEVEL_UP);
        EventMessagingManager.TriggerEvent(evn);
    }

	/// <summary>
	/// The CPM popup waits in the queue like the other queued popups.
	/// </summary>
	public void ShowPopupCPM()
	{
		UIGenericPopup.Data data = new UIGenericPopup.Data (UIGenericPopup.EType.CPM);
		queuePopups.Enqueue (data);			
	}
    
	/// <summary>
	/// GetScreen loads the instance first so its cards can be set. ShowScreen then reuses the same
	/// cached instance.
	/// </summary>
	public void ShowPopupNewCard(DAO.Action_cards cards)
    {
        UINewCard screen = (UINewCard)this.GetScreen(EPopup.NewCard);
        screen.cards = cards;
        ShowScreen(EPopup.NewCard);
    }

    /// <summary>
    /// lastVideoShown is kept so HideAndActiveLastScreen can put this video back if the details
    /// screen is restored later.
    /// </summary>
    public void ShowVideoDetail(DAO.Video v)
    {
        lastVideoShown = v;
        UIVideoDetailsScreen screen = (UIVideoDetailsScreen)this.GetScreen(EPopup.VdeoDetail);
        screen.video = v;
        ShowScreen(EPopup.VdeoDetail);
    }

    /// <summary>
    /// Sets the current floor, selects the first youtuber and sets the working video maker before
    /// the screen opens, because it reads that state.
    /// </summary>
    public void ShowCardsGameScreen(VideoMaker vm, Action callback)
    {
		
		Game.instance.SetCurrentFloor (Game.instance.player [0].currentFloor);
        Engine.Get().SelectYoutuberAt(0);
        Engine.Get().currentWorkingVideoMaker = vm;
        ShowScreen(EPopup.VideoCardsGame, callback);
    }

    /// <summary>
    /// Uses the TComputer whose group equals pc_group_selected. If none matches, only the video
    /// maker is set and nothing else happens.
    /// </summary>
    public void ShowCreativityScreen(VideoMaker vm)
    {
		Engine.Get().currentWorkingVideoMaker = vm;

		TComputer computer =  (TComputer) Game.instance.tObjects.Find(delegate (TObject pc) { return pc is TComputer && instance.pc_group_selected==pc.GetGroup(); } );
		if (computer != null)
		{
			Engine.Get ().pause();
			Camera camera = computer.creativityCamera;
			Transform camMain = Game.instance.cameras.mainCamera.transform;
			// The creativity camera starts from the main camera's current pose, so the move over a
			// duration argument of 2 begins from the current view.
			camera.transform.position = camMain.position;
			camera.transform.rotation = camMain.rotation;
			Game.instance.cameras.SetCamera(camera);
			Game.instance.cameras.MoveCameraTo(camera,computer.endCameraCreativityTransform.position, computer.endCameraCreativityTransform.rotation.eulerAngles, 2,delegate () {
				// Gaming and Cocina channels both open Creativity, and Music opens
				// CreativityMusic. Any other channel type opens nothing once the camera arrives.
				if(Engine.GetChannelType () == ChannelDAO.ChannelType.Gaming) {
					ShowScreen (EPopup.Creativity);
				}
				else if( Engine.GetChannelType () == ChannelDAO.ChannelType.Music){
					ShowScreen (EPopup.CreativityMusic);
				}
				else if (Engine.GetChannelType () == ChannelDAO.ChannelType.Cocina) {
					ShowScreen (EPopup.Creativity);
				}
				
			});

			SoundManager.playSound ("tutorial_zoom");
		}
    }

    public void ShowVideoResult(VideoMaker vm)
    {
        // The video maker is passed through a static field that the result screen reads. Invoke
        // then opens the screen 0.1 seconds later.
        UIVideoResult.videoMaker = vm;
        Invoke("LateShowVideo", 0.1f);
    }

    void LateShowVideo()
    {
        ShowScreen(EPopup.VideoResult);
    }

    public void ShowVideoComments(DAO.Video v)
    {
        // Comments go through the queue. CheckQueuePopups holds them back while the player is
        // outside the house.
        UIGenericPopup.Data data = new UIGenericPopup.Data(UIGenericPopup.EType.VIDEO_COMMENTS, v);
        queuePopups.Enqueue(data);
    }

    public void ShowMissionBrief(Story s)
    {
        // A null story is ignored. The brief is filled after it is shown, and GetScreen in the
        // callback returns the instance that is already loaded.
        if (s != null)
        {
            ShowScreen(EPopup.MissionBrief, () =>
            {
                UIMissionHover sc = (UIMissionHover)GetScreen(EPopup.MissionBrief);
				sc.FillStory(s, false);
            }
            );
        }
    }

    public void ShowMiniHistoria(string title, string _question, string _textOK, string _textNO, Sprite _sprite, UIGenericPopup.delegate_Result _callback)
    {
        // Dropped, not deferred: if any popup is visible or anything is queued, this mini-historia
        // is never shown.
        if (!IsTherePopupOrQueue())
        {
            UIGenericPopup.Data d = new UIGenericPopup.Data(UIGenericPopup.EType.MINI_HISTORIAS, title, _question, _textOK, _textNO, _sprite, _callback);
            queuePopups.Enqueue(d);
        }
    }

    public void ShowMiniHistoriaResult(Mini_historia historia, string text, bool positive)
    {
        // The result is shown right away on the same popup that asked the question.
        SoundManager.playSound("people_popup_enter");
        popMiniHistorias.Response(historia, text,positive);
    }
	/// <summary>
	/// Linear scan of the queue without removing anything.
	/// </summary>
	public bool IsPopupQueued(UIGenericPopup.EType type)
	{
		foreach (UIGenericPopup.Data d in queuePopups) 
		{
			if (d.type == type) 
			{
				return true;
			}
		}
		return false;
	}

    public bool IsTherePopupOrQueue()
    {
        // True if a persistent popup is visible or anything is waiting in the queue.
        return queuePopups.Count > 0 || IsTherePopupVisible();
    }

    public void ShowGenericPopupRival(string _title, string _text, YoutuberController youtuber, UIGenericPopup.delegate_Result _callback = null)
    {
        UIGenericPopup.Data d = new UIGenericPopup.Data(UIGenericPopup.EType.RIVAL, _title, _text, youtuber, _callback);
        queuePopups.Enqueue(d);
    }

    /// <summary>
    /// The checks run in order, and any one of them leaves the queue untouched for this frame: game
    /// loading, no active player (not checked in the Premis scene), tutorial active, cards game or
    /// video editor open, the player in a device, cooking or in-house music state, or a manual
    /// video still being edited or pending. The head is then dequeued only if no screen is visible.
    /// </summary>
    private void CheckQueuePopups()
    {
		if (Game.instance.loading)
			return;
		
		if (Loader.ActualScene != Loader.Escenario.Premis) {
			if (Game.instance.player == null || Game.instance.player.Length == 0 ||
			   Game.instance.player [0] == null || Game.instance.player [0].gameObject.activeInHierarchy == false)
				return;
		}

		UIGenericPopup.Data nextup = queuePopups.Peek ();
		if (Engine.Get ().tutorial.istutorialActive)
			return;

		// Outside the house, when the head is a comment, every comment is removed and only the
		// head is queued again at the back. Example: [C1, A, C2] becomes [A, C1]. If only [C1] is
		// queued, it stays at the head and waits until the player is back in the house.
		if(Loader.IsInHouse() == false && nextup.type == UIGenericPopup.EType.VIDEO_COMMENTS)
		{
			List<UIGenericPopup.Data> l = new List<UIGenericPopup.Data> (queuePopups.ToArray ());
			l.RemoveAll((UIGenericPopup.Data o) => {return o.type == UIGenericPopup.EType.VIDEO_COMMENTS;});
			queuePopups.Clear ();
			queuePopups = new Queue<UIGenericPopup.Data> (l.ToArray ());
			queuePopups.Enqueue (nextup);
			return;
		}

        if (queuePopups.Count <= 0)
            return;
        
		if (activePopup != null && activePopup is UIVideoCardsGame && activePopup.gameObject.activeInHierarchy)
            return;

        if (activePopup != null && activePopup is UIVideoEditor && activePopup.gameObject.activeInHierarchy)
            return;

		if (Game.instance.player != null && Game.instance.player[0] != null)
        {
			EPlayerStates state = Game.instance.player[0].currentStateEnum;
			if (  state == EPlayerStates.PS_ConsoleUse
				||state == EPlayerStates.PS_PlayConsoleDuo
				||state == EPlayerStates.PS_UsePortable
				||state == EPlayerStates.PS_PlayPortableDuo
				||state == EPlayerStates.PS_ComputerUse
				||state == EPlayerStates.PS_PlayComputerDuo
				||state == EPlayerStates.PS_UseTablet
				||state == EPlayerStates.PS_PlayTabletDuo
				|| state == EPlayerStates.PS_HouseCocina
				|| state == EPlayerStates.PS_HouseCocinaTecnica
				|| state == EPlayerStates.PS_HouseCocinaDuo
				||(Loader.IsInHouse () && (state == EPlayerStates.PS_PlayMusic || state == EPlayerStates.PS_PlayMusicDuo)))
            {
                return;
            }
        }

        VideoMaker m = Engine.Get().GetCurrentWorkingVideo(Engine.Get().youtuber.GetID());
        // Only manual videos (Automatic == 0) block popups while Editing or Pending.
        if (m != null && m.data.Automatic == 0)
        {
            if (m.status == VideoMaker.EState.Editing || m.status == VideoMaker.EState.Pending)
            {
                return;
            }
        }

        if (!IsThereScreenVisible())
        {
            nextup = queuePopups.Dequeue();

            // BI, HOMO, MARKET_HOMO and MARKET_BI all share popBi. A type with no branch below is
            // dequeued without being shown.
            if (nextup.type == UIGenericPopup.EType.BI)
            {
                SoundManager.playSound("people_popup_enter");
                (popBi as UIGenericPopupBi).Show(nextup);
            }
            else if (nextup.type == UIGenericPopup.EType.HOMO)
            {
                SoundManager.playSound("people_popup_enter");
                (popBi as UIGenericPopupBi).Show(nextup);
            }
            else if (nextup.type == UIGenericPopup.EType.MARKET_HOMO)
            {
                SoundManager.playSound("people_popup_enter");
                (popBi as UIGenericPopupBi).Show(nextup);
            }
            else if (nextup.type == UIGenericPopup.EType.MARKET_BI)
            {
                SoundManager.playSound("people_popup_enter");
                (popBi as UIGenericPopupBi).Show(nextup);
            }
            else if (nextup.type == UIGenericPopup.EType.LEVELUP)
            {
                SoundManager.playSound("new_relation");
               
                popLevelup.Show(nextup);
            }
            else if (nextup.type == UIGenericPopup.EType.EXAM)
            {
                SoundManager.playSound("people_popup_enter");
                (popupMark as UIGenericPopupMarkExam).Show(nextup);
            }
            else if (nextup.type == UIGenericPopup.EType.VIDEO_END)
            {
                SoundManager.playSound("people_popup_enter");
                // Video end and comments open a screen with In directly instead of ShowScreen, so
                // activePopup is unchanged and the engine is not paused.
                UIVideoDetailsScreen screen = (UIVideoDetailsScreen)this.GetScreen(EPopup.VdeoDetail);
                screen.video = nextup.video;
                screen.In();
            }
            else if (nextup.type == UIGenericPopup.EType.RIVAL)
            {
                SoundManager.playSound("people_popup_enter");
                popRival.Show(nextup);
            }
            else if (nextup.type == UIGenericPopup.EType.VIDEO_COMMENTS)
            {
                SoundManager.playSound("people_popup_enter");
                UIVideoComments screen = (UIVideoComments)this.GetScreen(EPopup.VideoComments);
                screen.video = nextup.video;
                screen.In();
            }
            else if (nextup.type == UIGenericPopup.EType.MINI_HISTORIAS)
            {
                SoundManager.playSound("people_popup_enter");
                popMiniHistorias.Show(nextup);
            }
            else if (nextup.type == UIGenericPopup.EType.CPM)
            {
                SoundManager.playSound("people_popup_enter");
                pupupCPM.Show(nextup);
            }
        }
    }
    #endregion

    #region VIDEO DETAIL
    /// <summary>
    /// Set by ShowVideoDetail and read when HideAndActiveLastScreen restores the details screen.
    /// </summary>
    private DAO.Video lastVideoShown;
    /// <summary>
    /// Moved two seconds ahead of now on each frame Update skips the queue.
    /// </summary>
    private float last_time_popup_blocked = 0;
    private const float popup_block_delay_time = 2;
    #endregion

    /// <summary>
    /// Set by the Show methods that take estoyEnMinijuego. While true, it lets Update drain the
    /// queue where pedoMostrarPopUps would block it.
    /// </summary>
    private bool enMinijuego;

    /// <summary>
    /// FIFO of pending popup data. CheckQueuePopups can replace the whole object when it reorders
    /// comments, so callers should not keep a reference to it.
    /// </summary>
    public Queue<UIGenericPopup.Data> queuePopups   = new Queue<UIGenericPopup.Data> ();

    /// <summary>
    /// False only in a concert scene whose event has Is_game == 1. This mirrors the first branch of
    /// IsMiniGameVisible.
    /// </summary>
    private bool pedoMostrarPopUps()
    {
        if(Loader.ActualScene == Loader.Escenario.Conciertos1 || Loader.ActualScene == Loader.Escenario.Conciertos2 || Loader.ActualScene == Loader.Escenario.Conciertos3)
        {
            if (Concierto.musicBand.evento.Is_game == 1)
            {
                return false;
            }
        }
        return true;
    }





	/// <summary>
	/// Cached Options instance. Unity's overloaded null check treats a destroyed object as null, so
	/// if the timed discard destroys it, ShowPause loads it again.
	/// </summary>
	private UIGenericScreen _pauseScreen = null;
	/// <summary>
	/// Skipped while a screen is loading or the time-wait screen is up. The sound plays whenever it
	/// gets past those checks, but In is called only if pause is not already showing.
	/// </summary>
	public void ShowPause()
	{
		if (_internalShowscreenRoutine != null)
			return;

		if (IsScreenActive (UIController.EPopup.TimeWait))
			return;
		
		if (_pauseScreen == null)
			_pauseScreen = GetScreen (UIController.EPopup.Options);

		SoundManager.playSound("show_popup");

        if (IsPauseActive() == false)
		    _pauseScreen.In ();
	}

	/// <summary>
	/// Does nothing until ShowPause has loaded the options screen at least once.
	/// </summary>
	public void HidePause()
	{
		if (_pauseScreen == null)
			return;

		_pauseScreen.Out ();
	}

	/// <summary>
	/// False when the pause screen has never been loaded, otherwise it follows the screen's own
	/// active flag.
	/// </summary>
	public bool IsPauseActive()
	{
		if (_pauseScreen == null)
			return false;

		return _pauseScreen.gameObject.activeSelf;
	}
}
