/*
 * Drives a hired collaborator character's choices while it is inside the house. Each frame Update
 * runs down its timers and, when the character is idle, when its cooldown expires or when its
 * periodic timer goes negative, calls NewAction. NewAction works through a fixed priority: the
 * video it is working on, then a video created from its assigned story, then a pending course,
 * then a random activity picked from what the current channel type and free furniture allow, with
 * hunger and energy able to override all of these. The cooldown timeAction, the periodic timer
 * timeCount, the inherited forceMove flag and the contract cached from Init are shared between
 * Update, NewAction and the event handlers. createAssignedStoryVideo builds, titles through
 * GetNameAutoVideoEncargo, registers and saves a video from a story, and GetExtraUtensilio
 * supplies a second kitchen utensil for cooking videos.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DAO;

public class AI_Colaborator : AI_Base
{
    /// <summary>
    /// Lower bound of the random cooldown set after every random activity pick. With kMaxTimeAction
    /// the pause is 0.1 to 0.5 seconds of engine time.
    /// </summary>
    const float kMinTimeAction = 0.1f;
    /// <summary>
    /// Also the upper bound of the shorter 0.2 to 0.5 second pause used after a forced walk.
    /// </summary>
    const float kMaxTimeAction = 0.5f;

    /// <summary>
    /// Set to a random 0 to 8 seconds in Init. Update does nothing else until it has counted down,
    /// so collaborators created together start acting at different moments.
    /// </summary>
    private float initialDelay;

    /// <summary>
    /// Candidate activities for NewAction. Only Cocina, Music, Console, PC, Eat, Sleep and Dance
    /// are ever added to canDo, and Read has an empty case.
    /// </summary>
    public enum ECanDO
    {
        None = 0,
        Console,
        Work,
        Eat,
        Sleep,
        PC,
        Dance,
        Read,
        Music,
        Cocina,
        Exit
    }

    /// <summary>
    /// Public record of the last activity NewAction picked. It is reset to None after a forced
    /// walk.
    /// </summary>
    public ECanDO informativeLastCanDo=ECanDO.None;

    /// <summary>
    /// Scratch list that NewAction clears and refills on every decision pass.
    /// </summary>
    List<ECanDO> canDo;
    public YoutuberController colaborator;
    /// <summary>
    /// Contract of this collaborator, fetched in Init and re-fetched on every contract change
    /// event. Update reads its vacation flag every frame.
    /// </summary>
    Collaborator_contract contract;
    /// <summary>
    /// Reusable buffer for the free dance-floor spots found in the Dance case. It is allocated only
    /// in Start.
    /// </summary>
    List<Transform> danceSpots;
    /// <summary>
    /// Cooldown before the next idle decision. Update lowers it by the engine delta once per frame,
    /// and a second time when the character is not walking, studying or making a video. NewAction
    /// sets it to a small positive value after each decision.
    /// </summary>
    float timeAction;

    /// <summary>
    /// Update does nothing until Init has set this to true, because the contract and the event
    /// subscription are set up there.
    /// </summary>
    bool initialized=false;
    /// <summary>
    /// Needs colaborator to be assigned beforehand, because the contract is looked up by
    /// colaborator.GetID(). The event listener added here is removed only in OnDestroy, so it
    /// survives disable and enable cycles.
    /// </summary>
    public override void Init()
    {
        base.Init();
    
        manager.isFriend = false;

        canDo = new List<ECanDO>();
        contract = Engine.Get().collaborators.GetContract(colaborator.GetID());
		
		initialDelay=UnityEngine.Random.Range(0f,8f);

		EventMessagingManager.AddListener<Event_CollaboratorContractChange>(OnCollaboratorContractChange);

        initialized = true;
    }

    /// <summary>
    /// Allocates danceSpots, which no other method creates, so the Dance branch of NewAction relies
    /// on Start having run.
    /// </summary>
    void Start()
    {
        canDo = new List<ECanDO>();
        danceSpots = new List<Transform>();
    }

    /// <summary>
    /// Resetting timeAction to zero lets a re-enabled collaborator make an idle decision on its
    /// first eligible frame. The EventOpenBox listener added here is paired with the removal in
    /// OnDisable.
    /// </summary>
    void OnEnable()
    {
        timeAction = 0;

        EventMessagingManager.AddListener<EventOpenBox>(OnOpenBoxItemPurchased);
    }

    void OnDisable()
    {
        EventMessagingManager.RemoveListener < EventOpenBox>(OnOpenBoxItemPurchased);
    }

    /// <summary>
    /// Removes the contract listener that Init added, so no handler stays registered after the
    /// object is gone.
    /// </summary>
    void OnDestroy()
    {
        EventMessagingManager.RemoveListener<Event_CollaboratorContractChange>(OnCollaboratorContractChange);
    }

    /// <summary>
    /// Zeroing timeCount forces a new decision very soon. Update subtracts this frame's delta after
    /// its own check, so the next frame sees a negative value and calls NewAction. This lets a
    /// purchase that supplies a missing game or instrument take effect without waiting for the
    /// cooldown.
    /// </summary>
    void OnOpenBoxItemPurchased(EventOpenBox ev)
    {
        timeCount = 0f;
    }

    /// <summary>
    /// Periodic re-evaluation timer. Whenever it is below zero, Update calls NewAction and resets
    /// it to 0.4, so a decision pass happens about every 0.4 seconds of engine time regardless of
    /// the character's state.
    /// </summary>
    public float timeCount = 0;
    void Update()
    {

		// Init has not run yet, so contract may still be null.
		if(!initialized){
			return;
		}

        // Nothing advances while the game is paused, at zero speed or loading, or when no state
        // manager is attached.
        if (Engine.Get().game_paused || Engine.Get().SpeedFactor == 0 || Game.instance.loading || manager == null)
            return;

		// This countdown uses Unity's Time.deltaTime, while every other timer in this class uses
		// the engine's delta_time.
		if(initialDelay > 0){
			initialDelay-=Time.deltaTime;
			return;
		}

		// A collaborator on vacation makes no decisions and its timers do not move.
		if(contract.Is_on_vacation==1){
			return;
		}

        // Extra cooldown drain that applies only when the character is not walking, studying,
        // auto-cooking or on a create-video order. Combined with the unconditional subtraction at
        // the end of Update, an idle collaborator loses two deltas per frame. For example, at a
        // delta of 0.02 a 0.3 cooldown ends after 8 frames instead of 15.
        if (manager.currentStateEnum != EPlayerStates.PS_Walk
            && manager.currentStateEnum != EPlayerStates.PS_Study
            && manager.currentAction != EPlayerActions.PA_Study
            && manager.currentAction != EPlayerActions.PA_CreateRecetaAuto
            && (manager.currentOrderQueue == null || manager.currentOrderQueue.order != EOrderActions.OA_CreateVideo)
            && manager.currentStateEnum!=EPlayerStates.PS_Study
            )
        {
            timeAction -= Game.instance.GetEngine().delta_time;
        }

        // Only an idle character with no action, or only a goto, takes the cooldown-driven path. A
        // set forceMove skips the cooldown and asks NewAction for a forced walk.
        if (manager.currentAction == EPlayerActions.PA_None || manager.currentAction == EPlayerActions.PA_Goto)
        {
            if (manager.currentStateEnum == EPlayerStates.PS_Idle)
            {
                if (forceMove == true)
                {
                    NewAction(true);
                }
                else if (timeAction <= 0)
                    NewAction();

            }
        }

		// Periodic path, independent of state. NewAction is called even while the character is
		// busy and relies on its own early returns to leave ongoing work alone.
		if(timeCount<0){
			NewAction();
			timeCount=0.4f;
		}


		// The timers are lowered after the checks above, so a value reset to zero this frame turns
		// negative and fires on the next frame.
		timeCount-=Engine.Get().delta_time;
		timeAction-=Engine.Get().delta_time;

    }

    bool IsThereAFreeComputer()
    {
        // GetRealFreeComputer returns null when no computer qualifies for this manager, which is
        // what turns into false here.
        TComputer tComputer = Game.instance.GetRealFreeComputer(manager);
        return (tComputer != null);
    }

    bool IsThereAFreeConsole()
    {
        // A console counts only if it is not in use, its GameObject is active and it has a start
        // transform to walk to.
        List<TObject> list = Game.instance.tObjects.FindAll(
            o => ((o as TConsole) != null) && (!o.isBeingUsed) && (o.gameObject.activeSelf == true) && ((o as TConsole).trStart != null));

        return (list.Count > 0);
    }

    bool IsThereAFreeMusicSeat()
    {
        // Passing null asks CheckFreeMusicSeat about any instrument rather than a specific one.
        return Engine.Get().objectsLoader.CheckFreeMusicSeat(null);
    }

    bool IsThereAfreeCocinaSeat()
    {
        return Engine.Get().objectsLoader.CheckFreeCocinaSeat_Collaborator();
    }

	/// <summary>
	/// Decides the collaborator's next order. Any branch that assigns currentOrderQueue and
	/// currentAction hands movement to the state manager. Returning without assigning anything
	/// leaves the current activity running. forceWalk is true only when Update saw forceMove set
	/// while the character was idle.
	/// </summary>
	private void NewAction(bool forceWalk = false)
    {
        if (manager == null || colaborator == null)
            return;

        // Actions whose enum name contains Interaction are never interrupted. The check matches on
        // the enum's name text, so renaming those values changes this behaviour.
        if (manager.currentAction.ToString().Contains("Interaction"))
            return;

		// A non-collaborator already heading out keeps its exit order.
		if(manager.currentAction==EPlayerActions.PA_ExitHouse && !manager.isCollaborator){
			return;
		}

		// A character that is no longer a collaborator is sent to the door to leave the house, and
		// nothing else is decided.
		if (!manager.isCollaborator) {
			OrderQueue queue1 = new OrderQueue (EOrderActions.OA_None, manager, Game.instance.tObjects.Find (o => o is TDoor));
			queue1.wantedState = EPlayerStates.PS_ExitHouse;
			manager.currentOrderQueue = queue1;
			manager.currentAction = EPlayerActions.PA_ExitHouse;
			return;
		}

		// Video currently being made by this character, or null. It drives the ownership and
		// status checks below.
		VideoMaker video = Engine.Get().GetCurrentWorkingVideo(manager.youtuberID);

        // Forced walk from Update. Outside a create-video order the character just wanders and
        // gets a 0.2 to 0.5 second pause. On a create-video order it instead shows one of two
        // speech bubbles, chosen by the video's status, and does not move.
        if (forceWalk == true && manager.currentAction == EPlayerActions.PA_None)
        {
            if (manager.currentOrder != EOrderActions.OA_CreateVideo)
            {
                ForceWalk();
                informativeLastCanDo = ECanDO.None;
                this.timeAction = UnityEngine.Random.Range(0.2f, kMaxTimeAction);
            }
            else
            {
                //not energy or not food
                if (video != null && (video.status == VideoMaker.EState.None || video.status == VideoMaker.EState.Thinking || video.status == VideoMaker.EState.Editing))
                {
                    manager.uiBubble.SetOnce(15, 1);//not energy or not food
                }
                else
                    manager.uiBubble.SetOnce(19, 1);//sorry, no more ideas.
            }

            return;
        }

        // With no working video, the collaborator's assigned story can supply one. A new video is
        // created only if none is in progress for that story. If one is already in progress, video
        // stays null, so the rest of this pass treats the collaborator as having no video.
        if (video == null)
        {
            DAO.Story story = StoryDAO.GetAssignedStory(manager.youtuberID);
            if (story != null)
            {
                Story storyToAssign = Engine.Get().storyFactory.GetStory(story);

                video = Engine.Get().GetVideoInProgressByYoutuberStory( manager.youtuberID , storyToAssign);

                if (video == null)
                {
                    createAssignedStoryVideo(storyToAssign);
                    // Re-reads the working video so that the one just created by
                    // createAssignedStoryVideo goes through the ownership checks below in this
                    // same pass.
                    video = Engine.Get().GetCurrentWorkingVideo(manager.youtuberID);
                }
                else
                {
                    video = null;
                }

            }
        }
        
        // Already on a create-video order, the only adjustment is to move a video still at None
        // one step forward when the story factory reports a collaboration story for this player.
        // Nothing else changes during the order.
        if (video != null && manager.currentOrder == EOrderActions.OA_CreateVideo)
        {
            int playerId = manager.youtuber.GetID();
            if(video.status==VideoMaker.EState.None){
                if(Engine.Get().storyFactory.HasStoryCollab(playerId)){
                    video.NextStep();
                    Engine.Get().OnVideoStateChanged(playerId);
                }
            }
            return;
        }
        // Comment answering, auto-recipe creation, courses and Duo actions all keep running
        // untouched.
        if (manager.currentOrder == EOrderActions.OA_ResponseComents) {
            return;
        }

        if (manager.currentOrder == EOrderActions.OA_CreateRecetaAuto) {
            return;
        }

        if (manager.currentOrder == EOrderActions.OA_Course) {
            return;
        }

        if (manager.currentAction.ToString().Contains("Duo"))
        {
            return;
        }

        // doingMyVideo becomes true only when an automatic video with everything owned is started
        // below. boughtAndOwnEverything stays false for any channel type not handled here, so such
        // videos take the angry path.
        bool doingMyVideo = false;
        bool boughtAndOwnEverything = false;
		if (video != null)
		{
            // Gaming video: both the game and its platform must be purchased. A null game counts
            // as fully owned.
            if (video.data.Channel_type == 0)
            {				
                bool gameBought = false;
                bool platformBought = false;

                Gaming_game game = ((VideoMakerGaming)video).game;
                if (game==null || GamingGamesOwnedDAO.isGameOwned((int)game.Id) == StoreDAO.PuchaseState.Purchased) {
                    gameBought = true;
                }
                if (game==null || GamingPlatformDAO.isGamingPlatformOwned((int)game.Id_platform) == StoreDAO.PuchaseState.Purchased) {
                    platformBought = true;
                }

                if (gameBought && platformBought) {
                    boughtAndOwnEverything = true;
                }
            }
            else if (video.data.Channel_type == 4)
            {
                
                Music_song song = ((VideoMakerMusic)video).song;
                Instrument_data instrument = ((VideoMakerMusic)video).instrument;

                bool songBought = false;
                bool instrumentBought = false;

                if (song==null || MusicSongsOwnedDAO.IsSongOwned((int)song.Id) == StoreDAO.PuchaseState.Purchased) {
                    songBought = true;
                }
                if (instrument==null || InstrumentDAO.IsInstrumentOwnedState((int)instrument.Id) == StoreDAO.PuchaseState.Purchased) {
                    instrumentBought = true;
                }
                
                if (songBought && instrumentBought) {
                    boughtAndOwnEverything = true;
                }
            }
            else if (video.data.Channel_type == 3)
            {
                
                Cocina_receta receta = ((VideoMakerCocina)video).receta;
                Cocina_utensilio_data utensilio1 = ((VideoMakerCocina)video).utensilio1;
                Cocina_utensilio_data utensilio2 = ((VideoMakerCocina)video).utensilio2;

                bool songBought = false;
                bool instrumentBought = false;
                bool utenBought = false;

                if (receta==null || CocinaRecetaOwnedDAO.isRecetaOwned((int)receta.Id) == StoreDAO.PuchaseState.Purchased) {
                    songBought = true;
                }
                if (utensilio1==null || UtensilioDAO.IsUtensilioOwnedState((int)utensilio1.Id) == StoreDAO.PuchaseState.Purchased) {
                    instrumentBought = true;
                }
                if (utensilio2==null || UtensilioDAO.IsUtensilioOwnedState((int)utensilio2.Id) == StoreDAO.PuchaseState.Purchased) {
                    utenBought = true;
                }

                if (songBought && instrumentBought && utenBought) {
                    boughtAndOwnEverything = true;
                }
            }

            //si es automatico y lo ha comprado/tiene todo
            if (video.data.Automatic == 1 && boughtAndOwnEverything)
            {
                if (video.status == VideoMaker.EState.WaitingNeeds || video.status==VideoMaker.EState.None)
                {
                    video.status = VideoMaker.EState.Thinking;
                    doingMyVideo = true;                    

                    video.NextStep();

                    manager.CancelAllOrders();
                    manager.ChangeState(EPlayerStates.PS_Idle);
                }
                else if (video.status != VideoMaker.EState.Pending)
                {
                    video.status = VideoMaker.EState.WaitingNeeds;

                    manager.CancelAllOrders();
                    manager.ChangeState(EPlayerStates.PS_Idle);

                    return;
                }

            }
            else
            {
                video.status = VideoMaker.EState.WaitingNeeds;

                manager.CancelAllOrders();
                PlayerCreateVideoHelper.GoAngry(manager);
                manager.ChangeState(EPlayerStates.PS_Idle);

                return;

            }          

		}

		// Starts recording only for the video just restarted above, only if it is not already in a
		// late stage, and only when hunger and energy are both at least 20. If CreateVideo fails,
		// forceMove is set so the next idle frame forces a walk. If it succeeds, the pass ends.
		if (doingMyVideo && video != null && (video.status != VideoMaker.EState.Published && video.status !=VideoMaker.EState.Uploading && video.status !=VideoMaker.EState.Rendering && video.status !=VideoMaker.EState.Pending
			&& colaborator.hunger>=20 && colaborator.energy >=20)) {
			// I'm doing my own video
			if (manager.currentStateEnum != EPlayerStates.PS_Walk) {
				
				bool createVideoResult = manager.CreateVideo ((int)manager.youtuberID);

				if (createVideoResult == false) {
					forceMove = true;
				}else{
                    return;
                }
			}
		}
		else if (Engine.Get ().courses.IsCourseActive (manager.youtuberID) && !Engine.Get().courses.GetIsCoursePending(manager.youtuberID)) {
			//I'm studing.
			TShelvesBooks shelvesBooks = (TShelvesBooks)Game.instance.tObjects.Find (o => (o.isBeingUsed == false) && (o is TShelvesBooks));
			if (shelvesBooks != null && colaborator.hunger>=20 && colaborator.energy >=20) {

				bool isStudingFree = true;
				foreach (PlayerStateManager player in Game.instance.player) {
					if (player.currentAction == EPlayerActions.PA_Study || player.currentStateEnum == EPlayerStates.PS_Study) {
						isStudingFree = false;
						break;
					}
				}
				if (isStudingFree) {

					List<Course_state> cs_s = Engine.Get().courses.GetCourseStatesForYoutuber (manager.youtuberID);
					// The first course state not marked done is the one taken, so the list order
					// decides which course is studied next.
					cs_s = cs_s.FindAll(t=>t.Done==0);

					if (cs_s.Count > 0) {
						DAO.Course course = Engine.Get ().courses.GetCourse( (Courses.CourseType) cs_s[0].Course_type);

						if (course != null) {
							manager.youtuber.futureCourse = course;
							// The target is looked up again with the same predicate used to find
							// shelvesBooks.
							manager.currentOrderQueue = new OrderQueue (EOrderActions.OA_Course, manager, Game.instance.tObjects.Find (o => (o.isBeingUsed == false) && (o is TShelvesBooks)));
							manager.currentOrderQueue.wantedState = EPlayerStates.PS_Study;
							manager.currentAction = EPlayerActions.PA_Study;
							manager.youtuber.nextAction = YoutuberController.YoutuberAction.Coursing;
							forceMove = true;
							Engine.Get().courses.youtuberCourse =(int) manager.youtuberID;
							// A tiny cooldown, so the study order is not overwritten by the random
							// activity pick below while the cooldown is positive.
							timeAction=0.01f;
						}
					}		
				}
			}
		}

		// Just back home and idle, the cooldown is cleared so an activity is picked right away.
		if(manager.lastAction==EPlayerActions.PA_EnterHouse && manager.currentStateEnum==EPlayerStates.PS_Idle){
			timeAction=0;//not cook immediatly after return home, please.
		}

		if(manager.previousStateEnum==EPlayerStates.PS_UseFreezer && manager.currentAction==EPlayerActions.PA_None){
			timeAction=0;//not cook immediatly after return home, please.
		}

		// The cooldown is respected only while the character is fed and rested. Below 20 in either
		// value the pass continues straight to the Eat or Sleep override.
		if (timeAction > 0 && colaborator.hunger >=20 && colaborator.energy >=20) {
            return;
		}

        canDo.Clear();

        // Channel activities are offered only when a matching free seat or device exists. A
        // character already on the dance floor may still switch to them.
        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina)
        {
            if (manager.currentStateEnum == EPlayerStates.PS_Idle || manager.currentAction==EPlayerActions.PA_DanceFloor) 
            {
                if (IsThereAfreeCocinaSeat() == true)
                {
                    canDo.Add(ECanDO.Cocina);
                }
            }
        }
        else if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
        {
            if (manager.currentStateEnum == EPlayerStates.PS_Idle || manager.currentAction==EPlayerActions.PA_DanceFloor) {
                if (IsThereAFreeMusicSeat() == true) {
                    canDo.Add(ECanDO.Music);
                }
            }
        }
        else if (Engine.GetChannelType() == ChannelDAO.ChannelType.Gaming)
        {
            if (manager.currentStateEnum == EPlayerStates.PS_Idle || manager.currentAction==EPlayerActions.PA_DanceFloor)
            {
                if (IsThereAFreeConsole() == true) {
                    canDo.Add(ECanDO.Console);
                }
            }

            // The computer is offered only from true idle, not from dancing.
            if (manager.currentStateEnum == EPlayerStates.PS_Idle) {
                if (IsThereAFreeComputer() == true) {
                    canDo.Add(ECanDO.PC);
                }
            }
        }

        if (colaborator.hunger < 25)
        {
            canDo.Clear();
            canDo.Add(ECanDO.Eat);
        }

        if (colaborator.energy < 20)
        {
            canDo.Clear();
            canDo.Add(ECanDO.Sleep);
        }

        // Dance is the fallback when nothing else is available, so canDo is never empty past this
        // point.
        if (canDo.Count == 0)
        {
            canDo.Add(ECanDO.Dance);
        }


        TConsole console;

        if (canDo.Count > 0)
        {
            // Random.Range with int bounds excludes the upper bound, so every candidate in canDo
            // has an equal chance of being picked.
            informativeLastCanDo = canDo[UnityEngine.Random.Range(0, canDo.Count)];

            switch (informativeLastCanDo)
            {
                case ECanDO.Cocina:

                    OrderQueue queue;

                    // Auto-cooking needs a chef desk, a free collaborator kitchen seat, a
                    // purchased utensil with use type 1 and an owned ingredient, each of the last
                    // two chosen at random. If any is missing,
                    // ReturnAndSetFreeCocinaSeat_Collaborator is called for this manager instead
                    // of queuing the order.
                    PlayerHouseCocinaState.StateData data = new PlayerHouseCocinaState.StateData();

                    List<Cocina_utensilio_data> utensilios = UtensilioDAO.GetPhysicalOwnedUtensilios(StoreDAO.PuchaseState.Purchased);

                    utensilios = utensilios.FindAll(ute => ute.Tipo_uso == 1);

                    if (utensilios.Count > 0)
                    {
                        data.util1 = utensilios[UnityEngine.Random.Range(0, utensilios.Count)];
                    }
                    
                    List<Cocina_ingrediente_owned> owned = IngredienteDAO.getOwnedIngredients();

                    if (owned.Count > 0)
                    {
                        Cocina_ingrediente_owned own = owned[UnityEngine.Random.Range(0, owned.Count)];

                        data.ingrediente= IngredienteDAO.getById(own.Id_ingrediente);
                    }                   

                    data.colaboratorStartAction = Engine.Get().objectsLoader.GetFreeCocinaSeat_Collaborator(manager);

                    TChefDesk desk= Game.instance.tObjects.Find(to => (to is TChefDesk)) as TChefDesk;

                    if (desk != null && data.colaboratorStartAction!=null && data.util1!=null && data.ingrediente!=null)
                    {
                        queue = new OrderQueue(EOrderActions.OA_None, manager, data, Game.instance.tObjects.Find(
                        to => (to is TChefDesk)));
                        queue.wantedState = EPlayerStates.PS_HouseCocinaAuto;
                        manager.currentOrderQueue = queue;
                        manager.currentAction = EPlayerActions.PA_HouseCocinaAuto;
                        forceMove = true;
                    }    
                    else
                    {
                        Engine.Get().objectsLoader.ReturnAndSetFreeCocinaSeat_Collaborator(manager);
                    }

                    
                    break;

                case ECanDO.Music:

                    // Candidate instruments must be non-null, active and not in use. One is picked
                    // at random and is used only if the loader has a free seat for it.
                    List<TObject> instruments = Game.instance.tObjects.FindAll(
                            ins => (ins != null &&
                                    (ins is TGenericInstrument) &&
                                    (ins.gameObject.activeSelf == true) &&
                                    (ins.isBeingUsed == false
                                    ) 
                            )
                        );

                    if (instruments.Count > 0)
                    {
                        TGenericInstrument randomInstrument = (TGenericInstrument)instruments[UnityEngine.Random.Range(0, instruments.Count)];

                        ObjectsLoaderMusic_SeatDefinition freeSeat = Engine.Get().objectsLoader.GetFreeMusicSeat(manager, randomInstrument);
                        if (freeSeat != null)
                        {
                            // The instrument's start transform is pointed at the seat's active
                            // position, so the character walks to that seat.
                            randomInstrument.assignedPlaySeat = freeSeat;
                            randomInstrument.trStart = randomInstrument.assignedPlaySeat.positionActive;
                            queue = new OrderQueue(EOrderActions.OA_None, manager, randomInstrument);
                            queue.wantedState = EPlayerStates.PS_PlayMusic;
                            manager.currentOrderQueue = queue;
                            manager.currentAction = EPlayerActions.PA_PlayMusic;
                            forceMove = true;
                        }
                    }
                    break;

                case ECanDO.Console:
                    
                    // Picks the closest console that is active, not in use, and not already
                    // claimed by another character heading to it.
                    console = (TConsole)Game.instance.GetCloser
                        (manager,
                         typeof(TConsole),
                         obj =>
                        {
                             return (obj.gameObject.activeSelf == true && obj.isBeingUsed == false && 
                                    (Game.instance.CheckIfAnyPlayerIsWillBeUsing(obj, manager)) == false);
                        });
                    if (console != null)
                    {
                        queue = new OrderQueue(EOrderActions.OA_None, manager, console);
                        queue.wantedState = EPlayerStates.PS_ConsoleUse;
                        manager.currentOrderQueue = queue;
                        manager.currentAction = EPlayerActions.PA_UseConsole;
                        forceMove = true;
                    }
                    break;

                case ECanDO.PC:

                    // The computer is re-queried because it may have been taken since
                    // IsThereAFreeComputer was checked during the same pass.
                    TComputer computer = Game.instance.GetRealFreeComputer(manager);
                    if (computer != null)
                    {
                        queue = new OrderQueue(EOrderActions.OA_None, manager, computer);
                        queue.wantedState = EPlayerStates.PS_ComputerUse;
                        manager.currentOrderQueue = queue;
                        manager.currentAction = EPlayerActions.PA_UseComputer;
                        forceMove = true;
                    }

                    break;

                case ECanDO.Eat:
                case ECanDO.Sleep:

                    // Both needs are handled by walking out of the house with a future Resting
                    // action, and hunger is set back to 100 right away.
                    queue = new OrderQueue(EOrderActions.OA_None, manager, Game.instance.tObjects.Find(o => o is TDoor));
                    queue.wantedState = EPlayerStates.PS_ExitHouse;
                    manager.currentOrderQueue = queue;
                    manager.currentAction = EPlayerActions.PA_ExitHouse;

                    this.colaborator.SetFutureAction(YoutuberController.YoutuberAction.Resting);
                    colaborator.hunger=100;
                    forceMove = true;
					// A per-collaborator, per-savegame preference that defaults to 1 is switched
					// to 0 the first time this collaborator leaves to rest.
					string key="COLLABORATOR_ILL_BE_BACK_"+manager.youtuber.GetID()+"_"+Engine.GetSavegame();
					int preference = PlayerPrefsCustom.GetInt(key,1);
					if(preference==1){
						PlayerPrefsCustom.SetInt(key,0);
					}
                    break;

                case ECanDO.Dance:

                    bool existsDanceSpotAvailable = false;

                    // A spot is free when no friend and no entry in Game.instance.player other
                    // than index 0 has a dance order targeting that spot's GameObject.
                    danceSpots.Clear();
                    
                    if (Game.instance.actionPositions != null && Game.instance.actionPositions.trDanceFloor != null)
                    {
                        foreach (Transform dance in Game.instance.actionPositions.trDanceFloor)
                        {
                            bool thereIsAnyoneInThisSpot = false;

                            PlayerStateManager pl = null;
                            for (int i =0; i <Game.instance.friends.Count; i++)
                            {
                                pl = Game.instance.friends[i];
                                if (pl == null)
                                {
                                    // Null entries found while scanning are removed from
                                    // Game.instance.friends in place.
                                    Game.instance.friends.RemoveAt(i);
                                }
                                else if (pl.currentOrderQueue != null && pl.currentAction == EPlayerActions.PA_DanceFloor &&
                                     pl.currentOrderQueue.targetObject.gameObject == dance.gameObject)
                                {
                                    thereIsAnyoneInThisSpot = true;
                                    break;
                                }
                            }


                            for (int i = 0; i < Game.instance.player.Length; i++)
                            {
                                if (i == 0)
                                    continue;

                                pl = Game.instance.player[i];
                                if(pl==null)
                                {
                                    continue;
                                }
                                if (pl.currentOrderQueue != null && pl.currentAction == EPlayerActions.PA_DanceFloor &&
                                     pl.currentOrderQueue.targetObject.gameObject == dance.gameObject)
                                {
                                    thereIsAnyoneInThisSpot = true;
                                    break;
                                }
                            }

                            if (thereIsAnyoneInThisSpot == false)
                            {
                                danceSpots.Add(dance);
                            }

                            existsDanceSpotAvailable = existsDanceSpotAvailable || (thereIsAnyoneInThisSpot == false);
                        }

                        // With every spot taken, forceMove is set so the next idle frame forces a
                        // walk. The break leaves the switch, and the cooldown below is still
                        // applied.
                        if (danceSpots.Count == 0)
                        {
                            forceMove = true;
                            break;
                        }

                        // A free spot is chosen uniformly at random. Its GameObject must carry a
                        // TActionObject to serve as the order target.
                        int index = UnityEngine.Random.Range(0, danceSpots.Count);

                        queue = new OrderQueue(
                            EOrderActions.OA_DanceFloor,
                            manager,
                            danceSpots[index].gameObject.GetComponent<TActionObject>());

                        queue.wantedState = EPlayerStates.PS_Dance;
                        manager.currentOrderQueue = queue;
                        manager.currentAction = EPlayerActions.PA_DanceFloor;
                        forceMove = true;
                    }
                    break;

                case ECanDO.Read:
                    break;
            }

            // Every random pick, including those that queued nothing, is followed by a 0.1 to 0.5
            // second cooldown before Update tries again.
            this.timeAction = UnityEngine.Random.Range(kMinTimeAction, kMaxTimeAction);
        }
        else
        {
            ForceWalk();
            informativeLastCanDo = ECanDO.None;
        }

    }

    /// <summary>
    /// Keeps the cached contract current so the vacation check in Update sees changes without a
    /// restart.
    /// </summary>
    private void OnCollaboratorContractChange(Event_CollaboratorContractChange collabEvent)
    {
        if (colaborator == null)
            return;
        contract = Engine.Get().collaborators.GetContract( colaborator.GetID() );
    }

    /// <summary>
    /// Builds an automatic video for this collaborator from a story. The branch is chosen by
    /// comparing the story type's name with the MakeVideoGaming, MakeVideoMusic and MakeVideoCocina
    /// names. Param1 selects the game, song or recipe, Param2 the video type, and Param3 the
    /// instrument or utensil. Each branch titles, registers and saves the video. It starts
    /// recording only when everything is purchased and the character is visible; otherwise it parks
    /// the video at WaitingNeeds.
    /// </summary>
    void createAssignedStoryVideo(Story storyToAssign)
    {
        long colaboratorSelectedId = manager.youtuberID;
        Story_data storyData = DAO.DAOExcel.Story_data.getByid(storyToAssign.data.Type);
        PlayerStateManager player = Game.instance.GetPlayerFromId(colaboratorSelectedId);

        if (player != null && storyData != null)
        {
                if (storyData.Name == StoryDAO.EStoryType.MakeVideoGaming.ToString())
                {
                    DAO.Channel channel = ChannelDAO.getChannel();

                    DAO.Network network = NetworkDAO.GetNetwork(channel);

                    string playerName = player.youtuber.name;
                    string storyVideoTypeName = VideoMaker.GetVideoTypeName(storyToAssign.data.Param2);
                    string youtberConsoleBrand = "";
                    long reqMinViews = 0;
                    long reqMinSubs = 0;

                    Gaming_game game = DAO.DAOExcel.Gaming_game.getByid(storyToAssign.data.Param1);
                    Gaming_platform gamingPlatform = DAO.DAOExcel.Gaming_platform.getByid(game.Id_platform);

                    GamingPlatformDAO.GetConsoleEnumName(0);

                    youtberConsoleBrand = gamingPlatform != null ? GamingGameLibraryDAO.getConsoleBrand(gamingPlatform.Name) : string.Empty;

                    string gameName = game != null ? game.Name : string.Empty;
                    string consoleFullName = gamingPlatform != null ? GamingGameLibraryDAO.getConsoleFullName(gamingPlatform.Name) : string.Empty;

                    if (network != null)
                        if (network.Cond_encargos_month >= 1)
                        {
                            reqMinViews = ((StoryMakeVideoGaming)storyToAssign).data.Min_views;
                            reqMinSubs = ((StoryMakeVideoGaming)storyToAssign).data.Min_subs;
                        }

                    long idEnum = storyToAssign.data.Param2;

                    // The video type comes straight from Param2, and the channel id from the
                    // single channel returned by ChannelDAO.getChannel.
                    VideoMakerGaming videoMaker = new VideoMakerGaming((VideoMaker.VideoType)idEnum, (int)channel.Id, colaboratorSelectedId, game);

                    videoMaker.data.Title = GetNameAutoVideoEncargo(videoMaker, playerName);
                    // Marking the video automatic is what later lets NewAction's ownership branch
                    // restart it once the missing items are bought.
                    videoMaker.data.Automatic = 1;

                    Game.instance.CreateBestVideoTechnology(videoMaker);
                    // The video must be in the engine's list before NewAction runs
                    // GetCurrentWorkingVideo again, which is how the caller picks it up.
                    Game.instance.GetEngine().videoMaker.Add(videoMaker);

                    bool igame = false;
                    bool iplat = false;

                    if (GamingGamesOwnedDAO.isGameOwned((int)game.Id) == StoreDAO.PuchaseState.Purchased)
                    {
                        igame = true;
                    }

                    if (GamingPlatformDAO.isGamingPlatformOwned((int)game.Id_platform) == StoreDAO.PuchaseState.Purchased)
                    {
                        iplat = true;
                    }

                    // With both owned, the video is moved forward one step. Recording starts only
                    // if the character is visible, after its orders are cleared and it is set to
                    // idle.
                    if (igame && iplat)
                    {
                        videoMaker.NextStep();

                        if (Game.instance.IsPlayerVisible(player.youtuberID))
                        {
                            player.CancelAllOrders();
                            player.ChangeState(EPlayerStates.PS_Idle);
                            if (player.CreateVideo((int)colaboratorSelectedId))
                                Debug.Log("Podemos crear video");
                            else
                                Debug.Log("NO podemos crear video");
                        }
                        else
                        {
                            Debug.Log("player fuera de casa");
                        }



                    }
                    else
                    {
                        // Parked at WaitingNeeds, where NewAction's automatic branch resumes it
                        // once the game and platform are both purchased.
                        videoMaker.status = VideoMaker.EState.WaitingNeeds;

                        if (Game.instance.IsPlayerVisible(player.youtuberID))
                        {
                            player.CancelAllOrders();
                            PlayerCreateVideoHelper.GoAngry(player);
                            player.ChangeState(EPlayerStates.PS_Idle);

                            if (igame == false)
                            {
                                Debug.Log("Colaborador enfadado!! No tienes el juego! Abrelo!");
                            }

                            if (iplat == false)
                            {
                                Debug.Log("Colaborador enfadado!! No tienes la consola! Comprala!");
                            }
                        }
                        else
                        {
                            Debug.Log("player fuera de casa");
                        }

                    }

                    // Saved on both paths, so the parked or started state is stored.
                    videoMaker.Save();

                }
                else if (storyData.Name == StoryDAO.EStoryType.MakeVideoMusic.ToString())
				{
					
					DAO.Music_song song = MusicLibraryDAO.GetSongForID(storyToAssign.data.Param1);
					DAO.Instrument_data instrument = InstrumentDAO.GetInstrument(storyToAssign.data.Param3);
					Company_data disco = song!=null?CompanyDAO.GetCompanyById(song.Id_company_discografica):null;

					DAO.Channel channel=ChannelDAO.getChannel();
					DAO.Network network = NetworkDAO.GetNetwork(channel);
					
					string playerName = player.youtuber.name;
					string storyVideoTypeName = VideoMaker.GetVideoTypeName(storyToAssign.data.Param2);
					
					string songCompanyBrand = disco!=null?LocaleManager.getLiteral(disco.Name):string.Empty;
					long reqMinViews=0;
					long reqMinSubs=0;

					string songName = song!=null?song.Name:string.Empty;
					string instrumentFullName = instrument!=null?InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)instrument.Id):string.Empty;
					
					if(network!=null)
					if(network.Cond_encargos_month >=1){
						reqMinViews = ((StoryMakeVideoMusic)storyToAssign).data.Min_views;
						reqMinSubs = ((StoryMakeVideoMusic)storyToAssign).data.Min_subs;
					}
					
					long idEnum = storyToAssign.data.Param2;
					
					// The music video's genre is taken from the song's genre id.
					MusicLibraryDAO.MusicSongGenre genre = (MusicLibraryDAO.MusicSongGenre)(int)song.Id_genre;
					
					VideoMakerMusic videoMaker = new VideoMakerMusic( (VideoMaker.VideoType)idEnum,(int) channel.Id,  colaboratorSelectedId , song , instrument,genre);
					videoMaker.data.Title = GetNameAutoVideoEncargo(videoMaker,playerName);
					videoMaker.data.Automatic = 1;

					Game.instance.CreateBestVideoTechnology(videoMaker);
					Game.instance.GetEngine().videoMaker.Add( videoMaker );
					
					bool song_buy = false;
					bool inst_buy = false;
					
					if (MusicSongsOwnedDAO.IsSongOwned((int)song.Id) == StoreDAO.PuchaseState.Purchased) {
						song_buy = true;
					}
					
					if (InstrumentDAO.IsInstrumentOwnedState((int)instrument.Id) == StoreDAO.PuchaseState.Purchased) {
						inst_buy = true;
					}
					
					if (song_buy && inst_buy) {
						videoMaker.NextStep();
						
						if (Game.instance.IsPlayerVisible(player.youtuberID)) {
							player.CancelAllOrders ();
							player.ChangeState(EPlayerStates.PS_Idle);
							if (player.CreateVideo ((int)colaboratorSelectedId))
								Debug.Log ("Podemos crear video");
							else
								Debug.Log ("NO podemos crear video");
						}
						else {
							Debug.Log ("player fuera de casa");
						}

						
					} 
					else {
						
						videoMaker.status = VideoMaker.EState.WaitingNeeds;
						
						if (Game.instance.IsPlayerVisible (player.youtuberID)) {
							player.CancelAllOrders ();
							PlayerCreateVideoHelper.GoAngry (player);
							player.ChangeState (EPlayerStates.PS_Idle);
							
							if (song_buy == false) {
								Debug.Log ("Colaborador enfadado!! No tienes la canción! Abrela!");
							}
							
							if (inst_buy == false) {
								Debug.Log ("Colaborador enfadado!! No tienes el instrumento! Compralo!");
							}
						}
						else {
						
							Debug.Log ("player fuera de casa");
						}
					}

					videoMaker.Save();

				}
				else if (storyData.Name == StoryDAO.EStoryType.MakeVideoCocina.ToString())
				{

					DAO.Cocina_receta receta =  CocinaLibraryDAO.GetRecetaForID(storyToAssign.data.Param1);
					DAO.Cocina_utensilio_data utensilio = UtensilioDAO.GetUtensilio(storyToAssign.data.Param3);
					
					Company_data comp = utensilio != null ? CompanyDAO.GetCompanyById(utensilio.Id_companyia) : null;
					
					DAO.Channel channel=ChannelDAO.getChannel();
					DAO.Network network = NetworkDAO.GetNetwork(channel);
					
					string playerName = player.youtuber.name;
					string storyVideoTypeName = VideoMaker.GetVideoTypeName(storyToAssign.data.Param2);
					
					string companyBrand = comp!=null? LocaleManager.getLiteral(comp.Name) :string.Empty;

					long reqMinViews=0;
					long reqMinSubs=0;

					string recetaName = receta!=null?receta.Name:string.Empty;
					string instrumentFullName = utensilio!=null? UtensilioDAO.GetUtensilioName(utensilio.Id) :string.Empty;
					
					if(network!=null)
					if(network.Cond_encargos_month >=1){
						reqMinViews = ((StoryMakeVideoCocina)storyToAssign).data.Min_views;
						reqMinSubs = ((StoryMakeVideoCocina)storyToAssign).data.Min_subs;
					}

                    // A second purchased utensil with a different use type than the story's
                    // utensil. It may be null when none is owned.
                    DAO.Cocina_utensilio_data utensilioExtra = GetExtraUtensilio(utensilio);

					long idEnum = storyToAssign.data.Param2;

                    VideoMakerCocina videoMaker = null;
                    // The constructor gets the use-type-1 utensil as its first utensil argument.
                    // When the story's utensil has a different use type, the extra one takes that
                    // first slot and the story's utensil goes second.
                    if (utensilio.Tipo_uso == 1)
                    {
                        videoMaker = new VideoMakerCocina((VideoMaker.VideoType)idEnum, (int)channel.Id, colaboratorSelectedId, receta, utensilio, utensilioExtra);
                    }
                    else
                    {
                        videoMaker = new VideoMakerCocina((VideoMaker.VideoType)idEnum, (int)channel.Id, colaboratorSelectedId, receta, utensilioExtra , utensilio);
                    }

					videoMaker.data.Title = GetNameAutoVideoEncargo(videoMaker,playerName);
					videoMaker.data.Automatic = 1;

					Game.instance.CreateBestVideoTechnology(videoMaker);
					Game.instance.GetEngine().videoMaker.Add( videoMaker );
					
					bool sgame = false;
					bool utensygame = false;
					
					// Ownership here checks the recipe and only the story's own utensil, not the
					// extra one.
					if (CocinaRecetaOwnedDAO.isRecetaOwned((int)receta.Id) == StoreDAO.PuchaseState.Purchased) {
						sgame = true;
					}
					
					if (UtensilioDAO.IsUtensilioOwnedState((int)utensilio.Id) == StoreDAO.PuchaseState.Purchased) {
						utensygame = true;
					}
					
					if (sgame && utensygame) {
						videoMaker.NextStep();
						
						if (Game.instance.IsPlayerVisible(player.youtuberID)) {
							player.CancelAllOrders ();
							player.ChangeState(EPlayerStates.PS_Idle);
							if (player.CreateVideo ((int)colaboratorSelectedId))
								Debug.Log ("Podemos crear video");
							else
								Debug.Log ("NO podemos crear video");
						}
						else {
							Debug.Log ("player fuera de casa");
						}
					} 
					else {
						
						videoMaker.status = VideoMaker.EState.WaitingNeeds;
						
						if (Game.instance.IsPlayerVisible (player.youtuberID)) {
							player.CancelAllOrders ();
							PlayerCreateVideoHelper.GoAngry (player);
							player.ChangeState (EPlayerStates.PS_Idle);
							
							if (sgame == false) {
								Debug.Log ("Colaborador enfadado!! No tienes la receta! Abrela!");
							}
							
							if (utensygame == false) {
								Debug.Log ("Colaborador enfadado!! No tienes el utensilio! Compralo!");
							}
						}
						else {
							Debug.Log ("player fuera de casa");
						}
						
					}

					videoMaker.Save();
				}
		}
        else
        {
            // Reached when the character for this id is not found or the story type has no data
            // row.
            Debug.LogError("PlayerStateManager from colaboratorSelectedId NULL");
        }	
    }

    /// <summary>
    /// Builds a localized title from a tag dictionary: the game, song or recipe name, the localized
    /// video type, a running number, and a featuring line naming the collaborator. The number is
    /// the count of videos already done for that channel, item and type, plus one. For example, two
    /// earlier videos of that game and type give n = "3". Types whose channel type is NoCanal, or
    /// other channels, fall back to the localized type name alone.
    /// </summary>
    string GetNameAutoVideoEncargo( VideoMaker videMaker , string nameYoutuber)
    {
        VideoMaker.VideoType videoType = videMaker.videoType;
        string extraName = LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(videoType));
        Dictionary<string, string> tags_local = new  Dictionary<string, string>();

        string myVideoName = string.Empty;

        if (videMaker.channelType == ChannelDAO.ChannelType.Gaming && ((VideoMaker)videMaker).vTypeDAO.Channel_type !=(long) ChannelDAO.ChannelType.NoCanal)
        {
            myVideoName = string.Empty;
            tags_local.Clear();
            tags_local.Add("juego", ((VideoMakerGaming)videMaker).game.Name);
            tags_local.Add("tipo", extraName);
            tags_local.Add("n", ((ChannelDAO.GetNumberVideosDone(videMaker.data.Id_channel, (int)((VideoMakerGaming)videMaker).game.Id , videoType)) + 1).ToString());
            tags_local.Add("featuring", LocaleManager.getLiteral("_video_name_featuring", "friend", nameYoutuber));
            myVideoName = LocaleManager.getLiteral("_my_video_name", tags_local);
        }
        else if(videMaker.channelType == ChannelDAO.ChannelType.Music && ((VideoMaker)videMaker).vTypeDAO.Channel_type != (long)ChannelDAO.ChannelType.NoCanal)
		{
			myVideoName = string.Empty;
			tags_local.Clear();
			
			Instrument_data instrument = ((VideoMakerMusic)videMaker).instrument;
			
			// Music lessons are numbered and named by the instrument instead of a song. There the
			// type name passes through getLiteral a second time.
			if(videMaker.videoType != VideoMaker.VideoType.Music_Lessons)
			{
				DAO.Music_song mysong = ((VideoMakerMusic)videMaker).song;
				tags_local.Add("juego", mysong.Name);
				tags_local.Add("tipo", extraName);
				tags_local.Add("n", ((ChannelDAO.GetNumberVideosDone(videMaker.data.Id_channel, (int)mysong.Id , videoType)) + 1).ToString());
			}
			else
			{
				tags_local.Add("tipo", LocaleManager.getLiteral(extraName));
				tags_local.Add("juego", InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)(int)instrument.Id));
				tags_local.Add("n", ((ChannelDAO.GetNumberVideosDone(videMaker.data.Id_channel, (int)instrument.Id , videoType)) + 1).ToString());
			}
			tags_local.Add("featuring", LocaleManager.getLiteral("_video_name_featuring", "friend", nameYoutuber));
			myVideoName = LocaleManager.getLiteral("_my_video_name", tags_local);
		}
		else if(videMaker.channelType == ChannelDAO.ChannelType.Cocina && ((VideoMaker)videMaker).vTypeDAO.Channel_type !=(long) ChannelDAO.ChannelType.NoCanal)
		{
			myVideoName = string.Empty;
			tags_local.Clear();
			
			Cocina_utensilio_data _utensilio = ((VideoMakerCocina)videMaker).utensilio1;
			
			// RepasandoTecnica videos are named and numbered by the first utensil instead of a
			// recipe. Cooking titles use their own cook_my_video_name key.
			if(videMaker.videoType != VideoMaker.VideoType.RepasandoTecnica)
			{
                DAO.Cocina_receta _receta = ((VideoMakerCocina)videMaker).receta;
                tags_local.Add("receta", _receta.Name);
                tags_local.Add("tipo", extraName);
                tags_local.Add("n", ((ChannelDAO.GetNumberVideosDone(videMaker.data.Id_channel, (int)_receta.Id , videoType)) + 1).ToString());
			}
			else
			{
				tags_local.Add("tipo", LocaleManager.getLiteral(extraName));
				tags_local.Add("receta", UtensilioDAO.GetUtensilioName(_utensilio.Id));
				tags_local.Add("n", ((ChannelDAO.GetNumberVideosDone(videMaker.data.Id_channel, (int)_utensilio.Id, videoType)) + 1).ToString());
			}
			tags_local.Add("featuring", LocaleManager.getLiteral("_video_name_featuring", "friend", nameYoutuber));
			myVideoName = LocaleManager.getLiteral("cook_my_video_name", tags_local);
		}
        else {
            Debug.Log("ENTRA A ELSE = " + videoType);
            myVideoName = LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(videoType));
        }
        return myVideoName;
    }



    /// <summary>
    /// Returns a random purchased physical utensil that is not in family 10, is not the given
    /// utensil, and has a different use type. Returns null when none qualifies.
    /// </summary>
    private Cocina_utensilio_data GetExtraUtensilio(Cocina_utensilio_data utensilio)
    {
        Cocina_utensilio_data extra = null;

        Cocina_utensilio_datas utensilios = UtensilioDAO.GetPhysicalOwnedUtensilios(StoreDAO.PuchaseState.Purchased);

        List <Cocina_utensilio_data> allUtensilios = utensilios.FindAll(ow => (ow.Id_family!=10 && ow.Id!= utensilio.Id && ow.Tipo_uso != utensilio.Tipo_uso));

        if (allUtensilios.Count == 0)
            return extra;

        return extra = allUtensilios[UnityEngine.Random.Range(0, allUtensilios.Count)];
    }
}
