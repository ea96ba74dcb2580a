/*
 * Runs a character's seated session at a computer for hands-on work: recording, editing, answering
 * comments, chatting with a friend and the shop. OnEnterState checks the target and the computer
 * group, settles conflicts with whoever is ahead in the computer's use queue, and picks the first
 * animator trigger and headphones. OnUpdate moves the character onto trStart and then, keyed on
 * the tag of animator layer 0 (playing_pc or sit_idle), jumps the youtuber controller to its
 * nextAction and opens monitor screens, at most one per session through _shop_once. OnExitState
 * undoes the queue entry, screens, camera, headphones and unboxing item; tempVideoMaker is the
 * working video shared by all three.
 */
using UnityEngine;

public class PlayerComputerUseState : BasePlayerState
{
    /// <summary>
    /// Shared by the shop and the editor: once either opens a monitor screen, neither opens again
    /// until an exit path clears the flag.
    /// </summary>
    bool _shop_once;
    /// <summary>
    /// Set when the webcam camera replaces the main camera, which tells OnExitState to restore the
    /// main camera.
    /// </summary>
    bool onceGenericCameraChange;

    TComputer tObject;
    THeadphone headphones;
    VideoMaker tempVideoMaker;
    Vector3 tempDistanceFromStart;

    /// <summary>
    /// Null when the computer has no trStart; OnUpdate then leaves position and rotation alone.
    /// </summary>
    Transform wantedPosPlayerTransform;
    Quaternion wantedRotPlayerTransform;

    public PlayerComputerUseState(PlayerStateManager _manager) : base(_manager)
    {

    }

    /// <summary>
    /// Only create-video, wait-video and recreational orders fetch the working video; any other
    /// order, or no order, keeps the previous value, which is null after OnExitState.
    /// </summary>
    void RefreshTempVideoMaker()
    {
        if (manager.currentOrderQueue != null)
        {
            if (manager.currentOrderQueue.order == EOrderActions.OA_CreateVideo
                || manager.currentOrderQueue.order == EOrderActions.OA_WaitVideo
                || manager.currentOrderQueue.order == EOrderActions.OA_Recreativa)
            {
                tempVideoMaker = Engine.Get().GetCurrentWorkingVideo(manager.youtuber.GetID());
            }
        }
    }

    public override void OnEnterState()
    {
        // Unity's bool operator treats destroyed objects as false, so this also catches a
        // destroyed Game or manager.
        if (!Game.instance || !manager)
            return;

        // The cast below relies on this type check; the second test catches a destroyed target.
        if (!(manager.currentOrderQueue.targetObject is TComputer) || !manager.currentOrderQueue.targetObject)
        {
            manager.CancelCurrentAction();
            return;
        }

        tObject = (TComputer)manager.currentOrderQueue.targetObject;
        // The manager joins the use queue before the checks below, so the early returns leave it
        // queued; OnExitState is where it is removed.
        tObject.AddToUseQueue(manager);

        RefreshTempVideoMaker();

        onceGenericCameraChange = false;
        _shop_once = false;

        tObject.UpdateIsComplete();

        // With an incomplete group a create-video order is paused and any other order cancelled.
        if (!Game.instance.IsPCGroupComplete(manager.currentOrderQueue.targetObject.GetGroup()))
        {
            if (manager.currentOrderQueue.order == EOrderActions.OA_CreateVideo)
            {
                manager.PauseCurrentAction();
                return;
            }
            else
            {
                manager.CancelCurrentAction();
                return;
            }
        }

        PlayerStateManager pm = tObject.NextUser();
        // A different manager ahead in the queue is a conflict; a friend always yields to it.
        if (pm != null && pm != manager)
        {
            if (manager.isFriend)
            {
                manager.CancelCurrentAction();
                return;
            }

            // A state enum name containing Auto marks the other user as running an automatic
            // session, which is never interrupted: the main player pauses create-video and
            // comment-reply orders and cancels others, and every other case cancels, before going
            // Idle.
            if (pm.currentStateEnum.ToString().Contains("Auto"))
            {
                if (manager.currentOrderQueue != null)
                {
                    if (manager.IsMainPlayer)
                    {
                        if (manager.currentOrderQueue.order == EOrderActions.OA_CreateVideo
                            || manager.currentOrderQueue.order == EOrderActions.OA_ResponseComents)
                        {
                            manager.PauseCurrentAction();
                        }
                        else
                        {
                            manager.CancelCurrentAction();
                        }
                    }
                    else
                    {
                        manager.CancelCurrentAction();                       
                    }
                }
                else
                {
                    manager.CancelCurrentAction();
                }

                manager.ChangeState(EPlayerStates.PS_Idle);
                return;
            }

            // Otherwise a non-collaborator takes the computer by cancelling the other user's
            // action, while a collaborator gives up and goes Idle.
            if (!manager.isCollaborator)
            {
                pm.CancelCurrentAction();
            }
            else
            {
                manager.currentAction = EPlayerActions.PA_None;
                manager.ChangeState(EPlayerStates.PS_Idle);
                return;
            }
        }

        bool isRenderingOrUploading = Game.instance.IsComputerRenderingOrUploading(tObject);
        // Outside the tutorial a rendering or uploading computer blocks the session: the main
        // player with an order stops only for a create-video order and keeps other orders, while a
        // non-main character or one without an order is cancelled.
        if (!Engine.Get().tutorial.istutorialActive)
        {           
            if (isRenderingOrUploading)
            {
                if (manager.currentOrderQueue != null && manager.IsMainPlayer)
                {
                    if (manager.currentOrderQueue.order == EOrderActions.OA_CreateVideo)
                    {
                        manager.PauseCurrentAction();
                        manager.ChangeState(EPlayerStates.PS_Idle);
                        return;
                    }
                }
                else
                {
                    manager.CancelCurrentAction();
                    manager.ChangeState(EPlayerStates.PS_Idle);
                    return;
                }              
            }
        }

        tObject = (TComputer)manager.currentOrderQueue.targetObject;

        tObject.isBeingUsed = true;

        manager.currentObject = tObject;

        wantedPosPlayerTransform = null;
        if (tObject.trStart != null)
        {
            wantedPosPlayerTransform = tObject.trStart;
            wantedRotPlayerTransform = Quaternion.LookRotation(wantedPosPlayerTransform.forward);
        }

        // Animator triggers stay set until consumed, so energy triggers left from an earlier
        // session are cleared before OnUpdate sets new ones.
        manager.AnimatorResetTrigger("tired");
        manager.AnimatorResetTrigger("sleepy");
        manager.AnimatorResetTrigger("normal");
        manager.AnimatorResetTrigger("boost");
        manager.AnimatorSetBool("think", manager.youtuber.nextAction == YoutuberController.YoutuberAction.Thinking);
        manager.AnimatorSetBool("recording_unboxing", false);
        // Picks the entry animation: recording an unboxing video sits with recording_unboxing on,
        // other recordings use play_pc, and anything else sits.
        if (tempVideoMaker != null && manager.youtuber.nextAction == YoutuberController.YoutuberAction.Recording)
        {
            if (tempVideoMaker.videoType == VideoMaker.VideoType.Game_Unboxing)
            {
                manager.AnimatorSetBool("think", false);
                manager.AnimatorSetBool("recording_unboxing", true);
                manager.AnimatorSetTrigger("sit");
            }
            else
            {
                manager.AnimatorSetTrigger("play_pc");
            }
        }
        else
        {
            manager.AnimatorSetTrigger("sit");
        }
    
        // Only an active headphone linked to this computer counts; only the main player puts it
        // on, but OnExitState removes it whenever one was found.
        headphones = Game.instance.tObjects.Find(o => o is global::THeadphone && o.gameObject.activeSelf && (o as global::THeadphone).computer == tObject) as global::THeadphone;
        if (headphones != null && manager.IsMainPlayer)
        {   
            headphones.PutOnPlayer(manager);
        }

        // When the video's Automatic value is 0, the card screen is hidden as the character sits
        // down.
        if (tempVideoMaker != null && tempVideoMaker.data.Automatic == 0 && UIController.instance.IsScreenLoadedAndActive(UIController.EPopup.VideoCardsGame))
        {
            UIController.instance.HideScreen(UIController.EPopup.VideoCardsGame);
        }

        manager.chrMoveto.Disable();
    }

    public override void OnExitState()
    {
        // Guard for exits after an early return in OnEnterState, before tObject was assigned.
        if(tObject != null)
        {
            tObject.isBeingUsed = false;
            tObject.RemoveFromQueue(manager);
        }

        manager.AnimatorResetTrigger("tired");
        manager.AnimatorResetTrigger("sleepy");
        manager.AnimatorResetTrigger("normal");
        manager.AnimatorResetTrigger("boost");

        manager.AnimatorResetTrigger("sit");

        manager.chrMoveto.MakeAgent();

        // Saves the friend chat; the tutorial outline is switched off on the first TComputer found
        // in tObjects, which is not necessarily tObject, unless the Reparar objective is active.
        if (manager.IsMainPlayer && Engine.Get().youtuber.GetFriendChat()  != null)
        {
            Engine.Get().youtuber.GetFriendChat().Save();
            if (!Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.Reparar))
            {
                TComputer tComputer = (TComputer)Game.instance.tObjects.Find(item => item is global::TComputer);
                OutlineObject outline = tComputer.GetComponent<OutlineObject>();
                outline.DisableTutorialOutline();
            }
        }

        // Closing the shop resets the screen flag, turns off the monitor screen of the same
        // computer group and completes the CierraTienda objective; in the TutorialStateCasa2Inicio
        // tutorial it also outlines the shelves and moves the camera to them.
        if (UIController.instance.openStore && manager.IsMainPlayer)
        {
            UIController.instance.openStore = false;
            _shop_once = false;

            TMonitor monitor = Game.instance.tObjects.Find(o => o is TMonitor && o.GetGroup() == tObject.GetGroup() && o.isActiveAndEnabled) as TMonitor;
            if (monitor != null)
            {
                monitor.DisableUI();
            }          

            if (Engine.Get().tutorial.actualTutorial is TutorialStateCasa2Inicio)
            {
                TShelvesBooks shelves = (TShelvesBooks)Game.instance.tObjects.Find(item => item is TShelvesBooks);
                OutlineObject outline = shelves.GetComponent<OutlineObject>();
                outline.SetTutorialOutline();
                Game.instance.cameras.mainCamera.GetComponent<CameraMove>().MoveTowardsNewCenter(shelves.trStart.position, 200.0f, false, 0.5f, 0.7f);
            }

            Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.CierraTienda);
        }
        // The editor flag is only cleared, and the monitor screen only closed, when the refreshed
        // video has Automatic 0.
        if (UIController.instance.openVideoEditor && !manager.isFriend)
        {
            RefreshTempVideoMaker();

            if(tempVideoMaker != null && tempVideoMaker.data.Automatic == 0)
            {
                UIController.instance.openVideoEditor = false;
                _shop_once = false;
            
                TMonitor monitor = Game.instance.tObjects.Find(o => o is TMonitor && o.GetGroup() == tObject.GetGroup() && o.isActiveAndEnabled) as TMonitor;
                if (monitor != null)
                {
                    monitor.DisableUI();
                }
            }
        }

        // The webcam camera is swapped back; otherwise the main player gets the main camera again
        // when no active current camera is found.
        if (onceGenericCameraChange && !manager.isFriend)
        {
            Game.instance.cameras.SetMainCamera();
        }
        else if (manager.IsMainPlayer == true)
        {
            if (Camera.current == null || !Camera.current.isActiveAndEnabled)
            {
                Game.instance.cameras.SetMainCamera();
            }
        }

        // The unboxing item is disposed and the box reference cleared so a later unboxing starts
        // without it.
        if (tempVideoMaker != null && tempVideoMaker.videoType == VideoMaker.VideoType.Game_Unboxing)
        {
            Game.instance.itemsAssigner.DisposeFactoyItem(Game.instance.box.goUnboxing);
            Game.instance.box.goUnboxing = null;
        }

        if (manager.IsMainPlayer)
        {
            Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.FinChat);

            // Resets the speed factor that the chat branch of OnUpdate raises to 10 during the
            // FinChat tutorial objective.
            if (Engine.Get().tutorial.istutorialActive == true && Engine.Get().tutorial.actualPostTutorialKey == TutorialManager.PostTutorial.Social)
            {
                Engine.Get().SetSpeedFactor(1f);
            }
        }

        if (headphones != null)
        {
            headphones.Remove();
        }
        // Cleared so the next OnEnterState does not reuse this session's video.
        tempVideoMaker = null;

        AI_Base _ai = manager.GetComponent<AI_Base>();
        if (_ai != null)
        {
            _ai.forceMove = true;
        }
    }

    public override void OnUpdate()
    {
        // These are Unity bool checks, so destroyed objects also cancel the action.
        if (!tObject || !manager.root_animator_player || !(UIController.instance))
        {
            manager.CancelCurrentAction();
            return;
        }

        if (manager == null)
        {
            return;
        }
        
        if (wantedPosPlayerTransform != null)
        {
            // Stops pulling once within about 0.22 units (squared distance 0.05). Lerp by
            // deltaTime times 10 closes about a sixth of the gap per frame at 60 fps, while
            // rotation keeps easing every frame.
            tempDistanceFromStart = wantedPosPlayerTransform.position - manager.transform.position;

            if (tempDistanceFromStart.sqrMagnitude > 0.05f)
            {
                manager.transform.position =
                    Vector3.Lerp(
                        manager.transform.position,
                        wantedPosPlayerTransform.position,
                        Time.deltaTime * 10
                    );
            }

            manager.transform.rotation = Quaternion.Lerp(
                manager.transform.rotation,
                wantedRotPlayerTransform, Time.deltaTime * 10);
        }

        AnimatorStateInfo infoA = manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
        // Acts only once the transition into the playing_pc state has finished, so the animator is
        // settled before screens or jumps fire.
        if (infoA.IsTag("playing_pc") && !manager.root_animator_player.IsInTransition(0))
        {
            if (manager.currentAction == EPlayerActions.PA_UseComputer)
            {
                if (!manager.isFriend)
                {
                    // The webcam camera is switched in at most once per session, only while
                    // recording a video whose Automatic is 0 with neither the store nor the editor
                    // open.
                    if (!onceGenericCameraChange
                        && tObject.cameraWebRT
                        && !UIController.instance.openStore
                        && !UIController.instance.openVideoEditor
                        && manager.youtuber.action == YoutuberController.YoutuberAction.Recording)
                    {
                        if (tempVideoMaker != null && tempVideoMaker.data.Automatic == 0)
                        {
                            onceGenericCameraChange = true;
                            Game.instance.cameras.SetCamera(tObject.cameraWebRT.GetComponent<Camera>());
                        }
                    }
                    if (UIController.instance.openVideoEditor && !_shop_once)
                    {
                        if (tempVideoMaker != null && tempVideoMaker.data.Automatic == 0)
                        {
                            RefreshTempVideoMaker();

                            _shop_once = true;
                            TMonitor monitor = Game.instance.tObjects.Find(o => o is TMonitor && o.GetGroup() == tObject.GetGroup() && o.isActiveAndEnabled) as TMonitor;
                            if (monitor != null)
                            {
                                monitor.ActivateUI(TMonitor.UIType.Editor, tempVideoMaker);
                            }
                        }
                    }

                    // Recording: pending play_pc and standup triggers are cleared so they do not
                    // replay, then the controller jumps to recording.
                    if (manager.youtuber.nextAction == YoutuberController.YoutuberAction.Recording)
                    {
                        manager.AnimatorResetTrigger("play_pc");
                        manager.AnimatorResetTrigger("standup");
                        manager.AnimatorSetBool("think", false); 
                        manager.youtuber.JumpState(YoutuberController.YoutuberAction.Recording);
                    }

                    // Editing: openVideoEditor is raised for a video whose Automatic is 0, and the
                    // sit trigger sends the animator to the seated state where the sit_idle branch
                    // opens the monitor editor.
                    if (manager.youtuber.nextAction == YoutuberController.YoutuberAction.Editing)
                    {
                        RefreshTempVideoMaker();
                        if (tempVideoMaker != null && tempVideoMaker.data.Automatic == 0)
                        {
                            UIController.instance.openVideoEditor = true;
                        }

                        manager.youtuber.JumpState(YoutuberController.YoutuberAction.Editing);
                        manager.AnimatorSetTrigger("sit");
                        manager.gameObject.GetComponentInChildren<CharacterAnimationEventsHandler>().EventLeaveMandoPC();
                    }

                    if (manager.youtuber.nextAction == YoutuberController.YoutuberAction.RespondingComments)
                    {
                        Debug.Log("sentamos al player en el PC y a contestar mensajes!");

                        manager.youtuber.JumpState(YoutuberController.YoutuberAction.RespondingComments);
                        manager.AnimatorSetTrigger("sit");
                        manager.gameObject.GetComponentInChildren<CharacterAnimationEventsHandler>().EventLeaveMandoPC();
                    }
                }
            }
            else
            {
                manager.ChangeState(EPlayerStates.PS_Idle);
            }
        }
        else if (infoA.IsTag("sit_idle") || infoA.IsTag(string.Empty))
        {
            if (!manager.root_animator_player.IsInTransition(0) && manager.currentAction == EPlayerActions.PA_UseComputer && !manager.isFriend)
            {
                // The shop opens on the active monitor of this computer's group; if none is found,
                // the first player's youtuber is selected and the search is repeated without the
                // active test. No monitor at all cancels the action.
                if (UIController.instance.openStore && !_shop_once && manager.IsMainPlayer)
                {
                    _shop_once = true;

                    TMonitor monitor = Game.instance.tObjects.Find(o => o is TMonitor && o.GetGroup() == tObject.GetGroup() && o.isActiveAndEnabled) as TMonitor;
                    if (monitor != null)
                    {
                        monitor.ActivateUI(TMonitor.UIType.Shop);
                    }
                    else
                    {
                        if (Engine.Get().youtuberSelected != Game.instance.player[0].youtuberID)
                        {
                            Engine.Get().SelectYoutuber(Game.instance.player[0].youtuberID);
                        }

                        // try again
                        monitor = Game.instance.tObjects.Find(o => o is TMonitor && o.GetGroup() == tObject.GetGroup()) as TMonitor;
                        if (monitor != null)
                        {
                            monitor.ActivateUI(TMonitor.UIType.Shop);
                        }                   
                    }

                    if (monitor != null)
                    {
                        // A found monitor also completes the AbreTiendaComida tutorial objective
                        // and drops the freezer outline.
                        if (Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.AbreTiendaComida))
                        {
                            Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.AbreTiendaComida);
                            TFreezer freezer = (TFreezer)Game.instance.tObjects.Find(item => item is global::TFreezer);
                            if (freezer != null)
                            {
                                OutlineObject outline = freezer.GetComponent<OutlineObject>();
                                outline.DisableTutorialOutline();
                            }
                        }
                    }
                    else
                    {
                        manager.CancelCurrentAction();
                    }
                }

                // Because _shop_once is shared, the editor does not open here in a session where
                // the shop already opened.
                if (UIController.instance.openVideoEditor && !_shop_once)
                {
                    if (tempVideoMaker != null)
                    {
                        if (tempVideoMaker.data.Automatic == 0)
                        {
                            _shop_once = true;
                            RefreshTempVideoMaker();

                            TMonitor monitor = Game.instance.tObjects.Find(o => o is TMonitor && o.GetGroup() == tObject.GetGroup() && o.isActiveAndEnabled) as TMonitor;
                            if (monitor != null && tempVideoMaker != null)
                            {
                                monitor.ActivateUI(TMonitor.UIType.Editor, tempVideoMaker);
                            }
                            // Logs an error when the refresh left no working video.
                            if (tempVideoMaker == null)
                            {
                                Debug.LogError("VIDEOMAKER NULL!!!! POR FAVOR RECUERDA BIEN QUE ESTABAS HACIENDO Y CON QUE YOUTUBER!!! (PlayerComputerUseState:318)");
                            }
                        }
                    }
                }

                // Checks if the player's energy is low enough to set the correct thinking animation.
                if (manager.youtuber.energy < 1)
                {
                    // Thresholds: energy below 1 sets sleepy, 1 up to under 20 sets tired, 20 and
                    // above sets normal; for example energy 15 sets tired. Each trigger is only
                    // set when that animation is not already playing and no transition is running,
                    // so it is not set again every frame.
                    if (!manager.root_animator_player.GetCurrentAnimatorStateInfo(0).IsName("anim_sit_typing_sleepy")
                        && !manager.root_animator_player.IsInTransition(0))
                    {
                        manager.AnimatorSetTrigger("sleepy");
                    }
                }
                else if (manager.youtuber.energy < 20)
                {
                    if (!manager.root_animator_player.GetCurrentAnimatorStateInfo(0).IsName("anim_sit_typing_tired")
                        && !manager.root_animator_player.IsInTransition(0))
                    {
                        manager.AnimatorSetTrigger("tired");
                    }
                }
                else if (!manager.root_animator_player.GetCurrentAnimatorStateInfo(0).IsName("anim_sit_idle")
                    && !manager.root_animator_player.IsInTransition(0))
                {
                    manager.AnimatorSetTrigger("normal");
                }

                if (manager.youtuber.nextAction == YoutuberController.YoutuberAction.Thinking)
                {
                    manager.youtuber.JumpState(YoutuberController.YoutuberAction.Thinking);
                }
                
                if(tempVideoMaker != null)
                {
                    if (manager.youtuber.nextAction == YoutuberController.YoutuberAction.Recording)
                    {
                        // An unboxing recording stays seated; other recordings send the animator
                        // toward playing_pc, where the recording jump is made.
                        if (tempVideoMaker.videoType == VideoMaker.VideoType.Game_Unboxing)
                        {
                            manager.youtuber.JumpState(YoutuberController.YoutuberAction.Recording);
                        }
                        else
                        {
                            manager.AnimatorSetBool("think", false);
                            manager.AnimatorSetTrigger("play_pc");
                            manager.AnimatorSetTrigger("standup");
                        }
                    }
                }

                if (manager.youtuber.nextAction == YoutuberController.YoutuberAction.Editing)
                {
                    RefreshTempVideoMaker();
                    if (tempVideoMaker != null && tempVideoMaker.data.Automatic == 0)
                    {
                        UIController.instance.openVideoEditor = true;
                    }
                    manager.youtuber.JumpState(YoutuberController.YoutuberAction.Editing);
                }

                if (manager.youtuber.nextAction == YoutuberController.YoutuberAction.RespondingComments)
                {
                    // Progress is reset to 0 before the comment-answering jump, which also
                    // receives this manager.
                    manager.SetStatePercentage(0);

                    manager.youtuber.JumpState(YoutuberController.YoutuberAction.RespondingComments, manager);
                }

                if (manager.youtuber.nextAction == YoutuberController.YoutuberAction.ChatingFriend)
                {
                    manager.youtuber.JumpState(YoutuberController.YoutuberAction.ChatingFriend);

                    // During the FinChat tutorial objective the chat runs at 10 times speed until
                    // OnExitState sets it back to 1.
                    if (Engine.Get().tutorial.istutorialActive == true && Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.FinChat))
                    {
                        Engine.Get().SetSpeedFactor(10f);
                    }
                }
            }
        }

        // if player time is finished
        if (manager.currentAction != EPlayerActions.PA_UseComputer && !manager.root_animator_player.IsInTransition(0))
        {
            // The session ends when the action has changed and the animator is settled in a
            // sit_idle, playing_pc or idle state; the sit trigger is set and the state goes Idle.
            if (infoA.IsTag("sit_idle") || infoA.IsTag("playing_pc") || infoA.IsTag("idle"))
            {
                manager.AnimatorSetTrigger("sit");
                manager.ChangeState(EPlayerStates.PS_Idle);
            }
        }

        // A create-video order leaves the computer once it starts rendering or uploading.
        if (manager.currentOrderQueue != null 
            && manager.currentOrderQueue.order == EOrderActions.OA_CreateVideo 
            && Game.instance.IsComputerRenderingOrUploading(tObject))
        {
            manager.currentAction = EPlayerActions.PA_None;
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        // Losing the head of the use queue to another user ends this session.
        if(tObject != null && tObject.IsNextUser(manager) == false)
        {
            manager.currentAction = EPlayerActions.PA_None;
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        if (CheckTechHealth())
        {
            return;
        }
    }

    /// <summary>
    /// Returns true when the computer's remaining lifetime is below its dead threshold and the
    /// action was stopped. For the main player with a create-video order, the monitor editor is
    /// closed for a video whose Automatic is 0 and the action is paused; every other character or
    /// order is cancelled.
    /// </summary>
    bool CheckTechHealth()
    {
        if (tObject.GetRemainingLifetime() < tObject.GetLifeTimeDead())
        {
            if (Engine.Get().tutorial.istutorialActive)
            {
                // return only for tutorial because it is necessary to repair the PC
                return false;
            }

            if (manager.IsMainPlayer)
            {
                if (manager.currentOrderQueue != null && manager.currentOrderQueue.order == EOrderActions.OA_CreateVideo)
                {
                    TMonitor monitor = Game.instance.tObjects.Find(o => o is TMonitor && o.GetGroup() == tObject.GetGroup() && o.isActiveAndEnabled) as TMonitor;
                    if (monitor != null)
                    {
                        RefreshTempVideoMaker();
                        if (tempVideoMaker != null && tempVideoMaker.data.Automatic == 0)
                        {
                            monitor.DisableUI();
                        }
                    }
                    manager.PauseCurrentAction();
                }
                else
                {
                    manager.CancelCurrentAction();
                }
            }
            else
            {
                manager.CancelCurrentAction();
            }

            return true;
        }

        return false;
    }
}
