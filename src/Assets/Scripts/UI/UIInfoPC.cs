/*
 * Shows one work station's PC: the parts owned in group groupPC, the sum of their skill rewards,
 * the render points, the computer's remaining life and repairs, and an upgrade button once the
 * tech shop is unlocked. FillData rebuilds all of it, and the station arrows call it again after
 * wrapping around the station count. When the screen was opened from another one, closing reopens
 * that screen and puts back its video maker. Upgrading instead may pause a video being created and
 * queues a shop order for the player.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInfoPC : UIClosableScreen
{
    /// <summary>
    /// Zero-based station index; FillData resets it to 0 when it is out of range, and the label
    /// shows it plus one.
    /// </summary>
    [HideInInspector]
    public int groupPC;
    // Pantalla desde la que se abrio (la creatividad del video): al cerrar se vuelve a ella
    [HideInInspector]
    public UIController.EPopup OriginScreen = UIController.EPopup.Empty;
    /// <summary>
    /// Set together with OriginScreen and videMaker; every close or upgrade clears all three.
    /// </summary>
    [HideInInspector]
    public bool fromOtherscreen;
    /// <summary>
    /// Made the engine's current working video maker again when closing returns to OriginScreen.
    /// </summary>
    [HideInInspector]
    public VideoMaker videMaker;

    [Header("Station")]
    public Text stationText;
    public Button prevStationButton;
    public Button nextStationButton;

    [Header("Parts")]
    public Text caseName;
    public Image caseImage;
    public Text monitorName;
    public Image monitorImage;
    public Text keyboardName;
    public Image keyboardImage;
    public Text mouseName;
    public Image mouseImage;
    public Text webcamName;
    public Image webcamImage;
    public Text microName;
    public Image microImage;
    public Text cromaName;
    public Image cromaImage;

    [Header("Stats")]
    public Text renderPointsText;
    public Text scriptText;
    public Text actingText;
    public Text audioText;
    public Text editionText;
    public Image lifetimeBar;
    public Text lifetimeText;
    public Text reparationsText;

    [Header("Buttons")]
    public Button upgradeButton;
    public Button closeButton;

    /// <summary>
    /// Station count read in FillData; the arrows use it to wrap.
    /// </summary>
    private long numStations;

    void Awake()
    {
        prevStationButton.onClick.AddListener(OnButtonPrevStation);
        nextStationButton.onClick.AddListener(OnButtonNextStation);
        upgradeButton.onClick.AddListener(OnButtonUpgrade);
        closeButton.onClick.AddListener(ButtonClose);
    }

    protected override void FillData()
    {
        // Nothing is filled while the game is loading.
        if (Game.instance.loading)
            return;

        numStations = TechnologyDAO.GetNumIdGroups();
        // With zero stations only a negative index is reset; with 3 stations, an index of 3 or
        // more becomes 0.
        if (groupPC < 0 || (numStations > 0 && groupPC >= numStations))
        {
            groupPC = 0;
        }

        stationText.text = LocaleManager.getLiteral("_puesto_trabajo_num", "n", (groupPC + 1).ToString());
        prevStationButton.interactable = numStations > 1;
        nextStationButton.interactable = numStations > 1;

        long script = 0, acting = 0, audio = 0, edition = 0;
        // Each FillPart adds its part's rewards to the four totals through ref.
        FillPart(TechonolgyItem.TYPE.CASE, groupPC, caseName, caseImage, ref script, ref acting, ref audio, ref edition);
        FillPart(TechonolgyItem.TYPE.MONITOR, groupPC, monitorName, monitorImage, ref script, ref acting, ref audio, ref edition);
        FillPart(TechonolgyItem.TYPE.KEYBOARD, groupPC, keyboardName, keyboardImage, ref script, ref acting, ref audio, ref edition);
        FillPart(TechonolgyItem.TYPE.MOUSE, groupPC, mouseName, mouseImage, ref script, ref acting, ref audio, ref edition);
        FillPart(TechonolgyItem.TYPE.WEBCAM, groupPC, webcamName, webcamImage, ref script, ref acting, ref audio, ref edition);
        FillPart(TechonolgyItem.TYPE.MICRO, groupPC, microName, microImage, ref script, ref acting, ref audio, ref edition);
        // el croma es de la casa, esta en el primer puesto
        FillPart(TechonolgyItem.TYPE.CROMA, 0, cromaName, cromaImage, ref script, ref acting, ref audio, ref edition);

        renderPointsText.text = TechnologyDAO.GetPCGroupOwned(groupPC).ToString();
        scriptText.text = script.ToString();
        actingText.text = acting.ToString();
        audioText.text = audio.ToString();
        editionText.text = edition.ToString();

        TComputer computer = GetComputer();
        DAO.Technology_item pc = computer != null ? computer.GetComputerTechnologyItem() : null;
        if (pc != null && pc.Life_time > 0)
        {
            // Guarded by Life_time > 0 so there is no division by zero; Clamp01 keeps the bar
            // within 0..1.
            float life = Mathf.Clamp01(computer.GetRemainingLifetime() / pc.Life_time);
            lifetimeBar.fillAmount = life;
            lifetimeText.text = Mathf.RoundToInt(life * 100f) + "%";
            reparationsText.text = ((int)computer.GetNumReparations()).ToString();
        }
        else
        {
            lifetimeBar.fillAmount = 0f;
            lifetimeText.text = "-";
            reparationsText.text = "-";
        }

        // Upgrading needs the tech shop unlocked, and during the tutorial it is allowed only while
        // the MejorarPC objective is active.
        bool canUpgrade = Game.instance.GetEngine().progress.CheckProgressElement(ProgressController.ProgressElement.TechShop)
            && (!Engine.Get().tutorial.istutorialActive || Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.MejorarPC));
        upgradeButton.gameObject.SetActive(canUpgrade);

        if (GamepadGUIController.instance != null)
        {
            // The parts and the upgrade button may have changed, so the gamepad panel is searched
            // again and its first item becomes upgrade when that button is shown, else close.
            GamepadGUIController.instance.ResetPanel();
            GamepadGUIController.instance.SetFirstItem(canUpgrade ? upgradeButton : closeButton);
        }
    }

    void FillPart(TechonolgyItem.TYPE type, int group, Text partName, Image partImage, ref long script, ref long acting, ref long audio, ref long edition)
    {
        DAO.Technology_item item = TechnologyDAO.GetItemTypeOwned(group, type);
        // When that type is not owned in the group, the image hides, the name reads "--" and
        // nothing is added to the totals.
        partImage.gameObject.SetActive(item != null);
        if (item == null)
        {
            partName.text = "--";
            return;
        }
        partName.text = TechnologyDAO.GetItemName(item);
        partImage.sprite = TechnologyDAO.GetItemSprite(item);
        script += item.Reward_script;
        acting += item.Reward_interpret;
        audio += item.Reward_audio;
        edition += item.Reward_edition;
    }

    TComputer GetComputer()
    {
        int group = groupPC;
        // The first TComputer object whose group matches, or null.
        return Game.instance.tObjects.Find(o => o is TComputer && o.GetGroup() == group) as TComputer;
    }

    public void OnButtonPrevStation()
    {
        if (numStations <= 1)
            return;
        // Wraps around: with 3 stations, Prev goes from 0 to 2 and Next goes from 2 to 0.
        groupPC = groupPC > 0 ? groupPC - 1 : (int)numStations - 1;
        FillData();
    }

    public void OnButtonNextStation()
    {
        if (numStations <= 1)
            return;
        groupPC = groupPC < numStations - 1 ? groupPC + 1 : 0;
        FillData();
    }

    // A la tienda de tecnologia a mejorar el puesto; el video que se estaba pensando queda en pausa
    public void OnButtonUpgrade()
    {
        TComputer computer = GetComputer();
        PlayerStateManager player = Game.instance.player[0];

        // A video being created is paused only when this screen was opened from another one.
        if (fromOtherscreen && player.currentOrderQueue != null && player.currentOrderQueue.order == EOrderActions.OA_CreateVideo)
        {
            player.PauseCurrentAction();
        }
        // Going to the shop drops the return-to-origin state, so this path does not reopen the
        // origin screen.
        fromOtherscreen = false;
        videMaker = null;
        Out();

        // The station and the store to open are set before the shop order is queued.
        UIController.instance.pc_group_selected = groupPC;
        UIWebShopScreen.directOpenStore = UIWebShopScreen.StoreType.Technology;
        player.EnqueueAction(new OrderQueue(EOrderActions.OA_Shop, player, computer));
    }

    public override void ButtonClose()
    {
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
            return;

        // Copied before the fields are cleared and Out runs, because the origin is reopened
        // afterwards.
        bool back = fromOtherscreen && OriginScreen != UIController.EPopup.Empty;
        UIController.EPopup origin = OriginScreen;
        VideoMaker video = videMaker;

        fromOtherscreen = false;
        OriginScreen = UIController.EPopup.Empty;
        videMaker = null;
        Out();

        if (back)
        {
            if (video != null)
            {
                Engine.Get().currentWorkingVideoMaker = video;
            }
            UIController.instance.ShowScreen(origin);
        }
    }
}
