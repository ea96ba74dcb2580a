/*
 * Talents screen that shows the active or passive talent panels for the current channel type. In()
 * fills the data and runs the optional callback. It then subscribes to the HUD option, cancel and
 * tab input events and sends an event that clears the talent point notification; OnDisable removes
 * the same four subscriptions. FillData picks the Gaming, Music or Cocina pair of panels and a
 * localized title, then opens the actives tab. Closing is refused while the gamepad controller
 * reports being inside this object or a tutorial is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITalents : UIGenericScreen
{
    public Text titleTalentsChannel;

	public GameObject activesGaming;
	public GameObject activesMusica;
    public GameObject activesCocina;
	public GameObject pasivesGaming;
	public GameObject pasivesMusica;
    public GameObject pasivesCocina;

    public Button activesButton;
    public Button pasivesButton;

	private YoutuberController youtuber;
	private GameObject activesTalent;
	private GameObject pasivesTalent;

    public Button[] ButtonsTabs;

    public GameObject padboxActives;
    public GameObject padboxPasives;

    public UITalents()
    {
        
    }

    public override void OnDisable()
    {
        base.OnDisable();
        InputEventManager.OnHUDOption -= OnHUDOption;
        InputEventManager.OnCancel -= OnButtonClose;
        // Tab right and tab left are routed to the two tab buttons' onClick, so gamepad tabbing
        // runs whatever the buttons are wired to; these removals must match the subscriptions made
        // in In.
        InputEventManager.OnTabRight -= pasivesButton.onClick.Invoke;
        InputEventManager.OnTabLeft -= activesButton.onClick.Invoke;
    }

    protected override void FillData()
    {
        // Nothing is filled while the game is loading, so the panels and title keep their previous
        // state.
        if (Game.instance.loading)
        {
            return;
        }

        

		if (Engine.GetChannelType() == ChannelDAO.ChannelType.Gaming)
		{
            // The title is built from the player_talents_channel literal with its channel_name
            // parameter replaced by the localized channel name.
            titleTalentsChannel.text = LocaleManager.getLiteral("player_talents_channel","channel_name", LocaleManager.getLiteral("channel_gaming"));

            activesTalent = activesGaming;
			pasivesTalent = pasivesGaming;
		}
		else if (Engine.GetChannelType()== ChannelDAO.ChannelType.Music)
		{
            titleTalentsChannel.text = LocaleManager.getLiteral("player_talents_channel", "channel_name", LocaleManager.getLiteral("channel_music"));
            
            activesTalent = activesMusica;
			pasivesTalent = pasivesMusica;
		}

		else if (Engine.GetChannelType()== ChannelDAO.ChannelType.Cocina)
		{
            titleTalentsChannel.text = LocaleManager.getLiteral("player_talents_channel", "channel_name", LocaleManager.getLiteral("channel_cocina"));
            
            activesTalent = activesCocina;
			pasivesTalent = pasivesCocina;
		}

        ToActives();
   
	}

    public void OnHUDOption(UIGame.HUDOptions op)
	{
		// Pressing the Talents HUD option while this screen is subscribed closes it.
		if(op == UIGame.HUDOptions.Talents)
			OnButtonClose ();
	}

	public void OnButtonClose()
	{
        Debug.Log("talento close");
        
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(this.gameObject))
        {
            return;
        }

        if (Engine.Get().tutorial.istutorialActive)
        {
            return;
        }
        // Out runs here only when returning to the previous screen did not already close this one,
        // as the returned bool reports.
        bool close = UIController.instance.HideAndActiveLastScreen();

        if (!close)
        {
            Out();
        }

        // When the screen was opened from the HUD menu, the menu options box is shown again after
        // closing.
        if (UIController.instance.uiGame.fromMenuHud)
        {
            UIController.instance.uiGame.ShowBoxOptions();
        }
    }

	public override void In(UIGenericScreen.delegate_InFinished callback = null)
	{
		base.In();
        FillData();
		if(callback != null) callback();
		InputEventManager.OnHUDOption += OnHUDOption;
        InputEventManager.OnCancel += OnButtonClose;
        InputEventManager.OnTabRight += pasivesButton.onClick.Invoke;
        InputEventManager.OnTabLeft += activesButton.onClick.Invoke;

        // Opening the screen clears the pending talent point notification.
        EventDisableNotification notification_event = new EventDisableNotification(UINotification.EType.TALENT_POINT);
        EventMessagingManager.TriggerEvent(notification_event);
    }

    public override void Out(UIGenericScreen.delegate_OutFinished callback = null)
	{
        base.Out();
        if (callback != null) callback();
    }

    public void ToActives()
    {
		// ButtonsTabs needs at least two entries: index 0 is the actives tab and index 1 the
		// passives tab, and the button of the tab being shown is made non-interactable.
		GamepadGUIController.instance.SetFirstItem(null);
        pasivesTalent.SetActive(false);
        activesTalent.SetActive(true);
        ButtonsTabs[0].interactable = false;
        ButtonsTabs[1].interactable = true;

        padboxActives.SetActive(true);
        padboxPasives.SetActive(false);
    }

    public void ToPasives()
    {
        
		GamepadGUIController.instance.SetFirstItem(null);
        activesTalent.SetActive(false);
        pasivesTalent.SetActive(true);
        ButtonsTabs[0].interactable = true;
        ButtonsTabs[1].interactable = false;
        padboxActives.SetActive(false);
        padboxPasives.SetActive(true);
    }

   

}
