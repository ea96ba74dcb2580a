/*
 * Drives the in-game HUD. At Init it decides which HUD parts the current place or scene shows. It
 * keeps three channel bars (content, publications, events) filled, greyed out or pulsing red, and
 * it sets the options menu's alert badges and locked buttons. Input events attached in OnEnable,
 * and channel and buff messages attached in Init, pass through shared guards (CanShowHUDMenu,
 * canShowHudOptions and one 0.2 s input throttle) before they open the options box, the phone, the
 * actions or videos panels or the controls help. Opening the options box pauses the engine;
 * closing it resumes time when UIController allows, and indexBox carries the last chosen option
 * into the next opening's gamepad focus.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using YoutubersEnums;

public class UIGame : MonoBehaviour 
{
	/// <summary>
	/// Each value doubles as an index into buttonBoxOptions and buttonBoxOptionsBar (Profile 0,
	/// Talents 1, and so on), so the buttons in both arrays must be ordered as listed here.
	/// </summary>
	public enum HUDOptions
	{
		Profile = 0,
		Talents,
		Cards,
		Channel,
		Money,
		Missions,
		Bussiness,
		AURIN
	};

   	/// <summary>
   	/// Init shows or hides this root by place, and OnFocusActions reads its UIGameActions component
   	/// for the queued order count.
   	/// </summary>
   	public GameObject goBoxActions = null;
   	public GameObject goBoxVideos = null;

    public UIUserInfo userInfo = null;
	public UIRec uiRec = null;
    public UITopEventCounter uiTopEvents = null;
    public UIGameBoxVideosControl uiBoxVideos = null;
    public UIGameBoxMobile uiBoxMobile = null;
    public UIHUDMissions uiBoxMissions = null;

    public GameObject uiBoxOptions = null;
    public GameObject uiControlsInfo = null;

    public GameObject uiActionsPanel = null;
    public GameObject uiVideosPanel = null;

	public GameObject uiLevelBox = null;
	public GameObject uiMoneyBox = null;

	public Animator animatorMobile = null;
    public Animator animatorMissions = null;

	public RectTransform iconTutorialMobile = null;
	/// <summary>
	/// Set by SetTargetIconTutorialMobile and cleared by HideIconTutorialMobile; the tutorial icon
	/// is only shown or hidden while both this and iconTutorialMobile are assigned.
	/// </summary>
	private Transform targetIconTutorialMobile = null;

	/// <summary>
	/// Starts from a full HUD: missions, videos and actions boxes visible and every bottom alert
	/// hidden. The place and scene checks then hide parts of it. Afterwards the bars are filled
	/// from the stored channel, listeners are attached and the alerts are refreshed.
	/// </summary>
	public void Init()
	{

		// The missions box is activated before its Init and Show run, and it is shown here so the
		// branches below only ever need to hide it.
		uiBoxMissions.gameObject.SetActive(true);
        uiBoxMissions.Init();
		uiBoxMissions.Show();

        goBoxVideos.SetActive(true);
		goBoxActions.SetActive(true);
		
		uiBoxOptions.SetActive(false);

        uiControlsInfo.SetActive(false);

        // Bottom alerts are optional scene references, so each is null-checked;
        // UpdateBoxOptionsAlerts at the end turns on the talents, cards, money and strikes ones
        // that apply.
        if (alertBottomProfile != null)
			alertBottomProfile.SetActive(false);
        if (alertBottomTalents != null)
            alertBottomTalents.SetActive(false);
        if (alertBottomCards != null)
            alertBottomCards.SetActive(false);
        if (alertBottomStrikes != null)
			alertBottomStrikes.SetActive(false);
        if (alertBottomMoney != null)
            alertBottomMoney.SetActive(false);

        // No place keeps the full HUD, while Wedding and PrizeGiveAway places hide it entirely.
        if (Game.instance.place == null)
        {
			EnableHUD(true);
        }
		else if (Game.instance.place is Wedding)
		{
			EnableHUD(false);
		}
        else if(Game.instance.place is PrizeGiveAway)
        {
			EnableHUD(false);
        }
        else if (Game.instance.place is Concierto)
		{
			// In a Concierto place anything is hidden only when the youtuber's future party has
			// one of the three concert event types; with no party or another type the full
			// starting HUD stays.
			DAO.Event party = Game.instance.GetEngine().youtuber.GetFutureParty();
			if (party != null)
			{
				DAO.Event_data data = EventDAO.GetEventData((int)party.Id_event);			
				if (data.Type == (long)EventDAO.EType.Concierto1 ||
					data.Type == (long)EventDAO.EType.Concierto2 || 
					data.Type == (long)EventDAO.EType.Concierto3)
				{
					//fem que surti part de la interficie si hi ha un event
                    if (party.Is_game == 1)
                    {
                        EnableHUD(false);
                    }
                    else
                    {
                        uiBoxMissions.Hide();
                        goBoxVideos.SetActive(false);
                    }
				}
			}
		}
        else if (Loader.ActualScene == Loader.Escenario.Restaurante1 ||
            Loader.ActualScene == Loader.Escenario.Restaurante2 ||
            Loader.ActualScene == Loader.Escenario.Restaurante3)
        {
            EnableHUD(false);
        }
        else
        {
			// Any other place keeps the canvas but drops missions and videos; Actes places also
			// drop the actions box.
			EnableHUD(true);
			//not available elsewhere
			if (Game.instance.place is Actes)
			{
				goBoxActions.SetActive(false);
			}
            uiBoxMissions.Hide();
            goBoxVideos.SetActive(false);
		}

        uiTopEvents.CheckHasToShow();

		// Each desire is a percentage, so a ContentDesire of 45 gives a fillAmount of 0.45. These
		// fills skip ChangeSliderValue's colour rule, and a bar below its low threshold turns red
		// from the next Update.
		DAO.Channel data_channel = ChannelDAO.getChannel();
        contentslider.fillAmount = data_channel.ContentDesire / 100f;
        publicationslider.fillAmount = data_channel.PublicationDesire / 100f;
        eventslider.fillAmount = data_channel.ExposureDesire / 100f;

        // The same publication and events bar checks run again in OnEnable, so the bars also
        // follow ownership and access changes made while the HUD was disabled.
        if (IsPublicationBarActive())
        {
            setStatusBarEnabled(publicationsliderBg, publicationsliderFrame, publicationsliderIcon, publicationslider, publicationsliderText, true);
        }
        else
        {
            setStatusBarEnabled(publicationsliderBg, publicationsliderFrame, publicationsliderIcon, publicationslider, publicationsliderText, false);
        }

        if (Engine.Get().narrativa.CanAccessFerias())
        {
            setStatusBarEnabled(eventsliderBg, eventsliderFrame, eventsliderIcon, eventslider, eventsliderText, true);
            
        }
        else
        {
            setStatusBarEnabled(eventsliderBg, eventsliderFrame, eventsliderIcon, eventslider, eventsliderText, false);
        }

		if(menuButton != null)
		{
	        // Clearing first keeps repeated Init calls from stacking several OnHUDMenu handlers on
	        // the button.
	        menuButton.onClick.RemoveAllListeners();
	        menuButton.onClick.AddListener(OnHUDMenu);
		}

        // With a null event, only each bar's enabled state is set; no value or effect is applied.
        // This is where the content bar's state is first decided.
        UpdateChannelStatus(null);
        // These two listeners are added only in Init and removed in OnDisable, so after a disable
        // and enable they stay off until Init runs again.
        EventMessagingManager.AddListener<EventChangeChannelStatus>(UpdateChannelStatus);
		EventMessagingManager.AddListener<EventBufChange>(UpdateBuf);
        UpdateBoxOptionsAlerts();
   }

   /// <summary>
   /// Uses icon.enabled as the record of the bar's current state and acts only on a change, so
   /// repeated calls with the same flag leave the parts untouched. Disabling puts greyscaleMat on
   /// the background and frame and hides the icon, text and fill. Enabling sets the materials back
   /// to null, which is Unity's default UI material.
   /// </summary>
   private void setStatusBarEnabled(Image bg, Image frame, Image icon, Image slider, Text t, bool enabled)
   {
       if (enabled && icon.enabled == false)
       {
           bg.material = null;     
           frame.material = null; 
           icon.enabled = true;
           t.enabled = true;
           slider.enabled = true;
       }
       else if (enabled == false && icon.enabled == true)
       {
           bg.material = greyscaleMat;
           frame.material = greyscaleMat;
           icon.enabled = false;
           t.enabled = false;
           slider.enabled = false;
       }
   }

   /// <summary>
   /// Input handlers attach here and detach in OnDisable. The controls-help handler is attached
   /// only under gamepad control, and OnDisable detaches it under the same test.
   /// </summary>
   private void OnEnable() 
   {		
	   InputEventManager.OnHUDMenu += OnHUDMenu;
	   InputEventManager.OnHUDOption += OnHUDOption;
		InputEventManager.OnShowMobilePhone += OnShowMobilePhone;
        InputEventManager.OnCancel += OnCancelHUD;

        InputEventManager.OnFocusVideos += OnFocusVideos;
        InputEventManager.OnFocusActions += OnFocusActions;

        if (InputEventManager.IsGamePadControlled)
        {
            InputEventManager.OnShowControlsInfo += OnShowControlsInfo;
        }

   		guiPadOnHUD = false;

        if (IsPublicationBarActive())
        {
            setStatusBarEnabled(publicationsliderBg, publicationsliderFrame, publicationsliderIcon, publicationslider, publicationsliderText, true);
        }
        else
        {
            setStatusBarEnabled(publicationsliderBg, publicationsliderFrame, publicationsliderIcon, publicationslider, publicationsliderText, false);
        }

        // Only the events bar check is guarded against a missing engine or narrative; the
        // publications check above does not use the engine.
        if (Engine.Get() != null && Engine.Get().narrativa != null)
        {
            if (Engine.Get().narrativa.CanAccessFerias())
            {
                setStatusBarEnabled(eventsliderBg, eventsliderFrame, eventsliderIcon, eventslider, eventsliderText, true);
            }
            else
            {
                setStatusBarEnabled(eventsliderBg, eventsliderFrame, eventsliderIcon, eventslider, eventsliderText, false);
            }
        }
   }

    /// <summary>
    /// Toggles the controls help on a gamepad button. Like the other input handlers, it stamps the
    /// shared throttle time before its remaining checks, so a press refused by a later check still
    /// blocks all HUD input for the next 0.2 s.
    /// </summary>
    private void OnShowControlsInfo()
    {
        if (!UIController.instance.canvasHUD.enabled)
        {
            return;
        }

        //Para evitar multiples pulsaciones rapidas que rompan al juego
        if (Time.realtimeSinceStartup - lastDPadActionTime < DPadDelayTime)
        {
            return;
        }
        else
        {
            lastDPadActionTime = Time.realtimeSinceStartup;
        }

        if (Game.instance == null
            || Game.instance.loading)
        {
            return;
        }
        if (Engine.Get().game_paused)
        {
            return;
        }
        if (UIController.instance.IsPauseActive())
        {
            return;
        }
        if (Engine.Get().tutorial.istutorialActive)
        {
            return;
        }
        if (UIController.instance.IsThereSomePopupOrScreenVisible())
        {
            return;
        }
        // Help is not offered in the cine, Presentacion and Premis scenes, the same scenes that
        // OnShowMobilePhone and canShowHudOptions refuse.
        if (Loader.ActualScene == Loader.Escenario.cine)
        {
            return;
        }
        if (Loader.ActualScene == Loader.Escenario.Presentacion)
        {
            return;
        }
        if (Loader.ActualScene == Loader.Escenario.Premis)
        {
            return;
        }
        // The help panel and a focused gamepad panel are never open together: help refuses to open
        // while a panel is active, and focusing a panel closes help.
        if (uiBoxOptions.activeSelf || GamepadGUIController.instance.IsPanelActive(uiActionsPanel) || GamepadGUIController.instance.IsPanelActive(uiVideosPanel))
        {
            return;
        }

        if (uiControlsInfo.activeSelf)
        {
            uiControlsInfo.SetActive(false);
        }
        else
        {
            uiControlsInfo.SetActive(true);

        }
    }

    
    /// <summary>
    /// Moves gamepad focus to the actions queue panel. An active videos panel is ended before the
    /// order count is checked, so a press with an empty queue still leaves videos unfocused.
    /// </summary>
    private void OnFocusActions()
    {
        
        if (!UIController.instance.canvasHUD.enabled)
        {
            return;
        }
        //Para evitar multiples pulsaciones rapidas que rompan al juego
        if (Time.realtimeSinceStartup - lastDPadActionTime < DPadDelayTime)
        {
            return;
        }
        else
        {
            lastDPadActionTime = Time.realtimeSinceStartup;
        }

        if (Game.instance == null
            || Game.instance.loading)
        {
            return;
        }
        if (Engine.Get().game_paused)
        {
            return;
        }
        if (UIController.instance.IsPauseActive())
        {
            return;
        }
        if (Engine.Get().tutorial.istutorialActive)
        {
            return;
        }
        if (UIController.instance.IsThereSomePopupOrScreenVisible())
        {
            return;
        }
        if (uiBoxOptions.activeSelf)
        {
            return;
        }
        if (GamepadGUIController.instance.IsPanelActive(uiActionsPanel))
        {
            return;
        }
        if (GamepadGUIController.instance.IsPanelActive(uiVideosPanel))
        {
            GamepadGUIController.instance.EndPanel(uiVideosPanel);
        }

        UIGameActions uiActions = goBoxActions.GetComponent<UIGameActions>();
        // An empty order queue leaves nothing to navigate, so the panel is not started.
        int numOrders = uiActions.GetNumOrdersInQueue();
        if (numOrders == 0)
        {
            return;
        }

        uiControlsInfo.SetActive(false);

        GamepadGUIController.instance.StartPanel(uiActionsPanel);
    }

    /// <summary>
    /// Mirrors OnFocusActions for videos. It ends the actions panel if active, then opens the box
    /// only when videoMaker holds at least one video and the player is in a house. It opens through
    /// uiBoxVideos.Open instead of starting the panel directly.
    /// </summary>
    private void OnFocusVideos()
    {
                
        if (!UIController.instance.canvasHUD.enabled)
        {
            return;
        }
        //Para evitar multiples pulsaciones rapidas que rompan al juego
        if (Time.realtimeSinceStartup - lastDPadActionTime < DPadDelayTime)
        {
            return;
        }
        else
        {
            lastDPadActionTime = Time.realtimeSinceStartup;
        }

        if (Game.instance == null 
            || Game.instance.loading)
        {
            return;
        }
        if (Engine.Get().game_paused)
        {
            return;
        }
        if (UIController.instance.IsPauseActive())
        {
            return;
        }
        if (Engine.Get().tutorial.istutorialActive)
        {
            return;
        }
        if (UIController.instance.IsThereSomePopupOrScreenVisible())
        {
            return;
        }
        if (uiBoxOptions.activeSelf)
        {
            return;
        }


        if (GamepadGUIController.instance.IsPanelActive(uiVideosPanel))
        {
            return;
        }
        if (GamepadGUIController.instance.IsPanelActive(uiActionsPanel))
        {
            GamepadGUIController.instance.EndPanel(uiActionsPanel);
        }

        if (GamepadGUIController.instance.IsPanelActive(uiVideosPanel))
        {
            return;
        }

        //Si no tiene videos guardados, no abrir el panel
        if (Engine.Get().videoMaker.Count == 0)
        {
            return;
        }

        if (!Loader.IsInHouse())
        {
            return;
        }

        uiControlsInfo.SetActive(false);

        uiBoxVideos.Open();


    }

    /// <summary>
    /// Opens the phone by queuing a mobile order on player 0 rather than showing a screen directly.
    /// Nothing happens while the options box or either gamepad panel is active. The pause and
    /// loading tests run before the throttle, the rest after it.
    /// </summary>
    public void OnShowMobilePhone()
	{
        if (Engine.Get().game_paused)
            return;

        if (Game.instance.loading)
            return;

        if (uiBoxOptions.activeSelf == false && 
            GamepadGUIController.instance.IsPanelActive(uiActionsPanel)==false && 
            GamepadGUIController.instance.IsPanelActive(uiVideosPanel) == false)
        {
            if (Loader.ActualScene == Loader.Escenario.cine)
            {
                return;
            }
            if (Loader.ActualScene == Loader.Escenario.Presentacion)
            {
                return;
            }
            if (Loader.ActualScene == Loader.Escenario.Premis)
            {
                return;
            }

            if (!UIController.instance.canvasHUD.enabled)
            {
                return;
            }

            //Para evitar multiples pulsaciones rapidas que rompan al juego
            if (Time.realtimeSinceStartup - lastDPadActionTime < DPadDelayTime)
            {
                return;
            }
            else
            {
                lastDPadActionTime = Time.realtimeSinceStartup;
            }

            if (!canShowHudOptions())
            {
                return;
            }

            // During a tutorial only the Muro, Selfie and Evento tutorial states let the phone
            // open. Their empty branches fall through to the checks below, and any other state
            // returns.
            if (Engine.Get().tutorial.istutorialActive)
            {
                if (Engine.Get().tutorial.actualTutorial is TutorialStateMuro) 
                {

                }
                else if (Engine.Get().tutorial.actualTutorial is TutorialStateSelfie)
                {

                }
                else if (Engine.Get().tutorial.actualTutorial is TutorialStateEvento)
                {

                } 
                else
                {
                    return;
                }
            }

            if (UIController.instance.IsThereSomePopupOrScreenVisible())
            {
                return;
            }
            // The phone is refused while player 0 is taking a selfie.
            if (Game.instance.player[0].currentStateEnum == EPlayerStates.PS_Selfie)
            {
                return;
            }

			UpdateBoxOptionsAlerts();
            uiControlsInfo.SetActive(false);

			// The main screen is chosen before the order is queued, so the phone starts on it when
			// the order runs.
			Game.instance.player[0].SetMobileScreen(UIMobileDevice.ScreenType.Main);
			Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Mobile, Game.instance.player[0]));
		}  
	}

	/// <summary>
	/// Shared gate for the menu button and the option hotkeys. It passes only outside restaurant
	/// and concert scenes, inside a house, past the throttle, while not loading, with no popup,
	/// screen or pause and no tutorial. The throttle stamp is taken before the last checks.
	/// </summary>
	private bool CanShowHUDMenu()
    {
		if (Loader.ActualScene == Loader.Escenario.Restaurante1 ||
            Loader.ActualScene == Loader.Escenario.Restaurante2 ||
            Loader.ActualScene == Loader.Escenario.Restaurante3 ||
            Loader.ActualScene == Loader.Escenario.Conciertos1 ||
            Loader.ActualScene == Loader.Escenario.Conciertos2 ||
            Loader.ActualScene == Loader.Escenario.Conciertos3)
		{		
			return false;
		}

        if (Loader.IsInHouse() == false)
        {
            return false;
        }

        //Para evitar multiples pulsaciones rapidas que rompan al juego
        if (Time.realtimeSinceStartup - lastDPadActionTime < DPadDelayTime)
        {
            return false;
        }
        else
        {
            lastDPadActionTime = Time.realtimeSinceStartup;
        }

        if (Game.instance == null
            || Game.instance.loading
            || UIController.instance.IsThereSomePopupOrScreenVisible()
            || UIController.instance.IsPauseActive())
        {
            return false;
        }
        if (Engine.Get().tutorial.istutorialActive)
        {
            return false;
        }

        return true;
    }
	
    /// <summary>
    /// Toggles the options box, but a pending level-up comes first. If the level-up notice is
    /// showing, the press shows the level-up popup with the items for the current main level and
    /// clears the notice instead of opening the box.
    /// </summary>
    public void OnHUDMenu()
    {
        if (CanShowHUDMenu() == false)
        {
            return;
        }

        if (uiBoxOptions.activeInHierarchy)
        {
            HideBoxOptions();
        }
        else
        {
            bool showPopupLevelUp = false;

            // With a gamepad the pending level-up is read from UIController's notification.
            // Otherwise it is read from the bottom profile alert when the scene has one, falling
            // back to that notification.
            if (InputEventManager.IsGamePadControlled)
            {
                showPopupLevelUp = UIController.instance.notificationLevelUp.activeSelf;

            }
            else
            {
                if (alertBottomProfile != null)
                {
                    showPopupLevelUp = alertBottomProfile.activeSelf;
                }
                else
                {
                    showPopupLevelUp = UIController.instance.notificationLevelUp.activeSelf;
                }
            }
            if (showPopupLevelUp)
            {
                if (!Engine.Get().tutorial.istutorialActive)
                {                    
                    List<UIGenericPopup.Data.DataLevelUpItem> itemsForLevelUnlocked = YoutuberDAO.GetItemsForLevel(Engine.Get().youtuber.mainLevel);
                                       
                    UIController.instance.ShowPopupLevelup(Engine.Get().youtuber.mainLevel, string.Empty, itemsForLevelUnlocked.ToArray());
                }
                UIController.instance.HideLevelNotification();
            }
            else
            {
                // Marks the box as opened from the menu. ShowStats receives this flag when Profile
                // is picked, and OnHUDOption clears it for direct hotkeys.
                fromMenuHud = true;
                ShowBoxOptions();
            }
        }
    }

	/// <summary>
	/// Handles a direct option hotkey by invoking the matching box button's click handlers. The
	/// alerts are refreshed first, so the Talents and Bussiness lock states are current and a
	/// locked button does nothing.
	/// </summary>
	private void OnHUDOption(HUDOptions op)
	{
		if (CanShowHUDMenu() == false)
        {
            return;
        }

        UpdateBoxOptionsAlerts();

		fromMenuHud = false;
		if(buttonBoxOptions[(int)op].IsInteractable())
		{
            buttonBoxOptions[(int)op].onClick.Invoke();
        }
	}	

	// The HUD's option buttons (the box and the bar): the screen of each option
	public void OnButtonHUDOption(int option)
	{
		// Stores this option as indexBox so the next ShowBoxOptions focuses it; the box closes and
		// time may resume before the screen opens. Picking Cards (2) stores 2, so reopening
		// focuses buttonBoxOptions[2].
		HideBoxOptions(option);
		switch ((HUDOptions)option)
		{
			case HUDOptions.Profile:
				UIController.instance.ShowStats(Engine.Get().youtuber, UIController.EPopup.Stats, fromMenuHud);
				break;
			case HUDOptions.Talents:
				UIController.instance.ShowScreen(UIController.EPopup.Talents);
				break;
			case HUDOptions.Cards:
				UIController.instance.ShowScreen(UIController.EPopup.CardsAlbum);
				break;
			case HUDOptions.Channel:
				UIController.instance.ShowScreen(UIController.EPopup.Channel);
				break;
			case HUDOptions.Money:
				UIController.instance.ShowScreen(UIController.EPopup.WeeklyExpenses);
				break;
			case HUDOptions.Missions:
				UIController.instance.ShowScreen(UIController.EPopup.MissionPopup);
				break;
			case HUDOptions.Bussiness:
				UIController.instance.ShowScreen(UIController.EPopup.EncargosNetwork);
				break;
		}
	}

	/// <summary>
	/// Four alerts follow one pattern: talent points above 0, unread cards, the user info expenses
	/// flag and strikes. The menu badge mirrors the condition. Without a gamepad the bottom badge
	/// is used when present and the HUD badge hidden, else the HUD badge; with a gamepad the HUD
	/// badge is used. A false condition hides every badge of that alert.
	/// </summary>
	public void UpdateBoxOptionsAlerts()
	{

        YoutuberController youtuber = Engine.Get().youtuber;
		// A missing youtuber is treated as having no talent points.
		if (youtuber != null)
		{
			if (youtuber.talentPoints > 0)
			{
				alertMenuTalents.SetActive(true);
                if (!InputEventManager.IsGamePadControlled)
                {
                    if (alertBottomTalents != null)
                    {
                        alertBottomTalents.SetActive(true);
                        userInfo.talentAlert.SetActive(false);
                    }
                    else
                    {
                        userInfo.talentAlert.SetActive(true);
                    }
                }
                else
                {
                    userInfo.talentAlert.SetActive(true);
                    if (alertBottomTalents != null)
                        alertBottomTalents.SetActive(false);
                }
			}
			else
			{
				alertMenuTalents.SetActive(false);
                if (alertBottomTalents != null)
                    alertBottomTalents.SetActive(false);
                userInfo.talentAlert.SetActive(false);
            }
		}
		else
		{
			alertMenuTalents.SetActive(false);
            if (alertBottomTalents != null)
                alertBottomTalents.SetActive(false);
            userInfo.talentAlert.SetActive(false);
        }
		if (CardsDAO.cards_unread > 0)
		{
			alertMenuCards.SetActive(true);
                        
            if (!InputEventManager.IsGamePadControlled)
            {
                if (alertBottomCards != null)
                {
                    alertBottomCards.SetActive(true);
                    userInfo.cardsAlert.SetActive(false);
                }
                else
                {
                    userInfo.cardsAlert.SetActive(true);
                }
            }
            else
            {
                userInfo.cardsAlert.SetActive(true);
                if (alertBottomCards != null)
                    alertBottomCards.SetActive(false);
            }

		}
		else
		{
			alertMenuCards.SetActive(false);
            if (alertBottomCards != null)
                alertBottomCards.SetActive(false);
            userInfo.cardsAlert.SetActive(false);
        }
		if (userInfo.showExpensesAlert)
		{
			alertMenuMoney.SetActive(true);
        	
        	 if (!InputEventManager.IsGamePadControlled)
            {
                if (alertBottomMoney != null)
                {
                    alertBottomMoney.SetActive(true);
                    userInfo.expensesAlert.SetActive(false);
                }
                else
                {
                    userInfo.expensesAlert.SetActive(true);
                }
            }
            else
            {
                userInfo.expensesAlert.SetActive(true);
                if (alertBottomMoney != null)
                    alertBottomMoney.SetActive(false);
            }
		}
		else
		{
			alertMenuMoney.SetActive(false);
            if (alertBottomMoney != null)
                alertBottomMoney.SetActive(false);
            userInfo.expensesAlert.SetActive(false);
        }
		if (ChannelDAO.num_strikes > 0)
		{
			alertMenuStrikes.SetActive(true);
        	
        	
            if (!InputEventManager.IsGamePadControlled)
            {
                if (alertBottomStrikes != null)
                {
                    alertBottomStrikes.SetActive(true);
                    uiRec.alert_strikes.SetActive(false);
                }
                else
                {
                    uiRec.alert_strikes.SetActive(true);
                }
            }
            else
            {
                uiRec.alert_strikes.SetActive(true);
                if (alertBottomStrikes != null)
                    alertBottomStrikes.SetActive(false);
            }
		}
		else
		{
			alertMenuStrikes.SetActive(false);
            if (alertBottomStrikes != null)
                alertBottomStrikes.SetActive(false);
            uiRec.alert_strikes.SetActive(false);
        }

        //Talents unlocked
        if (youtuber != null && youtuber.mainLevel >= 2)
        {
            if (buttonBoxOptions[(int)HUDOptions.Talents] != null)
                buttonBoxOptions[(int)HUDOptions.Talents].interactable = true;
            
            if (buttonBoxOptionsBar[(int)HUDOptions.Talents] != null)
                buttonBoxOptionsBar[(int)HUDOptions.Talents].interactable = true;
        }
        else
        {
            if (buttonBoxOptions[(int)HUDOptions.Talents] != null)
                buttonBoxOptions[(int)HUDOptions.Talents].interactable = false;

            if (buttonBoxOptionsBar[(int)HUDOptions.Talents] != null)
                buttonBoxOptionsBar[(int)HUDOptions.Talents].interactable = false;
        }

        //Business unlocked
        if ((CompanyDAO.isCompanyUnlocked() == true) ||
            (Engine.Get().current_house >= 3))//H4 auto
            {
            if (buttonBoxOptions[(int)HUDOptions.Bussiness] != null)
                buttonBoxOptions[(int)HUDOptions.Bussiness].interactable = true;
            
            if (buttonBoxOptionsBar[(int)HUDOptions.Bussiness] != null)
                buttonBoxOptionsBar[(int)HUDOptions.Bussiness].interactable = true;
        }
        else
        {
            if (buttonBoxOptions[(int)HUDOptions.Bussiness] != null)
                buttonBoxOptions[(int)HUDOptions.Bussiness].interactable = false;

            if (buttonBoxOptionsBar[(int)HUDOptions.Bussiness] != null)
                buttonBoxOptionsBar[(int)HUDOptions.Bussiness].interactable = false;
        }
	}

	/// <summary>
	/// Does nothing when canShowHudOptions refuses. Otherwise it refreshes alerts, activates the
	/// box, starts a coroutine that puts the gamepad cursor on the button at indexBox, and pauses a
	/// running engine. HideBoxOptions is the counterpart that resumes.
	/// </summary>
	public void ShowBoxOptions()
	{
        if (canShowHudOptions())
        {
            UpdateBoxOptionsAlerts();

            uiBoxOptions.SetActive(true);

            int index = indexBox;

            // ReposicionarCursor receives this index as a float and casts it back to int to pick
            // the button.
            IEnumerator coroutine = Utils.DelayedFunction(ReposicionarCursor, index);

            StartCoroutine(coroutine);

            if (Engine.Get() != null && !Engine.Get().game_paused)
                Engine.Get().pause();
        }
	}

    /// <summary>
    /// Resets the gamepad panel and makes the remembered option its first item. It reaches the
    /// buttons through UIController.instance.uiGame, so that reference must point to this HUD.
    /// </summary>
    private void ReposicionarCursor(float index)
    {
        GamepadGUIController.instance.ResetPanel();
        GamepadGUIController.instance.SetFirstItem(UIController.instance.uiGame.buttonBoxOptions[(int)index]);

    }


    /// <summary>
    /// Refuses during a pause, any popup, camera moves, and the cine, Presentacion and Premis
    /// scenes. Computer use blocks unless the youtuber is chatting with a friend or responding to
    /// comments. Console, portable, tablet, kitchen and music states, solo or duo, block, as does
    /// an active selfie camera.
    /// </summary>
    public bool canShowHudOptions()
    {
        EPlayerStates actState = Game.instance.player[0].currentStateEnum;

		if (UIController.instance.IsPauseActive() ||
			UIController.instance.IsTherePopupVisible())
        {
			return false;
		}

        if (Game.instance.cameras.IsMovingCamera)
        {
            return false;
        }

        if (Loader.ActualScene == Loader.Escenario.Premis ||
           Loader.ActualScene == Loader.Escenario.Presentacion ||
           Loader.ActualScene == Loader.Escenario.cine)
        {
            return false;
        }
        if (actState == EPlayerStates.PS_ComputerUse &&
            Game.instance.player[0].youtuber.action != YoutuberController.YoutuberAction.ChatingFriend &&
            Game.instance.player[0].youtuber.action != YoutuberController.YoutuberAction.RespondingComments)
        {
            return false;
        }
        else if (actState == EPlayerStates.PS_ConsoleUse ||
            actState == EPlayerStates.PS_PlayConsoleDuo ||
            actState == EPlayerStates.PS_UsePortable ||
            actState == EPlayerStates.PS_PlayPortableDuo ||
            actState == EPlayerStates.PS_PlayComputerDuo ||
            actState == EPlayerStates.PS_UseTablet ||
            actState == EPlayerStates.PS_PlayTabletDuo ||
            actState == EPlayerStates.PS_HouseCocina ||
            actState == EPlayerStates.PS_HouseCocinaTecnica ||
            actState == EPlayerStates.PS_HouseCocinaDuo ||
            actState == EPlayerStates.PS_PlayMusic ||
            actState == EPlayerStates.PS_PlayMusicDuo ||
            UIController.instance.selfieCamera.gameObject.activeSelf)
        {
            return false;

        }

        return true;
    }

    /// <summary>
    /// The index is stored even when the box is already closed, before the early return; the
    /// default 0 points the next opening at Profile. Time resumes only when the engine exists and
    /// UIController.canResumeTime agrees.
    /// </summary>
    public void HideBoxOptions(int nextopenindex = 0)
    {
        indexBox = nextopenindex;
        
        if(uiBoxOptions.activeSelf == false)
        {
            return;
        }

        uiBoxOptions.SetActive(false);

        if (Engine.Get() != null && UIController.instance.canResumeTime())
            Engine.Get().resume();
    }

    public bool IsBoxOptionsOpen()
    {
        return uiBoxOptions.activeSelf;
    }

    /// <summary>
    /// Closes one thing per cancel press, in this order: the options box (resetting the remembered
    /// option to Profile), the controls help, the videos panel, then the actions panel. Nothing
    /// closes while loading, in a tutorial or under a popup or screen.
    /// </summary>
    public void OnCancelHUD()
    {
        if (Game.instance.loading)
        {
            return;
        }

        if (Engine.Get().tutorial.istutorialActive)
        {
            return;
        }
        if (UIController.instance.IsThereSomePopupOrScreenVisible())
        {
            return;
        }

        if (uiBoxOptions.activeInHierarchy)
        {
            HideBoxOptions(0);
        }
        else if (uiControlsInfo.activeSelf)
        {
            uiControlsInfo.SetActive(false);
        }
        else if(GamepadGUIController.instance.IsPanelActive(uiVideosPanel))
        {
            GamepadGUIController.instance.EndPanel(uiVideosPanel);
        }
        else if (GamepadGUIController.instance.IsPanelActive(uiActionsPanel))
        {
            GamepadGUIController.instance.EndPanel(uiActionsPanel);
        }
    }

    /// <summary>
    /// Detaches what OnEnable attached, plus the two message listeners added in Init.
    /// </summary>
    private void OnDisable()
	{
		InputEventManager.OnHUDMenu -= OnHUDMenu;
		InputEventManager.OnHUDOption -= OnHUDOption;
        InputEventManager.OnCancel -= OnCancelHUD;
        InputEventManager.OnShowMobilePhone -= OnShowMobilePhone;
        if (InputEventManager.IsGamePadControlled)
        {
            InputEventManager.OnShowControlsInfo -= OnShowControlsInfo;
        }

        InputEventManager.OnFocusVideos -= OnFocusVideos;
        InputEventManager.OnFocusActions -= OnFocusActions;
        
        EventMessagingManager.RemoveListener<EventChangeChannelStatus>(UpdateChannelStatus);
        EventMessagingManager.RemoveListener<EventBufChange>(UpdateBuf);

    }

    /// <summary>
    /// First decides whether each bar is enabled: content needs at least one subscriber,
    /// publications an owned mobile, and events fair access. When an event is given and the bar is
    /// enabled, its total is applied. A positive gain with fx set launches a particle 0.6 units
    /// above the event's object and applies the total when it lands; otherwise the total is set at
    /// once.
    /// </summary>
    void UpdateChannelStatus(EventChangeChannelStatus ev)
	{
		//content
        if (ChannelDAO.total_subscribers > 0)
        {
            setStatusBarEnabled(contentsliderBg, contentsliderFrame, contentsliderIcon, contentslider, contentsliderText, true);
            if (ev != null)
            {

                if (ev.content > 0 && ev.fx)
                {
                    // While this flag is set, Update leaves the bar's colour alone and
                    // ChangeContentValue ignores values, so the bar keeps its old value until the
                    // particle lands. Values ignored meanwhile are not replayed.
                    contentValueBlockedByParticles = true;
                    // The callback captures ev, so the total applied on landing is the one from
                    // this event.
                    UISpawner.StartExpFX(ev.object3Position + Vector3.up * 0.6f,
                        new ParticleFX.OnAnimFinish(() => { PostParticle_ContentValue(ev.totalcontent); }),
                        YoutubersEnums.FXType.content,
                        contentslider.gameObject);
                }
                else
                {
                    ChangeContentValue(ev.totalcontent);
                }
            }
        }
        else
        {
            setStatusBarEnabled(contentsliderBg, contentsliderFrame, contentsliderIcon, contentslider, contentsliderText, false);

        }

        

        //publications
        if (IsPublicationBarActive())
        {
            setStatusBarEnabled(publicationsliderBg, publicationsliderFrame, publicationsliderIcon, publicationslider, publicationsliderText, true);

            if (ev != null)
            {
                if (ev.publications > 0 && ev.fx)
                {
                    publicationsValueBlockedByParticles = true;
                    UISpawner.StartExpFX(ev.object3Position + Vector3.up * 0.6f,
                        new ParticleFX.OnAnimFinish(() => { PostParticle_PublicationsValue(ev.totalpublications); }),
                        YoutubersEnums.FXType.publish,
                        publicationslider.gameObject);
                }
                else
                {
                    ChangePublicationsValue(ev.totalpublications);
                }
            }
        }
        else
        {
            setStatusBarEnabled(publicationsliderBg, publicationsliderFrame, publicationsliderIcon, publicationslider, publicationsliderText, false);

        }

        //events (aka: exposure)
        if (Engine.Get().narrativa.CanAccessFerias())
        {
            setStatusBarEnabled(eventsliderBg, eventsliderFrame, eventsliderIcon, eventslider, eventsliderText, true);

            if (ev != null)
            {
                if (ev.events > 0 && ev.fx)
                {
                    eventsValueBlockedByParticles = true;
                    UISpawner.StartExpFX(ev.object3Position + Vector3.up * 0.6f,
                        new ParticleFX.OnAnimFinish(() => { PostParticle_EventsValue(ev.totalevents); }),
                        YoutubersEnums.FXType.exposure,
                        eventslider.gameObject);
                }
                else
                {
                    ChangeEventsValue(ev.totalevents);
                }
            }
        }
        else
        {
            setStatusBarEnabled(eventsliderBg, eventsliderFrame, eventsliderIcon, eventslider, eventsliderText, false);

        }

	}
    /// <summary>
    /// The flag is cleared before the value is set because ChangeSliderValue skips blocked bars;
    /// then the Good trigger is set on the effect object's Animator.
    /// </summary>
    private void PostParticle_ContentValue(float newValue)
    {
        contentValueBlockedByParticles = false;
        ChangeContentValue(newValue);
        animEffectContent.GetComponent<Animator>().SetTrigger("Good");
    }

    /// <summary>
    /// Same order as PostParticle_ContentValue, for the publications bar.
    /// </summary>
    private void PostParticle_PublicationsValue(float newValue)
    {
        publicationsValueBlockedByParticles = false;
        ChangePublicationsValue(newValue);
        animEffectPublications.GetComponent<Animator>().SetTrigger("Good");
    }

    /// <summary>
    /// Same order as PostParticle_ContentValue, for the events bar.
    /// </summary>
    private void PostParticle_EventsValue(float newValue)
    {
        eventsValueBlockedByParticles = false;
        ChangeEventsValue(newValue);
        animEffectEvents.GetComponent<Animator>().SetTrigger("Good");
    }

    [HideInInspector]
    public bool guiPadOnHUD;
    public bool screen;
    public bool fromMenuHud;
    /// <summary>
    /// Fill images of the three channel bars; their fillAmount holds the channel value divided by
    /// 100.
    /// </summary>
    public Image contentslider = null;
    public Image publicationslider = null;
    public Image eventslider = null;
    public GameObject animEffectContent = null;
    public GameObject animEffectPublications = null;
    public GameObject animEffectEvents = null;
    public Image contentsliderBg = null;
    public Image publicationsliderBg = null;
    public Image eventsliderBg = null;
    public Image contentsliderFrame = null;
    public Image publicationsliderFrame = null;
    public Image eventsliderFrame = null;
    public Image contentsliderIcon = null;
    public Image publicationsliderIcon = null;
    public Image eventsliderIcon = null;
    public Text contentsliderText = null;
    public Text publicationsliderText = null;
    public Text eventsliderText = null;
    /// <summary>
    /// Default fill colours cached in Awake and restored by ChangeSliderValue once a value is at or
    /// above its low threshold again.
    /// </summary>
    private Color contentColor;
    private Color publicationsColor;
    private Color eventsColor;
    /// <summary>
    /// PingPong of time times 2 over a range of 1 rises in 0.5 s and falls in 0.5 s, so a low bar's
    /// alpha cycles from 0.3 to 1.0 and back once per second.
    /// </summary>
    private float speedRed = 2;
    /// <summary>
    /// Buff indicators switched by UpdateBuf, which never shows both at once.
    /// </summary>
    public Image BonusUp;
    public Image BonusDown;

    /// <summary>
    /// Badges inside the options box, one for each alert UpdateBoxOptionsAlerts tracks.
    /// </summary>
    [Header("Alerts")]
    public GameObject alertMenuTalents = null;
    public GameObject alertMenuCards = null;
    public GameObject alertMenuStrikes = null;
    public GameObject alertMenuMoney = null;

    public GameObject alertBottomProfile = null;// es el alert del HUD de mobiles
    public GameObject alertBottomTalents = null;// es el alert del HUD de mobiles
    public GameObject alertBottomCards = null;// es el alert del HUD de mobiles
    public GameObject alertBottomStrikes = null;// es el alert del HUD de mobiles
    public GameObject alertBottomMoney = null;// es el alert del HUD de mobiles


    [Header("options menu")]
    public Button menuButton;
    /// <summary>
    /// Indexed by HUDOptions. Lock updates skip null entries, but OnHUDOption and
    /// ReposicionarCursor expect a button at the index they use.
    /// </summary>
    public Button[] buttonBoxOptions;
    /// <summary>
    /// Second set of option buttons, indexed the same way; here only its Talents and Bussiness
    /// entries are touched, to lock or unlock them.
    /// </summary>
    public Button[] buttonBoxOptionsBar;
	/// <summary>
	/// Material that setStatusBarEnabled puts on a disabled bar's background and frame.
	/// </summary>
	public Material greyscaleMat;
	/// <summary>
	/// Option to focus when the box next opens; HideBoxOptions writes it and ShowBoxOptions reads
	/// it.
	/// </summary>
	public int indexBox;

    /// <summary>
    /// One stamp is shared by every HUD input handler, so an accepted press throttles all of them
    /// for DPadDelayTime. realtimeSinceStartup is not scaled by Time.timeScale, so the throttle
    /// keeps running when time is slowed or stopped.
    /// </summary>
    private float lastDPadActionTime = 0f;
    private const float DPadDelayTime = 0.2f;

    /// <summary>
    /// Caches each bar's colour before Update can tint it red, so ChangeSliderValue can restore it.
    /// </summary>
    private void Awake()
    {
        contentColor = contentslider.color;
        publicationsColor = publicationslider.color;
        eventsColor = eventslider.color;
    }

    /// <summary>
    /// One flag per bar, set when a gain particle is launched and cleared in the matching
    /// PostParticle handler.
    /// </summary>
    private bool contentValueBlockedByParticles;
    private bool publicationsValueBlockedByParticles;
    private bool eventsValueBlockedByParticles;

    /// <summary>
    /// Each frame, pulses any unblocked bar below its Game_balance low threshold. Update never
    /// restores the default colour; only ChangeSliderValue does, when a value at or above the
    /// threshold arrives.
    /// </summary>
    private void Update()
    {
        UpdateRedBar(contentslider, contentValueBlockedByParticles, DAO.DAOExcel.Game_balance.low_content.Value);
        UpdateRedBar(publicationslider, publicationsValueBlockedByParticles, DAO.DAOExcel.Game_balance.low_publication.Value);
        UpdateRedBar(eventslider, eventsValueBlockedByParticles, DAO.DAOExcel.Game_balance.low_events.Value);
    }

    /// <summary>
    /// Thresholds are percentages like the values. With low_value 30, a fill of 0.25 turns red with
    /// alpha swinging between 0.3 and 1.0, while a fill of exactly 0.30 is not below and keeps its
    /// colour.
    /// </summary>
    private void UpdateRedBar(Image slider, bool blockedByParticles, long low_value)
    {
        if (!blockedByParticles)
        {
            if(slider.fillAmount < low_value / 100f)
            {
                slider.color = new Color(0.9f, 0.05f, 0.05f, 0.3f+0.7f* Mathf.PingPong(Time.realtimeSinceStartup * speedRed, 1));
            }
        }
    }
    /// <summary>
    /// Sets the fill from a 0 to 100 value (72 gives 0.72) and picks red or the default colour by
    /// the same threshold. A blocked bar is left entirely untouched, value included.
    /// </summary>
    private void ChangeSliderValue(Image slider, float newValue, bool blockedByParticles, long low_value, Color defaultColor)
    {
        if (!blockedByParticles)
        {
            slider.fillAmount = newValue / 100f;
            if (slider.fillAmount < low_value / 100f)
            {
                slider.color = new Color(0.9f, 0.05f, 0.05f, 0.3f + 0.7f * Mathf.PingPong(Time.realtimeSinceStartup * speedRed, 1));
            }
            else
            {
                slider.color = defaultColor;
            }
        }
    }
    private void ChangeContentValue(float newValue)
    {
        ChangeSliderValue(contentslider, newValue, contentValueBlockedByParticles, DAO.DAOExcel.Game_balance.low_content.Value, contentColor);
    }

    private void ChangePublicationsValue(float newValue)
    {
        ChangeSliderValue(publicationslider, newValue, publicationsValueBlockedByParticles, DAO.DAOExcel.Game_balance.low_publication.Value, publicationsColor);
    }

    private void ChangeEventsValue(float newValue)
    {
        ChangeSliderValue(eventslider, newValue, eventsValueBlockedByParticles, DAO.DAOExcel.Game_balance.low_events.Value, eventsColor);
    }

	/// <summary>
	/// Shows the up arrow for an active buff with positive mod, and the down arrow for one with mod
	/// 0 or below. A duration of 0 or less hides both.
	/// </summary>
	void UpdateBuf(EventBufChange ev)
	{
		if (ev.duration > 0)
		{
			if(ev.mod>0)
			{
				BonusUp.gameObject.SetActive(true);
				BonusDown.gameObject.SetActive(false);
			}
			else
			{
				BonusUp.gameObject.SetActive(false);
				BonusDown.gameObject.SetActive(true);
			}
		}
		else
		{
			BonusUp.gameObject.SetActive(false);
			BonusDown.gameObject.SetActive(false);
		}

	}

    public void HideVideos()
    {
        goBoxVideos.SetActive(false);
    }

    public void ShowVideos()
    {
        goBoxVideos.SetActive(true);
    }

    /// <summary>
    /// Shows or hides the HUD canvas and sends the missions box in or out through its animator. The
    /// opposite trigger is reset first, so one left pending by an earlier call cannot fire after
    /// this one. Notifications come back only inside a house but always hide with the HUD.
    /// </summary>
    public void EnableHUD(bool enable)
    {
        if (enable)
        {
            UIController.instance.ShowCanvasHUD();
			UIController.instance.uiGame.animatorMissions.ResetTrigger("out");
            UIController.instance.uiGame.animatorMissions.SetTrigger("in");
            if (Loader.IsInHouse())
            {
                UIController.instance.uiNotificationsManager.gameObject.SetActive(true);
            }
        }
        else
        {
            UIController.instance.HideCanvasHUD();
			UIController.instance.uiGame.animatorMissions.ResetTrigger("in");
            UIController.instance.uiGame.animatorMissions.SetTrigger("out");
            UIController.instance.uiNotificationsManager.gameObject.SetActive(false);
        }
    }

    // low-score: no enviem la animació al box de misions (aixó ja ho fa un altre metode) 
    // i no fem utlitzem la TL de l'animacio  per ensenyar/amagar el box de missions
    //La TL d'animacio només està pensada per ensenyar/ocultar tot l'HUD
    public void EnableHUDMobile(bool enable)
    {
        // Switches only the canvas and notifications, with EnableHUD's in-house rule, and leaves
        // the missions animator alone.
        if (enable)
        {
            UIController.instance.ShowCanvasHUD();
			if (Loader.IsInHouse())
            {
                ShowNotifications(true);
            }
        }
        else
        {
            UIController.instance.HideCanvasHUD();
            ShowNotifications(false);
        }
    }

    public void ShowNotifications(bool b)
    {
        UIController.instance.uiNotificationsManager.gameObject.SetActive(b);
    }

	public void SetTargetIconTutorialMobile(Transform target)
	{
		targetIconTutorialMobile = target;
	}

	/// <summary>
	/// Places the icon once over the target's screen position; it does not follow the target unless
	/// called again. The viewport point (0 to 1) is shifted to the centre of the parent canvas:
	/// with a 1920 by 1080 canvas, viewport (0.75, 0.25) gives (480, -270), which matches an anchor
	/// at the canvas centre.
	/// </summary>
	public void ShowIconTutorialMobile()
	{	
		if(iconTutorialMobile && targetIconTutorialMobile)
		{
			iconTutorialMobile.gameObject.SetActive(true);
			
			RectTransform canvasRT = transform.parent.GetComponent<RectTransform>();
			Vector2 viewportPosition = Camera.main.WorldToViewportPoint(targetIconTutorialMobile.position);
			Vector2 newMarkerPosition = new Vector2(viewportPosition.x * canvasRT.sizeDelta.x - canvasRT.sizeDelta.x * 0.5f,
													viewportPosition.y * canvasRT.sizeDelta.y - canvasRT.sizeDelta.y * 0.5f);
			iconTutorialMobile.anchoredPosition = newMarkerPosition;
		}
	}

	/// <summary>
	/// Does nothing unless both the icon and the target are set. Hiding also clears the target, so
	/// ShowIconTutorialMobile needs a new SetTargetIconTutorialMobile before it shows again.
	/// </summary>
	public void HideIconTutorialMobile()
	{
		if(iconTutorialMobile && targetIconTutorialMobile)
		{
			iconTutorialMobile.gameObject.SetActive(false);		
			targetIconTutorialMobile = null;
		}
	}

    /// <summary>
    /// True when any one of three listed mobiles is owned; Init, OnEnable and UpdateChannelStatus
    /// use it to enable the publications bar.
    /// </summary>
    private bool IsPublicationBarActive()
    {
        return TechnologyDAO.IsMobileOwned(TechnologyDAO.EMobiles.Blackberry)
            || TechnologyDAO.IsMobileOwned(TechnologyDAO.EMobiles.Iphone)
            || TechnologyDAO.IsMobileOwned(TechnologyDAO.EMobiles.Samsung);
    }

} //class UIGame
