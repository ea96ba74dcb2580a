/*
 * Turns the step a youtuber's working video is at into a walk-and-use order. Each public Go method
 * looks the video up through the engine by the youtuber's id, sets his future action, and picks
 * the object for the step: a computer, device, instrument, chef desk or his own spot. It then
 * hands a wanted player state and action to SetOrder. SetOrder writes them into the player's
 * current order queue, which GetOrder creates as an OA_CreateVideo order when there is none, and
 * sends him back to idle unless he already idles, walks or is in that state. A false return means
 * a lookup found nothing; SetOrder itself always returns true.
 */
using UnityEngine;
using DAO;

/// <summary>
/// Sends a youtuber to the step of his working video: to think its idea, record it (at the PC, a console,
/// a tablet, a handheld, a mobile, an instrument, the kitchen, with his camera or interviewing someone), edit
/// it, answer its comments, or to stand angry when he lacks what it needs. Each sets the youtuber's next
/// action, the order's object and wanted state and the player's action; the idle state then walks him there.
/// A collaborator's automatic video goes to the automatic states, which move the video on by themselves.
/// </summary>
public static class PlayerCreateVideoHelper
{
    /// <summary>
    /// Thinking needs no computer: without one the youtuber thinks standing where he is, because
    /// SetOrderHere fixes the order's position at his own.
    /// </summary>
    public static bool GoThink(PlayerStateManager player)
    {
        VideoMaker vm = GetVideo(player);
        if (vm == null)
        {
            return false;
        }
        player.youtuber.SetFutureAction(YoutuberController.YoutuberAction.Thinking);

        TComputer computer = GetComputer(player, vm);
        if (computer != null)
        {
            if (IsAuto(player, vm))
            {
                return SetOrder(player, computer, EPlayerStates.PS_ComputerUseAuto, EPlayerActions.PA_ComputerUseAuto);
            }
            return SetOrder(player, computer, EPlayerStates.PS_ComputerUse, EPlayerActions.PA_UseComputer);
        }
        return SetOrderHere(player, EPlayerStates.PS_StandThink, EPlayerActions.PA_StandThink);
    }

    /// <summary>
    /// The video type is checked before the channel, so a vlog or interview on a music or cooking
    /// channel still takes its own branch. A music channel whose video is not a VideoMakerMusic
    /// reaches GoRecordMusic with null, which then takes the closest instrument of any kind.
    /// </summary>
    public static bool GoRecord(PlayerStateManager player)
    {
        VideoMaker vm = GetVideo(player);
        if (vm == null)
        {
            return false;
        }
        player.youtuber.SetFutureAction(YoutuberController.YoutuberAction.Recording);
        bool auto = IsAuto(player, vm);

        if (vm.videoType == VideoMaker.VideoType.Vlog)
        {
            player.hasDoneVlog = true;
            return SetOrderHere(player, EPlayerStates.PS_RecordVlog, EPlayerActions.PA_UseMobile);
        }
        if (vm.videoType == VideoMaker.VideoType.Interview)
        {
            // An interview keeps a target player already set on the order unless it is the
            // youtuber himself. Otherwise it takes the collaborator found in the scene, then the
            // player whose id the video stores, but only when that id is above zero.
            OrderQueue order = GetOrder(player);
            if (order.targetPlayer == null || order.targetPlayer == player)
            {
                PlayerStateManager interviewed = vm.collaborator != null ? Game.instance.GetPlayerInSceneWithId(vm.collaborator.GetID()) : null;
                if (interviewed == null && vm.data.Id_interviewed > 0)
                {
                    interviewed = Game.instance.GetPlayerInSceneWithId((int)vm.data.Id_interviewed);
                }
                if (interviewed == null)
                {
                    return false;
                }
                order.targetPlayer = interviewed;
            }
            // The order's existing target object stays as it was; only the target player and the
            // state change here.
            return SetOrder(player, order.targetObject, EPlayerStates.PS_RecordInterview, EPlayerActions.PA_UseMobile);
        }

        if (vm.channelType == ChannelDAO.ChannelType.Music || vm is VideoMakerMusic)
        {
            return GoRecordMusic(player, vm as VideoMakerMusic, auto);
        }
        if (vm.channelType == ChannelDAO.ChannelType.Cocina || vm is VideoMakerCocina)
        {
            return GoRecordCocina(player, vm, auto);
        }
        return GoRecordGaming(player, vm, auto);
    }

    /// <summary>
    /// Unlike thinking, editing fails when no computer is found.
    /// </summary>
    public static bool GoEdit(PlayerStateManager player)
    {
        VideoMaker vm = GetVideo(player);
        if (vm == null)
        {
            return false;
        }
        player.youtuber.SetFutureAction(YoutuberController.YoutuberAction.Editing);

        TComputer computer = GetComputer(player, vm);
        if (computer == null)
        {
            return false;
        }
        if (IsAuto(player, vm))
        {
            return SetOrder(player, computer, EPlayerStates.PS_ComputerUseAuto, EPlayerActions.PA_ComputerUseAuto);
        }
        // The editor panel opens only for the main player on a manual video. A main player's video
        // flagged automatic skips the panel yet still gets the manual PS_ComputerUse state, since
        // IsAuto is false for him.
        if (vm.data.Automatic == 0 && player.IsMainPlayer)
        {
            UIController.instance.openStore = false;
            UIController.instance.openVideoEditor = true;
        }
        return SetOrder(player, computer, EPlayerStates.PS_ComputerUse, EPlayerActions.PA_UseComputer);
    }

    /// <summary>
    /// The youtuber sits at a computer to answer the comments of his video.
    /// </summary>
    public static bool GoCommnet(PlayerStateManager player)
    {
        if (player == null || player.youtuber == null)
        {
            return false;
        }
        // With no video passed, the computer comes from the order, the chosen PC group, a free one
        // or the closest, never from a video's zone. Answering comments works even without a
        // working video.
        TComputer computer = GetComputer(player, null);
        if (computer == null)
        {
            return false;
        }
        player.youtuber.SetFutureAction(YoutuberController.YoutuberAction.RespondingComments);
        return SetOrder(player, computer, EPlayerStates.PS_ComputerUse, EPlayerActions.PA_UseComputer);
    }

    /// <summary>
    /// The youtuber cannot go on with his video (he lacks the game, the song, the instrument... or the energy):
    /// he stands angry where he is.
    /// </summary>
    public static bool GoAngry(PlayerStateManager player)
    {
        if (player == null || player.youtuber == null)
        {
            return false;
        }
        player.youtuber.SetFutureAction(YoutuberController.YoutuberAction.Angry);
        // The old order is replaced rather than reused, so the GetOrder call inside SetOrder
        // returns this OA_None order and no earlier target object carries over. With a null
        // target, SetOrder leaves the position given here untouched.
        OrderQueue order = new OrderQueue(EOrderActions.OA_None, player, null, player.transform.position);
        player.currentOrderQueue = order;
        return SetOrder(player, null, EPlayerStates.PS_StandAngry, EPlayerActions.PA_StandAngry);
    }

    #region recording

    static bool GoRecordGaming(PlayerStateManager player, VideoMaker vm, bool auto)
    {
        // The platform is known only for a gaming video that has a game; without it the device
        // search is skipped and the video goes to a computer.
        Gaming_platform platform = null;
        VideoMakerGaming gaming = vm as VideoMakerGaming;
        if (gaming != null && gaming.game != null)
        {
            platform = DAOExcel.Gaming_platform.getByid(gaming.game.Id_platform);
        }
        bool duo = vm.videoType == VideoMaker.VideoType.Live_GamingWFriends;

        TGenericConsole device = null;
        // PC games, unboxings and unknown platforms never look for a device. The console search
        // leaves out computers, and a mobile of the same platform id is the fallback. So device is
        // non-null only when platform is, which the later platform reads rely on.
        if (platform != null && vm.videoType != VideoMaker.VideoType.Game_Unboxing && platform.Platform_type != (long)Gaming_platform.TypeofPlatform.PC)
        {
            device = Game.instance.GetCloser(player, typeof(TGenericConsole), o =>
                !(o is TComputer) && o.gameObject.activeInHierarchy && (long)(o as TGenericConsole).platform == platform.Id) as TGenericConsole;
            if (device == null)
            {
                device = Game.instance.GetCloser(player, typeof(TMobile), o => o.gameObject.activeInHierarchy && (long)(o as TGenericConsole).platform == platform.Id) as TGenericConsole;
            }
        }

        // Without a device, auto is checked before duo: an automatic video with friends gets
        // PS_ComputerPlayAuto, not PS_PlayComputerDuo.
        if (device == null)
        {
            TComputer computer = GetComputer(player, vm);
            if (computer == null)
            {
                return false;
            }
            if (auto)
            {
                return SetOrder(player, computer, EPlayerStates.PS_ComputerPlayAuto, EPlayerActions.PA_ComputerPlayAuto);
            }
            if (duo)
            {
                return SetOrder(player, computer, EPlayerStates.PS_PlayComputerDuo, EPlayerActions.PA_UseComputer);
            }
            return SetOrder(player, computer, EPlayerStates.PS_ComputerUse, EPlayerActions.PA_UseComputer);
        }

        // A mobile device or mobile platform always gets PS_UseMobile, with no automatic or duo
        // state. After that the order is tablet, then handheld (Is_mobile of 1), then home
        // console, each checking auto first and duo second.
        if (device is TMobile || platform.Platform_type == (long)Gaming_platform.TypeofPlatform.Mobile)
        {
            return SetOrder(player, device, EPlayerStates.PS_UseMobile, EPlayerActions.PA_UseMobile);
        }
        if (platform.Platform_type == (long)Gaming_platform.TypeofPlatform.Tablet)
        {
            if (auto)
            {
                return SetOrder(player, device, EPlayerStates.PS_TabletPlayAuto, EPlayerActions.PA_UseTablet);
            }
            return SetOrder(player, device, duo ? EPlayerStates.PS_PlayTabletDuo : EPlayerStates.PS_UseTablet, EPlayerActions.PA_UseTablet);
        }
        if (platform.Is_mobile == 1)
        {
            if (auto)
            {
                return SetOrder(player, device, EPlayerStates.PS_PortablePlayAuto, EPlayerActions.PA_UsePortable);
            }
            return SetOrder(player, device, duo ? EPlayerStates.PS_PlayPortableDuo : EPlayerStates.PS_UsePortable, EPlayerActions.PA_UsePortable);
        }
        if (auto)
        {
            return SetOrder(player, device, EPlayerStates.PS_ConsolePlayAuto, EPlayerActions.PA_UseConsole);
        }
        return SetOrder(player, device, duo ? EPlayerStates.PS_PlayConsoleDuo : EPlayerStates.PS_ConsoleUse, EPlayerActions.PA_UseConsole);
    }

    static bool GoRecordMusic(PlayerStateManager player, VideoMakerMusic vm, bool auto)
    {
        TGenericInstrument instrument = null;
        if (vm != null && vm.instrument != null)
        {
            // The video's instrument id is read as an InstrumentDAO.Instrument value. The closest
            // active instrument of that kind wins; otherwise the closest active instrument of any
            // kind.
            InstrumentDAO.Instrument wanted = (InstrumentDAO.Instrument)(int)vm.instrument.Id;
            instrument = Game.instance.GetCloser(player, typeof(TGenericInstrument), o =>
                o.gameObject.activeInHierarchy && (o as TGenericInstrument).instrument == wanted) as TGenericInstrument;
        }
        if (instrument == null)
        {
            instrument = Game.instance.GetCloser(player, typeof(TGenericInstrument), o => o.gameObject.activeInHierarchy) as TGenericInstrument;
        }
        if (instrument == null)
        {
            return false;
        }
        if (auto)
        {
            return SetOrder(player, instrument, EPlayerStates.PS_PlayMusicAuto, EPlayerActions.PA_PlayMusic);
        }
        if (vm != null && vm.videoType == VideoMaker.VideoType.Duet)
        {
            return SetOrder(player, instrument, EPlayerStates.PS_PlayMusicDuo, EPlayerActions.PA_PlayMusic);
        }
        // The guitar state needs both a guitar-family video and the found instrument being that
        // exact instrument. A guitar video that fell back to another instrument plays PS_PlayMusic
        // instead. A duet takes the duo state whatever the instrument.
        if (vm != null && vm.instrument != null && vm.instrument.Instrument_family == (long)InstrumentDAO.InstrumentFamilyType.Guitars
            && (long)instrument.instrument == vm.instrument.Id)
        {
            return SetOrder(player, instrument, EPlayerStates.PS_GuitarUse, EPlayerActions.PA_UseGuitar);
        }
        return SetOrder(player, instrument, EPlayerStates.PS_PlayMusic, EPlayerActions.PA_PlayMusic);
    }

    static bool GoRecordCocina(PlayerStateManager player, VideoMaker vm, bool auto)
    {
        TObject desk = Game.instance.GetCloser(player, typeof(TChefDesk), o => o.gameObject.activeInHierarchy);
        if (desk == null)
        {
            return false;
        }
        EPlayerStates state;
        // A technique review has its own pair of states; for other videos auto comes before the
        // CocinandoCon duo check. Every branch uses the action PA_HouseCocinaAuto.
        if (vm.videoType == VideoMaker.VideoType.RepasandoTecnica)
        {
            state = auto ? EPlayerStates.PS_HouseCocinaTecnicaAuto : EPlayerStates.PS_HouseCocinaTecnica;
        }
        else if (auto)
        {
            state = EPlayerStates.PS_HouseCocinaAuto;
        }
        else if (vm.videoType == VideoMaker.VideoType.CocinandoCon)
        {
            state = EPlayerStates.PS_HouseCocinaDuo;
        }
        else
        {
            state = EPlayerStates.PS_HouseCocina;
        }
        return SetOrder(player, desk, state, EPlayerActions.PA_HouseCocinaAuto);
    }

    #endregion

    static VideoMaker GetVideo(PlayerStateManager player)
    {
        // Checks the player, his youtuber, the game and the engine, so the Go methods that need a
        // video fail with false instead of throwing.
        if (player == null || player.youtuber == null || Game.instance == null || Engine.Get() == null)
        {
            return null;
        }
        return Engine.Get().GetCurrentWorkingVideo(player.youtuber.GetID());
    }

    static bool IsAuto(PlayerStateManager player, VideoMaker vm)
    {
        // The main player never goes to an automatic state, even for a video flagged automatic.
        return vm != null && vm.data.Automatic != 0 && !player.IsMainPlayer;
    }

    /// <summary>
    /// The computer of the video: the one the order points at, the zone the player chose, the video's zone,
    /// a free one or the closest one.
    /// </summary>
    static TComputer GetComputer(PlayerStateManager player, VideoMaker vm)
    {
        // A computer already targeted by the order wins. The chosen-group search runs only for the
        // main player. Both group searches take the first active match in tObjects, not the
        // nearest one; distance matters only in the last fallback.
        if (player.currentOrderQueue != null && player.currentOrderQueue.targetObject is TComputer)
        {
            return (TComputer)player.currentOrderQueue.targetObject;
        }
        TComputer computer = null;
        if (player.IsMainPlayer && UIController.instance != null)
        {
            int group = UIController.instance.pc_group_selected;
            computer = Game.instance.tObjects.Find(o => o is TComputer && o.GetGroup() == group && o.gameObject.activeInHierarchy) as TComputer;
        }
        if (computer == null && vm != null && vm.data != null)
        {
            computer = Game.instance.tObjects.Find(o => o is TComputer && o.GetGroup() == vm.data.Id_group_pc && o.gameObject.activeInHierarchy) as TComputer;
        }
        if (computer == null)
        {
            computer = Game.instance.GetRealFreeComputer(player);
        }
        if (computer == null)
        {
            computer = Game.instance.GetCloser(player, typeof(TComputer), o => o.gameObject.activeInHierarchy) as TComputer;
        }
        return computer;
    }

    static OrderQueue GetOrder(PlayerStateManager player)
    {
        // An existing order is reused as it is, with its target object and position. Only when
        // there is none is a create-video order made and recorded as the player's current order.
        if (player.currentOrderQueue == null)
        {
            player.currentOrderQueue = new OrderQueue(EOrderActions.OA_CreateVideo, player);
            player.currentOrder = EOrderActions.OA_CreateVideo;
        }
        return player.currentOrderQueue;
    }

    static bool SetOrderHere(PlayerStateManager player, EPlayerStates state, EPlayerActions action)
    {
        OrderQueue order = GetOrder(player);
        // Setting the flag keeps SetOrder from moving the position to a target object's start
        // point. The flag stays on the reused order, so later targets of that order keep this
        // position too.
        order.targetPosition = player.transform.position;
        order.hasTargetPosition = true;
        return SetOrder(player, order.targetObject, state, action);
    }

    static bool SetOrder(PlayerStateManager player, TObject target, EPlayerStates state, EPlayerActions action)
    {
        OrderQueue order = GetOrder(player);
        order.targetObject = target;
        // The walk target is the action object's trStart when it has one, otherwise the object's
        // own position. A computer with a trStart sends him to that transform, not to the
        // computer's origin.
        if (target != null && !order.hasTargetPosition)
        {
            TActionObject actionObject = target as TActionObject;
            order.targetPosition = actionObject != null && actionObject.trStart != null ? actionObject.trStart.position : target.transform.position;
        }
        order.wantedState = state;
        order.isActive = true;
        player.currentAction = action;

        //leaves what he does; if he already is in the state it goes on with the new step
        if (player.currentStateEnum != state && player.currentStateEnum != EPlayerStates.PS_Idle && player.currentStateEnum != EPlayerStates.PS_Walk)
        {
            player.ChangeState(EPlayerStates.PS_Idle);
        }
        return true;
    }
}
