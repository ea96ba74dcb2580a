/*
 * Shows the information screen for one channel as a row of tabs, each a UIChannelScreenSection. In
 * clears the per-tab init flags, fills the current tab and subscribes to the input events that
 * OnDisable removes again. Tab changes from buttons, shoulder input or a deferred request move
 * current_tab, fire the slide animation and refill after a short delay. Section changes pick
 * another channel from the channel list and refill at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIChannelScreen : UIGenericScreen,IScrollable
{
	//--- MEMBERS ---

	public UIGame.HUDOptions channelType;

	public Animator animPanelTabs;
	/// <summary>
	/// Indexed in step with ButtonsTabs, which needs at least as many entries. The tab at
	/// current_tab is the only active one, and its button is made non-interactable.
	/// </summary>
	public UIChannelScreenSection[] tabs;

	public Button[] ButtonsTabs;

	public GameObject VideoScroll;

	private DAO.Channel channel;
	/// <summary>
	/// Static, so the chosen tab and channel index outlive closing and reopening the screen and are
	/// shared by every instance.
	/// </summary>
	public static int current_tab = 0;
	public static int current_section = 0;

	public string old_name;
	private bool[] tabs_init;


	public bool findInfraction = false;

	/// <summary>
	/// When set, the next OnEnable runs the delayed right-tab move and clears the flag. Coroutines
	/// only start on an active object, which OnEnable guarantees.
	/// </summary>
	public bool lateChange = false;

	void OnEnable()
	{
		if (lateChange)
		{
			LateRBCLick();
			lateChange = false;
		}
	}

	public override void OnDisable()
	{
		base.OnDisable();



		InputEventManager.OnHUDOption -= OnHUDOption;
		InputEventManager.OnCancel -= OnButtonClose;

		InputEventManager.OnTabRight -= RBClick;
		InputEventManager.OnTabLeft -= LBClick;
	}

	public void ChannelNameChangedEnd()
	{
		Debug.Log("ChannelNameChangedEnd "+ old_name+" "+channel.Name);

		if (channel.Name != old_name)
		{
			for (int i = 0; i < tabs.Length; i++)
			{
				tabs[i].force_update = true;
			}

			FillData();
		}
	}

	//--- PROPERTIES ---

	//--- EVENTS ---

	//--- METHODS ---

	override protected void FillData()
	{
		if (Game.instance.loading)
			return;

		List<DAO.Channel> channels = ChannelDAO.getChannelsList();


		// current_section indexes the list returned by ChannelDAO, so it must stay below the
		// channel count.
		channel = channels[current_section];

		old_name = channel.Name;

		for (int i = 0; i < tabs.Length; i++)
		{
			tabs[i].gameObject.SetActive(false);
			ButtonsTabs[i].interactable = true;
		}

		for (int i = 0; i < tabs.Length; i++)
		{
			if (current_tab == i)
			{
				tabs[i].gameObject.SetActive(true);
				// A tab's first visit since In fills it with the channel and the findInfraction
				// flag. Later visits keep its contents and only reset the gamepad panel.
				if (tabs_init[i]==false)
				{
					tabs[i].FillData(channel,findInfraction);
					tabs_init[i] = true;
				}
				else
				{
					if (GamepadGUIController.instance != null)
					{
						GamepadGUIController.instance.ResetPanel();
					}
					else
					{
						Debug.LogError("GamepadGUIController NULL! en " + gameObject.name);
					}
				}
				ButtonsTabs[i].interactable = false;
			}
			else
			{
				tabs[i].gameObject.SetActive(false);
				ButtonsTabs[i].interactable = true;
			}
		}

		if (findInfraction == true)
			findInfraction = false;
	}


	public void RBClick()
	{
		if (current_tab<tabs.Length-1)
		{
			current_tab++;
			animPanelTabs.SetTrigger("Right");

			StartCoroutine(DelaySwitchTabData());
		}
	}

	public void LBClick()
	{
		if (current_tab>0)
		{
			current_tab--;
			animPanelTabs.SetTrigger("Left");

			StartCoroutine(DelaySwitchTabData());
		}
	}

	public void LateRBCLick()
	{
		StartCoroutine(DelayLateRBCLick());
	}

	IEnumerator DelayLateRBCLick()
	{
		yield return new WaitForSeconds(0.25f);

		if (current_tab<tabs.Length-1)
		{
			current_tab++;
			animPanelTabs.SetTrigger("Right");

			StartCoroutine(DelaySwitchTabData());
		}
	}

	IEnumerator DelaySwitchTabData()
	{
		yield return new WaitForSeconds(0.08f);
		FillData();
	}

	public void OnButtonTabClicked(int i)
	{

		if (i == current_tab)
		{
			return;
		}

		// Slide direction follows the index: going from tab 2 to tab 0 triggers Left, and from 0
		// to 2 triggers Right.
		if (i<current_tab)
		{
			animPanelTabs.SetTrigger("Left");
		}
		else
		{
			animPanelTabs.SetTrigger("Right");
		}

		current_tab = i;

		StartCoroutine(DelaySwitchTabData());



	}

	public void OnButtonSectionClicked(int i)
	{
		if (i==current_section)
		{
			return;
		}

		current_section = i;

		FillData();
	}

	public void OnHUDOption(UIGame.HUDOptions op)
	{
		if (op == channelType)
		{
			OnButtonClose();
		}
	}

	public void OnButtonClose()
	{
		// Closing is ignored while the gamepad controller is inside an item of this screen or a
		// tutorial is active. Out runs only when no earlier screen was restored.
		if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
			return;

		if (Engine.Get().tutorial.istutorialActive)
			return;

		bool returnToLastScreen = UIController.instance.HideAndActiveLastScreen();

		if (returnToLastScreen == false)
		{
			Out();
		}

		if (UIController.instance.uiGame.fromMenuHud)
		{
			UIController.instance.uiGame.ShowBoxOptions();
		}
	}

	//--- INTERFACES ---

	public void ScrollDown()
	{
	}

	public void ScrollUp()
	{
	}

	//--- STATICS ---
	override public void In(UIGenericScreen.delegate_InFinished callback = null)
	{
		if (tabs_init == null)
		{
			tabs_init = new bool[tabs.Length];
		}
		for (int i = 0; i < tabs.Length; i++)
		{
			tabs_init[i] = false;
		}

		FillData();
		base.In();

		if (callback != null)
			callback();

		// Each In adds these handlers and OnDisable removes them. A second In without a disable in
		// between would add every handler twice.
		InputEventManager.OnHUDOption += OnHUDOption;
		InputEventManager.OnCancel += OnButtonClose;

		InputEventManager.OnTabRight+=RBClick;
		InputEventManager.OnTabLeft+=LBClick;
	}

	override public void Out(UIGenericScreen.delegate_OutFinished callback = null)
	{


		base.Out();

		if (callback != null)
			callback();
	}

	public void ButtonOpenHelp()
	{

	}
}
