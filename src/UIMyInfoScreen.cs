/*
 * Shows the profile of the main youtuber or of a selected team member: a team menu on the left,
 * the channel, the skill bars with any contract bonus, the personality, and either the monthly
 * income or the contract and relation panels. In resets firstTime and youtuberToHire, calls
 * FillData and then subscribes the input handlers that OnDisable removes. FillData reads the
 * channel type, empties the team menu, falls back to the main youtuber when none is selected and
 * calls FillUserInfo, which rebuilds every panel and starts on tab 0. Clicking a menu entry swaps
 * the shown youtuber and refills while keeping the current tab. Shoulder inputs switch between the
 * profile tab 0 and the channel-specific tab 1 after an animation trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using DAO;

public class UIMyInfoScreen : UIGenericScreen, IScrollable
{
    [Header("Tabs")]
    public Button[] tabs;
    public Animator animPanelTabs;
    public GameObject topMenu;

    [Header("Left menu")]
    public UIMyInfoMenuYoutuber menuMyTeam;
    public YoutuberController youtuberToHire;
    [Header("Box Top Right")]
    public UIMyInfoRelation relationInfo;

    [Header("Personalidad")]
    public Image personalidadIcon;
    public Text personalidadHover;
    public Text personalidadName;
    public Sprite[] personalidadIcons;

    [Header("Other")]
    public GameObject boxProfile;
    public UIMyInfoScreenSpecific screenSpecific;
	public UIMyInfoScreenSpecific screenSpecificCooking;


    [Header("Box Center")]
    public UICustomBar[] skills;

    [Header("Canal")]
    public Text tChannelName;
    public Text tChannelDescription;
    public Image channelImage;
    public Sprite[] channelIcons;

    [Header("Balance")]
    public GameObject goBalance;
    public Text labelBalance;
    public Image imagebalance;
    public Sprite imageBalanceOk;
    public Sprite imageBalanceBad;

    [Header("Contract")]
    public Button verContratoButton;
    public GameObject goContrato;
    public GameObject goNoContrato;
    public GameObject goContratoVacaciones;
    public Text textButtonContract;
    public Text textContractAlert;
    [Space(5)]
    public Text textSalaryContract;
    public Text colabContractDurationText;

    [Header("Relation")]
    public GameObject goRelationNormal;
    public GameObject goRelationColab;
    public Image colabRelationImageFill;
    public Text colabRelationMoodText;
    public Text colabRelationVideos;
    public Text colabRelationNumber;

    /// <summary>
    /// Set to true only while In runs FillData. YoutuberClicked ignores clicks fired during that
    /// first fill, and FillUserInfo uses the flag to highlight youtuberToHire on opening.
    /// </summary>
    private bool firstTime = true;

    /// <summary>
    /// When true and the UI game reports it came from the menu HUD, closing this screen reopens the
    /// HUD box options.
    /// </summary>
    public bool openFromBoxMenu = true;

    private List<Channel> _channelList;
    public List<Channel> channelList {
        get { return _channelList; }
    }
    /// <summary>
    /// The youtuber whose data is shown. In does not clear it, so reopening the screen shows the
    /// last selected youtuber; it is null only until SetYoutuber or the fallback in FillData sets
    /// it.
    /// </summary>
    private YoutuberController youtuber;
    private ChannelDAO.ChannelType channelType;

    public GameObject GestionarContrato;
    private UIMyInfoColabPopup collabPopup;

    public Sprite[] RealtionImages;
    public Sprite[] RealtionColors;
    public Image RelationImage;

    /// <summary>
    /// Does nothing while the game is loading. FillData must run before OnButtonShowContract
    /// because it looks up and initialises the collaborator popup, including inactive children, on
    /// every fill.
    /// </summary>
    protected override void  FillData()
	{
		if(Game.instance.loading){
			return;
		}
        // Cached here, but FillUserInfo overwrites it with Undefined when the shown youtuber has
        // no channel.
        channelType = (ChannelDAO.ChannelType)ChannelDAO.getChannel().Type;

		ResetData();

        _channelList = ChannelDAO.GetAllChannelsList();

        if ( youtuber == null ){
            SetYoutuber( Engine.Get().youtuber);
        }

        FillUserInfo();

        // Tab 1 is the channel-specific tab handled by SelectScreen case 1. Without a channel
        // there is nothing to show there, so the tab and the top menu are hidden.
        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Undefined)
        {
            tabs[1].gameObject.SetActive(false);
            topMenu.SetActive(false);
        }
        else
        {
            tabs[1].gameObject.SetActive(true);
            topMenu.SetActive(true);
        }

        collabPopup = GetComponentInChildren<UIMyInfoColabPopup>(true);
        collabPopup.Init(this);

        // Cleared on every fill, so a pending collaborator action never survives a refresh or a
        // change of youtuber.
        accionColaboradorPendiente = false;
        UpdatePadBox();
	}

    public bool accionColaboradorPendiente;

    /// <summary>
    /// A null current youtuber counts as a match. Otherwise youtubers are compared by ID, not by
    /// reference.
    /// </summary>
    public bool IsCurrentYoutuber(YoutuberController _youtuber)
    {
		if ( youtuber == null ){
			return true;
		}

        if (youtuber.GetID() != _youtuber.GetID())
        {
            return false;
        }

        return true;
    }

	public void ActivateChangecontractLegend(bool activate){
		if(textButtonContract!=null){
			textButtonContract.gameObject.SetActive (activate);
		}
	}

    /// <summary>
    /// Removes the four handlers added in In, so a hidden screen no longer reacts to cancel, HUD
    /// option or tab input.
    /// </summary>
    public override void OnDisable()
    {
		base.OnDisable ();
        InputEventManager.OnHUDOption -= OnHUDOption;
        InputEventManager.OnCancel -= OnButtonClose;
        InputEventManager.OnTabRight -= RBClick;
        InputEventManager.OnTabLeft -= LBClick;
    }


    /// <summary>
    /// The contract button is hidden for the main youtuber. Existing collaborators get the
    /// manage-contract label, and any other youtuber gets the collaboration-offer label.
    /// </summary>
    private void UpdatePadBox()
    {
        if (IsMainYoutuber())
        {
            GestionarContrato.SetActive(false);
        }
        else
        {
            GestionarContrato.SetActive(true);
            if (Engine.Get().collaborators.IsCollaborator(youtuber.GetID()))
            {
                GestionarContrato.GetComponent<Text>().text = LocaleManager.getLiteral("_gestionar_contrato").ToUpper();
            }
            else
            {
                GestionarContrato.GetComponent<Text>().text = LocaleManager.getLiteral("_manage_collab_contract_button").ToUpper();
            }
        }
    }

    /// <summary>
    /// Passed as the click callback to menuMyTeam.Add. While firstTime is set it only refreshes the
    /// contract button.
    /// </summary>
    void YoutuberClicked(YoutuberController _youtuber, UIMyInfoMenuYoutuberItem item)
    {
        if (!firstTime)
        {
            SetYoutuber(_youtuber);
            // FillUserInfo always forces tab 0, so the tab index is saved before the refill and
            // restored afterwards.
            int prevTabIndex = this.tabIndex;
            FillData();
            SelectScreen(prevTabIndex);
        }
        UpdatePadBox();
    }

    public void ReFillData(){
        FillData();
    }


    private void ResetData()
    {
        menuMyTeam.Empty();        
    }

    /// <summary>
    /// Waits one frame before marking the entry, so the call runs after the entries added during
    /// this fill. It waits another frame afterwards.
    /// </summary>
    public IEnumerator showSelectedWait(UIMyInfoMenuYoutuber menuSelected, int id)
    {
        yield return null;
        menuSelected.SetActiveLastAdded(id);
        yield return null;
    }

    
    public void SetYoutuber(YoutuberController y) {
		//se pone este if aqui porque si no da un problema en el tuorial
		if(Game.instance.loading){
			return;
		}
		youtuber = y;
        
    }

    /// <summary>
    /// Returns false when no youtuber is selected yet. The comparison is by ID.
    /// </summary>
    public bool IsMainYoutuber()
    {
        return youtuber != null && youtuber.GetID() == Engine.Get().youtuber.GetID();
    }

	/// <summary>
	/// Only the AURIN option closes this screen; other HUD options are ignored.
	/// </summary>
	public void OnHUDOption(UIGame.HUDOptions op){
		if(op == UIGame.HUDOptions.AURIN){
			OnButtonClose();
		}
	}

    /// <summary>
    /// Closing is skipped while the gamepad controller is inside an item of this screen or while
    /// the tutorial is active. Out is called directly only when no previous screen was reactivated.
    /// </summary>
    public void OnButtonClose()
    {
		if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(this.gameObject))
        {
            return;
        }

		if(Engine.Get().tutorial.istutorialActive){return;}

        bool show_prev_screen = UIController.instance.HideAndActiveLastScreen();
		if (!show_prev_screen)
        {
            Out();         
		}
		if (UIController.instance.uiGame.fromMenuHud && this.openFromBoxMenu)
        {
			UIController.instance.uiGame.ShowBoxOptions ();
		}
    }
    public void OnButtonViewChannel()
    {
        // Resets the channel screen to its first section before it is shown.
        UIChannelScreen.current_section =0;
        UIController.instance.ShowScreen(UIController.EPopup.Channel);

    }

    public void OnButtonPlay()
    {

    }

    public void ScrollDown()
    {
        

    }

    public void ScrollUp()
    {
        

    }
	/// <summary>
	/// The callback is not passed to base.In; it runs right after base.In returns. The input
	/// handlers are subscribed only after the fill, and firstTime is cleared last.
	/// </summary>
	public override void In(delegate_InFinished callback= null)
	{
        this.gameObject.SetActive(true);
        firstTime = true;
        youtuberToHire = null;
        FillData();
		base.In(null);
        if (callback != null)
        {
            callback();
        }
		InputEventManager.OnHUDOption += OnHUDOption;
		InputEventManager.OnCancel += OnButtonClose;
        InputEventManager.OnTabRight += RBClick;
        InputEventManager.OnTabLeft += LBClick;
        firstTime = false;
	}
	/// <summary>
	/// Like In, the callback is invoked directly after base.Out instead of being passed to it. The
	/// hire candidate and the pending flag are then cleared.
	/// </summary>
	public override void Out(delegate_OutFinished callback=null){
        base.Out();
        if (callback != null)
        {
            callback();
        }
        youtuberToHire = null;
        accionColaboradorPendiente = false;
    }

    /// <summary>
    /// Only moves from tab 0 to tab 1, and only when a channel exists. On tab 1 the call does
    /// nothing. The Left animation plays at once, and the data switches 0.08 s later.
    /// </summary>
    public void RBClick()
    {
        channelType = (ChannelDAO.ChannelType)ChannelDAO.getChannel().Type;
        if (channelType != ChannelDAO.ChannelType.Undefined)
        {
            if (tabIndex == 0)
            {
                animPanelTabs.SetTrigger("Left");
                StartCoroutine(DelaySwitchTabData());
            }                
        }        
    }

    /// <summary>
    /// Toggles according to tabIndex when the wait ends, not when it started. If the tab changed in
    /// between, the toggle goes from the new value.
    /// </summary>
    IEnumerator DelaySwitchTabData()
    {
        yield return new WaitForSeconds(0.08f);
        if (tabIndex == 0)
            SelectScreen(1);
        else
            SelectScreen(0);
    }
    /// <summary>
    /// Mirror of RBClick: it only moves from tab 1 back to tab 0, with the Right animation.
    /// </summary>
    public void LBClick()
    {
        channelType = (ChannelDAO.ChannelType)ChannelDAO.getChannel().Type;
        if (channelType != ChannelDAO.ChannelType.Undefined)
        {
            if (tabIndex == 1)
            {
                animPanelTabs.SetTrigger("Right");
                StartCoroutine(DelaySwitchTabData());
            }                
        }           
    }
    private int tabIndex;
    /// <summary>
    /// The selected tab button is made non-interactable, so only the other tab can be pressed. For
    /// channel types other than Music and Cocina, case 1 only swaps the tab states and leaves the
    /// profile box visible. An index other than 0 or 1 changes tabIndex and nothing else.
    /// </summary>
    public void SelectScreen(int index)
    {
        tabIndex = index;
        switch (index)
        {
            case 0:
                boxProfile.SetActive(true);
                screenSpecific.hide();
				screenSpecificCooking.hide();
				tabs[0].interactable=false;
				tabs[1].interactable=true;
                break;
            case 1:
                channelType = (ChannelDAO.ChannelType)ChannelDAO.getChannel().Type;
                if (channelType == ChannelDAO.ChannelType.Music)
                {
                    screenSpecific.initialize(youtuber);
                    boxProfile.SetActive(false);
                }
				else if (channelType == ChannelDAO.ChannelType.Cocina)
				{
					screenSpecificCooking.initialize(youtuber);
					boxProfile.SetActive(false);
				}
				tabs[0].interactable=true;
				tabs[1].interactable=false;
                break;
        }        
    }

    public void FillUserInfo()
    {		
        menuMyTeam.Close();

        this.SelectScreen(0);

        //rellenamos el menu de youtubers
        bool toRight = true;
        UIMyInfoMenuYoutuber menuToSelect = null;


        var collabsAux = Engine.Get().collaborators.Get();

        // The main youtuber is appended when they are missing, so the team menu always includes
        // them.
        if (collabsAux.Find(x => x.GetID() == Engine.Get().youtuber.GetID()) == null)
        {
            collabsAux.Add(Engine.Get().youtuber);
        }

        for (int i = 0; i < collabsAux.Count; i++)
        {
            YoutuberController y = collabsAux[i];

            if (y == null)
            {
                continue;
            }

            this.menuMyTeam.Add(y, this.YoutuberClicked, toRight, this);
            toRight = !toRight;

            // Compares against the shown youtuber, which must be set by this point. A match means
            // the team menu is opened with that entry.
            if (y.GetID() == youtuber.GetID())
            {
                menuToSelect = menuMyTeam;
            }
        }

        // A shown youtuber who is not in the team becomes youtuberToHire and is added as an extra
        // entry with the final flag set. An already set candidate is also added that way.
        if ((menuToSelect == null) || (youtuberToHire != null))
        {

            if (menuToSelect == null)
            {
                menuToSelect = menuMyTeam;
                youtuberToHire = youtuber;
            }

            this.menuMyTeam.Add(youtuberToHire, this.YoutuberClicked, toRight, this, true);
        }

        if (menuToSelect != null)
        {
            menuToSelect.Open();
        }


        //rellenamos el channel
        List<Channel> listChannels;

        // For another youtuber, the relation box is shown and their channels are loaded by ID. For
        // the main youtuber, their own channels are loaded.
        if (youtuber.GetID () != Engine.Get().youtuber.GetID()) {
            relationInfo.gameObject.SetActive(true);

            relationInfo.SetRelation (youtuber);
            listChannels = ChannelDAO.getChannelsList ((long)youtuber.GetID());
        } else {
            relationInfo.gameObject.SetActive(false);
            listChannels = ChannelDAO.getChannelsList ();
        }

        // Only the first channel is shown. The name key is "channel_" plus the lowercase type
        // name, for example Music gives "channel_music", and the icon index is the enum value.
        // With no channel, channelType becomes Undefined and the channel widgets are hidden.
        if (listChannels.Count > 0) {


            Channel c = listChannels [0];
            ChannelDAO.ChannelType type = (ChannelDAO.ChannelType)c.Type;

            tChannelName.text = LocaleManager.getLiteral ("channel_" + type.ToString ().ToLower ());
            tChannelDescription.text = GetChannelDescription (type);
            channelImage.sprite = channelIcons [(int)type];
            tChannelName.gameObject.SetActive(true);
            tChannelDescription.gameObject.SetActive(true);
            channelImage.gameObject.SetActive (true);

        } else {
            this.channelType = ChannelDAO.ChannelType.Undefined;

            tChannelName.gameObject.SetActive(false);
            tChannelDescription.gameObject.SetActive(false);
            channelImage.gameObject.SetActive (false);

		}

        //rellenamos habilidades
        this.skills[0].SetPercent(youtuber.scripting, 100f);
		this.skills[1].SetPercent(youtuber.acting, 100f);
        this.skills[2].SetPercent(youtuber.sound, 100f);
        this.skills[3].SetPercent(youtuber.editing, 100f);
        this.skills[4].SetPercent(youtuber.effects, 100f);

        // The five base skill bars above use a fixed maximum of 100.
        DAO.Collaborator_contract cc = Engine.Get().collaborators.GetContract(youtuber.GetID());
        float extraPoints = 0;

        // Only an active contract adds a bonus. The percentage is turned into a fraction, so 15
        // becomes 0.15, and that same fraction is shown on all five bars.
        if (cc != null && cc.Active == 1)
        {
            extraPoints = Engine.Get().collaborators.GetPercentageSkillChange(youtuber.GetID());
            extraPoints /= 100;

            skills[0].ShowExtraPoints(extraPoints);
            skills[1].ShowExtraPoints(extraPoints);
            skills[2].ShowExtraPoints(extraPoints);
            skills[3].ShowExtraPoints(extraPoints);
            skills[4].ShowExtraPoints(extraPoints);
        }

        // rellenamos personalidades
        this.personalidadName.text = LocaleManager.getLiteral(youtuber.perks.ToString().ToLower());
        // Both personality keys come from the lowercase perks name; the hover key adds
        // "_hover_good". The icon array is indexed by the enum value.
        this.personalidadHover.text = LocaleManager.getLiteral(youtuber.perks.ToString().ToLower() + "_hover_good");
        this.personalidadIcon.sprite = this.personalidadIcons[(int)youtuber.perks];

        // The main youtuber gets only the balance box. The OK sprite is used only for income above
        // zero, so zero income shows the bad sprite.
        if (youtuber.GetID() == Engine.Get().youtuber.GetID())
        {
            goBalance.SetActive(true);
            goContrato.SetActive(false);
            goNoContrato.SetActive(false);
            goRelationNormal.SetActive(false);
            goRelationColab.SetActive(false);
            goContratoVacaciones.SetActive(false);

            var balanceTotal = ChannelDAO.GetIncomeLastMonth();
            labelBalance.text = LocaleManager.getLiteral("_income_per_month_n", "money", LocaleManager.formatMoney(balanceTotal, 0));
            if (balanceTotal > 0)
            {
                imagebalance.sprite = imageBalanceOk;
            }
            else
            {
                imagebalance.sprite = imageBalanceBad;
            }

        }
        else
        {
            goBalance.SetActive(false);
            // These defaults, relation -1 and level 0, are kept when there is no friend record for
            // this youtuber.
            long friendRelation = -1L;
            float friendLevel = 0f;
            var friend_relation = FriendData.GetByYoutuber(youtuber.GetID());

            if (friend_relation != null)
            {
                friendRelation = friend_relation.Relation;
                friendLevel = friend_relation.Level;
            }
            goContratoVacaciones.SetActive(false);
            goContrato.SetActive(false);
            goNoContrato.SetActive(false);
            // Below the CASA2 house, only the cannot-hire message is shown.
            if (Engine.Get().current_house < (int)House.HouseType.CASA2)
            {
                goNoContrato.SetActive(true);
                textContractAlert.text = LocaleManager.getLiteral("_no_contratar_colaboradores");
            }
            else
            {
                // For these relations the offer is filled in, but goNoContrato is also activated.
                // The check after the branches then hides goContrato again.
                if (friendRelation != (int)Youtuber_relation_level.Fan_lv2 &&
                    friendRelation != (int)Youtuber_relation_level.Collaborator)
                {
                    // Si es no amigo, bloqueado, comandado y nivel 1 se le ofrece contrato
                    // pero no se le deja contratar
                    goContrato.SetActive(true);
                    goNoContrato.SetActive(true);
                    textButtonContract.text = LocaleManager.getLiteral("_manage_collab_contract_button").ToUpper();
                    textContractAlert.text = LocaleManager.getLiteral("_no_puedes_contratar");
                    var salary = Engine.Get().collaborators.GetCollaboratorSalary(youtuber.GetID());
                    textSalaryContract.text = LocaleManager.getLiteral("_salary_per_week_", "money", LocaleManager.formatMoney(salary, 0));
                    colabContractDurationText.text = string.Empty;
                }
                else
                {
                    // For an existing collaborator, the remaining time is End_date minus
                    // current_day. On vacation, the vacation box is shown and the view-contract
                    // button is hidden.
                    if (Engine.Get().collaborators.Get(youtuber.GetID()) != null)
                    {
                        goContrato.SetActive(true);
                        textButtonContract.text = LocaleManager.getLiteral("_gestionar_contrato").ToUpper();
                        Collaborator_contract contract = Engine.Get().collaborators.GetContract(youtuber.GetID());
                        if (contract != null)
                        {
                            textSalaryContract.text = LocaleManager.getLiteral("_salary_per_week_", "money", LocaleManager.formatMoney(contract.Salary, 0));
                            colabContractDurationText.text = LocaleManager.formatTimeLeft(contract.End_date - Engine.Get().current_day);
                            if (contract.Is_on_vacation == 1)
                            {
                                goContratoVacaciones.SetActive(true);
                                verContratoButton.gameObject.SetActive(false);
                            }
                            else
                            {
                                verContratoButton.gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            textSalaryContract.text = "";
                            colabContractDurationText.text = "";
                        }
                    }
                    else
                    {
                        // A Fan_lv2 or Collaborator relation that is not yet on the team gets an
                        // offer with the salary from GetCollaboratorSalary.
                        goContrato.SetActive(true);
                        textButtonContract.text = LocaleManager.getLiteral("_manage_collab_contract_button").ToUpper();
                        var salary = Engine.Get().collaborators.GetCollaboratorSalary(youtuber.GetID());
                        textSalaryContract.text = LocaleManager.getLiteral("_salary_per_week_", "money", LocaleManager.formatMoney(salary, 0));
                        colabContractDurationText.text = string.Empty;
                    }
                }
            }

            // The mood bar fill is the friend level over the maximum mood points, and the number
            // is that fill times 100. For example, level 30 with a maximum of 60 gives a fill of
            // 0.5 and shows 50.
            if (friendRelation == (int)Youtuber_relation_level.Collaborator)
            {
                goRelationNormal.SetActive(false);
                goRelationColab.SetActive(true);
                var contract = Engine.Get().collaborators.GetContract(youtuber.GetID());
                var performFeedback = Engine.Get().collaborators.GetPerformanceFeedback(youtuber.mainLevel);

                colabRelationMoodText.text = Engine.Get().collaborators.GetMoodLiteral(youtuber);
                colabRelationImageFill.fillAmount = friendLevel / DAOExcel.Collaborator_keys.collaborator_maximum_mood_points.Value;
                colabRelationNumber.text = LocaleManager.formatNumber(colabRelationImageFill.fillAmount * 100, 0);

                colabRelationVideos.text = LocaleManager.getLiteral("_manage_collab_performance_desc", "VideosCapPerWeek", performFeedback.Videos_week.ToString());

                RelationImage.sprite = Engine.Get().collaborators.GetMoodSpriteByID(youtuber.GetID(), RealtionImages);
                colabRelationImageFill.sprite = Engine.Get().collaborators.GetMoodColor(youtuber, RealtionColors);

            }
            else
            {
                goRelationNormal.SetActive(true);
                goRelationColab.SetActive(false);
            }
        }

        //Si no tiene contrato no dejamos hacer el contrato.
        if (goNoContrato.activeSelf)
        {
            // goNoContrato takes priority: whenever it is active, the contract panel is hidden,
            // even if a branch above showed it.
            goContrato.SetActive(false);
        }

		// On opening, the hire candidate is highlighted. On later fills the shown youtuber is
		// highlighted. The coroutine delays the highlight until after the entries are built.
		if(menuToSelect){
	        if( youtuberToHire != null && firstTime){
				StartCoroutine(showSelectedWait(menuToSelect, youtuberToHire.GetID()));
			}else{
				StartCoroutine(showSelectedWait(menuToSelect, youtuber.GetID()));
			}
		}
    }

    /// <summary>
    /// Returns an empty string for any type other than Cocina, Gaming, Music and Fashion, such as
    /// Undefined.
    /// </summary>
    public string GetChannelDescription(ChannelDAO.ChannelType channel)
    {
        string channelDescription = string.Empty;
        switch (channel)
        {
            case ChannelDAO.ChannelType.Cocina:
                channelDescription = LocaleManager.getLiteral("_descripcion_canal_cocina");
                break;
            case ChannelDAO.ChannelType.Gaming:
                channelDescription = LocaleManager.getLiteral("_descripcion_canal_juegos");
                break;
            case ChannelDAO.ChannelType.Music:
                channelDescription = LocaleManager.getLiteral("_descripcion_canal_musica");
                break;
            case ChannelDAO.ChannelType.Fashion:
                channelDescription = LocaleManager.getLiteral("_descripcion_canal_moda");
                break;
        }
        return channelDescription;
    }

    public void OnButtonShowContract()
    {
        collabPopup.Show(youtuber);
    }

}
