/*
 * Runs the setup screen where the player picks a PC workstation, a camera resolution, a microphone
 * filter, a recording mode and, on music channels, a chroma option before a video starts. FillData
 * decides which buttons appear, and setPCGroup rebuilds every dropdown from the selected group's
 * owned technology and restores each device's last saved choice. Each dropdown change copies the
 * chosen option's bonus numbers into the display texts. checkSelects and UpdateRenderPoints then
 * turn those texts into button states and an EventVideoScoreUpdate. ButtonNext opens the name
 * popup with a generated title, and StartVideoButton saves the choices, creates the video and
 * closes the screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;

public class UIVideoCreativity : UIGenericScreen
{
    [Header("buttons")]
    public Button buttonStart;
    public Button buttonNext;
    public Button mejorarButton;
    public GameObject buttonAuto;
    [Space(5)]
    public Text continuarButton;
    public Text alertText;
    [Space(5)]
    public Color unselectedColor;
    [Header("name popup")]
    public GameObject goPopupName;
    public InputField inputNameVideo;
    [Header("Component names")]
    public Text pc_name;
    public Text cam_name;
    public Text mic_name;
    public Text croma_name;
    [Header("component images")]
    public Image pc_image;
    public Image cam_image;
    public Image mic_image;
    public Image croma_image;

    [Header("dropdown texts")]
    public Text textDropResEnergy;
    public Text textDropPCEnergy;

    public Text textDRopResFX;

    public Text textDropFilterAudio;
    public Text textDropOrientAudio;

    public Text textDropCromaScript;
    public Text textDropCromaActing;

    [Header("dropdowns")]
    public DropDownImproved dropPCGroups;
    public DropDownImproved dropResolution;
    public DropDownImproved dropMicFilter;
    public DropDownImproved dropMicRecording;
    public DropDownImproved dropCroma;
    [Header("music")]
    public Text textoCroma;
    public GameObject sinCroma;
    public GameObject noVideoclip;
    /// <summary>
    /// Computer of the selected group. checkSelects looks it up again on every call and uses it to
    /// test whether another main player will be using it.
    /// </summary>
    TComputer compAssociated;

    /// <summary>
    /// Video being configured, taken from Engine.currentWorkingVideoMaker in FillData. Most methods
    /// dereference it, so FillData must have set it first.
    /// </summary>
    private VideoMaker videMaker;
    /// <summary>
    /// Creativity camera of the selected computer. Out deactivates it and switches back to the main
    /// camera.
    /// </summary>
    private Camera movingCamera;

    /// <summary>
    /// Ownership records of the webcam, microphone and chroma. Their Last_config_selected holds the
    /// dropdown choice that setPCGroup restores and StartVideoButton writes back.
    /// </summary>
    private DAO.Technology_owned cam_owned;
    private DAO.Technology_owned mic_owned;
    private DAO.Technology_owned croma_owned;

    /// <summary>
    /// Render points of the selected PC group as returned by TechnologyDAO.GetPCGroupOwned. The
    /// resolution cost is subtracted from it to get the points left.
    /// </summary>
    private long base_render_points = 0;
    /// <summary>
    /// Set by ButtonNext and stored as the video's Automatic flag (1 or 0) when recording starts.
    /// </summary>
    private bool was_auto = false;

    /// <summary>
    /// Removes the cancel handler that In adds, so a disabled screen no longer reacts to the cancel
    /// input.
    /// </summary>
    public override void OnDisable()
    {
        base.OnDisable();
        InputEventManager.OnCancel -= ButtonClose;
    }

    /// <summary>
    /// Checked every frame, so Start stays disabled for as long as the name field is empty.
    /// </summary>
    void Update()
    {
        if (string.IsNullOrEmpty(inputNameVideo.text))
        {
            buttonStart.interactable = false;
        }
        else
        {
            buttonStart.interactable = true;
        }
    }
    /// <summary>
    /// Returns with nothing filled when no video is in progress.
    /// </summary>
    protected override void FillData()
    {
        videMaker = Engine.Get().currentWorkingVideoMaker;
        if (videMaker == null)
        {
            return;
        }

        // For the engine's own youtuber, Next is shown, and Auto appears only with the Lazy talent
        // unlocked and a type other than Duet, Live_GamingWFriends or CocinandoCon. For another
        // character's video only Auto is offered and Next is hidden.
        if (videMaker.data.Id_youtuber == Engine.Get().youtuber.GetID())
        {
            buttonNext.gameObject.SetActive(true);
            if (Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.Lazy) && videMaker.videoType != VideoMaker.VideoType.Duet && videMaker.videoType != VideoMaker.VideoType.Live_GamingWFriends && videMaker.videoType != VideoMaker.VideoType.CocinandoCon)
            {
                buttonAuto.SetActive(true);
                buttonAuto.GetComponent<Button>().interactable = true;
                if (GamepadGUIController.instance != null)
                {
                    GamepadGUIController.instance.SetFirstItem(buttonAuto.GetComponent<Button>());
                }
            }
            else
            {
                buttonAuto.SetActive(false);
                buttonAuto.GetComponent<Button>().interactable = false;
            }
           
        }
        else
        {
            buttonAuto.SetActive(true);
            buttonAuto.GetComponent<Button>().interactable = true;
            if (GamepadGUIController.instance != null)
            {
                GamepadGUIController.instance.SetFirstItem(buttonAuto.GetComponent<Button>());
            }
            buttonNext.interactable = false;
            buttonNext.gameObject.SetActive(false);
        }

        goPopupName.SetActive(false);

        // Builds all dropdowns for the stored group before the group dropdown is pointed at it.
        setPCGroup(UIController.instance.pc_group_selected);

        dropPCGroups.value = UIController.instance.pc_group_selected;

        // The improve button stays disabled while the tutorial runs.
        if (Engine.Get().tutorial.istutorialActive)
        {
            mejorarButton.interactable = false;
        }
        else
        {
            mejorarButton.interactable = true;
            if (GamepadGUIController.instance != null)
            {
                GamepadGUIController.instance.SetFirstItem(mejorarButton.GetComponent<Button>());
            }
        }

        checkSelects();
        StartCoroutine(DelayFillTopvideoPoints());
    }

    /// <summary>
    /// Repeats the score preview 0.2 seconds of scaled game time after the screen was filled.
    /// </summary>
    IEnumerator DelayFillTopvideoPoints()
    {
        yield return new WaitForSeconds(0.2f);
        UpdateRenderPoints();
    }

    /// <summary>
    /// Closes this screen and opens the PC info popup for the selected group, telling it where to
    /// return. Gaming and cooking channels return to Creativity and music returns to
    /// CreativityMusic; any other channel type leaves OriginScreen as it was.
    /// </summary>
    public void UpdatePCButton()
    {
        Out();

        UIInfoPC infoPC = (UIInfoPC)UIController.instance.GetScreen(UIController.EPopup.InfoPC);
        infoPC.groupPC = UIController.instance.pc_group_selected;

        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Gaming)
        {
            infoPC.OriginScreen = UIController.EPopup.Creativity;
        }
        else if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
        {
            infoPC.OriginScreen = UIController.EPopup.CreativityMusic;
        }
        else if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina)
        {
            infoPC.OriginScreen = UIController.EPopup.Creativity;
        }

        infoPC.fromOtherscreen=true;
        infoPC.videMaker = videMaker;
        UIController.instance.ShowScreen(UIController.EPopup.InfoPC);
    }

    /// <summary>
    /// Index 0 is the "--" placeholder, so both texts reset to 0. Otherwise the chosen item's label
    /// texts are copied as they are, and UpdateRenderPoints later parses them as integers.
    /// </summary>
    public void ChangedResolution()
    {
        if (dropResolution.value == 0)
        {
            textDropResEnergy.text = "0";
            textDRopResFX.text = "0";
        }
        else
        {
            DropDownItemImproved itemImproved = dropResolution.GetItemAt(dropResolution.value);
            if (itemImproved != null)
            {
                textDRopResFX.text = itemImproved.labelFXNum.text;
            }
            if (itemImproved != null)
            {
                textDropResEnergy.text = itemImproved.labelEnergyNum.text;
            }
        }

        checkSelects();

        UpdateRenderPoints();
    }

    /// <summary>
    /// Same pattern for the filter's audio bonus, which UpdateRenderPoints adds to the recording
    /// mode's audio bonus.
    /// </summary>
    public void ChangedFilter()
    {
        if (dropMicFilter.value == 0)
        {
            textDropFilterAudio.text = "0";
        }
        else
        {
            DropDownItemImproved itemImproved = dropMicFilter.GetItemAt(dropMicFilter.value);
            if (itemImproved != null)
            {
               textDropFilterAudio.text = itemImproved.labelAudioNum.text;
            }
        }

        checkSelects();

        UpdateRenderPoints();
    }

    /// <summary>
    /// Recording-mode counterpart of ChangedFilter, feeding the second half of the audio sum.
    /// </summary>
    public void ChangedOrient()
    {
        if (dropMicRecording.value == 0)
        {
            textDropOrientAudio.text = "0";
        }
        else
        {
            DropDownItemImproved itemImproved = dropMicRecording.GetItemAt(dropMicRecording.value);
            if (itemImproved != null)
            {
                textDropOrientAudio.text = itemImproved.labelAudioNum.text;
            }
        }

        checkSelects();

        UpdateRenderPoints();
    }

    /// <summary>
    /// The chroma option carries two numbers, a script bonus and an acting bonus, and both reset to
    /// 0 on the placeholder.
    /// </summary>
    public void ChangedCroma()
    {
        if (dropCroma.value == 0)
        {
            textDropCromaScript.text = "0";
            textDropCromaActing.text = "0";
        }
        else
        {
            DropDownItemImproved itemImproved = dropCroma.GetItemAt(dropCroma.value);
            if (itemImproved != null)
            {
                textDropCromaScript.text = itemImproved.labelScriptNum.text;
            }
            if (itemImproved != null)
            {
                textDropCromaActing.text = itemImproved.labelActingNum.text;
            }
        }

        checkSelects();

        UpdateRenderPoints();
    }
    /// <summary>
    /// Called by the group dropdown and rebuilds the whole screen for the chosen group.
    /// </summary>
    public void changedPCGroup()
    {
        setPCGroup(dropPCGroups.value);
    }

    /// <summary>
    /// Loads the devices of a PC group, moves the camera to that group's computer and refills every
    /// dropdown with restored choices.
    /// </summary>
    public void setPCGroup(int pc_group)
    {

        // When no computer has the requested group, the first computer in tObjects is used
        // instead. The group number is then replaced by that computer's own group.
        TComputer computerPC = (TComputer)Game.instance.tObjects.Find(pco => pco is TComputer && pc_group == pco.GetGroup());
        if (computerPC == null)
        {
            computerPC = (TComputer)Game.instance.tObjects.Find(pco => pco is TComputer);
   

        }
        pc_group = computerPC.GetGroup();
        // The camera moves to the computer's creativity end pose only when the group differs from
        // the one stored in UIController, so reselecting the current group leaves the camera
        // alone.
        if (UIController.instance.pc_group_selected != pc_group && computerPC != null)
        {
            movingCamera = computerPC.creativityCamera;
            movingCamera.transform.position = computerPC.endCameraCreativityTransform.position;
            movingCamera.transform.rotation = computerPC.endCameraCreativityTransform.rotation;
            Game.instance.cameras.SetCamera(movingCamera);
        }
        

        DAO.Technology_item pc = TechnologyDAO.GetItemTypeOwned(pc_group, TechonolgyItem.TYPE.CASE);
        DAO.Technology_item cam = TechnologyDAO.GetItemTypeOwned(pc_group, TechonolgyItem.TYPE.WEBCAM);
        DAO.Technology_item mic = TechnologyDAO.GetItemTypeOwned(pc_group, TechonolgyItem.TYPE.MICRO);
        // The chroma is always read from group 0, whatever group is selected.
        DAO.Technology_item croma = TechnologyDAO.GetItemTypeOwned(0, TechonolgyItem.TYPE.CROMA);

        // Without a webcam or microphone in the group the method stops here. The dropdowns and the
        // stored group selection then stay as they were.
        if (cam == null || mic == null)
        {
            return;
        }

        cam_owned = TechnologyDAO.GetTechOwned(cam.Id);
        mic_owned = TechnologyDAO.GetTechOwned(mic.Id);

        if (croma != null)
            croma_owned = TechnologyDAO.GetTechOwned(croma.Id);

        pc_name.text = TechnologyDAO.GetItemName(pc);
        pc_image.sprite = TechnologyDAO.GetItemSprite(pc);

        // The selection is stored only after both devices were found.
        UIController.instance.pc_group_selected = pc_group;

        long pc_data = TechnologyDAO.GetPCGroupOwned(UIController.instance.pc_group_selected);
        base_render_points = pc_data;
        // The number of resolution options comes from the webcam's Special_feature_1.
        long resolutions = 1;
        if (cam != null)
            resolutions = cam.Special_feature_1;

        long num_pcs = TechnologyDAO.GetNumIdGroups();

        List<Dictionary<string, object>> data2 = new List<Dictionary<string, object>>();
        List<Dropdown.OptionData> items = new List<Dropdown.OptionData>();

        // Option k is PC group k, but its label shows k+1; for example, 3 groups give groups 0, 1
        // and 2 labelled 1, 2 and 3. The caption lookup below relies on option index equalling the
        // group.
        for (long i = 1; i <= num_pcs; i++)
        {
            long pc_data_drop = TechnologyDAO.GetPCGroupOwned(i - 1);

            items.Add(new Dropdown.OptionData(LocaleManager.getLiteral("_puesto_trabajo_num","n",""+i)));
            data2.Add(new Dictionary<string, object> { { "energy_visible", true }, { "numenergy", pc_data_drop }, { "bg", 1 } });
        }
        
        dropPCGroups.ClearAndAddOptions(items.ToArray(),data2);
        dropPCGroups.captionText.text = dropPCGroups.options[UIController.instance.pc_group_selected].text;
        textDropPCEnergy.text = base_render_points.ToString();

        //cam

        dropResolution.captionText.text = "--";
        
        cam_name.text = TechnologyDAO.GetItemName(cam);
        cam_image.sprite = TechnologyDAO.GetItemSprite(cam);

        data2 = new List<Dictionary<string, object>>();
        items = new List<Dropdown.OptionData>();
        // Each device list starts with a "--" entry with empty data at index 0. Option i is
        // therefore level i as passed to GetResolutionCost(i) and GetResolutionBonus(i), and 0
        // means nothing chosen.
        items.Add(new Dropdown.OptionData("--"));
        data2.Add(new Dictionary<string, object> { });
        for (long i = 1; i <= resolutions; i++)
        {
            items.Add(new Dropdown.OptionData(LocaleManager.getLiteral("_video_resolution_"+i)));
            // The cost is stored negated so the dropdown shows it as an energy drain. The energy
            // text for a restored choice below shows the same negative number.
            data2.Add(new Dictionary<string, object> { { "energy_visible", true }, { "numenergy", -videMaker.GetResolutionCost((int)i) }, { "fx_visible", true }, { "numfx", videMaker.GetResolutionBonus((int)i) }, { "bg", 1 } });
        }
        dropResolution.ClearAndAddOptions(items.ToArray(), data2);
        // Restores the index that StartVideoButton saved from this dropdown.
        dropResolution.value = (int)cam_owned.Last_config_selected;
        dropResolution.captionText.text = dropResolution.options[(int)cam_owned.Last_config_selected].text;
        if (dropResolution.value == 0)
        {
            textDropResEnergy.text = "0";
            textDRopResFX.text = "0";
        }
        else
        {
            textDropResEnergy.text = Convert.ToInt32(data2[dropResolution.value]["numenergy"]).ToString();
            textDRopResFX.text = Convert.ToInt32(data2[dropResolution.value]["numfx"]).ToString();
        }
        

        //mic
        mic_name.text = TechnologyDAO.GetItemName(mic);
        mic_image.sprite = TechnologyDAO.GetItemSprite(mic);

        long filters = 1;
        long direccional = 1;
        if (mic != null)
        {
            // The microphone's Special_feature_1 gives the number of filters and Special_feature_2
            // the number of recording modes.
            filters = mic.Special_feature_1;
            direccional = mic.Special_feature_2;
        }

        int microphone_filter = 0;
        int microphone_mode = 0;

        VideoMaker.VideoType video_type = videMaker.videoType;
        string type_name = LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(video_type));
        bool reset_filter = true;
        // The first time this localized video type name is met, a flag is stored in
        // PlayerPrefsCustom and the saved microphone choice is cleared, so both mic dropdowns open
        // on "--". Later visits keep the saved choice.
        if (PlayerPrefsCustom.GetInt("type_done_" + type_name, 0) == 1)//Reset filter
        {
            reset_filter = false;
        }
        else
        {
            PlayerPrefsCustom.SetInt("type_done_" + type_name, 1);
        }
        if (reset_filter)
        {
            mic_owned.Last_config_selected = 0;
        }

        // The saved mic value packs both dropdowns as filter + mode * 100, as StartVideoButton
        // writes it. For example, 302 gives filter 302 % 100 = 2 and mode 302 / 100 = 3.
        if (mic_owned.Last_config_selected > 0)
        {
            microphone_filter = (int)mic_owned.Last_config_selected % 100;
            microphone_mode = (int)mic_owned.Last_config_selected / 100;
        }

        data2 = new List<Dictionary<string, object>>();
        items = new List<Dropdown.OptionData>();
        items.Add(new Dropdown.OptionData("--"));
        data2.Add(new Dictionary<string, object> { });
        for (long i = 1; i <= filters; i++)
        {
            items.Add(new Dropdown.OptionData(LocaleManager.getLiteral("_mic_filter_"+i)));
            data2.Add(new Dictionary<string, object> { { "audio_visible", true }, { "numaudio", videMaker.GetMicFilterBonus((int)i) }, { "bg", 1 } });
        }
        dropMicFilter.ClearAndAddOptions(items.ToArray(), data2);
        dropMicFilter.value = microphone_filter;
        dropMicFilter.captionText.text = dropMicFilter.options[microphone_filter].text;
        if (dropMicFilter.value == 0)
        {
            textDropFilterAudio.text = "0";
        }
        else
        {
            textDropFilterAudio.text = Convert.ToInt32(data2[dropMicFilter.value]["numaudio"]).ToString();
        }

        data2 = new List<Dictionary<string, object>>();
        items = new List<Dropdown.OptionData>();

        items.Add(new Dropdown.OptionData("--"));
        data2.Add(new Dictionary<string, object> { });
        for (long i = 1; i <= direccional; i++)
        {
            items.Add(new Dropdown.OptionData(LocaleManager.getLiteral("_mic_recording_" + i)));
            data2.Add(new Dictionary<string, object> { { "audio_visible", true }, { "numaudio", videMaker.GetMicDirectionBonus((int)i) }, { "bg", 1 } });
        }
        dropMicRecording.ClearAndAddOptions(items.ToArray(), data2);

        dropMicRecording.captionText.text = dropMicRecording.options[microphone_mode].text;
        dropMicRecording.value = microphone_mode;
        if (dropMicRecording.value == 0)
        {
            textDropOrientAudio.text = "0";
        }
        else
        {
            textDropOrientAudio.text = Convert.ToInt32(data2[dropMicRecording.value]["numaudio"]).ToString();
        }

     

        

        //Croma
        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
        {

            // The chroma section runs only on music channels. Elsewhere the chroma dropdown and
            // its texts keep their previous state.
            long number_chromas = 0;
            sinCroma.SetActive(true);
            if (croma != null)
            {
                croma_name.text = TechnologyDAO.GetItemName(croma);
                croma_image.sprite = TechnologyDAO.GetItemSprite(croma);

                croma_owned = TechnologyDAO.GetTechOwned(croma.Id);
                // The option count grows with the chroma model: level 0 gives 2, level 1 gives 4,
                // and level 2 would give 6 but is capped at 5.
                number_chromas = (croma.Model_level * 2) + 2;
                if (number_chromas > 5) //5 is the max chromas available
                    number_chromas = 5;
                sinCroma.SetActive(false);
            }

            // Only VideoClip videos get chroma options. Other types keep only the "--"
            // placeholder.
            if(video_type != VideoMaker.VideoType.VideoClip)
            {
                number_chromas = 0;
            }

         
            data2 = new List<Dictionary<string, object>>();
            items = new List<Dropdown.OptionData>();
            items.Add(new Dropdown.OptionData("--"));
            data2.Add(new Dictionary<string, object> { });
            for (long i = 1; i <= number_chromas; i++)
            {
                items.Add(new Dropdown.OptionData(LocaleManager.getLiteral("_chroma_value_" + i)));
                data2.Add(new Dictionary<string, object> { { "acting_visible", true }, { "numacting", videMaker.GetCromaActingBonus((int)i) }, { "script_visible", true }, { "numscript", videMaker.GetCromaScriptBonus((int)i) }, { "bg", 1 } });
            }

            textoCroma.text = LocaleManager.getLiteral("_selecciona_modelo");
            dropCroma.interactable = false;

            // An active sinCroma means no chroma is owned. With a chroma, a video that is not a
            // videoclip shows the noVideoclip notice, and only a videoclip makes the dropdown
            // interactive.
            noVideoclip.SetActive(false);
            if (!sinCroma.activeInHierarchy)
            {
                if (video_type != VideoMaker.VideoType.VideoClip)
                {
                    noVideoclip.SetActive(true);
                }
                else 
                {
                    dropCroma.interactable = true;
                }
            }
            
                dropCroma.ClearAndAddOptions(items.ToArray(), data2);
           
            // The saved index is restored only if it fits the current option count. For example, a
            // saved 4 on a non-videoclip video, which has only "--", falls back to 0.
            if (croma_owned != null && croma_owned.Last_config_selected < dropCroma.options.Count)
            {
                dropCroma.value = (int)croma_owned.Last_config_selected;
                dropCroma.captionText.text = dropCroma.options[(int)croma_owned.Last_config_selected].text;
            }
            else
            {
                dropCroma.value = 0;
                dropCroma.captionText.text = dropCroma.options[0].text;
            }
            if (dropCroma.value == 0)
            {
                textDropCromaActing.text = "0";
                textDropCromaScript.text = "0";
            }
            else {
                textDropCromaScript.text = Convert.ToInt32(data2[dropCroma.value]["numscript"]).ToString();
                textDropCromaActing.text = Convert.ToInt32(data2[dropCroma.value]["numacting"]).ToString();
            }

        }

        checkSelects();
        StartCoroutine(DelayFillTopvideoPoints());
    }

    /// <summary>
    /// Builds the score preview from the display texts rather than the dropdown data, so each text
    /// must hold an integer string. Render points left are the base minus the resolution cost; for
    /// example, a base of 10 and a cost of 3 leave 7. waitTimeBeforeShow is passed through
    /// unchanged.
    /// </summary>
    void UpdateRenderPoints(bool waitTimeBeforeShow = false)
    {
        long pc_data = base_render_points;
        int res = dropResolution.value;
        pc_data -= videMaker.GetResolutionCost((int)res);

        long base_max = videMaker.getMaxPoints();
        int ori = Convert.ToInt32(textDropOrientAudio.text);
        int fil = Convert.ToInt32(textDropFilterAudio.text);
        int scrip = 0;
        int act = 0;

        // An unassigned chroma text counts as 0.
        if(textDropCromaScript != null)
        {
            scrip = Convert.ToInt32(textDropCromaScript.text);
        }
        if (textDropCromaActing != null)
        {
            act = Convert.ToInt32(textDropCromaActing.text);
        }

        
        // Each attribute is sent with its target from getMaxPointsAttribute. Editing is always 0
        // at this stage, and audio is the filter bonus plus the recording-mode bonus.
        EventVideoScoreUpdate evt=new EventVideoScoreUpdate();

        evt.script = scrip;
        evt.script_target = videMaker.getMaxPointsAttribute(base_max, VideoMaker.VideoAttribute.Script);
        evt.acting = act;
        evt.acting_target= videMaker.getMaxPointsAttribute(base_max, VideoMaker.VideoAttribute.Acting);
        evt.recording = Convert.ToInt32(textDRopResFX.text);
        evt.recording_target = videMaker.getMaxPointsAttribute(base_max, VideoMaker.VideoAttribute.Video);
        evt.audio = ori + fil;
        evt.audio_target= videMaker.getMaxPointsAttribute(base_max, VideoMaker.VideoAttribute.Audio);
        evt.edit = 0;
        evt.edit_target = videMaker.getMaxPointsAttribute(base_max, VideoMaker.VideoAttribute.Edition);
        // The absolute score combines the same five values with the video owner's youtuber data.
        evt.absolute_score = VideoMaker.getAbsoluteScore(scrip, act, evt.recording, evt.audio, evt.edit, videMaker.PlayerManager.youtuber);

        evt.render_points = pc_data;
        evt.render_points_total = base_render_points;
        evt.waitTimeBeforeShow = waitTimeBeforeShow;
   
        EventMessagingManager.TriggerEvent(evt);
    }

    /// <summary>
    /// Does nothing while the game is loading. Any callback runs before base.In and FillData, not
    /// after them.
    /// </summary>
    public override void In(delegate_InFinished callback = null)
    {
        if (Game.instance.loading)
        {
            return;
        }

        if (callback != null)
            callback();

        base.In();

        FillData();

        // Remembers the selected computer's creativity camera so Out can switch it off.
        TComputer pc = (TComputer)Game.instance.tObjects.Find(pc2 => pc2 is TComputer && UIController.instance.pc_group_selected == pc2.GetGroup());
        if (pc != null)
        {
            movingCamera = pc.creativityCamera;
        }


   

        UIController.instance.uiGame.EnableHUDMobile(false);

        // Subscribed on each In and removed in OnDisable.
        InputEventManager.OnCancel += ButtonClose;
    }

    /// <summary>
    /// Closes the screen, switches the creativity camera off, restores the main camera and turns
    /// the mobile HUD back on.
    /// </summary>
    public override void Out(delegate_OutFinished callback = null)
    {

        base.Out();

        if (movingCamera != null)
        {
            movingCamera.gameObject.SetActive(false);

            Game.instance.cameras.SetMainCamera();
        }

        if (callback != null)
            callback();

        UIController.instance.uiGame.EnableHUDMobile(true);
    }

    /// <summary>
    /// Unity's overloaded equality reports a destroyed component as null. In that case a handler
    /// left on the static cancel event removes itself.
    /// </summary>
    public void ButtonClose()
    {
        if (this == null)
        {
            InputEventManager.OnCancel -= ButtonClose;
            return;
        }
            

        if (this != null)
        {
            if (!this.gameObject.activeInHierarchy)
            {
                return;
            }
        }
       
        // Cancel is ignored during the tutorial.
        if (Engine.Get().tutorial.istutorialActive)
        {
            return;
        }
        
        Debug.Log("closing");
        // When GamepadGUIController.InItem reports this screen's object or the name popup is open,
        // cancel only closes the popup.
        if (GamepadGUIController.instance.InItem(this.gameObject) || goPopupName.activeSelf)
        {
            goPopupName.SetActive(false);
            return;
        }
        

        
        // Otherwise the video is abandoned: the engine cancels the working video for its youtuber,
        // that player's current action is cancelled and the screen closes.
        Engine.Get().CancelCurrentWorkingVideo(videMaker.data.Id_youtuber);
        Game.instance.GetPlayerFromId(videMaker.data.Id_youtuber).CancelCurrentAction();
        Out();

    }

    /// <summary>
    /// Saves each device's choice, creates the video with the selected group and options, stores
    /// the remaining render points and advances the video to its next step.
    /// </summary>
    public void StartVideoButton()
    {
        cam_owned.Last_config_selected = dropResolution.value;
        cam_owned.Save();

        // Packs both mic dropdowns into one number, which setPCGroup unpacks with % 100 and / 100.
        mic_owned.Last_config_selected = (dropMicFilter.value + (dropMicRecording.value * 100));
        mic_owned.Save();

        if (croma_owned != null)
        {
            croma_owned.Last_config_selected = (dropCroma.value);
            croma_owned.Save();
        }

        VideoMaker vmk = videMaker;

        vmk.data.Title = inputNameVideo.text;
        vmk.data.Automatic = was_auto ? 1 : 0;
        // A chroma choice of -1 is passed when there is no chroma dropdown.
        vmk.CreateVideo(1, UIController.instance.pc_group_selected, dropResolution.value, dropMicFilter.value, dropMicRecording.value, dropCroma == null ? -1 : dropCroma.value);

        long pc_data = base_render_points;
        int res = dropResolution.value;
        // Uses the same formula as the preview: group render points minus the resolution cost.
        vmk.data.Render_points = pc_data - videMaker.GetResolutionCost((int)res);
        Out();

        Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.Creatividad);

        vmk.NextStep();
        Game.instance.GetEngine().OnVideoStateChanged((int)(vmk.data.Id_youtuber));

        // Automatic videos need nothing further. When the video belongs to another youtuber,
        // player 0 drops its orders and queues OA_WaitVideo for that youtuber.
        if(vmk.data.Automatic== 1)
        {
          
        }
        else if (Engine.Get().youtuber.GetID() != vmk.data.Id_youtuber)
        {
            
            Game.instance.player[0].CancelAllOrders();
            Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_WaitVideo, Game.instance.player[0], (int)vmk.data.Id_youtuber));
        }
    }

    /// <summary>
    /// Records whether Auto was pressed, opens the name popup and fills it with a default title.
    /// </summary>
    public void ButtonNext(bool is_auto)
    {
        was_auto = is_auto;
        goPopupName.SetActive(true);

        VideoMaker.VideoType tipo_video= videMaker.videoType;
        string nombre_tipo_video = LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(tipo_video));

        string defaultName = "";

        // Each default name counts the videos already done for the channel, item and type and adds
        // 1 (4 done gives 5). The featuring part is empty unless a friend collaborates.
        if (videMaker.channelType == ChannelDAO.ChannelType.Gaming && videMaker.vTypeDAO.Channel_type != -1)
        {
            
            DAO.Gaming_game g = ((VideoMakerGaming)videMaker).game;
            defaultName = LocaleManager.getLiteral("_my_video_name", new Dictionary<string, string> {
                            { "juego", g.Name},
                            { "tipo", nombre_tipo_video },{ "n", (ChannelDAO.GetNumberVideosDone(videMaker.data.Id_channel, (int)g.Id, tipo_video)+1).ToString()},
                            { "featuring",( videMaker.IsWithFriend()? LocaleManager.getLiteral("_video_name_featuring",
                                new Dictionary<string, string> { { "friend", videMaker.collaborator.name } }) :string.Empty) }});




        }
        else if (videMaker.channelType == ChannelDAO.ChannelType.Music && videMaker.vTypeDAO.Channel_type != -1)
        {
            
            defaultName = string.Empty;
            DAO.Instrument_data instrumento = ((VideoMakerMusic)videMaker).instrument;

            // Music lessons are named after the instrument and other music videos after the song.
            if(videMaker.videoType != VideoMaker.VideoType.Music_Lessons)
            {
                DAO.Music_song cancion = ((VideoMakerMusic)videMaker).song;
                defaultName = LocaleManager.getLiteral("_my_video_name", new Dictionary<string, string> {
                    { "juego", cancion.Name},
                    { "tipo", nombre_tipo_video },{ "n", (ChannelDAO.GetNumberVideosDone(videMaker.data.Id_channel, (int)cancion.Id, tipo_video) + 1).ToString()},
                    { "featuring",( videMaker.IsWithFriend()? LocaleManager.getLiteral("_video_name_featuring",
                                new Dictionary<string, string> { { "friend", videMaker.collaborator.name } }) :string.Empty) }
                });
            }
            else
            {
                defaultName = LocaleManager.getLiteral("_my_video_name", new Dictionary<string, string> {
                    { "tipo",LocaleManager.getLiteral(nombre_tipo_video) }, { "juego", InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)(int)instrumento.Id)},
                     { "n", (ChannelDAO.GetNumberVideosDone(videMaker.data.Id_channel, (int)instrumento.Id, tipo_video) + 1).ToString()},
                    { "featuring",( videMaker.IsWithFriend()? LocaleManager.getLiteral("_video_name_featuring",
                                new Dictionary<string, string> { { "friend", videMaker.collaborator.name } }) :string.Empty) }
                });
            }



        }else if (videMaker.channelType == ChannelDAO.ChannelType.Cocina && videMaker.vTypeDAO.Channel_type != -1)
        {
            
            defaultName = string.Empty;
            DAO.Cocina_utensilio_data utensilio = ((VideoMakerCocina)videMaker).utensilio1;

            // RepasandoTecnica is named after the first utensil and other cooking videos after the
            // recipe, both with the "cook_my_video_name" literal.
            if (videMaker.videoType != VideoMaker.VideoType.RepasandoTecnica)
            {
                DAO.Cocina_receta rece = ((VideoMakerCocina)videMaker).receta;
                defaultName = LocaleManager.getLiteral("cook_my_video_name", new Dictionary<string, string> {
                    { "receta", rece.Name},
                    { "tipo", nombre_tipo_video },{ "n", (ChannelDAO.GetNumberVideosDone(videMaker.data.Id_channel, (int)rece.Id, tipo_video) + 1).ToString()},
                    { "featuring",( videMaker.IsWithFriend()? LocaleManager.getLiteral("_video_name_featuring",
                                new Dictionary<string, string> { { "friend", videMaker.collaborator.name } }) :string.Empty) }
                });
            }
            else
            {
                defaultName = LocaleManager.getLiteral("cook_my_video_name", new Dictionary<string, string> {
                    { "tipo",LocaleManager.getLiteral(nombre_tipo_video) }, { "receta", UtensilioDAO.GetUtensilioName(utensilio.Id)},
                     { "n", (ChannelDAO.GetNumberVideosDone(videMaker.data.Id_channel, (int)utensilio.Id, tipo_video) + 1).ToString()},
                    { "featuring",( videMaker.IsWithFriend()? LocaleManager.getLiteral("_video_name_featuring",
                                new Dictionary<string, string> { { "friend", videMaker.collaborator.name } }) :string.Empty) }
                });
            }



        }
        else
        {
            // Other channels, or a video type whose Channel_type is -1, fall back to the localized
            // type name.
            Debug.Log("ENTRA A ELSE = " + tipo_video);
            defaultName = LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(tipo_video));
        }

        inputNameVideo.text = defaultName;
    }

    /// <summary>
    /// Leaves the screen without cancelling the video, unlike ButtonClose.
    /// </summary>
    public void ButtonChange()
    {

        Out();
    }

    /// <summary>
    /// Refreshes the preview, sets the continue label, enables or blocks Next and Auto, and tints
    /// unchosen dropdowns.
    /// </summary>
    public void checkSelects()
    {
        string key = "_start_recording";

        // Interview and Vlog label the button with a different literal.
        if (videMaker.videoType == VideoMaker.VideoType.Interview || videMaker.videoType == VideoMaker.VideoType.Vlog)
        {
            key = "continue_editing_break";
        }

        
        UpdateRenderPoints();
        continuarButton.text = LocaleManager.getLiteral(key).ToUpper();

        alertText.text = string.Empty;

        compAssociated = (TComputer)Game.instance.tObjects.Find(o => o is TComputer && o.GetGroup() == UIController.instance.pc_group_selected);
        // Next and Auto become usable only when resolution, filter and recording mode are all
        // chosen, the group's computer exists and no other main player will be using it. The
        // chroma is not required. Gamepad focus moves to Next only when it was not interactable
        // before.
        if (dropResolution.value > 0 && dropMicFilter.value > 0 && dropMicRecording.value > 0 && compAssociated != null &&
            !Game.instance.MainPlayersAnyIsWillBeUsing(compAssociated, Game.instance.GetPlayerFromId(videMaker.data.Id_youtuber)))
        {
            bool isInteractuable = buttonNext.interactable;
            continuarButton.text = LocaleManager.getLiteral(key).ToUpper();
            buttonNext.interactable = true;
            buttonAuto.GetComponent<Button>().interactable = true;

            if (GamepadGUIController.instance != null && !isInteractuable)
            {
               GamepadGUIController.instance.SetFirstItem(buttonNext);
            }
        }
        else if(Game.instance.MainPlayersAnyIsWillBeUsing(compAssociated, Game.instance.GetPlayerFromId(videMaker.data.Id_youtuber)))
        {
            // A busy computer shows its own alert. Any other failed condition shows the
            // configuration error.
            alertText.text = LocaleManager.getLiteral("_pc_ocupado").ToUpper();
            buttonNext.interactable = false;
            buttonAuto.GetComponent<Button>().interactable = false;
        }
        else
        {
            alertText.text = LocaleManager.getLiteral("_error_config").ToUpper();
            buttonNext.interactable = false;
            buttonAuto.GetComponent<Button>().interactable = false;
        }

        // Dropdowns still on "--" are drawn with unselectedColor and chosen ones with white.
        ColorBlock cb = dropResolution.colors;
        if (dropResolution.value == 0)
        {
            cb.normalColor = unselectedColor;
        }
        else
        {
            cb.normalColor = Color.white;
        }
        dropResolution.colors = cb;

        cb = dropMicFilter.colors;
        if (dropMicFilter.value == 0)
        {
            cb.normalColor = unselectedColor;
        }
        else
        {
            cb.normalColor = Color.white;
        }
        dropMicFilter.colors = cb;

        cb = dropMicRecording.colors;
        if (dropMicRecording.value == 0)
        {
            cb.normalColor = unselectedColor;
        }
        else
        {
            cb.normalColor = Color.white;
        }
        dropMicRecording.colors = cb;
    }

}
