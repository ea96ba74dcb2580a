/*
 * Turns a click on a character into a circular context menu and then carries out the entry the
 * user picks. ClickedObject drops clicks that must be ignored and fills the items field. If the
 * target is the selected youtuber, it fills items directly. Otherwise the first matching builder
 * fills them: seller, story NPC, friend, an Is_professional value of 2, or the rest. Each entry
 * carries a numeric id, and one lambda dispatches on that id to start talks, record interview or
 * vlog videos, open screens or queue orders. The items, subjectValues and ask flags are shared
 * between the builders and the handler, so a handler always reads what the click that opened the
 * menu left there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DAO;
using UnityEngine.Video;
using UnityEngine.UI;

/// <summary>
/// Clickable object bound to one character; ClickedObject is its entry point and NotClickedObject
/// is called at the start of each menu handler.
/// </summary>
public class TPlayer : TActionObject
{
    /// <summary>
    /// Character this object stands for; its youtuber data, flags, AI and orders drive almost every
    /// menu decision below.
    /// </summary>
    public PlayerStateManager targetPlayer;
    /// <summary>
    /// Friendship record fetched again on each click on another character; the builders read its
    /// Relation and Level, and the handler passes it to PerformAction.
    /// </summary>
    private DAO.Friend_data friend;
    /// <summary>
    /// Rebuilt on each click; the talk-subject handler looks entries up in it by id, so it must
    /// still hold the list from the click that opened the current menu.
    /// </summary>
    private List<UICircularMenu.MenuData> items;
    private List<PlayerTalkState.ETalkSubject> subs;
    /// <summary>
    /// Copied from TalkInteraction.subjectValues when talk-subject entries are added; supplies the
    /// last PerformAction argument for ids 24000 to 24099.
    /// </summary>
    private Dictionary<PlayerTalkState.ETalkSubject, int> subjectValues;
    /// <summary>
    /// Each flag is set once its special request has been made, and CreateCompanyNPCMenu then stops
    /// offering that request for the life of this component.
    /// </summary>
    private bool ask_game, ask_song, ask_receta;

    /// <summary>
    /// Chooses the target's webcam by the type of the selected youtuber's working video; returns
    /// null when there is no target or no such video.
    /// </summary>
    public override CameraWebCamRealtimeRT GetCameraWebcamController()
    {
        if (targetPlayer == null) return null;
        // The lookup uses the selected youtuber's id, not the target's, so the camera follows
        // whoever the user is currently playing.
        VideoMaker vm = Engine.Get().GetCurrentWorkingVideo(Engine.Get().youtuber.GetID());
        if (vm == null) return null;
        // Vlog and Game_Unboxing have their own cameras; any other type, for example Interview,
        // falls through to the interview camera.
        if (vm.videoType == VideoMaker.VideoType.Vlog) return targetPlayer.cameraWebVlog;
        if (vm.videoType == VideoMaker.VideoType.Game_Unboxing) return targetPlayer.cameraWebUnboxing;
        return targetPlayer.cameraWebInterview;
    }

    /// <summary>
    /// Filters the click, builds the menu entries for the target and spawns the circular menu with
    /// a handler; when no entry qualifies, no menu is created.
    /// </summary>
    public override void ClickedObject(Vector3 world)
    {
        // Clicks are ignored while the selected youtuber cannot interact.
        if (!Engine.Get().IsSelectedYoutuberInteractable()) return;

        // A character on a floor above the active one cannot be clicked; for example, a target on
        // floor 2 while floor 1 is active returns here.
        if (targetPlayer.currentFloor > Game.instance.currentActiveFloor) return;

        if (targetPlayer.isTechnician) return;//ignore clicking on technician

        // Reached only after the three early returns have passed.
        base.ClickedObject(world);
        // The user's own character; the menu handler below captures it and uses it as the acting
        // player in PerformAction and the order queue.
        PlayerStateManager player = Game.instance.player[0];
        items = new List<UICircularMenu.MenuData>();
        items.Clear();

        // GetType is compared exactly, so only AI_ConcertPlay itself blocks the menu and
        // subclasses of it do not.
        if (targetPlayer.currentAI != null && targetPlayer.currentAI.GetType() == typeof(AI_ConcertPlay))
            return;

        // Clicking the currently selected youtuber builds a menu about its own channel, handled by
        // ClickedPlayerChar rather than the lambda below.
        if (targetPlayer.youtuberID == Engine.Get().youtuber.GetID())
        {
            //Creamos todo relacionado con "interrogarnos a nosotros mismos sobre el youtube channel"
            if (Loader.ActualScene == Loader.Escenario.Photocall_Cine || Loader.ActualScene == Loader.Escenario.Photocall_Present ||
               Loader.ActualScene == Loader.Escenario.Feria1 || Loader.ActualScene == Loader.Escenario.Feria2 ||
               Loader.ActualScene == Loader.Escenario.Feria3)
            {
                // The vlog entry needs no pending video maker, or one that belongs to another
                // youtuber, so it never competes with the selected youtuber's own pending video.
                if(Engine.Get().pendingWorkingVideoMaker == null || Engine.Get().pendingWorkingVideoMaker.data.Id_youtuber != Engine.Get().youtuber.GetID())
                {
                    var vlog = Engine.Get().progress.CheckProgressElement(ProgressController.ProgressElement.Vlog);
                    // RecordVLog sets hasDoneVlog, so each character can record this vlog once.
                    if (vlog && !targetPlayer.hasDoneVlog)
                        items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_record_vlog"), 0));
                }
            }
            else if (Loader.IsInHouse())
            {
                //For canciones originales
                if ((Engine.GetChannelType() == ChannelDAO.ChannelType.Music) && Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.OriginalSong))
                {
                    // The composition entry is still listed during the tutorial but is shown
                    // disabled.
                    var enabled = !Engine.Get().tutorial.istutorialActive;
                    items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_crear_composicion"), 1, enabled));
                }

                // Para retomar un video especial
                var vm = Engine.Get().GetCurrentWorkingVideo(targetPlayer.youtuber.GetID());
                // True when the target's working video is its own, is Pending and is not set to
                // publish as soon as possible; id 907 then reopens its result screen.
                var pending_video_to_publish = (vm != null) && (vm.data.Id_youtuber == targetPlayer.youtuber.GetID()) &&
                    (vm.status == VideoMaker.EState.Pending) && (vm.data.Publish_asap == 0);
                if (pending_video_to_publish)
                    items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_player_pending_video_to_publish"), 907));
            }

            // Llama a la funcion de arriba tanto en modo escenario como en modo casa
            if (items.Count > 0)
                UISpawner.CreateMenu(world, items.ToArray(), new UICircularMenu.OnItemClicked(ClickedPlayerChar), this);
        }

        else
        {
            //Desbloqueamos la interacción por si estamos interactuado con otro npc para guardar su estado
            if (Game.instance.GetEngine().youtuber.currentFriendInteraction != null)
            {
                // Any friend interaction still in progress is saved before a new character's menu
                // replaces it.
                Game.instance.GetEngine().youtuber.currentFriendInteraction.Save();
            }

            //Creamos un estado de amistad
            friend = FriendData.GetByYoutuber(targetPlayer.youtuberID);
            // An optional scripted talk; when present, friends and Is_professional-2 characters
            // get a single talk entry instead of their full menu.
            AI_Talk ait = targetPlayer.GetComponent<AI_Talk>();

            //Tratamos de obtener un valor para saber si estamos editando un video y deshabilitar interaccion
            var disable = (player.currentOrderQueue != null) && (player.currentOrderQueue.order == EOrderActions.OA_CreateVideo);
            var vm = Engine.Get().GetCurrentWorkingVideo(Engine.Get().youtuber.GetID());
            // It is also greyed out while the selected youtuber's manual (Automatic 0) video is in
            // Editing; disable only affects the story-NPC and scripted-talk entries.
            disable |= (vm != null) && (vm.data.Automatic == 0) && (vm.status == VideoMaker.EState.Editing);

            // Branch order matters: a seller that also has friendship data still gets the seller
            // menu, because the first matching branch wins.
            if (targetPlayer.sellsStuff)
            {
                CreateSellerMenu();
            }
            // Creamos que hace en el centro comercial
            else if (targetPlayer.isStoryNPC)
            {
                // Id 123001 starts the NPCEventStory talk in the handler below.
                items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral(EOrderActions.OA_Talk.ToString()), 123001, !disable));
            }
            else if (friend != null)
            {
                if (ait != null)//Creamos que hace en su casa si hay script
                {
                    // Once _once is set on the script, no talk entry is added for it.
                    if (!ait._once)
                    {
                        // While the SeleccionarColaborador objective is active, non-narrative
                        // scripted talk with a non-collaborator is disabled, which keeps the
                        // tutorial focused on choosing a collaborator.
                        if (Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.SeleccionarColaborador) &&
                            !ait.isNarrativa && !targetPlayer.isCollaborator)
                        {
                            disable = true;
                        }

                        // Id 111007 calls StartTalk on the script in the handler.
                        items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral(EOrderActions.OA_Talk.ToString()), 111007, !disable));
                    }
                }
                else
                    CreateNormalYoutuberMenu();
            }
            else if (targetPlayer != null && targetPlayer.youtuber != null && targetPlayer.youtuber.data.Is_professional == 2)
            {
                if (ait != null)//Creamos su menu si hay script
                {
                    // For these characters, only a narrative script not yet marked _once yields a
                    // talk entry.
                    if (!ait._once && ait.isNarrativa)
                        items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral(EOrderActions.OA_Talk.ToString()), 111007));
                }
                else
                    CreateCompanyNPCMenu();
            }
            else
                CreateMyselfMenu();

            // Every builder can leave the list empty, in which case no menu is spawned.
            if (items.Count == 0)
                return;

            // The handler captures player, ait and friend from this click and reads the items and
            // subjectValues fields when the entry is chosen; unmatched ids fall to the final
            // branch and are treated as friend actions.
            UISpawner.CreateMenu(world, items.ToArray(), new UICircularMenu.OnItemClicked((index) =>
             {
                 // Runs first for every choice, whatever the id.
                 NotClickedObject();
                 // 111007 starts the scripted talk; 995 records an interview; 906 completes the
                 // tutorial objective and shows the target's working-video result; 999 flags the
                 // target's AI to exit.
                 if (index == 111007)
                 {
                     if (ait != null) ait.StartTalk();
                 }

                 else if (index == 995)
                 {
                     RecordInterview();
                 }
                 else if (index == 906)
                 {
                     Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.SeleccionarColaborador);
                     VideoMaker video = Engine.Get().GetCurrentWorkingVideo(targetPlayer.youtuber.GetID());
                     UIController.instance.ShowVideoResult(video);
                 }
                 else if (index == 999)
                 {
                     AI_Base ai = targetPlayer.gameObject.GetComponent<AI_Base>();
                     if (ai != null)
                         ai.exitNow = true;
                 }
                 else if (index == 10000) // Pedirle recomendacion de juego viendo al perro, no te la puede decir
                 {
                     // Setting the flag after the request removes this entry from later company
                     // NPC menus.
                     Game.instance.GetEngine().npc.PerformAction(player, targetPlayer, FriendData.EFriendActions.Talk, this,
                       friend, PlayerTalkState.ETalkSubject.GamePresentation, 1);
                     ask_game = true;
                 }
                 else if (index == 10004) // Pedirle recomendación de canción o pedirle su rockero
                 {
                     Game.instance.GetEngine().npc.PerformAction(player, targetPlayer, FriendData.EFriendActions.Talk, this,
                       friend, PlayerTalkState.ETalkSubject.FreeSong, 1);
                     ask_song = true;
                 }
                 else if (index == 10005) // Pedirle consejo para receta
                 {
                     Game.instance.GetEngine().npc.PerformAction(player, targetPlayer, FriendData.EFriendActions.Talk, this,
                       friend, PlayerTalkState.ETalkSubject.FreeReceta, 1);
                     ask_receta = true;
                 }
                 else if (index == 997)
                 {
                     Debug.Log("Black market cloth");
                     Game.instance.GetEngine().npc.PerformAction(player, targetPlayer, FriendData.EFriendActions.Talk, this,
                       friend, PlayerTalkState.ETalkSubject.BlackMarket, 1);
                 }
                 else if (index == 900)
                 {
                     Game.instance.GetEngine().npc.PerformAction(player, targetPlayer, FriendData.EFriendActions.Talk, this,
                       friend, PlayerTalkState.ETalkSubject.BlackMarketConsole, 1);
                 }
                 else if (index == 901)
                 {
                     Game.instance.GetEngine().npc.PerformAction(player, targetPlayer, FriendData.EFriendActions.Talk, this,
                       friend, PlayerTalkState.ETalkSubject.BlackMarketGame, 1);
                 }
                 else if (index == 800)
                 {
                     // Ids 800, 840, 841 and 842 do nothing while the target is leaving the house.
                     if (targetPlayer.currentAction != EPlayerActions.PA_ExitHouse)
                         Game.instance.GetEngine().npc.PerformAction(player, targetPlayer, FriendData.EFriendActions.Talk, this,
                           friend, PlayerTalkState.ETalkSubject.Multiplayer, 1);
                 }
                 else if (index == 840)
                 {
                     if (targetPlayer.currentAction != EPlayerActions.PA_ExitHouse)
                         Game.instance.GetEngine().npc.PerformAction(player, targetPlayer, FriendData.EFriendActions.Talk, this,
                           friend, PlayerTalkState.ETalkSubject.Duet, 1);
                 }
                 else if (index == 841)
                 {
                     if (targetPlayer.currentAction != EPlayerActions.PA_ExitHouse)
                         Game.instance.GetEngine().npc.PerformAction(player, targetPlayer, FriendData.EFriendActions.Talk, this,
                           friend, PlayerTalkState.ETalkSubject.CocinandoCon, 1);
                 }
                 else if (index == 842)
                 {
                     if (targetPlayer.currentAction != EPlayerActions.PA_ExitHouse)
                     {
                         // Starts automatic recipe discovery: cancels the target's orders, sets a
                         // remaining time of 0.4, marks it discovering, and queues a receta order
                         // whose wanted state is PS_CreateRecetaAuto before switching it to Idle.
                         targetPlayer.CancelAllOrders();

                         //start the create action
                         targetPlayer.youtuber.SetCreateCompositionRemainingTime(0.4f);
                         // While this is true and hasRecetaReady is false,
                         // CreateNormalYoutuberMenu returns with no entries for a collaborator.
                         targetPlayer.youtuber.isDiscoveringReceta = true;

                         targetPlayer.currentOrder = EOrderActions.OA_CreateRecetaAuto;
                         targetPlayer.currentAction = EPlayerActions.PA_CreateRecetaAuto;
                         targetPlayer.youtuber.nextAction = YoutuberController.YoutuberAction.CreateRecetaAuto;

                         targetPlayer.currentOrderQueue = new OrderQueue(EOrderActions.OA_CreateRecetaAuto, targetPlayer);
                         targetPlayer.currentOrderQueue.wantedState = EPlayerStates.PS_CreateRecetaAuto;
                         targetPlayer.ChangeState(EPlayerStates.PS_Idle);
                     }
                 }
                 else if (index == 843)
                 {
                     // The colab recipe is built from the target's best completed cooking course
                     // id, cast to a course type.
                     var bestCookingCourseId = Engine.Get().courses.GetBestRecetaCourseCompleted(targetPlayer.youtuberID);
                     var receta = CocinaLibraryDAO.CreateColabReceta((Courses.CourseType)bestCookingCourseId);
                     UIController.instance.ShowScreen(UIController.EPopup.CrearReceta, null);
                     UICrearReceta ui = ((UICrearReceta)UIController.instance.GetScreen(UIController.EPopup.CrearReceta));
                     // Clearing the flag hides entry 843 and lets entry 842 be offered again.
                     targetPlayer.youtuber.hasRecetaReady = false;
                     ui.FillResultColabData(receta);
                 }
                 else if (index == 801)
                 {
                     // Clears the pending multiplayer flags of the three collection screens, then
                     // queues a collection order on the first TCollectionGames object, passing the
                     // target's id.
                     UIGamesCollection.MultiplayerGamePending = false;
                     UISongsCollection.MultiplayerGamePending = false;
                     UICookingCollection.MultiplayerVideoPending = false;
                     player.EnqueueAction(new OrderQueue(EOrderActions.OA_Collection, player,
                       Game.instance.tObjects.Find(o => o is TCollectionGames), targetPlayer.youtuber.GetID()));

                     Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.SeleccionarColaborador);
                 }
                 else if (index == 802)
                 {
                 }
                 else if (index == 803)
                     UIController.instance.ShowStats(targetPlayer.youtuber, UIController.EPopup.Stats);
                 else if (index == 804)
                 {
                     // A target already in an active course cannot start another one.
                     if (Engine.Get().courses.GetIsCourseActive(targetPlayer.youtuberID))
                         return; // go back if already doing a course

                     // The target id is stored before the Courses screen opens.
                     Engine.Get().courses.youtuberCourse = targetPlayer.youtuberID;
                     UIController.instance.ShowScreen(UIController.EPopup.Courses, null);
                 }
                 else if (index == 805)
                 {
                     // The result screen is told which youtuber to show through a static id set
                     // before it opens.
                     UICourseResult.yid = targetPlayer.youtuber.GetID();
                     UIController.instance.ShowScreen(UIController.EPopup.CourseResults, null);
                 }
                 else if (index == 845)
                 {
                     // Discarding cancels the target's working video and then its current action.
                     Engine.Get().CancelCurrentWorkingVideo(targetPlayer.youtuber.GetID());
                     targetPlayer.CancelCurrentAction();
                 }
                 else if (index == 1111)
                 {
                     Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.SeleccionarColaborador);
                     Game.instance.ShowProfile(targetPlayer.youtuber, false, false, true);
                 }
                 else if (index == 123001)//Npc historia centro comercial
                     Game.instance.GetEngine().npc.PerformAction(player, targetPlayer, FriendData.EFriendActions.Talk, this,
                                              friend, PlayerTalkState.ETalkSubject.NPCEventStory);
                 else if (index >= 24000 && index < 24100)
                 {
                     // Talk-subject entries are numbered from 24000 upward, so the id is looked up
                     // in items to recover its talkSubject; for example, the third subject listed
                     // has id 24002.
                     UICircularMenu.MenuData mmenu = items.Find(it => it.id == index);
                     if (mmenu != null)
                     {
                         if (subjectValues.ContainsKey(mmenu.talkSubject))
                         {
                             // Clearing the cached subjects makes the next menu ask
                             // TalkInteraction for a fresh set.
                             targetPlayer.subs = null;
                             // The Yatch subject does nothing once PlaceEvent.AskedToGoToYatch is
                             // already set.
                             if (!(PlaceEvent.AskedToGoToYatch && mmenu.talkSubject == PlayerTalkState.ETalkSubject.Yatch))
                             {
                                 Game.instance.GetEngine().npc.PerformAction(player, targetPlayer, FriendData.EFriendActions.Talk, this,
                                 friend, mmenu.talkSubject, subjectValues[mmenu.talkSubject]);
                             }
                         }
                     }
                 }
                 else
                 {
                     // Any other id is cast straight to a friend action; this matches the
                     // cross-action Action values CreateNormalYoutuberMenu uses as ids.
                     FriendData.EFriendActions action = (FriendData.EFriendActions)index;

                     // For these characters the talk subject is forced by channel type, and the
                     // NPC's company is then unlocked by looking it up through its NPC id.
                     if (targetPlayer.youtuber.data.Is_professional == 2)
                     {
                         if (Engine.GetChannelType() == ChannelDAO.ChannelType.Gaming)
                         {
                             Game.instance.GetEngine().npc.PerformAction(player, targetPlayer, FriendData.EFriendActions.Talk, this,
                             friend, PlayerTalkState.ETalkSubject.Game, 1); // Forcing it to talk about video game
                         }
                         else if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
                         {
                             Game.instance.GetEngine().npc.PerformAction(player, targetPlayer, FriendData.EFriendActions.Talk, this,
                             friend, PlayerTalkState.ETalkSubject.Song, 1); // Forcing it to talk about songs
                         }
                         else if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina)
                         {
                             Game.instance.GetEngine().npc.PerformAction(player, targetPlayer, FriendData.EFriendActions.Talk, this,
                             friend, PlayerTalkState.ETalkSubject.CookingChannel, 1); // Forcing it to talk about cooking
                         }


                         var uc = CompanyDAO.UnlockedCompanies.Find(p => p.Id_npc == targetPlayer.youtuber.GetID());
                         CompanyDAO.UnlockCompany((int)uc.Id_company);
                     }
                     else if (Game.instance.GetEngine().eventController != null && action == FriendData.EFriendActions.Talk && !Loader.IsInHouse())
                     {
                         // Outside the house with an event controller, a plain talk picks a
                         // subject by channel type and a random roll.
                         if (Engine.GetChannelType() == ChannelDAO.ChannelType.Gaming)
                         {
                             // The roll is in 0 to 1: up to 0.4 talks about Game, up to 0.7 about
                             // Platform, otherwise Channel; for example, 0.55 picks Platform.
                             float result = UnityEngine.Random.Range(0f, 1f);
                             if (result <= 0.4f)
                             {
                                 Game.instance.GetEngine().npc.PerformAction(player, targetPlayer, FriendData.EFriendActions.Talk, this,
                                 friend, PlayerTalkState.ETalkSubject.Game, 1);//Fuerza a que hable de sus videojuegos
                             }
                             else if (result <= 0.7f)
                             {
                                 Game.instance.GetEngine().npc.PerformAction(player, targetPlayer, FriendData.EFriendActions.Talk, this,
                                 friend, PlayerTalkState.ETalkSubject.Platform, 1);//Fuerza a que hable de su plataforma
                             }
                             else
                             {
                                 Game.instance.GetEngine().npc.PerformAction(player, targetPlayer, FriendData.EFriendActions.Talk, this,
                                 friend, PlayerTalkState.ETalkSubject.Channel, 1);//Fuerza a que hable de su canal
                             }
                         }
                         else if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
                         {
                             // Same split for music: Song, then Instrument, then Channel.
                             float result = UnityEngine.Random.Range(0f, 1f);
                             if (result <= 0.4f)
                             {
                                 Game.instance.GetEngine().npc.PerformAction(player, targetPlayer, FriendData.EFriendActions.Talk, this,
                                 friend, PlayerTalkState.ETalkSubject.Song, 1);//Fuerza a que hable de sus canciones
                             }
                             else if (result <= 0.7f)
                             {
                                 Game.instance.GetEngine().npc.PerformAction(player, targetPlayer, FriendData.EFriendActions.Talk, this,
                                 friend, PlayerTalkState.ETalkSubject.Instrument, 1);//Fuerza a que hable de su instrumento
                             }
                             else
                             {
                                 Game.instance.GetEngine().npc.PerformAction(player, targetPlayer, FriendData.EFriendActions.Talk, this,
                                 friend, PlayerTalkState.ETalkSubject.Channel, 1);//Fuerza a que hable de su canal
                             }
                         }
                         else if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina)
                         {
                             // Cooking uses two outcomes: up to 0.7 Channel, otherwise
                             // CookingChannel; other channel types perform no action here.
                             float result = UnityEngine.Random.Range(0f, 1f);
                             if (result <= 0.7f)
                             {
                                 Game.instance.GetEngine().npc.PerformAction(player, targetPlayer, FriendData.EFriendActions.Talk, this,
                                 friend, PlayerTalkState.ETalkSubject.Channel, 1);//Fuerza a que hable de su canal
                             }
                             else
                             {
                                 Game.instance.GetEngine().npc.PerformAction(player, targetPlayer, FriendData.EFriendActions.Talk, this,
                                 friend, PlayerTalkState.ETalkSubject.CookingChannel, 1);//Fuerza a que hable de su canal
                             }
                         }
                     }
                     else
                     {
                         // Reached in the house, without an event controller, or for non-talk
                         // actions.
                         if (action == FriendData.EFriendActions.Talk)
                         {
                             // The player's talk subject is reset so the talk is not tied to any
                             // subject.
                             player.talkSubject = PlayerTalkState.ETalkSubject.None;
                             // Counts talks per youtuber id: the first talk stores 0 and each
                             // later one adds 1, so after three talks the value is 2.
                             if (!Game.instance.GetEngine().eventController.dictTalks.ContainsKey(targetPlayer.youtuber.GetID()))
                             {
                                 Game.instance.GetEngine().eventController.dictTalks.Add(targetPlayer.youtuber.GetID(), 0);
                             }
                             else
                             {
                                 Game.instance.GetEngine().eventController.dictTalks[targetPlayer.youtuber.GetID()] += 1;
                             }
                         }

                         // Asking for collaboration opens the target's profile with different
                         // flags instead of performing a friend action.
                         if (action == FriendData.EFriendActions.AskColaboration)
                         {
                             Game.instance.ShowProfile(targetPlayer.youtuber, true, false, true);
                         }
                         else
                         {
                             Game.instance.GetEngine().npc.PerformAction(player, targetPlayer, action, this, friend,
                                 PlayerTalkState.ETalkSubject.None, 1);
                         }
                     }
                 }
             }), this);
        }
    }

    /// <summary>
    /// Removes the active circular menu if this object spawned it, so the menu and its handler do
    /// not outlive the character.
    /// </summary>
    void OnDestroy()
    {
        UICircularMenu menu = UISpawner.GetActiveMenu();
        if (menu == null)
            return;
        // queEs is the owner given to UISpawner.CreateMenu; menus owned by other objects are left
        // open.
        if (menu.queEs == this)
            UISpawner.RemoveMenu();
    }

    /// <summary>
    /// Replaces any video work of the user's character with a new interview of the target.
    /// </summary>
    private void RecordInterview()
    {
        PlayerStateManager player = Game.instance.player[0];
        // The working video is cancelled, then any queued create-video or photocall-exit order,
        // then a current create-video order, so the new order starts from a clear queue.
        Engine.Get().CancelCurrentWorkingVideo(player.youtuber.GetID());
        OrderQueue ao = player.actionQueue.Find(a => a.order == EOrderActions.OA_CreateVideo);
        if (ao != null)
        {
            player.CancelCurrentAction(ao.id);
        }
        OrderQueue exitPhotocallOrder = player.actionQueue.Find(a => a.order == EOrderActions.OA_PhotocallExit);
        if (exitPhotocallOrder != null)
        {
            player.CancelCurrentAction(exitPhotocallOrder.id);
        }
        if (player.currentOrderQueue != null && player.currentOrderQueue.order == EOrderActions.OA_CreateVideo)
        {
            player.CancelCurrentAction();
        }
        // The order's target is the interviewed character, with this object as its source.
        OrderQueue q = new OrderQueue(EOrderActions.OA_CreateVideo, targetPlayer, this);
        q.playerIsActive = true;
        // The interview video is created only if the player accepts the queued order.
        var res = player.EnqueueAction(q);
        if (res)
        {
            // The video is registered as the pending working video and in the engine's list, and
            // is advanced one step before its collaborator and interviewed id are filled in.
            var interview_vm = new VideoMakerGeneric(VideoMaker.VideoType.Interview, (int)ChannelDAO.getChannel().Id, Engine.Get().youtuber.GetID());

            interview_vm.CreateVideo(1, 1);
            Engine.Get().pendingWorkingVideoMaker = interview_vm;
            Game.instance.GetEngine().videoMaker.Add(interview_vm);
            interview_vm.NextStep();
            interview_vm.collaborator = targetPlayer.youtuber;
            interview_vm.data.Id_interviewed = (long)targetPlayer.youtuber.GetID();

            // For Is_professional-2 NPCs with an unlocked company, the interview is also recorded
            // as a company action.
            if (YoutuberDAO.GetYoutuber(targetPlayer.youtuber.GetID()).Is_professional == 2)
            {
                var uc = CompanyDAO.UnlockedCompanies.Find(p => p.Id_npc == targetPlayer.youtuber.GetID());
                if (uc != null)
                {
                    CompanyDAO.SetCompanyAction(CompanyDAO.CompanyAction.InterviewNPC, (int)uc.Id_company);
                }

            }
        }

    }

    /// <summary>
    /// Same cleanup as RecordInterview, but records a vlog of the user's character and has no
    /// interviewed party.
    /// </summary>
    private void RecordVLog()
    {
        PlayerStateManager player = Game.instance.player[0];
        // Marked first so the own-character menu stops offering the vlog.
        targetPlayer.hasDoneVlog = true;
        Engine.Get().CancelCurrentWorkingVideo(player.youtuber.GetID());
        OrderQueue ao = player.actionQueue.Find(a => a.order == EOrderActions.OA_CreateVideo);
        if (ao != null)
        {
            player.CancelCurrentAction(ao.id);
        }
        OrderQueue exitPhotocallOrder = player.actionQueue.Find(a => a.order == EOrderActions.OA_PhotocallExit);
        if (exitPhotocallOrder != null)
        {
            player.CancelCurrentAction(exitPhotocallOrder.id);
        }
        if (player.currentOrderQueue != null && player.currentOrderQueue.order == EOrderActions.OA_CreateVideo)
        {
            player.CancelCurrentAction();
        }
        // Here the video is created and registered before the create-video order is queued, and
        // the order targets the player itself.
        var vm = new VideoMakerGeneric(VideoMaker.VideoType.Vlog, (int)ChannelDAO.getChannel().Id, Engine.Get().youtuber.GetID());
        Engine.Get().pendingWorkingVideoMaker = vm;

        vm.CreateVideo(1, 1);
        Game.instance.GetEngine().videoMaker.Add(vm);
        vm.NextStep();
        player.EnqueueAction(new OrderQueue(EOrderActions.OA_CreateVideo, player, this));
    }

    /// <summary>
    /// Handler for the own-character menu: 0 records a vlog, 1 opens the composition screen, and
    /// 907 shows the pending video's result.
    /// </summary>
    void ClickedPlayerChar(int index)
    {
        NotClickedObject();
        if (index == 0)
            RecordVLog();
        if (index == 1)
        {
            UIController.instance.ShowScreen(UIController.EPopup.CreateComposition, null);
        }
        if (index == 907)
        {
            var vm = Engine.Get().GetCurrentWorkingVideo(targetPlayer.youtuber.GetID());
            UIController.instance.ShowVideoResult(vm);
        }
    }

    /// <summary>
    /// Builds the seller entries: sellTypes 1 to 3 sell consoles or games, and any other sellType
    /// offers a cloth or decoration reward.
    /// </summary>
    private void CreateSellerMenu()
    {
        if (targetPlayer.sellType >= 1 && targetPlayer.sellType <= 3)
        {
            // With no minigame in progress, sellType 1 offers the console (900), 2 offers a game
            // for it (901), and 3 offers both.
            if (targetPlayer.eventMinigameController.Count == 0)
            {
                // The console's full name fills the name placeholder in both labels.
                var full_name = GamingGameLibraryDAO.getConsoleFullName(GamingPlatformDAO.GetConsoleEnumName(targetPlayer.consoleForSell.Id));
                if (targetPlayer.sellType == 1 || targetPlayer.sellType == 3)
                {
                    // The console is offered only while it is in the list of retro consoles not
                    // yet owned.
                    if (GamingPlatformDAO.GetRetroNotOwned().Find(r => r.Id == targetPlayer.consoleForSell.Id) != null)
                        items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_comprar_consola_name", "name", full_name), 900));
                }
                if (targetPlayer.sellType == 2 || targetPlayer.sellType == 3)
                {
                    items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_comprar_juego_para", "name", full_name), 901));
                }
            }
            else
            {
                // With minigames, the first controller's subject picks the id: BlackMarketConsole
                // gives 900, BlackMarketGame gives 901, and anything else gives 997.
                var mc = targetPlayer.eventMinigameController[0];
                var sub_id = 997;
                if (mc.subject == PlayerTalkState.ETalkSubject.BlackMarketConsole)
                {
                    sub_id = 900;
                }
                else if (mc.subject == PlayerTalkState.ETalkSubject.BlackMarketGame)
                {
                    sub_id = 901;
                }
                // The label switches to reclaiming once the market mini missions are complete; the
                // id stays the same.
                if (targetPlayer.HasCompletedMarketMiniMissions())
                {
                    items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_disco_context_reclaim"), sub_id));
                }
                else
                {
                    items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral(EOrderActions.OA_Talk.ToString()), sub_id));
                }
            }
        }
        else
        {
            // Reward sellers always offer reclaiming once missions are complete; before that, the
            // talk entry appears only if the reward is not already owned.
            if (targetPlayer.HasCompletedMarketMiniMissions())
            {
                items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_disco_context_reclaim"), 997));
            }
            else
            {
                var already_owned = false;
                // A cloth reward is checked first, and the decoration is checked only when there
                // is no cloth.
                if (targetPlayer.rewardCloth != null)
                {
                    if (ClothDAO.GetOwned().Find(c => c.Id_cloth == targetPlayer.rewardCloth.Id) != null)
                    {
                        already_owned = true;
                    }
                }
                else if (targetPlayer.rewardDeco != null)
                {
                    if (DecorationDAO.GetOwned().Find(d => d.Id_decoration == targetPlayer.rewardDeco.Id) != null)
                    {
                        already_owned = true;
                    }
                }
                if (!already_owned)
                {
                    items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral(EOrderActions.OA_Talk.ToString()), 997));
                }
            }
        }
    }

    /// <summary>
    /// Builds the menu for Is_professional-2 NPCs without a script: an interview entry, a talk
    /// entry (991), and scene-specific requests that disappear once asked.
    /// </summary>
    private void CreateCompanyNPCMenu()
    {
        // The interview needs no pending video maker and the VideoInterview progress element.
        if (Engine.Get().pendingWorkingVideoMaker == null)
        {
            bool interviewWorthy = Engine.Get().progress.CheckProgressElement(ProgressController.ProgressElement.VideoInterview);
            if (interviewWorthy)
                items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_record_interview"), 995));
        }

        // 991 reaches the handler's final branch, which forces a channel-dependent talk and
        // unlocks the company.
        items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral(EOrderActions.OA_Talk.ToString()), 991));

        // The game request appears only at Photocall_Present, the song request at either concert
        // scene, and the recipe request at the three restaurant scenes.
        if (!ask_game && Loader.ActualScene == Loader.Escenario.Photocall_Present)
        {
            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_special_action_ask_game"), 10000));//Pedirle recomendación de juego viendo al perro
        }
        if (!ask_song)
        {
            if (Loader.ActualScene == Loader.Escenario.Conciertos1 || Loader.ActualScene == Loader.Escenario.Conciertos2)
            {
                items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_special_action_ask_song"), 10004));//Pedirle recomendación de canción o pedirle su rockero
            }
        }
        if (!ask_receta)
        {
            if (Loader.ActualScene == Loader.Escenario.Restaurante1 ||
                Loader.ActualScene == Loader.Escenario.Restaurante2 ||
                Loader.ActualScene == Loader.Escenario.Restaurante3)
            {
                items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("cook_special_action_ask_receipt"), 10005));//Pedirle consejo para receta
            }
        }
    }

    /// <summary>
    /// Builds the full menu for a friend without a script: relation-based cross actions, video,
    /// course and cooking entries, leave and profile; it may return with nothing added.
    /// </summary>
    private void CreateNormalYoutuberMenu()
    {
        // A collaborator in an active course that is not yet pending gets no menu.
        if (targetPlayer.isCollaborator && Engine.Get().courses.GetIsCourseActive(targetPlayer.youtuberID) && !Engine.Get().courses.GetIsCoursePending(targetPlayer.youtuberID))
        {
            Debug.Log("Colaborador haciendo curso"); return;
        }

        // A collaborator still discovering a recipe gets no menu until hasRecetaReady is set.
        if (targetPlayer.isCollaborator && targetPlayer.youtuber.isDiscoveringReceta && !targetPlayer.youtuber.hasRecetaReady)
        {
            return;
        }
        // Set when any manual video in the engine is Editing, Recording or Pending.
        bool someoneIsMakingVideo = false;

        //Permitimos interacciones no destructivas si alguien colabora
        var kk = Engine.Get().videoMaker;
        foreach (var vmm in kk)
        {
            if (vmm.data.Automatic == 0)
                if (vmm.status == VideoMaker.EState.Editing || vmm.status == VideoMaker.EState.Recording || vmm.status == VideoMaker.EState.Pending)
                {
                    someoneIsMakingVideo = true;
                    break;
                }
        }

        // False only when such a video exists and the scene is the house; used as the enabled
        // flag, so entries stay visible but greyed out.
        var someoneIsMakingVideoCheck = !(someoneIsMakingVideo && Loader.IsInHouse());

        DAO.Npc_cross_actionss crosseds = new DAO.Npc_cross_actionss();
        var works = Engine.Get().GetCurrentWorkingVideo(targetPlayer.youtuber.GetID());
        var worksMine = Engine.Get().GetCurrentWorkingVideo(Engine.Get().youtuber.GetID());

        // True when the target's video in the house is not publish-as-soon-as-possible and its
        // status does not allow a new video; it suppresses cross actions and most recording
        // entries and enables the discard entry.
        bool noSpaceVideos = (works != null) && (Loader.IsInHouse()) && (works.data.Publish_asap == 0) && !VideoMaker.CanCreateNewVideo(works.status);
        bool pending_video_to_publish =
            Loader.IsInHouse() && (works != null) && (works.data.Id_youtuber == targetPlayer.youtuber.GetID()) &&
            (works.status == VideoMaker.EState.Pending) && (works.data.Publish_asap == 0);
        //Poblamos los datos de "cross action" para nuestro friend creado antes con la relación que tenemos
        if (!noSpaceVideos && !Engine.Get().tutorial.istutorialActive)
        {
            // Loads the cross actions with a nonzero Via whose Relation equals the friend's
            // current relation.
            crosseds.FillData(o => o.Via != 0 && o.Relation == (int)friend.Relation, null, -1, false);
            for (int kkk = 0; kkk < crosseds.Count; kkk++)
            {
                // Via 1 rows are skipped at parties, Via 2 rows are skipped outside them, and
                // other nonzero values show in both.
                if ((Game.instance.isParty || Game.instance.isPartyOutside) && crosseds[kkk].Via == 1)
                    continue;
                if (!Game.instance.isParty && !Game.instance.isPartyOutside && crosseds[kkk].Via == 2)
                    continue;
                // Action 16 is kept only at a house party, or at an outside party in the Barco or
                // Disco scene.
                if (crosseds[kkk].Action == 16)
                {
                    if (!Loader.IsInHouse() || !Game.instance.isParty)
                    {
                        if (!(Loader.ActualScene == Loader.Escenario.Barco || Loader.ActualScene == Loader.Escenario.Disco) || !Game.instance.isPartyOutside)
                        {
                            continue;
                        }
                    }
                }
                // A negative level is clamped to 0 and written back to the friend record.
                if (friend.Level < 0)
                    friend.Level = 0;
                // Available gives a minimum percentage of progress to the next level, and a
                // negative Available gives a maximum; for example, level 60 of 60 is 100, which
                // keeps Available 40 and skips Available -40.
                if (crosseds[kkk].Available >= 0 && (friend.Level / FriendData.GetNextLevel(friend)) * 100f < crosseds[kkk].Available)
                    continue;
                if (crosseds[kkk].Available < 0 && (friend.Level / FriendData.GetNextLevel(friend)) * 100f > Mathf.Abs(crosseds[kkk].Available))
                    continue;


                // Cross actions with no order mapping come back as OA_None and are dropped below,
                // as are collaboration breaks.
                EOrderActions order = GetOrderForFriendAction((FriendData.EFriendActions)crosseds[kkk].Action);
                if (Game.instance.place != null)
                {
                    // In a Cine or CineMobile place, only the talk order survives.
                    if ((Game.instance.place is Cine || Game.instance.place is CineMobile) && order != EOrderActions.OA_Talk)
                        continue;
                }
                if (order == EOrderActions.OA_BreakCol)
                    continue;
                if (order == EOrderActions.OA_None)
                    continue;
                // Asking for collaboration needs a house at least CASA2 and room for another
                // collaborator.
                if (order == EOrderActions.OA_AskCollaboration && Engine.Get().current_house < (int)House.HouseType.CASA2) continue;
                if (order == EOrderActions.OA_AskCollaboration && !Engine.Get().collaborators.CanHireMorecollaborators()) continue;


                bool enabled = true;
                // A gift is listed but disabled when money is below 2.
                if (crosseds[kkk].Action == (int)FriendData.EFriendActions.Gift && Game.instance.GetEngine().Money < 2)
                    enabled = false;

                // One entry, or one subject group, per action even when several cross-action rows
                // share it.
                if (items.Find(it => it.original_order == (int)crosseds[kkk].Action) == null)
                {
                    // Talk with a non-Is_professional-2 character expands into one entry per
                    // subject, cached on the target until a subject is chosen.
                    if (order == EOrderActions.OA_Talk && targetPlayer.youtuber.data.Is_professional != 2)
                    {
                        if (targetPlayer.subs == null || targetPlayer.subs.Count == 0)
                        {
                            targetPlayer.subs = TalkInteraction.GetPossibleTalkSubjects(targetPlayer.youtuber);
                        }

                        // Ids run from 24000 upward in subject order; for subjects A, B and C they
                        // are 24000, 24001 and 24002, and each entry keeps its action and subject
                        // for the handler.
                        int sub_id = 24000;
                        foreach (var sub in targetPlayer.subs)
                        {
                            var md = new UICircularMenu.MenuData(LocaleManager.getLiteral("_talk_about_" + sub.ToString()), sub_id, enabled && someoneIsMakingVideoCheck);
                            md.original_order = (int)crosseds[kkk].Action;
                            md.talkSubject = sub;
                            items.Add(md);
                            sub_id++;
                        }
                        // Snapshot of the values the handler passes with the chosen subject.
                        subjectValues = TalkInteraction.subjectValues;
                    }
                    else
                    {
                        // Most orders use their own name as label and the action value as id.
                        if (order != EOrderActions.OA_AskEngage)
                        {
                            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral(order.ToString()), (int)crosseds[kkk].Action, enabled && someoneIsMakingVideoCheck));
                        }
                        else
                        {
                            // Proposing marriage is offered only when the save has a house.
                            if (Engine.Get().savegameData.House != 0)//Solo si tiene casa puede proponer matrimonio
                            {
                                items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral(order.ToString()), (int)crosseds[kkk].Action, enabled && someoneIsMakingVideoCheck));
                            }
                        }

                    }

                }
            }
        }
        else if (works != null)
        {
            Debug.Log("Colaborador haciendo video " + works.status);
        }
        else
        {
            Debug.Log("Colaborador tutorial");
        }
        // 906 publishes the target's pending video and completes the collaborator objective in the
        // handler.
        if (Loader.IsInHouse() && pending_video_to_publish)
            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_player_pending_video_to_publish"), 906));

        // The interview entry needs no pending video maker, the VideoInterview progress element, a
        // photocall or fair scene, and a target not already in PS_InterviewConvention.
        if (Engine.Get().pendingWorkingVideoMaker == null)
        {
            bool interviewWorthy = Engine.Get().progress.CheckProgressElement(ProgressController.ProgressElement.VideoInterview);
            if (Loader.ActualScene == Loader.Escenario.Photocall_Cine || Loader.ActualScene == Loader.Escenario.Photocall_Present ||
                Loader.ActualScene == Loader.Escenario.Feria1 || Loader.ActualScene == Loader.Escenario.Feria2 ||
                Loader.ActualScene == Loader.Escenario.Feria3)
            {
                if (interviewWorthy && targetPlayer.currentStateEnum != EPlayerStates.PS_InterviewConvention)
                    items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_record_interview"), 995));
            }
        }
        // Collaborative recording (800) needs no blocked video, no working video of the selected
        // youtuber, the house and the LiveGamingFriend talent.
        if ((!noSpaceVideos) && worksMine == null && Loader.IsInHouse() && Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.LiveGamingFriend))
        {
            if (!Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.SeleccionarColaborador) && targetPlayer.currentAction != EPlayerActions.PA_ExitHouse)
            {
                items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_record_colaborative"), 800));
            }
        }

        // The duet (840) also needs a music channel, the Dueto talent and at least two physical
        // instruments in the Purchased state.
        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music && (!noSpaceVideos) && worksMine == null && Loader.IsInHouse() && Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.Dueto))
        {
            if (!Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.SeleccionarColaborador) && targetPlayer.currentAction != EPlayerActions.PA_ExitHouse)
            {
                var phys = InstrumentDAO.GetPhysicalOwnedInstruments(StoreDAO.PuchaseState.Purchased);
                if (phys.Count > 1)
                    items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_record_dueto"), 840));
            }
        }

        // Cooking entries: cook together (841), collect a ready colab recipe (843) and discover a
        // recipe (842).
        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina)
        {
            if ((!noSpaceVideos) && worksMine == null && Loader.IsInHouse() && Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.CocinandoCon))
            {
                if (!Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.SeleccionarColaborador) && targetPlayer.currentAction != EPlayerActions.PA_ExitHouse)
                {
                    items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("cook_record_cocinando_con"), 841));
                }
            }

            if (targetPlayer.youtuber.hasRecetaReady && (!noSpaceVideos) && worksMine == null && Loader.IsInHouse())
            {
                if (!Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.SeleccionarColaborador))
                {
                    items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("cook_colab_recipe_result"), 843));
                }
            }

            //Buscar una receta puede darse con un colaborador o sin el.
            if (CocinaRecetaOwnedDAO.FreeRecetasSpace() > 0 && (!noSpaceVideos) && worksMine == null && Loader.IsInHouse())
            {
                // Discovery also needs a free recipe slot, no recipe already ready, and the target
                // holding the CrearReceta_bas course.
                if (!targetPlayer.youtuber.hasRecetaReady && Engine.Get().courses.HasCourse(Courses.CourseType.CrearReceta_bas, targetPlayer.youtuberID) &&
                !Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.SeleccionarColaborador))
                {
                    items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("cook_colab_discover_recipe"), 842));
                }
            }
        }

        // Select (801), course (804) and fire (803) entries need the house, a target among the
        // players who is not the selected youtuber, no pending or manual video, and friend
        // Relation 4.
        if (!pending_video_to_publish && !noSpaceVideos && Loader.IsInHouse() && Game.instance.IsInPlayers(targetPlayer.youtuberID) &&
            !Engine.Get().IsManualVideoInProgress() && targetPlayer.youtuberID != Engine.Get().youtuber.GetID() && friend != null && (int)friend.Relation == 4)
        {
            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_select_youtuber_click"), 801, someoneIsMakingVideoCheck));
            if (!Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.SeleccionarColaborador))
            {
                if (!Engine.Get().courses.GetIsCoursePending(targetPlayer.youtuberID))
                {
                    // Allows one course at a time: the course entry is hidden while any other
                    // collaborator is coursing or has an active course.
                    var allFriends = Engine.Get().collaborators.Get();
                    bool courserActive = false;
                    foreach (var f in allFriends)
                    {
                        if (f.GetID() != Engine.Get().youtuber.GetID())
                        {
                            courserActive |= f.action == YoutuberController.YoutuberAction.Coursing;
                            courserActive |= Engine.Get().courses.GetIsCourseActive(f.GetID());
                        }
                    }
                    if (courserActive == false)
                        items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_select_youtuber_course"), 804, someoneIsMakingVideoCheck));
                }
                // The fire entry opens the target's stats screen in the handler.
                items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_fire_youtuber"), 803, someoneIsMakingVideoCheck));
            }
        }

        // 805 opens the course results once the target's course is pending.
        if (Engine.Get().courses.GetIsCoursePending(targetPlayer.youtuberID) && Game.instance.IsInPlayers(targetPlayer.youtuberID) &&
            targetPlayer.youtuberID != Engine.Get().youtuber.GetID() && friend != null && (int)friend.Relation == 4)
        {
            if (!Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.SeleccionarColaborador))
            {
                items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_youtuber_course_ready"), 805));
            }
        }

        // Discarding is offered for a blocked video only when it is in WaitingNeeds, None or
        // Canceled.
        if (noSpaceVideos && works != null && Loader.IsInHouse())
        {
            if (works.status == VideoMaker.EState.WaitingNeeds || works.status == VideoMaker.EState.None || works.status == VideoMaker.EState.Canceled)
                items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("OA_Discard_video"), 845));
        }

        // True whenever the target's video status forbids a new video, including outside the
        // house.
        bool creatingYoutube = false;
        if (works != null && !VideoMaker.CanCreateNewVideo(works.status))
        {
            creatingYoutube = true;
        }

        //No nos llevamos a los NPC de nuestro canal con nosotros, hay NPC que nos acompañan siempre.
        if (!Game.instance.isPartyOutside && Game.instance.place == null)
        {
            // The leave entry (999) is not offered to the companion or the lover, at an outside
            // party, or inside a place.
            if (Game.instance.companionReference == null || (Game.instance.companionReference != null && targetPlayer != Game.instance.companionReference))
            {
                if (Game.instance.loverReference == null || (Game.instance.loverReference != null && targetPlayer != Game.instance.loverReference))
                {
                    // It also needs a Relation other than 8, no video in progress, a target not
                    // among the players, and no AI_Talk script.
                    if ((int)friend.Relation != 8 && !creatingYoutube && !Game.instance.IsInPlayers(targetPlayer.youtuberID) && targetPlayer.gameObject.GetComponent<AI_Talk>() == null)
                    {
                        items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_get_out"), 999));
                    }
                }
            }
        }

        // The profile entry (1111) is hidden while the tutorial is active.
        if (!Engine.Get().tutorial.istutorialActive)
        {
            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_ver_perfil"), 1111));
        }
    }

    public void CreateMyselfMenu()
    {
    }

    /// <summary>
    /// Maps friend actions to order actions; an action not listed returns OA_None, which
    /// CreateNormalYoutuberMenu drops.
    /// </summary>
    private EOrderActions GetOrderForFriendAction(FriendData.EFriendActions action)
    {
        if (action == FriendData.EFriendActions.AskDate)
            return EOrderActions.OA_AskDate;
        if (action == FriendData.EFriendActions.AskEngage)
            return EOrderActions.OA_AskEngage;
        if (action == FriendData.EFriendActions.AskSeriousRelation)
            return EOrderActions.OA_AskRelation;
        if (action == FriendData.EFriendActions.Flirt)
            return EOrderActions.OA_Flirt;
        if (action == FriendData.EFriendActions.Gift)
            return EOrderActions.OA_Gift;
        if (action == FriendData.EFriendActions.Hug)
            return EOrderActions.OA_Hug;
        if (action == FriendData.EFriendActions.Kiss)
            return EOrderActions.OA_Kiss;
        if (action == FriendData.EFriendActions.StopColaboration)
            return EOrderActions.OA_BreakCol;
        if (action == FriendData.EFriendActions.StopRelation)
            return EOrderActions.OA_BreakRel;
        if (action == FriendData.EFriendActions.SuperKiss)
            return EOrderActions.OA_SuperKiss;
        if (action == FriendData.EFriendActions.Talk)
            return EOrderActions.OA_Talk;
        if (action == FriendData.EFriendActions.Dance)
            return EOrderActions.OA_Dance;
        if (action == FriendData.EFriendActions.AskColaboration)
            return EOrderActions.OA_AskCollaboration;
        return EOrderActions.OA_None;
    }
}
