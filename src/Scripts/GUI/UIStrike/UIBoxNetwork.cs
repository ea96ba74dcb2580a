/*
 * Fills one network card for a channel. Fill stores the network, channel, callback and the two
 * shared list buttons, shows the network's rates and monthly conditions, and then looks up the
 * channel's membership including bans. From that it picks one of three states: banned, current
 * member, or joinable/dimmed. OnEntrando and OnSaliendo show or hide the shared buttons for that
 * state, and OnJoinButton acts on it. All three rely on Fill having run.
 */
using DAO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBoxNetwork : MonoBehaviour
{
	//--- MEMBERS ---

	public Image icon;

	public Text title;
	public Text cpm;
	public Text strike_protection;
	public Text banned_text;

	public GameObject events;
	public GameObject encargos;

	public Text req_subs;



	public Text req_message;

	public GameObject cond_views;
	public Text cond_views_num;
	public GameObject cond_subs;
	public Text cond_subs_num;
	public GameObject cond_events;
	public Text cond_events_num;
	public GameObject cond_encargos;
	public Text cond_encargos_num;

	public Button buttonJoin;
	public CanvasGroup vanishEffect;

	public GameObject accessData;
	public GameObject bannedData;
	public GameObject yourNetworkBox;

	Network net;
	Channel channel;
	Network_user netuser;
	OnNetworkJoined callback;

	/// <summary>
	/// True only when Fill found a banned membership for this channel.
	/// </summary>
	bool banned;

	GameObject panelListJoinButton;
	GameObject panelListViewNetworkButton;

	//--- PROPERTIES ---

	//--- EVENTS ---

	//--- METHODS ---

	public void OnEntrando()
	{
		// A member who is not banned sees the view button. A channel with enough subscribers that
		// is not banned sees the join button. Anyone else sees neither.
		if (netuser != null && netuser.Banned == 0)
		{
			panelListViewNetworkButton.SetActive(true);
			panelListJoinButton.SetActive(false);
		}
		else if (channel.Subscribers >= net.Req_min_subs && !banned)
		{
			panelListViewNetworkButton.SetActive(false);
			panelListJoinButton.SetActive(true);
		}
		else
		{
			panelListViewNetworkButton.SetActive(false);
			panelListJoinButton.SetActive(false);
		}
	}

	public void OnSaliendo()
	{
		panelListViewNetworkButton.SetActive(false);
		panelListJoinButton.SetActive(false);
	}

	public void Fill(Network _net,Channel _channel,Network_user _netuser, OnNetworkJoined _callback, GameObject _panelListJoinButton, GameObject _panelListViewNetworkButton)
	{
		net = _net;
		channel = _channel;
		callback = _callback;
		netuser = _netuser;
		panelListJoinButton = _panelListJoinButton;
		panelListViewNetworkButton = _panelListViewNetworkButton;

		title.text = net.Name;
		icon.sprite = NetworkDAO.GetNetworkSprite(_net);

		cpm.text = LocaleManager.formatMoney(net.Cpm);
		strike_protection.text = net.Strike_protection+"%";

		if (net.Cond_events_month > 0)
			events.SetActive(true);
		else
			events.SetActive(false);

		if (net.Cond_encargos_month > 0)
			encargos.SetActive(true);
		else
			encargos.SetActive(false);

		// Each monthly condition above zero shows its row with a short number. At zero, the row is
		// hidden and its text is set to "-".
		if (net.Cond_views_month > 0)
		{
			cond_views_num.text = LocaleManager.formatNumberShort(net.Cond_views_month);
			cond_views.SetActive(true);
		}
		else
		{
			cond_views_num.text = "-";
			cond_views.SetActive(false);
		}

		if (net.Cond_subs_month > 0)
		{
			// Only the subscriber condition objects are checked for null, so they may be left
			// unassigned.
			if (cond_subs != null)
				cond_subs.SetActive(true);

			if (cond_subs_num != null)
				cond_subs_num.text = LocaleManager.formatNumberShort(net.Cond_subs_month);
		}
		else
		{
			if (cond_subs != null)
				cond_subs.SetActive(false);
		}

		if (net.Cond_events_month > 0)
		{
			cond_events_num.text = LocaleManager.formatNumberShort(net.Cond_events_month);
			cond_events.SetActive(true);
		}
		else
		{
			cond_events_num.text = "-";
			cond_events.SetActive(false);
		}

		if (net.Cond_encargos_month > 0)
		{
			cond_encargos_num.text = LocaleManager.formatNumberShort(net.Cond_encargos_month);
			cond_encargos.SetActive(true);
		}
		else
		{
			cond_encargos_num.text = "-";
			cond_encargos.SetActive(false);
		}

		req_subs.text = LocaleManager.formatNumberShort(net.Req_min_subs);

		// The netuser passed to Fill is replaced here by a lookup that also returns banned
		// memberships. This lets the checks below see bans.
		netuser = NetworkDAO.GetNetworkChannelEvenIfBanned(net.Id, channel.Id);


		accessData.SetActive(true);
		bannedData.SetActive(false);
		yourNetworkBox.SetActive(false);


		banned = false;

		if (netuser != null)
		{
			if (netuser.Banned > 0)
			{
				banned = true;
				accessData.SetActive(false);
				bannedData.SetActive(true);
				// The ban lasts 30 from Date_banned, in the units of current_day. For example,
				// banned on day 100 and today 112 gives 30 + 100 - 112 = 18 left.
				banned_text.text = LocaleManager.getLiteral("_button_banned") + "\n" + LocaleManager.formatTimeLeft(30f + netuser.Date_banned - Engine.Get().current_day);
			}
		}

		// A channel with no membership, enough subscribers and current_house at least 3 gets full
		// opacity. A non-banned member gets the your-network box at full opacity. Everything else,
		// such as 5000 subscribers against a 10000 requirement, is dimmed to 0.5.
		if (netuser == null && channel.Subscribers >= net.Req_min_subs && Engine.Get().current_house >= 3)
		{
			vanishEffect.alpha = 1.0f;
		}
		else if (netuser != null && netuser.Banned == 0)
		{
			accessData.SetActive(false);
			bannedData.SetActive(false);
			yourNetworkBox.SetActive(true);
			vanishEffect.alpha = 1.0f;
		}
		else
		{
			vanishEffect.alpha = 0.5f;
		}
	}

	/// <summary>
	/// A member just runs the callback. An eligible, non-banned channel joins and passes the
	/// callback to JoinNetwork. Otherwise the click does nothing.
	/// </summary>
	public void OnJoinButton()
	{
		if (netuser != null && netuser.Banned == 0)
		{
			if (callback != null)
				callback();
		}
		else if (channel.Subscribers >= net.Req_min_subs && !banned)
		{
			NetworkDAO.JoinNetwork(channel.Id_youtuber, channel.Id, net.Id, callback);
		}
	}

	//--- STATICS ---
	//--- STATICS ---
	public delegate void OnNetworkJoined();
}
