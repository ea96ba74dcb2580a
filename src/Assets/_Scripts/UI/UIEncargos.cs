/*
 * Shows the network's pending stories in two tabs, events and encargos, with a right-hand panel
 * that details the selected story. In() builds everything through FillData and then subscribes the
 * input handlers, which Out() and OnDisable remove; OnDisable also destroys the spawned boxes.
 * FillData splits the pending stories by Type into the two lists, clones a template box for each
 * story, and selects the first event. Each box calls SelectEncargo back when it is chosen. LBClick
 * and RBClick trigger a tab animation and swap the panels after a short delay; only RBClick
 * subscribes AssignStory to the Alt2 input, so assigning works only on the encargos tab.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using DAO;
using System;
using System.Collections;

public class UIEncargos : UIGenericScreen
{
    #region Tabs
    [Header("Tabs")]
    public GameObject tabsPanel;
    public Button leftButtonTab;
    public Button rightButtonTab;
    public Animator animPanelTabs;
    #endregion
    #region Encargos_UI

    [Header("UI Encargos")]
    public GameObject disclaimerPanel;
    public GameObject globalActivePanel;
    [Space(5)]
    public GameObject eventosPanel;
    public Transform eventosParentAnchor;
    [Space(5)]
    public GameObject encargosPanel;
    public Transform encargosParentAnchor;
    [Space(5)]
    public UIEncargosBox baseEncargoBox;

    [Header("Right info panel")]
    public RightInfoPanel infoPanel;

    [System.Serializable]
    public struct RightInfoPanel
    {
        public GameObject gameObject;

        [Space(5)]
        public Text title;
        public Text description;
        public Image descImage;

        [Space(5)]
        public Text durationTime;

        [Space(5)]
        public GameObject rewardExperiencePanel;
        public Text rewardExperienceText;
        [Space(5)]
        public GameObject rewardMoneyPanel;
        public Text rewardMoneyText;
    }

    public GameObject infoContent;
    GameObject selectedParent;
    /// <summary>
    /// The story shown in the info panel and acted on by OnOk and AssignStory; null means nothing
    /// is selected, and both then do nothing (AssignStory only logs).
    /// </summary>
    DAO.Story selectedStory;

    /// <summary>
    /// Reloaded from the story factory's pending network stories on every FillData.
    /// </summary>
    List<DAO.Story> allNetworkStories;
    /// <summary>
    /// Boxes owned by this screen, one list per tab; recreated in FillData and emptied, with their
    /// objects destroyed, by DestroyTheLists.
    /// </summary>
    List<UIEncargosBox> eventosBoxes;
    List<UIEncargosBox> encargosBoxes;
    #endregion
    #region TecladoEvent

    public GameObject eventosTextGo;
    public GameObject ecargosTextGo;
    public GameObject leyendaAssignar;

    public Button Okbutton;
    /// <summary>
    /// When true, FillData ends by calling RBClick, so the screen opens straight on the encargos
    /// tab.
    /// </summary>
    public bool eventdirect;
    public GameObject messageEncargoNOAssign;
    #endregion

    /// <summary>
    /// Builds the whole screen in order: network check, panel visibility, boxes, OK button wiring,
    /// the initial selection, empty-tab messages, and finally the optional jump to the encargos
    /// tab.
    /// </summary>
    protected override void FillData()
    {
        DAO.Channel myChannel = ChannelDAO.getChannel();
        DAO.Network network = NetworkDAO.GetNetwork(myChannel);

        // The events tab is the starting tab, so only the right tab button is usable, the same
        // state DelaySwitchTabData sets when it shows events.
        leftButtonTab.interactable = false;
        rightButtonTab.interactable = true;

        if (disclaimerPanel != null && disclaimerPanel != null)
        {
            // Without a network only the disclaimer shows and the method stops here: no boxes are
            // built, and selectedStory keeps whatever it held before. LBClick and RBClick then do
            // nothing because they need tabsPanel active.
            if (network == null)
            {
                disclaimerPanel.SetActive(true);
                globalActivePanel.SetActive(false);
                tabsPanel.SetActive(false);
                return;
            }
            else
            {
                if (disclaimerPanel.activeSelf)
                    disclaimerPanel.SetActive(false);

                if (!globalActivePanel.activeSelf)
                    globalActivePanel.SetActive(true);

                tabsPanel.SetActive(true);
            }
        }
        else
        {
            Debug.LogError("Missing main panel references!!!");
        }

        if (network == null || network.Cond_events_month == 0)
        {
            if (eventosPanel != null)
                eventosPanel.SetActive(false);
        }
        else
        {
            if (eventosPanel != null)
                eventosPanel.SetActive(true);
        }

        if (network == null || network.Cond_encargos_month == 0)
        {
            if (encargosPanel != null)
                encargosPanel.SetActive(false);
        }

        eventosBoxes = new List<UIEncargosBox>();
        encargosBoxes = new List<UIEncargosBox>();

        // The template stays hidden so it never appears as an entry; UIEncargosBox.Init activates
        // each clone.
        if (baseEncargoBox != null) baseEncargoBox.gameObject.SetActive(false);

        allNetworkStories = Engine.Get().storyFactory.GetPendingNetworkStories();
        // Types 2 to 9, 13, 14 and 17 become events, and types 1, 11, 12, 15 and 16 become
        // encargos. Any other type, such as 10, appears in neither tab.
        List<DAO.Story> events = allNetworkStories.FindAll(s => (s.Type >= 2 && s.Type <= 9) || (s.Type >= 13 && s.Type <= 14) || s.Type == 17);
        for (int i = 0; i < events.Count; i++)
        {
            CreateStoryBox(eventosParentAnchor, UIEncargosBox.StoryBoxType.Event, events[i]);
        }

        List<DAO.Story> encargos = allNetworkStories.FindAll(s => s.Type == 1 || s.Type == 11 || s.Type == 12 || s.Type == 15 || s.Type == 16);
        for (int i = 0; i < encargos.Count; i++)
        {
            CreateStoryBox(encargosParentAnchor, UIEncargosBox.StoryBoxType.Encargo, encargos[i]);
        }

        // Whatever the monthly conditions above set, the screen opens on the events tab:
        // eventosPanel is forced active and encargosPanel hidden.
        selectedParent = eventosPanel;
        eventosPanel.SetActive(true);
        encargosPanel.SetActive(false);

        // The OK button only shows when the starting events tab has something to accept.
        if (events.Count > 0)
        {
            Okbutton.gameObject.SetActive(true);

        }
        else
        {
            Okbutton.gameObject.SetActive(false);
        }


        // Clearing first keeps repeated FillData calls from stacking handlers; otherwise one click
        // would run OnOk once for every earlier fill.
        Okbutton.onClick.RemoveAllListeners();
        Okbutton.onClick.AddListener(() =>
        {
            OnOk();
        });
        // Selects the first event, or clears and dims the info panel when there are no events.
        SelectEncargo(events.Count > 0 ? events[0] : null);

        if (eventosBoxes.Count > 0 || encargosBoxes.Count > 0)
        {
            // The gamepad panel is only reset when at least one box exists to navigate.
            GamepadGUIController.instance.ResetPanel();
        }

        // Each tab shows its "empty" text object only when its list has no boxes.
        if (eventosBoxes.Count <= 0)
        {
            eventosTextGo.SetActive(true);
        }
        else
        {
            eventosTextGo.SetActive(false);
        }
        if (encargosBoxes.Count <= 0)
        {
            ecargosTextGo.SetActive(true);
        }
        else
        {
            ecargosTextGo.SetActive(false);
        }
        if (eventdirect)
        {
            RBClick();
        }
    }

    /// <summary>
    /// leyendaAssignar is hidden first and is shown again only by SelectEncargo or RBClick while
    /// the encargos tab is active. The callback runs after FillData, so the caller sees a filled
    /// screen. Alt2 is not subscribed here; RBClick adds it.
    /// </summary>
    public override void In(delegate_InFinished callback = null)
    {
        leyendaAssignar.SetActive(false);
        base.In(null);

        FillData();

        if (callback != null) callback();

        InputEventManager.OnCancel += OnButtonClose;
        InputEventManager.OnTabRight += RBClick;
        InputEventManager.OnTabLeft += LBClick;
        InputEventManager.OnOK += OnOk;
    }

    /// <summary>
    /// Removes the four handlers added by In. The Alt2 subscription for AssignStory is removed by
    /// LBClick and OnDisable instead.
    /// </summary>
    public override void Out(delegate_OutFinished callback = null)
    {
        InputEventManager.OnTabRight -= RBClick;
        InputEventManager.OnTabLeft -= LBClick;
        InputEventManager.OnCancel -= OnButtonClose;
        InputEventManager.OnOK -= OnOk;
        base.Out(null);
    }

    /// <summary>
    /// Does not close while GamepadGUIController.InItem reports true for this screen's object.
    /// </summary>
    public void OnButtonClose()
    {
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject)) return;

        UIController.instance.HideScreen(UIController.EPopup.EncargosNetwork);
    }

    /// <summary>
    /// Destroys the boxes and removes all five input handlers, including the Alt2 one that Out
    /// leaves in place.
    /// </summary>
    public override void OnDisable()
    {
        DestroyTheLists();
        base.OnDisable();
        InputEventManager.OnCancel -= OnButtonClose;
        InputEventManager.OnTabRight -= RBClick;
        InputEventManager.OnTabLeft -= LBClick;
        InputEventManager.OnOK -= OnOk;
        InputEventManager.OnAlt2 -= AssignStory;
    }

    /// <summary>
    /// Runs only when the tabs are visible and the encargos tab is showing. The selection and the
    /// OK button change at once, while the panel swap waits for DelaySwitchTabData.
    /// </summary>
    public void LBClick()
    {
        if (tabsPanel.activeSelf && encargosPanel.gameObject.activeSelf)
        {
            animPanelTabs.SetTrigger("Left");
            // Drops the Alt2 handler that RBClick added, so assigning is unavailable on the events
            // tab.
            InputEventManager.OnAlt2 -= AssignStory;
            leyendaAssignar.SetActive(false);
            StartCoroutine(DelaySwitchTabData());
            SelectEncargo(eventosBoxes.Count > 0 ? eventosBoxes[0].storyDB : null);
            if (eventosBoxes.Count > 0)
            {
                Okbutton.gameObject.SetActive(true);

            }
            else
            {
                Okbutton.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Takes no direction and simply toggles whichever panel is active, so it relies on LBClick and
    /// RBClick checking the current tab before starting it.
    /// </summary>
    IEnumerator DelaySwitchTabData()
    {
        // Esperamos a que termine la animacion antes de cambiar de pestaña

        yield return new WaitForSeconds(0.08f);

        if (!eventosPanel.gameObject.activeSelf)
        {
            encargosPanel.SetActive(false);
            eventosPanel.SetActive(true);
            leftButtonTab.interactable = false;
            rightButtonTab.interactable = true;

            if (eventosBoxes.Count > 0)
            {
                // Gives gamepad focus to the first box of the newly shown tab; when the tab is
                // empty, the selection is cleared instead.
                GamepadGUIController.instance.SetFirstItem(eventosBoxes[0].mainButton);
            }
            else
            {
                SelectEncargo(null);
            }
        }
        else
        {
            eventosPanel.SetActive(false);
            encargosPanel.SetActive(true);
            leftButtonTab.interactable = true;
            rightButtonTab.interactable = false;

            if (encargosBoxes != null && encargosBoxes.Count > 0)
            {
                GamepadGUIController.instance.SetFirstItem(encargosBoxes[0].mainButton);
            }
            else
            {
                SelectEncargo(null);
            }
        }
    }

    /// <summary>
    /// Mirrors LBClick: it acts only from the events tab, subscribes AssignStory to Alt2, and
    /// selects the first encargo, or nothing if there is none.
    /// </summary>
    public void RBClick()
    {
        if (tabsPanel.activeSelf && eventosPanel.gameObject.activeSelf)
        {
            animPanelTabs.SetTrigger("Right");
            InputEventManager.OnAlt2 += AssignStory;
            StartCoroutine(DelaySwitchTabData());
            SelectEncargo(encargosBoxes.Count > 0 ? encargosBoxes[0].storyDB : null);
            if (encargosBoxes.Count > 0)
            {
                Okbutton.gameObject.SetActive(true);

            }
            else
            {
                Okbutton.gameObject.SetActive(false);
            }
            // SelectEncargo above has just hidden the legend because encargosPanel stays inactive
            // until the delayed swap, so the legend is set here again. It is hidden for
            // MakeVideoMusic stories with Param2 15 or 16, which is the same rule AssignStory uses
            // to refuse them.
            if (selectedStory != null)
            {
                leyendaAssignar.SetActive(true);

                DAO.Story_data d2 = DAO.DAOExcel.Story_data.getByid(selectedStory.Type);
                if (d2.Name == StoryDAO.EStoryType.MakeVideoMusic.ToString())
                {
                    if (selectedStory.Param2 == 16 || selectedStory.Param2 == 15)
                    {
                        leyendaAssignar.SetActive(false);

                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds a live story from the selected record through the story factory, accepts it, and
    /// closes the screen. It is reached from the OK button and from the OnOK input on either tab.
    /// selectedStory is not cleared here.
    /// </summary>
    public void OnOk()
    {
        if (selectedStory == null) return;
        Story story = Engine.Get().storyFactory.createNetworkStory(selectedStory);
        story.AcceptStory();
        Out(null);
    }
    /// <summary>
    /// A MakeVideoMusic story whose Param2 is 15 or 16 is refused: for example, Param2 = 15 leaves
    /// canAcceptStory false, so only the log runs and the screen stays open. Otherwise the created
    /// story goes to the assignEncargo screen, the selection is cleared, and this screen closes.
    /// </summary>
    public void AssignStory()
    {

        bool canAcceptStory = true;
        DAO.Story_data story_current_data = selectedStory != null ? DAO.DAOExcel.Story_data.getByid(selectedStory.Type) : null;
        if (story_current_data != null && story_current_data.Name == StoryDAO.EStoryType.MakeVideoMusic.ToString())
        {
            if (selectedStory.Param2 == 16 || selectedStory.Param2 == 15)
            {
                canAcceptStory = false;
            }
        }

        if (selectedStory != null && canAcceptStory)
        {
            Story storytoAssign = Engine.Get().storyFactory.createNetworkStory(selectedStory);
            UIController.instance.assignEncargo.Fill(storytoAssign, null, true);
            selectedStory = null;
            Out(null);
            return;
        }
        Debug.Log("No tenemos encargo que asignar!");
    }

    /// <summary>
    /// Safe to call before the first fill, since both lists are null then. Unity's Destroy removes
    /// the objects at the end of the frame, but the lists are emptied at once.
    /// </summary>
    public void DestroyTheLists()
    {
        if (eventosBoxes != null)
        {
            for (int i = 0; i < eventosBoxes.Count; i++)
            {
                Destroy(eventosBoxes[i].gameObject);
            }
            eventosBoxes.Clear();
        }
        if (encargosBoxes != null)
        {
            for (int i = 0; i < encargosBoxes.Count; i++)
            {
                Destroy(encargosBoxes[i].gameObject);
            }
            encargosBoxes.Clear();
        }
    }

    /// <summary>
    /// Clones the template under the given anchor. The list the box joins depends on boxType, not
    /// on the parent passed in.
    /// </summary>
    private void CreateStoryBox(Transform parent, UIEncargosBox.StoryBoxType boxType, DAO.Story story)
    {
        GameObject nboxGO = GameObject.Instantiate(baseEncargoBox.gameObject, parent);
        UIEncargosBox boxUI = nboxGO.GetComponent<UIEncargosBox>();
        boxUI.Init(this, boxType, story);

        switch (boxType)
        {
            case UIEncargosBox.StoryBoxType.Event:
                eventosBoxes.Add(boxUI);
                break;
            case UIEncargosBox.StoryBoxType.Encargo:
                encargosBoxes.Add(boxUI);
                break;
        }
    }

    private void OnAcceptEncargo()
    {
    }

    private void OnCloseButton()
    {
    }

    /// <summary>
    /// A null story dims the panel to alpha 0.5 and hides its content. A real story restores alpha
    /// 1 and fills the title, description, image and rewards. The visibility toggles are skipped
    /// when the content is already in the wanted state.
    /// </summary>
    public void SelectEncargo(DAO.Story _story)
    {
        selectedStory = _story;
        if (selectedStory == null)
        {
            if (infoContent.gameObject.activeSelf)
            {
                infoContent.gameObject.SetActive(false);
                infoPanel.gameObject.GetComponent<CanvasGroup>().alpha = 0.5f;
            }
        }
        else
        {
            string title; string description;
            GetStoryInfo(selectedStory, out title, out description);

            if (!infoContent.gameObject.activeSelf)
            {
                infoContent.gameObject.SetActive(true);
                infoPanel.gameObject.GetComponent<CanvasGroup>().alpha = 1;
            }

            infoPanel.title.text = title;
            infoPanel.description.text = description;
            infoPanel.descImage.enabled = true;
            infoPanel.descImage.sprite = AssetsLoader.Instance.GetImage("GUI/Histories", "imagen_encargo").sprite;

            // No duration is shown for these stories, so any earlier text is cleared.
            infoPanel.durationTime.text = string.Empty;

            // Each reward panel appears only for a positive amount; money is narrowed to int
            // before formatting.
            if (selectedStory.Experience > 0)
            {
                infoPanel.rewardExperiencePanel.SetActive(true);
                infoPanel.rewardExperienceText.text = "+" + LocaleManager.formatNumberShort(selectedStory.Experience, 0);
            }
            else
            {
                infoPanel.rewardExperiencePanel.SetActive(false);
            }

            if (selectedStory.Money > 0)
            {
                infoPanel.rewardMoneyPanel.SetActive(true);
                infoPanel.rewardMoneyText.text = "+" + LocaleManager.formatMoney((int)selectedStory.Money, 0);
            }
            else
            {
                infoPanel.rewardMoneyPanel.SetActive(false);
            }

            // The assign legend follows the active tab. MakeVideoMusic stories with Param2 15 or
            // 16 hide it and show messageEncargoNOAssign instead.
            leyendaAssignar.SetActive(encargosPanel.gameObject.activeSelf);
            messageEncargoNOAssign.SetActive(false);


            DAO.Story_data d2 = DAO.DAOExcel.Story_data.getByid(selectedStory.Type);
            if (d2.Name == StoryDAO.EStoryType.MakeVideoMusic.ToString())
            {
                if (selectedStory.Param2 == 16 || selectedStory.Param2 == 15)
                {
                    leyendaAssignar.SetActive(false);
                    messageEncargoNOAssign.SetActive(true);

                }
            }
        }
    }

    /// <summary>
    /// Picks the story factory filler whose EStoryType name equals Story_data.Name for the story's
    /// Type. Both outputs start empty, so a name with no matching branch returns two empty strings.
    /// </summary>
    public void GetStoryInfo(DAO.Story storyDB, out string titletext, out string desc)
    {
        DAO.Story_data data = DAO.DAOExcel.Story_data.getByid(storyDB.Type);
        titletext = string.Empty;
        desc = string.Empty;

        if (data.Name == StoryDAO.EStoryType.MakeVideoGaming.ToString())
        {
            Engine.Get().storyFactory.FillStoryMakeVideoGaming(storyDB, out titletext, out desc);
        }
        else if (data.Name == StoryDAO.EStoryType.EventPresentation.ToString())
        {
            Engine.Get().storyFactory.FillStoryEventPresentation(storyDB, data, out titletext, out desc);
        }
        else if (data.Name == StoryDAO.EStoryType.MakeVideoOutside.ToString())
        {
            Engine.Get().storyFactory.FillStoryMakeVideoOutside(out titletext, out desc);
        }
        else if (data.Name == StoryDAO.EStoryType.ConcertTelonero.ToString())
        {
            Engine.Get().storyFactory.FillStoryConcertTelonero(out titletext, out desc);
        }
        else if (data.Name == StoryDAO.EStoryType.ConcertPublico.ToString())
        {
            Engine.Get().storyFactory.FillStoryConcertPublico(storyDB, data, out titletext, out desc);
        }
        else if (data.Name == StoryDAO.EStoryType.MakeVideoMusic.ToString())
        {
            Engine.Get().storyFactory.FillStoryMakeVideoMusic(storyDB, out titletext, out desc);
        }
        else if (data.Name == StoryDAO.EStoryType.MakeVideoCocina.ToString())
        {
            Engine.Get().storyFactory.FillStoryMakeVideoCocina(storyDB, out titletext, out desc);
        }
        else if (data.Name == StoryDAO.EStoryType.MakeVideoCocinaOutside.ToString())
        {
            Engine.Get().storyFactory.FillStoryMakeVideoCocinaOutside(out titletext, out desc);
        }
        else if (data.Name == StoryDAO.EStoryType.DesafioCocina.ToString())
        {
            Engine.Get().storyFactory.FillStoryDesafioCocina(storyDB, out titletext, out desc);
        }
    }
}
