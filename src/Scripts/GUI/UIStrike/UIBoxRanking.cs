/*
 * Fills one ranking row for a youtuber and channel. Init is an iterator that must be run by a
 * coroutine. On the first call only, it sets the youtuber, friendship, name, avatar and
 * channel-type icon. Every call refreshes the channel name and position, compares the position
 * with the stored previous rank to show an arrow, saves the new rank, and shows the channel's
 * network or a no-network marker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DAO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBoxRanking : MonoBehaviour
{
	//--- MEMBERS ---

	public Text number;

	public Text nombre;
	public Text nombreCanal;
	public Image avatar;

	public Text numViews;
	public Text numSubs;

	public GameObject dontNetworkGo;

	public GameObject networkTitle;

	public Image networkIcon;
	public Text networkName;
	public Sprite[] network_icons;

	public GameObject arrowUp;
	public GameObject arrowDown;
	public Image channelTypeIcon;
	public Sprite[] channelTypeSprites;



	YoutuberController youtuber;

	Friend_data friendship;

	public Color highlightedColor;
	private bool initialized = false;

	//--- PROPERTIES ---

	//--- EVENTS ---

	//--- METHODS ---

	public IEnumerator Init(int num, YoutuberController y, Channel ch)
	{
		// The previous rank is read before it is overwritten and saved below. 0 means never
		// ranked, so no arrow is shown. A smaller number is a better place: going from 7 to 4
		// shows the up arrow, and from 4 to 7 the down arrow.
		long last_ranking_calculed = y.data.Last_ranking_calculed;

		if (!initialized)
		{
			youtuber = y;

			friendship = FriendData.GetByYoutuber(youtuber.GetID());

			nombre.text = y.name;
			Game.instance.youtubeGen.GetPhoto(youtuber, (sprite, extra_data) =>
			{
				if (avatar!=null)
					avatar.sprite = sprite;

			});

			// An out-of-range type leaves the previous icon in place.
			if (ch.Type >= 0 && ch.Type < channelTypeSprites.Length)
			{
				channelTypeIcon.sprite = channelTypeSprites[ch.Type];
			}

			initialized = true;
		}


		nombreCanal.text = ch.Name;

		int new_pos = num;

		number.text = "# " + LocaleManager.formatNumberShort(new_pos);

		if (y.data.Last_ranking_calculed!=new_pos)
		{
			y.data.Last_ranking_calculed = new_pos;
			y.Save();
		}

		if (last_ranking_calculed==0)
		{
			arrowUp.SetActive(false);
			arrowDown.SetActive(false);
		}
		else if (last_ranking_calculed>new_pos)
		{
			arrowUp.SetActive(true);
			arrowDown.SetActive(false);
		}
		else if (last_ranking_calculed<new_pos)
		{
			arrowUp.SetActive(false);
			arrowDown.SetActive(true);
		}
		else
		{
			arrowUp.SetActive(false);
			arrowDown.SetActive(false);
		}

		Network_user final_net = NetworkDAO.GetNetworkChannel(ch.Id);

		if (final_net != null)
		{
			dontNetworkGo.SetActive(false);
			networkTitle.SetActive(true);
			Network network = NetworkDAO.GetNetwork(final_net.Id_network);

			networkIcon.gameObject.SetActive(true);
			// Icons are ordered by network id, starting at 1: id 1 uses index 0.
			networkIcon.sprite = network_icons[network.Id - 1];

			networkName.gameObject.SetActive(true);
			networkName.text = network.Name;
		}
		else
		{
			dontNetworkGo.SetActive(true);
			networkTitle.SetActive(false);

			networkIcon.gameObject.SetActive(true);
			networkName.gameObject.SetActive(false);
		}

		numSubs.text = LocaleManager.formatNumberShortDigits(ch.Subscribers, 0, 4);
		numViews.text = LocaleManager.formatNumberShortDigits(ch.Views, 0, 5);

		yield break;
	}

	public void ButtonAddSocial()
	{
		// Uses the friendship looked up on the first Init.
		Game.instance.GetEngine().npc.PerformAction(null, null, FriendData.EFriendActions.FollowFB, null, friendship, PlayerTalkState.ETalkSubject.None, 1);
	}

	public void ButtonVerPerfil()
	{
		Game.instance.ShowProfile(youtuber);
	}
}
