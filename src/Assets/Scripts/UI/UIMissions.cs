/*
 * Builds the missions screen: two scrollable lists of mission boxes and a detail panel that shows
 * the selected entry. FillData rebuilds both lists each time the screen opens. The current list
 * gathers network memberships, narrative objectives, stories, missions, life objectives and the
 * next exam. The completed list gathers finished stories, life objectives and missions. Selecting
 * a box clears the detail panel, fills it through a per-type method, and then shows each reward
 * row only if that method left its text non-empty. The gamepad tab buttons switch lists after a
 * short delay, and every input handler is removed again in OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class UIMissions : UIGenericScreen {

    /// <summary>
    /// Tab buttons double as state flags: the one for the visible list is kept non-interactable,
    /// and LBClick and RBClick only act while the other tab's button is interactable.
    /// </summary>
    [Header("List Missions")]
    public Button currentMissionButton;
    public Button completedMissionButton;
    /// <summary>
    /// Shown when the completed list is empty, and hidden otherwise.
    /// </summary>
    public GameObject completedEmptyGo;
    public Transform currentParent;
    public GameObject completedGo;
    public Transform completedParent;

    [Header("Mission Box")]
    public GameObject missionBox;

    [Header("Info Mission")]
    public Text missionNameText;
    public Image missionImage;
    public Text missionDescriptionText;
    /// <summary>
    /// Container for the objective text, progress slider and progress text; each per-type fill
    /// method decides whether it is shown.
    /// </summary>
    public GameObject middleGo;
    public Text misssionObjectiveText;
    public Slider missionProgressSlider;
    public Text missionProgressText;

    [Header("Collab")]
    public GameObject missionCollabGo;
    public GameObject missionCollabEmptyGo;
    public GameObject missionCollabFilledGo;
    public Text missionCollabNameText;    
    public Image missionCollabImage;
    public Text missionChance;

    [Header("Rewards")]
    public GameObject rewardGo;
    public GameObject rewardXpGo;
    public Text rewardXpText;
    public GameObject rewardMoneyGo;
    public Text rewardMoneyText;
    public GameObject rewardPersonalityGo;
    public Text rewardPersonalityText;

    /// <summary>
    /// When false, opening the current tab selects its first box; when true, currentMissions
    /// selects boxMissionD instead. selectMission(BoxMissionData) resets it to false.
    /// </summary>
    public bool selected = false;

    /// <summary>
    /// Boxes under currentParent, in the order the fill methods add them; index 0 is the default
    /// selection. Rebuilt by fillCurrent and emptied by DestroyTheLists(true).
    /// </summary>
    List<UIMissionsBox> MissionList;
    /// <summary>
    /// Boxes under completedParent, rebuilt by fillCompleted and emptied by DestroyTheLists(false).
    /// </summary>
    List<UIMissionsBox> MissionListCompleted;

    /// <summary>
    /// Entry to preselect when the screen opens with selected set; matched against MissionList by
    /// selectMission(BoxMissionData).
    /// </summary>
    public BoxMissionData boxMissionD;

    public Animator animScreenTabs;
    /// <summary>
    /// Box whose data fills the detail panel; it is compared in selectMission to skip reselection,
    /// and it is read by Update, OnAddRemoveColab and Story.
    /// </summary>
    UIMissionsBox SelectedMission;

    [Header("Legend")]
    public GameObject addRemoveCollaboratorLegend;

    /// <summary>
    /// Destroys both lists' instantiated boxes so the next FillData does not add duplicates. OnAlt1
    /// is removed here as well, although In never adds it, because selectMission may have
    /// subscribed it.
    /// </summary>
    public override void OnDisable() {
        DestroyTheLists(true);
        DestroyTheLists(false);

        base.OnDisable();
        InputEventManager.OnTabRight -= RBClick;
        InputEventManager.OnTabLeft -= LBClick;
        InputEventManager.OnCancel -= OnButtonClose;
        InputEventManager.OnHUDOption -= OnHUDOption;
        InputEventManager.OnAlt1 -= OnAddRemoveColab;
    }

    /// <summary>
    /// Subscriptions are added after FillData, so no tab or cancel input reaches the screen before
    /// its lists exist. The callback runs synchronously before the subscriptions are made.
    /// </summary>
    public override void In(UIGenericScreen.delegate_InFinished callback = null) {
        base.In();
        FillData();

        if (callback != null)
            callback();

        InputEventManager.OnHUDOption += OnHUDOption;
        InputEventManager.OnCancel += OnButtonClose;
        InputEventManager.OnTabRight += RBClick;
        InputEventManager.OnTabLeft += LBClick;
    }

    public override void Out(UIGenericScreen.delegate_OutFinished callback = null) {
        base.Out();
    }

    /// <summary>
    /// Nothing is built while the game is loading, and the lists then keep their previous contents.
    /// Otherwise the reward rows and middle panel are hidden first, both lists are rebuilt, and the
    /// current tab is shown.
    /// </summary>
    protected override void FillData() {
        if (Game.instance.loading) {
            return;
        }

        middleGo.SetActive(false);
        rewardXpGo.SetActive(false);
        rewardMoneyGo.SetActive(false);
        rewardGo.SetActive(false);

        fillCurrent();
        fillCompleted();

        currentMissions();
        // The current tab starts active, so its button is disabled; the completed button is
        // enabled only when there is something to show.
        currentMissionButton.interactable = false;
        if (MissionListCompleted.Count > 0)
        {
            completedEmptyGo.SetActive(false);
            completedMissionButton.interactable = true;
        }
        else
        {
            completedEmptyGo.SetActive(true);
            completedMissionButton.interactable = false;
        }
        
    }

    /// <summary>
    /// For a selected story, the remaining time is redrawn every frame, since the day counter
    /// advances while the screen is open. Story hides middleGo, and this sets it visible again on
    /// the next frame.
    /// </summary>
    private void Update()
    {
        if (SelectedMission != null)
        {
            switch (SelectedMission.type)
            {
                case UIHUDMissions.BoxType.Story:

                    if (SelectedMission.story != null)
                    {
                        // Remaining days until the story ends. For example, with creation 10,
                        // finish 20 and current day 15, diff is 5, and the slider shows 5 out of a
                        // maximum of 10.
                        float diff = SelectedMission.story.data.Finish_date - Engine.Get().current_day;
                        float progress = diff / (SelectedMission.story.data.Finish_date - SelectedMission.story.data.Creation_date);
                        progress = Mathf.Clamp01(progress);
                        missionProgressText.text = string.Empty;
                        missionProgressSlider.minValue = 0;
                        missionProgressSlider.maxValue = (float)(SelectedMission.story.data.Finish_date - SelectedMission.story.data.Creation_date);
                        missionProgressSlider.value = (float)diff;
                        // Once the finish date has passed, diff is negative and the text is left
                        // empty instead of formatting a negative time.
                        if (diff < 0)
                        {
                            missionProgressText.text = string.Empty;
                        }
                        else
                        {
                            missionProgressText.text = LocaleManager.formatTimeNoDecimal(diff);
                        }

                        middleGo.SetActive(true);
                    }
                    break;

            }
        }
    }

    /// <summary>
    /// The order of these calls sets the order of the current list, so network entries come first
    /// and become the default selection when any exist.
    /// </summary>
    void fillCurrent()
    {
        MissionList = new List<UIMissionsBox>();

        fillNetWork();

        fillNarrative();
        fillStory();
        fillMission();
        fillLifeObjectives();
        fillExam();
    }

    /// <summary>
    /// fillCompleteNarrative has an empty body, so completed narrative objectives never appear.
    /// </summary>
    void fillCompleted()
    {
        MissionListCompleted = new List<UIMissionsBox>();

        fillCompleteNarrative();
        fillCompleteStory();
        fillCompleteLifeObjectives();
        fillCompleteMission();
    }

    /// <summary>
    /// Shows the completed list. The panel reset and the first-item selection only happen when a
    /// GamepadGUIController instance exists; without one, the previous selection stays in the
    /// detail panel.
    /// </summary>
    void completeMissions()
    {
        currentParent.gameObject.SetActive(false);
        completedGo.gameObject.SetActive(true);

        if (GamepadGUIController.instance != null)
        {
            GamepadGUIController.instance.ResetPanel();
            if (MissionListCompleted.Count > 0)
            {
                GamepadGUIController.instance.SetFirstItem(MissionListCompleted[0].GetComponent<UIMissionsBox>().thisButton);
                selectMission(MissionListCompleted[0]);
            }
            else
                ClearInfoMission();
        }
    }

    /// <summary>
    /// Shows the current list. With a gamepad controller, it either selects the first box, hands
    /// off to boxMissionD when selected is set, or clears the panel when the list is empty. When
    /// selected is true and boxMissionD is null, nothing is selected.
    /// </summary>
    void currentMissions()
    {
        currentParent.gameObject.SetActive(true);
        completedGo.gameObject.SetActive(false);

        if (GamepadGUIController.instance != null && MissionList != null) {
            GamepadGUIController.instance.ResetPanel();

            if (MissionList.Count > 0) {
                // GetComponent on an element that is already a UIMissionsBox returns that same
                // component, or one on its GameObject.
                UIMissionsBox first = MissionList[0].GetComponent<UIMissionsBox>();
                if (!selected && first != null) {
                    GamepadGUIController.instance.SetFirstItem(first.thisButton);
                    selectMission(MissionList[0]);
                }
                else if (boxMissionD != null) {
                    selectMission(boxMissionD);
                }
            }
            else {
                ClearInfoMission();
            }
        }
    }
    
    /// <summary>
    /// Lists the youtuber's non-banned network memberships in the current savegame. Memberships for
    /// which NetworkDAO.isCompleted returns true are left out, and no completed counterpart is
    /// built for them.
    /// </summary>
    void fillNetWork() {
        DAO.Network_users net_users = new DAO.Network_users();
        net_users.FillData(o => o.Id_youtuber == Engine.Get().youtuber.GetID() && o.Id_savegame == Engine.GetSavegame() && o.Banned == 0, null);

        foreach (DAO.Network_user net_user in net_users) {
            if (NetworkDAO.isCompleted(net_user)) {
                continue;
            }
            DAO.Network net = NetworkDAO.GetNetwork(net_user.Id_network);
            GameObject go = (GameObject)Instantiate(missionBox, currentParent);
            go.GetComponent<UIMissionsBox>().InitNetWork(net, net_user, this, false);
            MissionList.Add(go.GetComponent<UIMissionsBox>());
        }
    }

    /// <summary>
    /// Pairs missionsComplete[i] with mdatasComplete[i] by index, so both collections must be in
    /// matching order, and the data collection must have at least as many entries as the missions.
    /// A second fetch is attempted when the first returns null.
    /// </summary>
    void fillCompleteMission()
    {
        DAO.Mission_datas mdatasComplete = MissionDAO.GetCompleteMissionDatas();
        if (mdatasComplete == null) mdatasComplete = MissionDAO.GetCompleteMissionDatas();

        DAO.Missions missionsComplete = MissionDAO.GetCompleteMissions();
        for (int i = 0; i < missionsComplete.Count; i++)
        {
            // Skips any data id that already has a box, so a repeated data entry produces only one
            // box.
            if (MissionListCompleted.Find(mb => mb.dataId == mdatasComplete[i].Id) == null)
            {
                GameObject mgo = (GameObject)Instantiate(missionBox, completedParent);
                mgo.GetComponent<UIMissionsBox>().Init(missionsComplete[i], mdatasComplete[i], this, true);
                MissionListCompleted.Add(mgo.GetComponent<UIMissionsBox>());
            }
        }
    }

    /// <summary>
    /// Takes only the objectives whose tiers are all completed. fillLifeObjectives takes the rest,
    /// so each objective that has a count appears in exactly one list.
    /// </summary>
    void fillCompleteLifeObjectives()
    {
        LifeObjectivesDAO b = Game.instance.GetEngine().lifeObjectives;
        Dictionary<string, DAO.Mission_life_data> x = b.myObjectives;
        foreach (KeyValuePair<string, DAO.Mission_life_data> entry in x)
        {
            if (!b.areAllTiersCompleted(entry.Key))
                continue;

            // Objectives without a count record are skipped here, and LifeObjective relies on
            // this: it reads the count's Progress without a null check.
            if (b.GetObjectiveCount(entry.Key) == null)
                continue;
            GameObject go = (GameObject)Instantiate(missionBox, completedParent);
            go.GetComponent<UIMissionsBox>().InitLifeObjective(entry, this, true);
            MissionListCompleted.Add(go.GetComponent<UIMissionsBox>());
        }
    }

    void fillCompleteNarrative()
    {
    }

    /// <summary>
    /// Old stories are loaded only on first use, guarded by hasOldInited. Cinema-party and
    /// outside-video stories are excluded, matching fillStory.
    /// </summary>
    void fillCompleteStory()
    {

        if (!Engine.Get().storyFactory.hasOldInited)
        {
            Engine.Get().storyFactory.LoadOldStories();
        }
        foreach (Story story in Engine.Get().storyFactory.oldStories)
        {
            if (story is StoryEventCinemaParty || story is StoryMakeVideoOutside)
            {
                continue;
            }

            GameObject go = (GameObject)Instantiate(missionBox, completedParent);
            go.GetComponent<UIMissionsBox>().InitStory(story, this, true);
            MissionListCompleted.Add(go.GetComponent<UIMissionsBox>());
        }
    }

    /// <summary>
    /// Same index pairing and dedup by dataId as fillCompleteMission, but on active missions,
    /// adding into the current list.
    /// </summary>
    void fillMission()
    {
        DAO.Mission_datas mdatasActive = MissionDAO.GetActiveMissionDatas();
        if (mdatasActive == null)
            mdatasActive = MissionDAO.GetActiveMissionDatas();

        DAO.Missions missionsActive = MissionDAO.GetActiveMissions();
        for (int i = 0; i < missionsActive.Count; i++)
        {
            if (MissionList.Find(mb=>mb.dataId == mdatasActive[i].Id) == null)
            {
                GameObject mgo = (GameObject)Instantiate(missionBox, currentParent);
                mgo.GetComponent<UIMissionsBox>().Init(missionsActive[i], mdatasActive[i], this, false);
                MissionList.Add(mgo.GetComponent<UIMissionsBox>());
            }
        }
    }

    /// <summary>
    /// Walks every value of the EObjetivo enum and adds one box per objective that the objectives
    /// tracker reports as active. The list is skipped entirely when there is no tracker.
    /// </summary>
    void fillNarrative()
    {
        if (Engine.Get().objetivos == null)
            return;

        // Boxes follow the enum's declaration order, not the order in which objectives became
        // active.
        foreach (Narrativa.EObjetivo objetivo in EnumUtil.GetValues<Narrativa.EObjetivo>())
        {
            if (Engine.Get().objetivos.IsActive(objetivo))
            {
                GameObject go = (GameObject)Instantiate(missionBox, currentParent);
                go.GetComponent<UIMissionsBox>().InitNarrative(objetivo, this);
                MissionList.Add(go.GetComponent<UIMissionsBox>());
            }
        }
    }

    void fillLifeObjectives()
    {
        LifeObjectivesDAO b = Game.instance.GetEngine().lifeObjectives;
        Dictionary<string, DAO.Mission_life_data> x = b.myObjectives;
        foreach(KeyValuePair<string, DAO.Mission_life_data> entry in x)
        {
            if (b.areAllTiersCompleted(entry.Key))
                continue;

            if (b.GetObjectiveCount(entry.Key) == null)
                continue;
            GameObject go = (GameObject)Instantiate(missionBox, currentParent);
            go.GetComponent<UIMissionsBox>().InitLifeObjective(entry, this);
            MissionList.Add(go.GetComponent<UIMissionsBox>());
        }
    }

    /// <summary>
    /// Active stories are loaded on first use, guarded by hasInited. StoryEventCinemaParty and
    /// StoryMakeVideoOutside entries are never listed.
    /// </summary>
    void fillStory()
    {
        if (!Engine.Get().storyFactory.hasInited)
        {
            Engine.Get().storyFactory.LoadStories();
        }

        foreach (Story story in Engine.Get().storyFactory.activeStories)
        {
            if (story is StoryEventCinemaParty || story is StoryMakeVideoOutside)
            {
                continue;
            }

            GameObject go = (GameObject)Instantiate(missionBox, currentParent);
            go.GetComponent<UIMissionsBox>().InitStory(story, this);

            MissionList.Add(go.GetComponent<UIMissionsBox>());
        }
    }

    /// <summary>
    /// The exam entry appears only while savegameData.House is zero or below, and only when
    /// ExamDAO.GetNext returns an exam.
    /// </summary>
    void fillExam()
    {
        if (Engine.Get().savegameData.House > 0)
            return;

        DAO.Exam next = ExamDAO.GetNext();
        if (next != null)
        {
            GameObject go = (GameObject)Instantiate(missionBox, currentParent);
            go.GetComponent<UIMissionsBox>().InitExam(this, next);
            MissionList.Add(go.GetComponent<UIMissionsBox>());
        }
    }

    /// <summary>
    /// Resets every text, the image and the slider, and hides the middle panel, the collaborator
    /// block and the whole reward block. The reward rows themselves are re-evaluated by
    /// selectMission from their texts.
    /// </summary>
    void ClearInfoMission()
    {
        missionNameText.text = string.Empty;
        missionImage.sprite = null;
        missionDescriptionText.text = string.Empty;

        misssionObjectiveText.text = string.Empty;
        missionProgressSlider.value = 0;
        missionProgressSlider.wholeNumbers = false;
        missionProgressText.text = string.Empty;
        middleGo.SetActive(false);

        rewardPersonalityText.text = string.Empty;

        rewardMoneyText.text = string.Empty;

        rewardXpText.text = string.Empty;

        missionCollabGo.SetActive(false);
        rewardGo.SetActive(false);
    }

    /// <summary>
    /// Re-selecting the current box returns early, so the panel is not rebuilt and the Alt1
    /// subscription is left untouched. The highlight moves from the old box to the new one before
    /// the panel is filled.
    /// </summary>
    public void selectMission(UIMissionsBox mission)
    {
        if (SelectedMission == mission)
            return;

        if (SelectedMission != null)
            SelectedMission.selectedGo.SetActive(false);

        // SelectedMission must be assigned before the type dispatch, because Story reads
        // SelectedMission's collaborator state.
        SelectedMission = mission;
        SelectedMission.selectedGo.SetActive(true);

        ClearInfoMission();

        missionCollabGo.SetActive(false);

        // Each branch fills the detail panel for one box type. A type with no branch leaves the
        // panel cleared.
        switch (mission.type)
        {
            case UIHUDMissions.BoxType.LifeObjective:
                LifeObjective(mission.obj);

                break;

            case UIHUDMissions.BoxType.Mission:
                        Mission(mission.missionId, mission.dataId);

                break;

            case UIHUDMissions.BoxType.Narrativa:
                Narrative(mission.narrativa);

                break;

            case UIHUDMissions.BoxType.Story:
                Story(mission.story);

                break;

            case UIHUDMissions.BoxType.Network:
                Net(mission.net, mission.member);

                break;

            case UIHUDMissions.BoxType.Exam:
                Exam(mission.nextExam);

                break;
        }

        // Overrides any sprite set during the dispatch, such as the photo Story sets from
        // GetStoryPhoto, with the box's own image.
        missionImage.sprite = mission.missionImage.sprite;

        // A reward row is visible only when the fill method left its text non-empty. For example,
        // Net writes no reward text, so all three rows and rewardGo end up hidden.
        rewardXpGo.SetActive(rewardXpText.text != string.Empty);
        rewardMoneyGo.SetActive(rewardMoneyText.text != string.Empty);
        rewardPersonalityGo.SetActive(rewardPersonalityText.text != string.Empty);

        rewardGo.SetActive(rewardXpGo.activeSelf || rewardMoneyGo.activeSelf || rewardPersonalityGo.activeSelf);

        // The add/remove-collaborator key is bound only on the current tab. It is removed first,
        // so selecting several boxes never stacks duplicate handlers, and it is re-added only when
        // the box shows an empty or filled collaborator slot.
        if (currentParent.gameObject.activeSelf) {
            InputEventManager.OnAlt1 -= OnAddRemoveColab;
            if (mission.collabEmptyGo.activeSelf) {
                InputEventManager.OnAlt1 += OnAddRemoveColab;
                if (InputEventManager.IsGamePadControlled) {
                    addRemoveCollaboratorLegend.SetActive(true);
                    addRemoveCollaboratorLegend.GetComponent<Text>().text = LocaleManager.getLiteral("_ui_button_add_collaborator").ToUpper();
                }
            } else if (mission.collabFilledGo.activeSelf) {
                InputEventManager.OnAlt1 += OnAddRemoveColab;
                if (InputEventManager.IsGamePadControlled) {
                    addRemoveCollaboratorLegend.SetActive(true);
                    addRemoveCollaboratorLegend.GetComponent<Text>().text = LocaleManager.getLiteral("_ui_button_remove_collaborator").ToUpper();
                }
            }
            else if (InputEventManager.IsGamePadControlled) {
                addRemoveCollaboratorLegend.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Ignored while the gamepad controller reports InItem for this screen, when nothing is
    /// selected, or when the completed tab is shown. Otherwise it adds a collaborator if the slot
    /// is empty, or removes one if not.
    /// </summary>
    void OnAddRemoveColab() {
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject)) { 
            return; 
        }

        if (SelectedMission == null || completedGo.gameObject.activeSelf) {
            return;
        }

        if (SelectedMission.collabEmptyGo.activeSelf) {
            SelectedMission.OnAddColab();
        }
        else {
            SelectedMission.OnRemoveColab();
        }
    }

    /// <summary>
    /// Finds the box that matches bmd by type-specific key and selects it through the box overload.
    /// It falls back to currentMissions when the list is empty, and does nothing if no box matches.
    /// </summary>
    public void selectMission(BoxMissionData bmd)
    {
        if (bmd == null) {
            return;
        }

        if (MissionList == null || MissionList.Count == 0) {
            currentMissions();
            return;
        }

        selected = false;

        Debug.Log("el numero de misiones es:"+MissionList.Count);
        Debug.Log("El type es:"+bmd.type.ToString());
        for (int i = 0; i < MissionList.Count; i++) {
            switch (bmd.type) {
                case UIHUDMissions.BoxType.LifeObjective:
                    // Life objectives match by their Mission_life_data value, and missions match
                    // by mission id.
                    if (MissionList[i].obj.Value == bmd.lifeObjective.Value)
                    {
                        GamepadGUIController.instance.SetFirstItem(MissionList[i].GetComponent<UIMissionsBox>().thisButton);
                        selectMission(MissionList[i]);
                        return;
                    }
                    break;

                case UIHUDMissions.BoxType.Mission:
                    if (MissionList[i].missionId == bmd.mission.Id)
                    {
                        GamepadGUIController.instance.SetFirstItem(MissionList[i].GetComponent<UIMissionsBox>().thisButton);
                        selectMission(MissionList[i]);
                        return;
                    }
                    break;

                case UIHUDMissions.BoxType.Narrativa:
                    if (MissionList[i].narrativa == bmd.narrativaObjective)
                    {
                        GamepadGUIController.instance.SetFirstItem(MissionList[i].GetComponent<UIMissionsBox>().thisButton);
                        selectMission(MissionList[i]);
                        return;
                    }
                    break;

                case UIHUDMissions.BoxType.Story:
                    // Stories match by reference and networks by name. For exams, any box holding
                    // a next exam matches, which is the single box fillExam can create.
                    if (MissionList[i].story != null && MissionList[i].story == bmd.story)
                    {
                        GamepadGUIController.instance.SetFirstItem(MissionList[i].GetComponent<UIMissionsBox>().thisButton);
                        selectMission(MissionList[i]);
                        return;
                    }
                    break;
                case UIHUDMissions.BoxType.Network:
                    if (MissionList[i].net != null && MissionList[i].net.Name == bmd.net.Name)
                    {
                        GamepadGUIController.instance.SetFirstItem(MissionList[i].GetComponent<UIMissionsBox>().thisButton);
                        selectMission(MissionList[i]);
                        return;
                    }
                    break;
                case UIHUDMissions.BoxType.Exam:
                    if (MissionList[i].nextExam != null)
                    {
                        GamepadGUIController.instance.SetFirstItem(MissionList[i].GetComponent<UIMissionsBox>().thisButton);
                        selectMission(MissionList[i]);
                        return;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// The progress bar is a 0 to 1 ratio of this month's count against the network's requirement,
    /// chosen by NetworkDAO.NetworkCondition. For example, 300 month views against a requirement of
    /// 1000 gives a value of 0.3. Any other condition value leaves the value at 0 and the progress
    /// text unchanged from the cleared panel.
    /// </summary>
    void Net(DAO.Network net, DAO.Network_user member) {
        missionNameText.text = NetworkDAO.getTitle(net);
        missionDescriptionText.text = NetworkDAO.getDesc(net);
        misssionObjectiveText.text = NetworkDAO.getProgress(net);
        float value = 0;

        switch (NetworkDAO.NetworkCondition(net)) {
            case 0:
                value = (float)member.Month_views / (float)net.Cond_views_month;
                missionProgressText.text = LocaleManager.formatNumberShortDigits(member.Month_views, 0, 5) + " / " + LocaleManager.formatNumberShortDigits(net.Cond_views_month, 0, 5);
                break;
            case 1:
                value = (float)member.Month_events / (float)net.Cond_events_month;
                missionProgressText.text = LocaleManager.formatNumberShort(member.Month_events, 0) + "/" + LocaleManager.formatNumberShort(net.Cond_events_month, 0);                
                break;
            case 2:
                value = (float)member.Month_encargos / (float)net.Cond_encargos_month;
                missionProgressText.text = LocaleManager.formatNumberShort(member.Month_encargos, 0) + "/" + LocaleManager.formatNumberShort(net.Cond_encargos_month, 0);
                break;
        }

        missionProgressSlider.wholeNumbers = false;
        missionProgressSlider.minValue = 0;
        missionProgressSlider.maxValue = 1;
        missionProgressSlider.value = value;
        middleGo.SetActive(true);
        rewardGo.SetActive(false);
    }

    /// <summary>
    /// Text keys are built from the objective Type plus a suffix. The personality reward is shown
    /// only when getReward returns a positive value.
    /// </summary>
    void LifeObjective(KeyValuePair<string, DAO.Mission_life_data> obj)
    {
        missionNameText.text = LocaleManager.getLiteral(obj.Value.Type + "_title");

        LifeObjectivesDAO b = Game.instance.GetEngine().lifeObjectives;
        DAO.Life_objective_count x = b.GetObjectiveCount(obj.Key);

        missionNameText.text = LocaleManager.getLiteral(obj.Value.Type + "_title");

        missionDescriptionText.text = LocaleManager.getLiteral(obj.Value.Type + "_desc");

        misssionObjectiveText.text = LocaleManager.getLiteral(obj.Value.Type + "_progress");

        rewardPersonalityGo.SetActive(true);
        int d = Game.instance.GetEngine().lifeObjectives.getReward(obj.Value);
        if(d > 0)
          rewardPersonalityText.text = LocaleManager.formatNumberShort(d);
        else
            rewardPersonalityText.text = string.Empty;

        rewardXpGo.SetActive(false);
        rewardGo.SetActive(rewardXpGo.activeSelf);
        int f = Game.instance.GetEngine().lifeObjectives.getMilestone(obj.Value);
        // Rasgo 2 formats progress and milestone as money, and every other value as a plain
        // number; the slider runs from 0 to the milestone.
        if (obj.Value.Rasgo == 2)
        {
            missionProgressText.text = LocaleManager.formatMoneyShortDigits(x.Progress, 0, 5) + " / " + LocaleManager.formatMoneyShortDigits(f, 0, 5);
        }
        else
        {
            missionProgressText.text = LocaleManager.formatNumberShortDigits(x.Progress, 0, 5) + " / " + LocaleManager.formatNumberShortDigits(f, 0, 5);
        }

        missionProgressSlider.minValue = 0;
        missionProgressSlider.maxValue = f;
        missionProgressSlider.value = (float)x.Progress;
        middleGo.SetActive(true);
    }

    /// <summary>
    /// Looks in active missions first, then completed ones, so boxes from either list resolve. When
    /// neither lookup finds a match, an error is logged and the panel stays cleared.
    /// </summary>
    void Mission(long missionid, long dataid)
    {
        DAO.Mission m = MissionDAO.GetMission(missionid);
        DAO.Mission_data md = MissionDAO.GetMissionData(dataid);
        if (m == null || md == null)
        {
            m = MissionDAO.GetCompleteMission(missionid);
            md = MissionDAO.GetMissionData(dataid);

            if (m == null || md == null)
            {
                Debug.LogError("Mission BUG, no se encuentra ID, grave!: missionid:" + missionid + " dataid:" + dataid);
                return;
            }
        }

        missionNameText.text = LocaleManager.getLiteral(md.Objective + "_title");

        missionDescriptionText.text = LocaleManager.getLiteral(md.Objective + "_details");

        misssionObjectiveText.text = LocaleManager.getLiteral(md.Objective + "_objective");

        // A zero Milestone falls back to the data's Value_min, which becomes both the progress
        // denominator and the slider maximum.
        int milestone = (int)m.Milestone;
        if (milestone == 0)
        {
            milestone = (int)md.Value_min;
        }

        missionProgressText.text = LocaleManager.formatNumberShort(m.Progress, 0) + " / " + LocaleManager.formatNumberShort(milestone, 0);

        // XP reward is a percentage of the experience between the current level and the next. For
        // example, thresholds of 1500 and 1000 give 500, and at Rewardxp_perc 20 that is 500 * 20
        // / 100 = 100. Integer arithmetic truncates any fraction.
        long xp = YoutuberController.getExperienciePerLevel(Engine.Get().youtuber.GetLevel() + 1)
         - YoutuberController.getExperienciePerLevel(Engine.Get().youtuber.GetLevel());
        xp = (xp * md.Rewardxp_perc) / 100;
        rewardXpText.text = LocaleManager.formatNumberShort((float)xp);
        rewardXpGo.SetActive(true);
        rewardGo.SetActive(true);

        if (md.Rewardcash != 0)
        {
            rewardMoneyGo.SetActive(true);
            rewardMoneyText.text = LocaleManager.formatMoneyShortDigits(md.Rewardcash, 0, 5);
        }
        else
        {
            rewardMoneyGo.SetActive(false);
        }

        rewardPersonalityGo.SetActive(true);
        // Personality reward is the milestone times the data's Reward_mult_personality, or empty
        // when there is no data row for the mission id.
        if(DAO.DAOExcel.Mission_data.getByid(m.Id_mission)!=null)
         rewardPersonalityText.text = (milestone * DAO.DAOExcel.Mission_data.getByid(m.Id_mission).Reward_mult_personality).ToString();
        else
        rewardPersonalityText.text = string.Empty;

        missionProgressSlider.minValue = 0;
        missionProgressSlider.maxValue = (float)milestone;
        missionProgressSlider.value = (float)m.Progress;
        middleGo.SetActive(true);
    }

    /// <summary>
    /// Only three objectives have progress bars. For any other objective, both the objective and
    /// progress texts end up empty, and the middle panel stays hidden from ClearInfoMission.
    /// </summary>
    public void Narrative(Narrativa.EObjetivo o)
    {
        missionNameText.text = Engine.Get().narrativa.GetObjectiveTitle(o);
        missionDescriptionText.text = Engine.Get().narrativa.GetObjectiveDesc(o);
        misssionObjectiveText.text = LocaleManager.getLiteral("_objectives");

        DAO.Channel c = ChannelDAO.getChannel();

        // Progress is the channel's total subscribers against the threshold from the narrative
        // balance table.
        if (o == Narrativa.EObjetivo.narrativa_preencargo_1)
        {
            int i = (int)DAO.DAOExcel.Game_balance_narrativa.RequisitoSubscriptores_PrimerEncargo.Value;
            misssionObjectiveText.text = LocaleManager.getLiteral(o.ToString() + "_objetivo", "amount", LocaleManager.formatNumber(i));
            long subs = ChannelDAO.total_subscribers;
            missionProgressText.text = subs + "/" + i;
            missionProgressSlider.minValue = 0;
            missionProgressSlider.maxValue = (float)i;
            missionProgressSlider.value = (float)subs;
            middleGo.SetActive(true);
        }
        else if (o == Narrativa.EObjetivo.Casa3Colaborador_5videos)
        {
            misssionObjectiveText.text = LocaleManager.getLiteral(o.ToString() + "_objetivo");
            int progress = 0;
            List<DAO.Video> videos = VideoMaker.GetVideosDoneFromCollaborators(c.Id, Engine.Get().youtuber.GetID());
            if (videos != null)
            {
                progress = videos.Count;
            }
            missionProgressText.text = progress + "/5";
            missionProgressSlider.minValue = 0;
            missionProgressSlider.maxValue = (float)5;
            missionProgressSlider.value = (float)progress;
            middleGo.SetActive(true);

        }
        else if (o == Narrativa.EObjetivo.Casa3NuevoPC_10videos)
        {
            misssionObjectiveText.text = LocaleManager.getLiteral(o.ToString() + "_objetivo");
            int progress = 0;
            // The step passed to GetDateOfPaso is 19, or 21 for Cocina and Music channels. Videos
            // made since that date count toward a fixed target of 10.
            int paso = 19;
            if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina)
            {
                paso = 21;
            }
            if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
            {
                paso = 21;
            }
            float dateOfPurchase = Engine.Get().narrativa.GetDateOfPaso(paso);
            List<DAO.Video> lv = VideoMaker.GetVideosDoneSinceDate(c.Id, dateOfPurchase);
            if (lv != null)
            {
                progress = lv.Count;
            }
            missionProgressText.text = progress + "/10";
            missionProgressSlider.minValue = 0;
            missionProgressSlider.maxValue = (float)10;
            missionProgressSlider.value = (float)progress;
            middleGo.SetActive(true);

        }
        else
        {
            missionProgressText.text = string.Empty;
            misssionObjectiveText.text = string.Empty;
        }
    }

    /// <summary>
    /// The bar shows the days left before the exam as a fraction of the current month's length, so
    /// it shrinks as the exam approaches.
    /// </summary>
    void Exam(DAO.Exam nextExam) {
        missionNameText.text = LocaleManager.getLiteral("obj_school_title");
        missionDescriptionText.text = LocaleManager.getLiteral("obj_school_desc");

        misssionObjectiveText.text = LocaleManager.getLiteral("obj_school_obj");        

        float progress = 0;
        string text = string.Empty;

        int month = Engine.Get().agendaDAO.GetMonthFromDate(Engine.Get().current_day);                
        // Year 2000 is used only to measure the month length. Because it is a leap year, February
        // counts 29 days.
        DateTime startDate = new DateTime(2000, month, 1);
        DateTime finishDate = startDate.AddMonths(1);

        float diff = (float)(finishDate - startDate).TotalDays;

        float current = nextExam.Day - Engine.Get().current_day;
        
        // For example, with the exam on day 40, current day 30 and a 30-day month, progress is 10
        // / 30 ≈ 0.33. Values beyond a month are clamped to 1.
        progress = current / diff;        
        progress = Mathf.Clamp01(progress);

        // Once the exam day has passed, the text switches to the "right now" literal instead of a
        // negative time.
        if (current < 0) {
            text = LocaleManager.getLiteral("time_right_now");
        }
        else {
            text = LocaleManager.formatTimeLeft(current);
        }

        missionProgressSlider.wholeNumbers = false;
        missionProgressSlider.minValue = 0;
        missionProgressSlider.maxValue = 1;
        missionProgressSlider.value = progress;
        missionProgressText.text = text;
        middleGo.SetActive(true);
        rewardGo.SetActive(false);
    }

    /// <summary>
    /// Picks the youtuber tied to the story: its own youtuber for outside videos, the organizer for
    /// concerts and cooking challenges. Any other story type, including cinema parties, gets no
    /// photo.
    /// </summary>
    Sprite GetStoryPhoto(Story s)
    {
        YoutuberController anchor = null;
        
        if (s is StoryEventCinemaParty)
        {
            return null;
        }
        else if (s is StoryMakeVideoOutside)
        {
            anchor = YoutuberDAO.GetYoutuberController(s.data.Id_youtuber);
        }
        else if (s is StoryEventConcert)
        {
            DAO.Concert_data dcd = ConcertDAO.GetConcertById(s.data.Param2);
            anchor = YoutuberDAO.GetYoutuberController(dcd.Id_organizer);
        }
        else if (s is StoryEventDesafioCocina)
        {
            DAO.Cocina_desafio_data ddc = DesafioDAO.GetDesafioById(s.data.Param2);
            anchor = YoutuberDAO.GetYoutuberController(ddc.Id_organizador);
        }

        if (anchor != null)
        {           
            Sprite sprt = null;
            // sprt is set only if GetPhoto runs the callback before returning; otherwise this
            // method returns null.
            Game.instance.youtubeGen.GetPhoto(anchor, delegate (Sprite sprite, UnityEngine.Object data) {
                sprt = sprite;
            }, null);
            return sprt;            
        }
        return null;
    }

    /// <summary>
    /// The story's type row is looked up by id, and its Name selects the factory method that builds
    /// the title and description. Types without a branch keep empty strings.
    /// </summary>
    public void Story(Story s, bool isAccepted = true)
    {
        string missionName = string.Empty;
        string missionText = string.Empty;

        Sprite texture = GetStoryPhoto(s);
        missionImage.sprite = texture;

        // sd[0] assumes the lookup always finds a row for s.data.Type.
        DAO.Story_datas sd = new DAO.Story_datas();
        sd.FillData(o => o.Id == s.data.Type, null);

        //some stories have special text
        if (sd[0].Name == StoryDAO.EStoryType.MakeVideoGaming.ToString())
        {
            Engine.Get().storyFactory.FillStoryMakeVideoGaming(s.data, out missionName, out missionText);
        }
        else if (sd[0].Name == StoryDAO.EStoryType.EventPresentation.ToString())
        {
            Engine.Get().storyFactory.FillStoryEventPresentation(s.data, sd[0], out missionName, out missionText);
        }
        else if (sd[0].Name == StoryDAO.EStoryType.MakeVideoOutside.ToString())
        {
            Engine.Get().storyFactory.FillStoryMakeVideoOutside(out missionName, out missionText);
        }
        else if (sd[0].Name == StoryDAO.EStoryType.ConcertTelonero.ToString())
        {
            Engine.Get().storyFactory.FillStoryConcertTelonero(out missionName, out missionText);
        }
        else if (sd[0].Name == StoryDAO.EStoryType.ConcertPublico.ToString())
        {
            Engine.Get().storyFactory.FillStoryConcertPublico(s.data, sd[0], out missionName, out missionText);
        }
        else if (sd[0].Name == StoryDAO.EStoryType.MakeVideoMusic.ToString())
        {
            Engine.Get().storyFactory.FillStoryMakeVideoMusic(s.data, out missionName, out missionText);
        }
        else if (sd[0].Name == StoryDAO.EStoryType.MakeVideoCocina.ToString())
        {
            Engine.Get().storyFactory.FillStoryMakeVideoCocina(s.data, out missionName, out missionText);
        }
        else if (sd[0].Name == StoryDAO.EStoryType.MakeVideoCocinaOutside.ToString())
        {
            Engine.Get().storyFactory.FillStoryMakeVideoCocinaOutside(out missionName, out missionText);
        }
        else if (sd[0].Name == StoryDAO.EStoryType.DesafioCocina.ToString())
        {
            Engine.Get().storyFactory.FillStoryDesafioCocina(s.data, out missionName, out missionText);
        }

        missionNameText.text = missionName;
        missionDescriptionText.text = missionText;

        // The progress bar is reset and hidden here. For a selected story, Update then fills in
        // and shows the remaining time on the next frame.
        missionProgressText.text = string.Empty;
        missionProgressSlider.minValue = 0;
        missionProgressSlider.maxValue = 1;
        missionProgressSlider.value = 0;
        middleGo.SetActive(false);

        // Money and experience rewards are always shown for stories, prefixed with "+".
        rewardMoneyText.text = "+" + LocaleManager.formatMoney((int)s.data.Money);

        rewardXpText.text = "+" + LocaleManager.formatNumberShort((float)s.data.Experience);

        rewardXpGo.SetActive(true);
        rewardMoneyGo.SetActive(true);
        rewardGo.SetActive(true);

        // Only the gaming, music and cooking video stories have a collaborator block. It mirrors
        // whether the selected box shows an empty or filled slot, and it stays hidden if neither
        // is active.
        if (sd[0].Name == StoryDAO.EStoryType.MakeVideoGaming.ToString()
            || sd[0].Name == StoryDAO.EStoryType.MakeVideoMusic.ToString()
            || sd[0].Name == StoryDAO.EStoryType.MakeVideoCocina.ToString())
        {            
            if (SelectedMission.collabEmptyGo.activeSelf) {
                missionCollabGo.SetActive(true);
                missionCollabEmptyGo.SetActive(true);
                missionCollabFilledGo.SetActive(false);
            }
            else if (SelectedMission.collabFilledGo.activeSelf) {
                missionCollabGo.SetActive(true);
                missionCollabEmptyGo.SetActive(false);
                missionCollabFilledGo.SetActive(true);

                missionCollabImage.sprite = SelectedMission.collabImage.sprite;

                // The collaborator name comes from the player matching the story's collaborator
                // id; a missing player is logged and the name is left as it was.
                PlayerStateManager collab = Game.instance.GetPlayerFromId(s.data.Id_colaborator);
                if (collab != null)
                {
                    missionCollabNameText.text = collab.youtuber.name;
                    missionChance.text = "50%";
                }
                else {
                    Debug.LogError("PlayerStateManager collaborator NULL en story asignada");
                }
                
            }            
        }
        else {
            missionCollabGo.SetActive(false);
        }
    }

    /// <summary>
    /// true clears the current list and false the completed one. Each box's GameObject is
    /// destroyed, and the list is emptied so the boxes are not destroyed a second time.
    /// </summary>
    public void DestroyTheLists(Boolean mission) {
        if (mission && MissionList != null) {
            for (int i = 0; i < MissionList.Count; i++) {
                Destroy(MissionList[i].gameObject);
            }
            MissionList.Clear();
        }
        if(!mission && MissionListCompleted != null)
        {
            for (int i = 0; i < MissionListCompleted.Count; i++)
            {
                Destroy(MissionListCompleted[i].gameObject);
            }
            MissionListCompleted.Clear();
        }
    }

    /// <summary>
    /// Pressing the Missions HUD option again while this screen is open closes it.
    /// </summary>
    public void OnHUDOption(UIGame.HUDOptions op) {
        if (op == UIGame.HUDOptions.Missions) {
            OnButtonClose();
        }
    }

    /// <summary>
    /// Ignored while the gamepad controller reports InItem for this screen. Otherwise it hides the
    /// popup, restores the HUD box options when the screen was opened from the menu HUD, and runs
    /// Out.
    /// </summary>
    public void OnButtonClose()
    {
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
            return;

        UIController.instance.HideScreen(UIController.EPopup.MissionPopup);
        if (UIController.instance.uiGame.fromMenuHud)
            UIController.instance.uiGame.ShowBoxOptions();
        Out();
        
    }

    /// <summary>
    /// Moves left to the current tab; this only applies while the completed list is shown and the
    /// current button is interactable.
    /// </summary>
    public void LBClick() 
    {
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
            return;

        if (completedGo.gameObject.activeSelf && currentMissionButton.IsInteractable())
        {
            animScreenTabs.SetTrigger("Left");
            StartCoroutine(DelaySwitchTabData());
        }
    }

    public void RBClick() 
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so an
        // event raised after destruction returns here.
        if (this == null)        
            return;
        
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
            return;

        // Moves right to the completed tab, hiding the collaborator legend because the Alt1 action
        // does nothing there.
        if (currentParent.gameObject.activeSelf && completedMissionButton.IsInteractable())
        {
            animScreenTabs.SetTrigger("Right");
            if (InputEventManager.IsGamePadControlled) {
                addRemoveCollaboratorLegend.SetActive(false);
            }
            StartCoroutine(DelaySwitchTabData());
        }
    }
    /// <summary>
    /// Waits 0.08 seconds after the tab animation trigger before swapping the list data. It then
    /// toggles to whichever list is hidden and swaps which tab button is interactable.
    /// </summary>
    IEnumerator DelaySwitchTabData()
    {
        if (this == null)        
            yield break;        

        yield return new WaitForSeconds(0.08f);

        if (!currentParent.gameObject.activeSelf)
        {
            currentMissions();
            currentMissionButton.interactable = false;
            completedMissionButton.interactable = true;
        }
        else if (currentParent.gameObject.activeSelf)
        {
            completeMissions();
            currentMissionButton.interactable = true;
            completedMissionButton.interactable = false;
        }
    }
}
