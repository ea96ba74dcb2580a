/*
 * Keeps the story's steps as savegame rows keyed by step number, each holding "state;day", and
 * reads them into a cache the first time they are needed. A channel-specific definition, chosen in
 * Init, receives every game event and answers the questions about what the story allows. Until
 * Init has set that definition, the forwarding methods do nothing and the checks fall back to
 * false, 0 or true. The rest of the class is used by that definition: it brings story characters
 * home through spawn coroutines, shows the story popups, reads the game state and creates saved
 * events that go into the agenda and the incoming event list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main story of the game. It keeps the steps (pasos) of the story in the saved game, picks the story of the
/// channel (NarrativaGaming, NarrativaMusic, NarrativaCocina) and gives it what it needs from the rest of the game:
/// the people who come home, the popups, the events it creates and the state of the channel.
/// </summary>
public class Narrativa
{
    // Objectives of the story shown in the HUD and the missions screen
    public enum EObjetivo
    {
        /// <summary>
        /// GetObjectiveTitle and GetObjectiveDesc build their locale keys from a member's name (for
        /// example "Casa1Congreso" and "Casa1Congreso_desc"), so renaming a member changes which
        /// text it shows.
        /// </summary>
        narrativa_preencargo_1,
        Casa1Congreso,
        Casa1Concierto,
        Casa1Guitarra,
        Casa1Restaurante,
        Casa1Utensilio,
        Casa1CompartirPiso,
        Casa2_AsistirPresentacion,
        Casa2_ComprarMovil,
        Casa2_PublicacionesMobil,
        Casa2_100KSubs,
        Casa3ContrataColaborador,
        Casa3Colaborador_5videos,
        Casa3NuevoPC,
        Casa3NuevoPC_10videos,
        Casa4_EntrarNetwork,
        Casa4_AsistirPresentacion,
        Casa4_ComprarMovil,
        Casa4_PublicacionesMobil,
        Casa4_EntrarNetworkTop,
        Casa5NumeroUno,
        Casa5_Festival,
        Casa5_Restaurante,
        Casa5Espacio,
        Casa6GrupoCompleto,
        Casa6ConciertoEspacial,
        Casa6RestauranteEspacial,
    }

    // The first youtubers after the player are the people of the story (they get the custom avatars)
    public const int ID_OLD_ME = 2;
    public const int ID_AMIGO = 3;
    /// <summary>
    /// GetYoutuber_CollaboratorCandidate counts from this id: candidate 1 is youtuber 4, candidate
    /// 2 is youtuber 5.
    /// </summary>
    public const int ID_FIRST_COLLABORATOR_CANDIDATE = 4;

    /// <summary>
    /// A step's row key is this prefix followed by its number, for example "narrativa_paso_7"; the
    /// Pasos getter parses the number back from whatever follows the prefix.
    /// </summary>
    const string KEY_PASO = "narrativa_paso_";
    const string KEY_MONEY_VIDEOS = "narrativa_cpm";
    /// <summary>
    /// States are ordered: the checks use &gt;=, so a completed step also counts as started.
    /// </summary>
    const int PASO_STARTED = 1;
    const int PASO_COMPLETED = 2;

    /// <summary>
    /// In-memory copy of one step row: its state and the day of its last state change.
    /// </summary>
    class PasoState
    {
        public int state;
        public float day;
    }

    public NarrativaDefinition definition;
    public ChannelDAO.ChannelType channelType;

    /// <summary>
    /// Stays null until the Pasos getter first reads it. Init sets it back to null so the next read
    /// reloads the rows of the current savegame.
    /// </summary>
    Dictionary<int, PasoState> pasos;
    /// <summary>
    /// The step the friend was last spawned for, or -1. StartFriendComeHome uses it so a step does
    /// not bring him home twice.
    /// </summary>
    int lastPasoSpawned = -1;
    AI_Talk friendTalk;
    AI_Talk npcTalk;

    /// <summary>
    /// When a definition already exists for the same channel, that object is kept and only reset.
    /// Otherwise a new one is built: Music gives NarrativaMusic, Cocina gives NarrativaCocina and
    /// any other channel gives NarrativaGaming. In both cases the step cache and the spawn tracking
    /// are cleared.
    /// </summary>
    public void Init(ChannelDAO.ChannelType canal)
    {
        // a scene load keeps the channel's story going, and what it holds (the commission it made)
        bool going = definition != null && channelType == canal;
        channelType = canal;
        pasos = null;
        lastPasoSpawned = -1;
        friendTalk = null;
        npcTalk = null;

        if (!going)
        {
            if (canal == ChannelDAO.ChannelType.Music)
            {
                definition = new NarrativaMusic();
            }
            else if (canal == ChannelDAO.ChannelType.Cocina)
            {
                definition = new NarrativaCocina();
            }
            else
            {
                definition = new NarrativaGaming();
            }
        }
        definition.parent = this;
        definition.Reset();
        // The handler is static and reaches the story through Engine.Get().narrativa, so it acts
        // on whichever Narrativa the engine holds.
        EventMessagingManager.AddListener<EventChannelSubsChange>(OnChannelSubsChange);

        if (Engine.Get() != null && Engine.Get().objetivos != null)
        {
            Engine.Get().objetivos.Refresh();
        }
    }

    #region PASOS
    /// <summary>
    /// Loads every row of the current savegame whose key starts with the step prefix. Keys whose
    /// suffix is not an integer are skipped. A failed state parse leaves 0, so the step is neither
    /// started nor completed, and a missing day part leaves 0. For example, "2;14.5" gives a
    /// completed step on day 14.5.
    /// </summary>
    Dictionary<int, PasoState> Pasos
    {
        get
        {
            if (pasos == null)
            {
                pasos = new Dictionary<int, PasoState>();
                long savegame = Engine.GetSavegame();
                DAO.Rows<DAO.Player_data> rows = new DAO.Rows<DAO.Player_data>();
                rows.FillData(o => o.Id_savegame == savegame && o.Key_field != null && o.Key_field.StartsWith(KEY_PASO));
                foreach (DAO.Player_data row in rows)
                {
                    int num;
                    if (!int.TryParse(row.Key_field.Substring(KEY_PASO.Length), out num))
                        continue;
                    string[] values = (row.Value_field ?? string.Empty).Split(';');
                    PasoState paso = new PasoState();
                    int.TryParse(values[0], out paso.state);
                    if (values.Length > 1)
                        float.TryParse(values[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out paso.day);
                    // If two rows hold the same step number, the one read last wins.
                    pasos[num] = paso;
                }
            }
            return pasos;
        }
    }

    /// <summary>
    /// Updates the cache entry, creating it if needed, and stamps it with the current day. It then
    /// writes the row and refreshes the objectives, so the HUD follows the change straight away.
    /// </summary>
    void SavePaso(int pasoNum, int state)
    {
        PasoState paso;
        if (!Pasos.TryGetValue(pasoNum, out paso))
        {
            paso = new PasoState();
            Pasos[pasoNum] = paso;
        }
        paso.state = state;
        paso.day = GetCurrentDay();

        // The day is written in invariant culture so that the Pasos getter can parse it back;
        // state 1 on day 3.25 is stored as "1;3.25".
        SetNarrativaInfo(KEY_PASO + pasoNum, state + ";" + paso.day.ToString(System.Globalization.CultureInfo.InvariantCulture));

        if (Engine.Get() != null && Engine.Get().objetivos != null)
        {
            Engine.Get().objetivos.Refresh();
        }
    }

    public bool IsPasoStarted(int pasoNum)
    {
        PasoState paso;
        return Pasos.TryGetValue(pasoNum, out paso) && paso.state >= PASO_STARTED;
    }

    public bool IsPasoCompleted(int pasoNum)
    {
        PasoState paso;
        return Pasos.TryGetValue(pasoNum, out paso) && paso.state >= PASO_COMPLETED;
    }

    /// <summary>
    /// Does nothing if the step has already started or completed, so its recorded day is never
    /// overwritten.
    /// </summary>
    public void EmpezarPaso(int pasoNum)
    {
        if (IsPasoStarted(pasoNum))
            return;

        SavePaso(pasoNum, PASO_STARTED);
    }

    /// <summary>
    /// A step can be completed without first being started. Completing it again is ignored and
    /// keeps the first completion day.
    /// </summary>
    public void CompletarPaso(int pasoNum)
    {
        if (IsPasoCompleted(pasoNum))
            return;

        SavePaso(pasoNum, PASO_COMPLETED);
        Debug.Log("Narrativa: paso " + pasoNum + " completado el dia " + GetCurrentDay());
    }

    // Day the paso was completed (or started, while it goes on); -1 if it has not started
    public float GetDateOfPaso(int pasoNum)
    {
        PasoState paso;
        if (Pasos.TryGetValue(pasoNum, out paso))
            return paso.day;
        return -1f;
    }

    /// <summary>
    /// Returns the largest day over all steps, or 0 when there are none, so "no steps" cannot be
    /// told apart from a step on day 0.
    /// </summary>
    public float GetTimeLastPaso()
    {
        float last = 0f;
        foreach (PasoState paso in Pasos.Values)
        {
            last = Mathf.Max(last, paso.day);
        }
        return last;
    }

    public void CheckEmpezarPaso(int pasoNum, bool extraSuccess = true, long extraNum = 0)
    {
        if (definition != null)
            definition.CheckEmpezarPaso(pasoNum, extraSuccess, extraNum);
    }

    /// <summary>
    /// Queries with a limit of 1 and returns the first matching row of the current savegame, or
    /// null.
    /// </summary>
    public DAO.Player_data GetNarrativaInfo(string key)
    {
        long savegame = Engine.GetSavegame();
        DAO.Rows<DAO.Player_data> rows = new DAO.Rows<DAO.Player_data>();
        rows.FillData(o => o.Id_savegame == savegame && o.Key_field == key, null, 1);
        return rows.Count > 0 ? rows[0] : null;
    }

    /// <summary>
    /// Updates the existing row for the key, or creates one bound to the current savegame; each
    /// call queries before it saves.
    /// </summary>
    public void SetNarrativaInfo(string key, string value)
    {
        DAO.Player_data row = GetNarrativaInfo(key);
        if (row == null)
        {
            row = new DAO.Player_data();
            row.Id_savegame = Engine.GetSavegame();
            row.Key_field = key;
        }
        row.Value_field = value;
        row.Save();
    }
    #endregion

    #region OBJETIVOS
    /// <summary>
    /// Refreshes the objectives and then triggers the refresh event, passing the assist flag to its
    /// listeners.
    /// </summary>
    public void UpdateObjetivos(EObjetivo objetivo, bool assist)
    {
        if (Engine.Get().objetivos != null)
        {
            Engine.Get().objetivos.Refresh();
        }
        EventMessagingManager.TriggerEvent(new EventNarrativaObjectivesRefresh(assist));
    }

    public bool IsVisualObjectiveActive(int objectiveNum)
    {
        return definition != null && definition.IsVisualObjectiveActive(objectiveNum);
    }

    public string GetObjectiveTitle(EObjetivo objetivo)
    {
        return LocaleManager.getLiteral(objetivo.ToString());
    }

    public string GetObjectiveDesc(EObjetivo objetivo)
    {
        return LocaleManager.getLiteral(objetivo.ToString() + "_desc");
    }

    /// <summary>
    /// These requisites give 0 while no definition is set.
    /// </summary>
    public int RequisiteSubs_EndCasa2()
    {
        return definition != null ? definition.RequisiteSubs_EndCasa2() : 0;
    }

    public int RequisiteVideos_ColabCasa3()
    {
        return definition != null ? definition.RequisiteVideos_ColabCasa3() : 0;
    }

    public int RequisiteVideos_EndCasa3()
    {
        return definition != null ? definition.RequisiteVideos_EndCasa3() : 0;
    }

    public int RequisiteMessagePublish_Casa2()
    {
        return definition != null ? definition.RequisiteMessagePublish_Casa2() : 0;
    }

    public int RequisiteSelfies_Casa4()
    {
        return definition != null ? definition.RequisiteSelfies_Casa4() : 0;
    }
    #endregion

    #region EVENTS OF THE GAME
    /// <summary>
    /// After a scene load the spawned characters are gone, so the spawn tracking is cleared and the
    /// friend can be brought home again. The step cache is kept.
    /// </summary>
    public void OnLoadSceneEvent()
    {
        if (definition == null)
            return;

        // the people who came home were left in the old scene
        lastPasoSpawned = -1;
        friendTalk = null;
        npcTalk = null;
        definition.OnLoadSceneEvent();
        if (Engine.Get().objetivos != null)
        {
            Engine.Get().objetivos.Refresh();
        }
    }

    // The subscribers of the player's channel changed: the story of the game's engine looks at its steps again
    static void OnChannelSubsChange(EventChannelSubsChange e)
    {
        if (Engine.Get() != null && Engine.Get().narrativa != null)
            Engine.Get().narrativa.OnChannelStatsUpdateEvent();
    }

    /// <summary>
    /// Each forwarder does nothing until Init has set a definition.
    /// </summary>
    public void OnNewDayEvent() { if (definition != null) definition.OnNewDayEvent(); }
    public void OnNewHourEvent() { if (definition != null) definition.OnNewHourEvent(); }
    public void OnChannelStatsUpdateEvent() { if (definition != null) definition.OnChannelStatsUpdateEvent(); }
    public void OnMoreThanOneCollaboratorEvent() { if (definition != null) definition.OnMoreThanOneCollaboratorEvent(); }
    public void OnAddMoneyEvent(float totalmoney) { if (definition != null) definition.OnAddMoneyEvent(totalmoney); }
    public void OnEventNotGoingEvent(bool payed) { if (definition != null) definition.OnEventNotGoingEvent(payed); }
    public void OnVideoPublishEvent() { if (definition != null) definition.OnVideoPublishEvent(); }
    public void OnVideoEndEvent() { if (definition != null) definition.OnVideoEndEvent(); }
    public void OnJoinedNetworkEvent() { if (definition != null) definition.OnJoinedNetworkEvent(); }
    public void OnFinEncargoEvent(bool success, long idFriend) { if (definition != null) definition.OnFinEncargoEvent(success, idFriend); }
    public void OnChangeExperienceEvent() { if (definition != null) definition.OnChangeExperienceEvent(); }
    public void OnCanGoWorkEvent() { if (definition != null) definition.OnCanGoWorkEvent(); }
    public void OnNewPCPurchasedEvent() { if (definition != null) definition.OnNewPCPurchasedEvent(); }
    public void OnExamDoneEvent(bool pass, int mark) { if (definition != null) definition.OnExamDoneEvent(pass, mark); }
    public void OnConfigureMobileEvent(TechnologyDAO.EMobiles device) { if (definition != null) definition.OnConfigureMobileEvent(device); }
    public void OnChangeHouseEvent(int currentHouseNum) { if (definition != null) definition.OnChangeHouseEvent(currentHouseNum); }
    public void OnNewInstrumentPurchasedEvent(InstrumentDAO.Instrument instrumentType) { if (definition != null) definition.OnNewInstrumentPurchasedEvent(instrumentType); }
    public void OnNewUtensilioPurchasedEvent(UtensilioDAO.Utensilio utensilioType) { if (definition != null) definition.OnNewUtensilioPurchasedEvent(utensilioType); }
    public void OnSocialMediaMyMessage() { if (definition != null) definition.OnSocialMediaMyMessage(); }
    public void OnSelfieMade() { if (definition != null) definition.OnSelfieMade(); }
    public void OnFintutorialInicial() { if (definition != null) definition.OnFintutorialInicial(); }
    public void OnTutorialCasa2InicioEnded() { if (definition != null) definition.OnTutorialCasa2InicioEnded(); }
    #endregion

    #region WHAT THE STORY ALLOWS
    /// <summary>
    /// Without a definition every access check is false, except CanAccessWhenTutorial, which is
    /// true.
    /// </summary>
    public bool CanAccessEncargos() { return definition != null && definition.CanAccessEncargos(); }
    public bool CanAccessTrabajo() { return definition != null && definition.CanAccessTrabajo(); }
    public bool CanAccessPresentations() { return definition != null && definition.CanAccessPresentations(); }
    public bool CanAccessFerias() { return definition != null && definition.CanAccessFerias(); }
    public bool CanAccessBlackBerry() { return definition != null && definition.CanAccessBlackBerry(); }
    public bool CanDiscountBlackBerry() { return definition != null && definition.CanDiscountBlackBerry(); }
    public bool CanDiscountIPhone() { return definition != null && definition.CanDiscountIPhone(); }
    public bool CanAccessIPhone() { return definition != null && definition.CanAccessIPhone(); }
    public bool CanAccessSamsung() { return definition != null && definition.CanAccessSamsung(); }
    public bool CanAccessNewPC() { return definition != null && definition.CanAccessNewPC(); }
    public bool CanAccessChangeHouse(int numCurrentHouse) { return definition != null && definition.CanAccessChangeHouse(numCurrentHouse); }
    public bool CanAccessWhenTutorial() { return definition == null || definition.CanAccessWhenTutorial(); }

    // Videos earn money once the CPM screen has been shown (the first subscribers of the story)
    public bool CanReceiveMoneyFromvideos()
    {
        // This row is set to "1" only by ShowCPMScreen; no row or any other value means videos
        // earn nothing.
        DAO.Player_data info = GetNarrativaInfo(KEY_MONEY_VIDEOS);
        return info != null && info.Value_field == "1";
    }
    #endregion

    #region PEOPLE OF THE STORY
    public static YoutuberController GetYoutuberController()
    {
        return YoutuberDAO.GetYoutuberController(ID_AMIGO);
    }

    public static YoutuberController GetOldMeController()
    {
        return YoutuberDAO.GetYoutuberController(ID_OLD_ME);
    }

    // num: 1 for the first candidate
    public static YoutuberController GetYoutuber_CollaboratorCandidate(int num)
    {
        return YoutuberDAO.GetYoutuberController(ID_FIRST_COLLABORATOR_CANDIDATE + num - 1);
    }

    public string GetYoutuberName()
    {
        return Engine.Get().youtuber.name;
    }

    public int GetYoutuberID()
    {
        return Engine.Get().youtuber.GetID();
    }

    public DAO.Friend_data GetFriend(long idYoutuber)
    {
        return FriendData.GetByYoutuber((int)idYoutuber);
    }

    // onlyUpgrade: the relation changes only if it gets better (a collaborator stays a collaborator)
    public void ChangeFriendRelation(long idYoutuber, FriendData.EFriendRelation relation, bool onlyUpgrade = false)
    {
        DAO.Friend_data fd = FriendData.GetByYoutuber((int)idYoutuber);
        if (fd == null)
        {
            fd = FriendData.NewFriendData((int)idYoutuber);
        }
        // A newly created friend row may already hold the requested relation, and then nothing is
        // saved.
        if (fd == null || fd.Relation == (long)relation)
            return;

        // The comparison uses the enum's numeric values, so the order of EFriendRelation decides
        // what counts as an upgrade; a Hater relation can always be replaced.
        if (onlyUpgrade && fd.Relation != (long)FriendData.EFriendRelation.Hater && fd.Relation > (long)relation)
            return;

        // Becoming a Hater goes through BreakRelation. Any other relation is written directly and
        // saved under the current savegame.
        if (relation == FriendData.EFriendRelation.Hater)
        {
            FriendData.BreakRelation(fd, relation);
        }
        else
        {
            fd.Relation = (long)relation;
            fd.Id_savegame = Engine.GetSavegame();
            fd.Save();
        }
    }

    public void DecrementRelationLevel(long idYoutuber, float percentage)
    {
        FriendData.DecrementRelationLevel(FriendData.GetByYoutuber((int)idYoutuber), percentage);
    }

    public int GetNumberCollaborators()
    {
        return Engine.Get().collaborators.Get().Count;
    }

    // The hater takes one of the collaborators away
    public void RemoveOneCollaborator()
    {
        // Takes the first collaborator whose id is not the player's own, so the player is never
        // the one removed.
        YoutuberController collaborator = Engine.Get().collaborators.Get().Find(c => c.GetID() != GetYoutuberID());
        if (collaborator == null)
            return;

        DAO.Friend_data fd = FriendData.GetByYoutuber(collaborator.GetID());
        if (fd != null)
        {
            // The removed collaborator's relation is set back to Friend through BreakRelation.
            FriendData.BreakRelation(fd, FriendData.EFriendRelation.Friend);
        }
    }

    public YoutuberController GetYoutuberAtRanking(int position)
    {
        return YoutuberDAO.GetYoutuberAtRanking(position);
    }

    public int GetRanking()
    {
        return YoutuberDAO.GetRanking(Engine.Get().youtuber.data);
    }

    // The friend of the story comes home and talks to the player: onTalk runs when they talk
    public void StartFriendComeHome(int pasoNum, Action onTalk)
    {
        // Outside the house nothing happens and onTalk is not called.
        if (Game.instance == null || !Loader.IsInHouse())
            return;

        // he is already coming for this paso
        if (lastPasoSpawned == pasoNum)
            return;

        // Without a controller for the friend, onTalk runs at once, so the step goes on without a
        // visit.
        YoutuberController friend = GetYoutuberController();
        if (friend == null)
        {
            if (onTalk != null)
                onTalk();
            return;
        }

        // This is set before the coroutine finishes, so a second call for the same step while he
        // is still spawning is ignored.
        lastPasoSpawned = pasoNum;
        Game.instance.StartCoroutine(Game.instance.SpawnPlayer(friend.data, typeof(AI_Talk), -1, -1, delegate (PlayerStateManager psm)
        {
            // The spawn callback ignores a missing player or a player of another youtuber.
            if (psm == null || psm.youtuberID != friend.GetID())
                return;

            friendTalk = psm.GetComponent<AI_Talk>();
            if (friendTalk != null)
            {
                friendTalk.isNarrativa = true;
                // onTalk is attached to the AI's callback and runs when the AI_Talk fires it.
                friendTalk.callback += () =>
                {
                    if (onTalk != null)
                        onTalk();
                };
            }
            else if (onTalk != null)
            {
                onTalk();
            }
        }));
    }

    // Someone else of the story comes home (a collaborator candidate)
    public void StartNPCComeHome(int pasoNum, YoutuberController npc, Action onTalk)
    {
        if (Game.instance == null || !Loader.IsInHouse() || npc == null)
            return;

        // Unlike the friend's visit, this has no per-step guard: each call spawns again, and
        // npcTalk keeps the last one spawned.
        Game.instance.StartCoroutine(Game.instance.SpawnPlayer(npc.data, typeof(AI_Talk), -1, -1, delegate (PlayerStateManager psm)
        {
            if (psm == null || psm.youtuberID != npc.GetID())
                return;

            npcTalk = psm.GetComponent<AI_Talk>();
            if (npcTalk != null)
            {
                npcTalk.isNarrativa = true;
                npcTalk.callback += () =>
                {
                    if (onTalk != null)
                        onTalk();
                };
            }
            else if (onTalk != null)
            {
                onTalk();
            }
        }));
    }

    public AI_Talk GetAITalk()
    {
        // Unity's overloaded null check treats a destroyed component as null, so this returns a
        // true null once the friend's AI is gone.
        return friendTalk != null ? friendTalk : null;
    }

    /// <summary>
    /// Cancels the talk of the last spawned NPC, if it still exists, and forgets it.
    /// </summary>
    public void ReleaseNPCTalkAI()
    {
        if (npcTalk != null)
        {
            npcTalk.CancelTalk();
        }
        npcTalk = null;
    }

    /// <summary>
    /// Lets StartFriendComeHome bring the friend home again for the step he last came for.
    /// </summary>
    public void ResetLastPasoSpawned()
    {
        lastPasoSpawned = -1;
    }
    #endregion

    #region POPUPS
    /// <summary>
    /// The Homo popups show the story friend or the given youtuber, while the Rival popup shows the
    /// old-me youtuber.
    /// </summary>
    public void ShowPopupHomo(string title, string text, UIGenericPopup.delegate_Result callback)
    {
        UIController.instance.ShowGenericPopupHomoYoutuber(title, text, GetYoutuberController(), callback);
    }

    public void ShowPopupNPCHomo(YoutuberController youtuber, string title, string text, UIGenericPopup.delegate_Result callback)
    {
        UIController.instance.ShowGenericPopupHomoYoutuber(title, text, youtuber, callback);
    }

    public void ShowPopupRival(string title, string text, UIGenericPopup.delegate_Result callback)
    {
        UIController.instance.ShowGenericPopupRival(title, text, GetOldMeController(), callback);
    }

    // A question of the friend: yes or no
    public void ShowPopupBi(string title, string text, UIGenericPopup.delegate_Result callback)
    {
        // The face is fetched asynchronously, and the popup appears only when the sprite arrives.
        UIController.instance.GetFriendFace(delegate (Sprite sprite, UnityEngine.Object data)
        {
            UIController.instance.ShowGenericPopupBi(title, text, sprite, callback);
        });
    }

    public void ShowCPMScreen()
    {
        // The flag is stored before the popup opens; from then on CanReceiveMoneyFromvideos
        // returns true.
        SetNarrativaInfo(KEY_MONEY_VIDEOS, "1");
        UIController.instance.ShowPopupCPM();
    }

    public void StartPostTutorial(TutorialManager.PostTutorial postTutorial)
    {
        Engine.Get().tutorial.StartPostTutorial(postTutorial);
    }

    // Lights up the door: the way to the next house
    public void ShowDoorHighlight()
    {
        if (Game.instance == null)
            return;

        // Only the first door in the scene's object list is highlighted.
        TDoor door = Game.instance.tObjects.Find(o => o is TDoor) as TDoor;
        if (door == null)
            return;

        OutlineObject outline = door.GetComponent<OutlineObject>();
        if (outline != null)
        {
            outline.SetTutorialOutline(-1);
        }
    }
    #endregion

    #region STATE OF THE GAME
    public float GetCurrentDay()
    {
        return Engine.Get().current_day;
    }

    public bool ImInHouse(Loader.Escenario house)
    {
        return Loader.ActualScene == house;
    }

    public bool HaveMoreSubscribersThan(long subscribers)
    {
        // This is strictly greater: with exactly 100 subscribers, HaveMoreSubscribersThan(100) is
        // false.
        return ChannelDAO.total_subscribers > subscribers;
    }

    // Money enough to pay the next house after houseNum (0 the first one)
    public bool HaveMoneyToMoveFrom(int houseNum)
    {
        // Reads the price of the following house: houseNum 0 checks the money needed for the
        // second house.
        return Engine.Get().Money >= HouseData.moneyReq[houseNum + 1];
    }

    public bool HaveMoneyToMoveFrom(HouseData.HouseType house)
    {
        return HaveMoneyToMoveFrom((int)house);
    }

    public void AddMoney(float money)
    {
        Engine.Get().AddMoney(money);
    }

    // The player moves to house houseNum (0 the first one)
    public void ChangeYoutuberHouse(int houseNum)
    {
        // The new house number is saved before the room loads, so the move persists.
        Engine engine = Engine.Get();
        engine.current_house = houseNum;
        engine.save();

        Game.currentEngine = engine;
        Game.instance.loading = true;
        Loader.LoadRoom();
    }

    public bool ImInAnyNetwork()
    {
        DAO.Channel channel = ChannelDAO.getChannel();
        return channel != null && NetworkDAO.ImInAnyNetwork(channel.Id);
    }

    public bool ImIntheBestNetwork()
    {
        DAO.Channel channel = ChannelDAO.getChannel();
        return channel != null && NetworkDAO.ImInTheBestNetwork(channel.Id);
    }

    public int GetNumberComputersActive()
    {
        return (int)TechnologyDAO.GetNumIdGroups();
    }

    // Texts the player has published on the wall
    public int SocialMediaPublishCount()
    {
        long savegame = Engine.GetSavegame();
        long player = GetYoutuberID();
        DAO.Rows<DAO.Social_network> posts = new DAO.Rows<DAO.Social_network>();
        // Text posts are the player's rows with an empty Photo_id, and NumSelfiesMade counts the
        // rest, so the two counts split the player's posts in this savegame.
        posts.FillData(o => o.Id_savegame == savegame && o.Youtuber_id == player && string.IsNullOrEmpty(o.Photo_id));
        return posts.Count;
    }

    // Photos the player has published on the wall
    public int NumSelfiesMade()
    {
        long savegame = Engine.GetSavegame();
        long player = GetYoutuberID();
        DAO.Rows<DAO.Social_network> posts = new DAO.Rows<DAO.Social_network>();
        posts.FillData(o => o.Id_savegame == savegame && o.Youtuber_id == player && !string.IsNullOrEmpty(o.Photo_id));
        return posts.Count;
    }

    public DAO.Videos GetVideosDoneFromCollaborators(long channelId, long youtuberId)
    {
        return VideoMaker.GetVideosDoneFromCollaborators(channelId, youtuberId);
    }

    public DAO.Videos GetVideosDoneSinceDate(long channelId, float date)
    {
        return VideoMaker.GetVideosDoneSinceDate(channelId, date);
    }

    // An instrument of the house that can be taken away
    public TGenericInstrument GetOneRemovableInstrument()
    {
        if (Game.instance == null)
            return null;

        // Only instruments that are not in use and are active in the scene can be picked.
        List<TObject> instruments = Game.instance.tObjects.FindAll(o => o is TGenericInstrument && !o.isBeingUsed && o.gameObject.activeInHierarchy);
        if (instruments.Count == 0)
            return null;

        // Random.Range with integers excludes its maximum, so every index from 0 to Count-1 can
        // come out.
        return instruments[UnityEngine.Random.Range(0, instruments.Count)] as TGenericInstrument;
    }

    public void RemoveOneInstrument(TGenericInstrument instrument)
    {
        if (instrument == null)
            return;

        // The instrument is marked as not owned, taken out of the object list and hidden; its
        // GameObject is deactivated, not destroyed.
        InstrumentDAO.SetInstrumentOwnedState((int)instrument.instrument, StoreDAO.PuchaseState.NotOwned);
        Game.instance.tObjects.Remove(instrument);
        instrument.gameObject.SetActive(false);
    }
    #endregion

    #region STORIES AND EVENTS
    public Story Createstory(long storyDataId, long days)
    {
        // Returns null when the story data id is unknown.
        DAO.Story_data storyData = DAO.DAOExcel.Story_data.getByid(storyDataId);
        if (storyData == null)
            return null;

        Story story = Engine.Get().storyFactory.createStory(storyData, days, GetYoutuberController());
        // its row keeps what it was made with (its game, its deadline): GetCurrentStory finds it there after a load
        if (story != null && story.data != null)
            story.data.Save();
        return story;
    }

    public Story GetCurrentStory(long storyDataId, long days)
    {
        DAO.Story_data storyData = DAO.DAOExcel.Story_data.getByid(storyDataId);
        if (storyData == null)
            return null;

        return Engine.Get().storyFactory.GetExistingStory(storyData, days);
    }

    // The events of a kind (Event_data id), the latest first
    public Events GetPastEvents(long idEventData)
    {
        long savegame = Engine.GetSavegame();
        Events events = new Events();
        // Comparing b to a sorts the events by day in descending order.
        events.FillData(o => o.Id_savegame == savegame && o.Id_event == idEventData, (a, b) => b.Day.CompareTo(a.Day));
        return events;
    }

    public DAO.Event GetPresentationEvent(TechnologyDAO.EMobiles mobile)
    {
        DAO.Technology_item item = TechnologyDAO.GetMobile(mobile);
        long idPresentation = GetEventDataId(EventDAO.EType.Presentacion);
        if (item == null || idPresentation < 0)
            return null;

        long savegame = Engine.GetSavegame();
        DAO.Events events = new DAO.Events();
        // Presentation events are the ones with Is_game set to 2 and Param1 equal to the phone's
        // item id, as CreatePresentationMobile writes them; only the latest one is returned.
        events.FillData(o => o.Id_savegame == savegame && o.Id_event == idPresentation && o.Is_game == 2 && o.Param1 == item.Id, (a, b) => b.Day.CompareTo(a.Day), 1);
        return events.Count > 0 ? events[0] : null;
    }

    public DAO.Concert_data GetConcertData(DAO.Event evento)
    {
        // For game events Param1 holds the id of the concert or of the cooking challenge.
        return evento == null ? null : DAO.DAOExcel.Concert_data.getByid(evento.Param1);
    }

    public DAO.Cocina_desafio_data GetDesafioData(DAO.Event evento)
    {
        return evento == null ? null : DAO.DAOExcel.Cocina_desafio_data.getByid(evento.Param1);
    }

    // An event of the story on the given day. friends: who goes with the player ("X" nobody)
    public DAO.Event CreateEvent(long idEventData, long cost, int day, string friends)
    {
        // The event is saved and registered at once; note that this wrapper takes day before cost,
        // while NewEvent takes them in the other order.
        return NewEvent(idEventData, day, cost, friends);
    }

    // The presentation of a mobile phone in some days
    public DAO.Event CreatePresentationMobile(TechnologyDAO.EMobiles mobile, string friends, long cost, long days)
    {
        DAO.Technology_item item = TechnologyDAO.GetMobile(mobile);

        // It is built with add false, so Is_game and Param1 are set before AddEvent saves it. The
        // day is fractional: current day 10.4 plus 3 days gives day 13.4.
        DAO.Event evento = NewEvent(GetEventDataId(EventDAO.EType.Presentacion), GetCurrentDay() + days, cost, friends, false);
        evento.Is_game = 2;
        evento.Param1 = item != null ? item.Id : 0;
        return AddEvent(evento);
    }

    // A concert of the player: minPlayers/maxPlayers on stage (-1 no limit), a score to beat if > 0
    public DAO.Event CreateConcierto(EventDAO.EType type, int minPlayers, int maxPlayers, long song, string friends, long cost, long days, long scoreToBeat)
    {
        DAO.Concert_data concert = new DAO.Concert_data();
        concert.Id_organizer = -1;
        concert.Creation_date = GetCurrentDay();
        concert.Song = song;
        // Difficulty is the type's distance from Concierto1, so Concierto1 itself gives 0.
        concert.Difficulty = (long)type - (long)EventDAO.EType.Concierto1;
        concert.Marketing_type = 0;
        concert.Recorded = 0;
        concert.Init_subscribers = ChannelDAO.total_subscribers;
        // When a maximum is given, the minimum is capped by it: min 4 with max 2 gives 2, while
        // max -1 keeps min 4.
        concert.Min_players = maxPlayers > 0 ? Mathf.Min(minPlayers, maxPlayers) : minPlayers;
        concert.Instruments = string.Empty;
        concert.Players = string.Empty;
        concert.Score = 0;
        concert.Score_to_beat = scoreToBeat;
        // The concert is saved before its Id is read into the event's Param1.
        concert.Save();

        DAO.Event evento = NewEvent(GetEventDataId(type), GetCurrentDay() + days, cost, friends, false);
        evento.Is_game = 1;
        evento.Param1 = concert.Id;
        return AddEvent(evento);
    }

    // A cooking challenge of the player: the dishes to cook, a rival whose score must be beaten
    public DAO.Event CreateDesafioCocina(EventDAO.EType type, bool withRival, int[] platos, long cost, long days, bool recordVideo)
    {
        DAO.Cocina_desafio_data desafio = new DAO.Cocina_desafio_data();
        desafio.Id_organizador = -1;
        desafio.Fecha_creacion = GetCurrentDay();
        desafio.Dificultad = (long)type - (long)EventDAO.EType.Restaurante1;
        desafio.Tema_del_dia = 0;
        desafio.Paciencia_tipo = 0;
        desafio.Jugadores = GetYoutuberID().ToString();
        // Dishes are stored as comma-separated ids: {1, 3} gives "1,3", and null gives an empty
        // string.
        desafio.Platos = string.Join(",", Array.ConvertAll(platos ?? new int[0], p => p.ToString()));
        desafio.Grabar_video = recordVideo ? 1 : 0;
        desafio.Puntuacion = 0;
        desafio.Puntuacion_a_superar = 0;
        if (withRival)
        {
            // Houses count from 0, so house 5 and above take the score from the sixth-house
            // balance value.
            desafio.Puntuacion_a_superar = Engine.Get().current_house >= 5
                ? DAO.DAOExcel.Game_balance_narrativa.Casa6_ConciertoScoreToBeat.Value
                : DAO.DAOExcel.Game_balance_narrativa.Casa5_ConciertoScoreToBeat.Value;
        }
        desafio.Save();

        DAO.Event evento = NewEvent(GetEventDataId(type), GetCurrentDay() + days, cost, string.Empty, false);
        evento.Is_game = 1;
        evento.Param1 = desafio.Id;
        return AddEvent(evento);
    }

    long GetEventDataId(EventDAO.EType type)
    {
        // Takes the first event definition of the type, or -1 when none exists, and callers check
        // for -1.
        DAO.Event_data data = DAO.Database.Select<DAO.Event_data>(o => o.Type == (long)type).Find(o => true);
        return data != null ? data.Id : -1;
    }

    /// <summary>
    /// Fills every event field with a default. Dress codes are -1 when the event data is unknown.
    /// With add true the event is saved and registered at once.
    /// </summary>
    DAO.Event NewEvent(long idEventData, float day, long cost, string friends, bool add = true)
    {
        DAO.Event_data data = DAO.DAOExcel.Event_data.getByid(idEventData);

        DAO.Event evento = new DAO.Event();
        evento.Id_savegame = Engine.GetSavegame();
        evento.Id_event = idEventData;
        evento.Name = data != null ? data.Name : string.Empty;
        evento.Day = day;
        evento.Cost = cost;
        evento.Payed = 0;
        evento.Assisted = 0;
        evento.Read = 0;
        evento.Tweeted = 0;
        evento.Is_game = 0;
        evento.Param1 = 0;
        evento.Id_company = 0;
        evento.Friends_ids = friends ?? string.Empty;
        evento.Dresscode = data != null ? data.Dresscode : -1;
        evento.Dresscode_color = data != null ? data.Dresscode_color : -1;
        evento.Dress_score = 0;

        return add ? AddEvent(evento) : evento;
    }

    DAO.Event AddEvent(DAO.Event evento)
    {
        evento.Save();
        // The agenda row takes the event's day, today's day rounded down, its name and its id as
        // text. The event is then queued among the incoming events.
        Engine.Get().agendaDAO.InsertNewRow(evento.Day, Mathf.FloorToInt(GetCurrentDay()), evento.Name, YoutubersEnums.AgendaDAORowType.evento, evento.Id.ToString());
        Engine.Get().events.AddIncomingEvent(evento);
        return evento;
    }
    #endregion
}
