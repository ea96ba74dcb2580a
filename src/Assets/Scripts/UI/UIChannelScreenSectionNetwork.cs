/*
 * Network section of the channel screen, switching between a list of every network and a detail
 * panel for the network the channel belongs to. FillData shows the section only from house 3 on;
 * FillPanel then re-reads the membership and falls back to the list when there is none. List and
 * member rows are instantiated from prefabs into containers, which are cleared first. While
 * enabled, the component handles Alt1 and Alt2 input, which abandon the network or return to the
 * list; both do nothing unless the detail panel is showing. Leaving a network may cost a fee,
 * marks the membership banned and raises an update event.
 */
using UnityEngine;
using System.Collections;
using DAO;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIChannelScreenSectionNetwork : UIChannelScreenSection 
{
	public ScrollRect scroll;

	public GameObject panelList;
	public GameObject panelNetwork;
    public GameObject panelNoNetworksUnlocked;
    public GameObject PADBox;

	public GameObject panelListButton;
	public GameObject panelAbandonNetworkButton;
	public GameObject panelListJoinButton;
	public GameObject panelListViewNetworkButton;

    public GameObject YourNetWorkButton;

    public GameObject boxNetworkPrefab;
	public Transform networksContainer;

	Channel channel;
	/// <summary>
	/// The channel's membership record, or null when it has none; it is re-read in FillData and
	/// again on every FillPanel.
	/// </summary>
	Network_user netuser;

	public GameObject boxMemberPrefab;
	public Transform membersContainer;

	#region Network data minipanel
    [Header("Network data")]
    public Image icon;
    public Text title;

    public Sprite[] network_icons;
    public Text cpm;
    public Text strike_protection;
    public GameObject events;
    public GameObject encargos;

    public GameObject cond_views;
    public Text cond_views_num;
    public GameObject cond_subs;
    public Text cond_subs_num;
    public GameObject cond_events;
    public Text cond_events_num;
    public GameObject cond_encargos;
    public Text cond_encargos_num;
    #endregion

    #region Network stats minipanel
    [Header("Network stats")]
    public Text stats_views;
    public Text stats_subs;
    public Text stats_videos;
    public Text stats_money;

    public Image bgNetworkObjectiveViews;
    public Image bgNetworkObjectiveSubs;
    public Image bgNetworkObjectiveEvents;
    public Image bgNetworkObjectiveEncargos;
    public Color colorMonthlyObjective;

    #endregion


    public UIChannelScreenSectionNetwork() { }
	
    #region MonoBehaviour methods
    /// <summary>
    /// Pairs with OnEnable, so the input handlers are attached only while this section is enabled
    /// and are not added twice.
    /// </summary>
    void OnDisable()
    {
        InputEventManager.OnAlt1 -= ButtonAbandonarNetwork;
        InputEventManager.OnAlt2 -= ButtonBackToList;

    }

    void OnEnable() {

		InputEventManager.OnAlt1 += ButtonAbandonarNetwork;
		InputEventManager.OnAlt2 += ButtonBackToList;
	}

    #endregion
    
    #region private methods

    /// <summary>
    /// Only active children are destroyed, so inactive children in the container are kept; Unity's
    /// Destroy takes effect at the end of the frame.
    /// </summary>
    private void DeleteChildren(Transform t)
    {
        List<GameObject> a = new List<GameObject>();

        foreach (Transform child in t)
        {
            a.Add(child.gameObject);
        }

        a.ForEach(child =>
        {
            if (child.activeSelf)
            {
                Destroy(child);
            }
        });
    }


    /// <summary>
    /// Below house 3 the locked panel is shown and nothing is filled; PADBox is null-checked only
    /// on this branch.
    /// </summary>
    public override void FillData(Channel _channel, bool findInfraction=false) 
	{
		this.channel = _channel;
		netuser = NetworkDAO.GetNetworkChannel(channel.Id);

        int curHouse = Engine.Get().current_house;
        if (curHouse >= 3)
        {
            panelNoNetworksUnlocked.SetActive(false);
            PADBox.SetActive(true);
            FillPanel(netuser == null);
        }
        else
        {
            panelNoNetworksUnlocked.SetActive(true);
            if (PADBox != null)
            {
                PADBox.SetActive(false);
            }
        }

        // The shortcut to the channel's own network is visible only when a membership record
        // exists.
        if (netuser!=null)
        {
            YourNetWorkButton.SetActive(true);
        }
        else
        {
            YourNetWorkButton.SetActive(false);
        }

        scroll.verticalScrollbar.value = 1;
	}

	/// <summary>
	/// Passing false still shows the list when the refreshed membership is null, so callers can
	/// request the detail view without checking first.
	/// </summary>
	public void FillPanel(bool list_panel)
	{
        //al volver actualizamos por si hemos dejado la red
        netuser = NetworkDAO.GetNetworkChannel(channel.Id);

        if (!list_panel)
		{
            if (netuser==null)
            {
                list_panel = true;
            }
		}

		// Both panel fills end by resetting the vertical scrollbar, and FillPanel resets it again.
		if (list_panel)
		{
			FillListPanel();
		}
		else
		{
			FillNetworkPanel();
		}

        scroll.verticalScrollbar.value = 1;
    }

	void FillListPanel()
	{
		panelList.SetActive(true);
		panelNetwork.SetActive(false);

		panelListButton.SetActive(false);
		panelAbandonNetworkButton.SetActive(false);

		DeleteChildren(networksContainer);
		
		Networks networks = NetworkDAO.GetNetworks();

        // Gamepad focus goes to the first network box unless one of them is the channel's current
        // network, which takes precedence.
        GameObject firstObject = null;

        for (int i = 0; i < networks.Count; i++)
		{
			GameObject b = createNetwork(networks[i], i);
            if (firstObject==null)
            {
                firstObject = b;
            }
            // Only a non-banned membership moves focus, so a network that was left does not keep
            // it.
            if (netuser!=null && netuser.Banned==0 && networks[i].Id == netuser.Id_network)
            {
                firstObject = b;
            }
		}

        GamepadGUIController.instance.ResetPanel();

        // Focus and scroll are applied 0.5 seconds later by a coroutine run on
        // UIController.instance.
        UIController.instance.StartCoroutine(Utils.DelayedFunction(() =>
        {
            scroll.verticalScrollbar.value = 1;
            GamepadGUIController.instance.SetFirstItem(firstObject.GetComponent<UIBoxNetwork>().buttonJoin);
        }, 0.5f));
        
    }

	void FillNetworkPanel()
	{
		panelList.SetActive(false);
		panelNetwork.SetActive(true);

		panelListButton.SetActive(true);
		panelAbandonNetworkButton.SetActive(true);

		DeleteChildren(membersContainer);

		// Each member row is built by its own coroutine on UIController.instance, so rows can
		// finish filling in any order.
		Network_users members = NetworkDAO.GetNetworkMembers(this.netuser.Id_network);

		for (int i=0; i<members.Count; i++)
		{
			UIController.instance.StartCoroutine(cFillMemberItem(members[i], i));
		}

        Network network = NetworkDAO.GetNetwork(netuser.Id_network);

        title.text = network.Name;
        icon.sprite = network_icons[network.Id - 1];

        cpm.text = LocaleManager.formatMoney(network.Cpm, 0);
        strike_protection.text = network.Strike_protection + "%";

        events.SetActive(network.Cond_events_month > 0 ? true : false);
        encargos.SetActive(network.Cond_encargos_month > 0 ? true : false);

        if (network.Cond_views_month > 0)
        {
            cond_views.SetActive(true);
            cond_views_num.text = LocaleManager.formatNumberShort(netuser.Month_views) + " / " + LocaleManager.formatNumberShort(network.Cond_views_month);
        }
        else
        {
            cond_views.SetActive(false);
        }
        
        if (network.Cond_subs_month > 0)
        {
            if (cond_subs != null)
            {
                cond_subs.SetActive(true);
            }
            
            if (cond_subs_num != null)
            {
                cond_subs_num.text = LocaleManager.formatNumberShort(netuser.Month_subs) + " / " + LocaleManager.formatNumberShort(network.Cond_subs_month);
            }
        }
        else
        {
            if (cond_subs != null)
            {
                cond_subs.SetActive(false);
            }
        }

        if (network.Cond_events_month > 0)
        {
            cond_events.SetActive(true);
            cond_events_num.text = LocaleManager.formatNumberShort(netuser.Month_events) + " / " + LocaleManager.formatNumberShort(network.Cond_events_month);
        }
        else
        {
            cond_events.SetActive(false);
        }

        if (network.Cond_encargos_month > 0)
        {
            cond_encargos.SetActive(true);
            cond_encargos_num.text = LocaleManager.formatNumberShort(netuser.Month_encargos) + " / " + LocaleManager.formatNumberShort(network.Cond_encargos_month);
        }
        else
        {
            cond_encargos.SetActive(false);
        }


        //cambiar el color de fondo del cuadro del objetivo
        bgNetworkObjectiveViews.color = Color.white;
        bgNetworkObjectiveSubs.color = Color.white;
        bgNetworkObjectiveEvents.color = Color.white;
        bgNetworkObjectiveEncargos.color = Color.white;
        int idBox=NetworkDAO.NetworkCondition(network);
        switch (idBox)
        {
            case 0:
                bgNetworkObjectiveViews.color = colorMonthlyObjective;
                    break;
            case 1:
                bgNetworkObjectiveEvents.color = colorMonthlyObjective;
                    break;
            case 2:
                bgNetworkObjectiveEncargos.color = colorMonthlyObjective;
                    break;
        }

        // Network-wide monthly totals come back as a Network_user record, looked up by the network
        // id.
        Network_user stats = NetworkDAO.GetNetworkStats(network.Id);

        stats_views.text = LocaleManager.formatNumberShort(stats.Month_views);
        stats_subs.text = LocaleManager.formatNumberShort(stats.Month_subs);
        stats_videos.text = LocaleManager.formatNumberShort(stats.Month_videos);
        stats_money.text = LocaleManager.formatMoneyShort(stats.Month_money);
        GamepadGUIController.instance.ResetPanel();
        scroll.verticalScrollbar.value = 1;
    }

	/// <summary>
	/// Instantiates the row, then waits for its Fill, which shows position i + 1.
	/// </summary>
	IEnumerator cFillMemberItem(Network_user user, int i)
	{
		UIBoxMember box=GetMemberBoxItem(i);

		yield return UIController.instance.StartCoroutine(box.Fill(i+1, user));
	}

	UIBoxMember GetMemberBoxItem(int i)
	{
		GameObject box = (GameObject) Instantiate(boxMemberPrefab, Vector3.zero, Quaternion.identity);
		box.transform.SetParent(membersContainer, false);
		box.SetActive(true);
		return box.GetComponent<UIBoxMember>();
	}

	/// <summary>
	/// Each list box receives networkJoined as its callback, and its join button is renamed with
	/// the box index.
	/// </summary>
	GameObject createNetwork(Network net, int i)
	{
		GameObject box = (GameObject) Instantiate(boxNetworkPrefab, Vector3.zero, Quaternion.identity);
		box.transform.SetParent(networksContainer, false);
		box.SetActive(true);
		box.GetComponent<UIBoxNetwork>().Fill(net, channel, netuser, networkJoined, panelListJoinButton, panelListViewNetworkButton);
        box.GetComponent<UIBoxNetwork>().buttonJoin.name = "ButtonFalta" + i;
        return box;
	}

	/// <summary>
	/// FillPanel refreshes netuser before the shortcut button is toggled, so the button reflects
	/// the membership after joining.
	/// </summary>
	void networkJoined()
	{
		FillPanel(false);
        if (netuser != null)
        {
            YourNetWorkButton.SetActive(true);
        }
        else
        {
            YourNetWorkButton.SetActive(false);
        }
    }
    #endregion


    /// <summary>
    /// Ignored unless the detail panel is showing, since Alt2 triggers it from anywhere in the
    /// section.
    /// </summary>
    public void ButtonBackToList()
	{
		Debug.Log("back to list");
		if (!panelNetwork.activeSelf)
			return;

		FillPanel(true);
	}

	public void ButtonAbandonarNetwork()
	{
		Debug.Log("abandonar");
		if (!panelNetwork.activeSelf)
			return;

        // The fee grows with the network id: network 1 costs 0, network 3 costs (3 - 1) * 1000 =
        // 2000.
        int moneyMulta = 0;
        string msg = string.Empty;
        moneyMulta = (int)(netuser.Id_network-1)*1000;
        msg = LocaleManager.getLiteral("_confirm_abandon_network");
        if(moneyMulta > 0){
            msg += " " +LocaleManager.getLiteral("_confirm_change_network_indemnizacion", "money", LocaleManager.formatMoney(moneyMulta));
        }

        UIController.instance.ShowConfirmPopup(msg, LocaleManager.getLiteral("_aceptar").ToString(), LocaleManager.getLiteral("_cancelar"), delegate(bool ok) 
		{
			if (ok)
			{
                // A zero fee skips SpendMoney; when SpendMoney returns false, nothing is changed.
                if (moneyMulta == 0 || Engine.Get().SpendMoney(moneyMulta)){
                    Engine.Get().storyFactory.RemovePendingNetworkStories(true);
                    // Leaving is recorded as a ban with the current day and saved, rather than
                    // deleting the membership.
                    netuser.Banned = 1;
                    netuser.Date_banned = Engine.Get().current_day;
                    netuser.Save();

                    FillPanel(true);
                    Debug.Log("lanzamos un evento de refresh de la net");
                    EventUpdateNewNetwork evt = new EventUpdateNewNetwork();
                    EventMessagingManager.TriggerEvent(evt);
                    YourNetWorkButton.SetActive(false);
                }
			}
		});
	}



}
