/*
 * Fills one member row from a Network_user by looking up its youtuber and channel by id, shows the
 * user's monthly views and subscribers in short form, and loads the avatar asynchronously.
 * ButtonVerPerfil uses the controller built here, so Fill must run first.
 */
using System.Collections;
using System.Collections.Generic;
using DAO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBoxMember : MonoBehaviour
{
	//--- MEMBERS ---

	public Text number;

	public Text nombre;
	public Text channelName;
	public Image avatar;

	public Text numViews;
	public Text numSubs;

	YoutuberController youtuber;

	Friend_data friendship;
	Channel channel;

	//--- METHODS ---

	public IEnumerator Fill(int num, Network_user user)
	{
		// Fill is an iterator, so none of this runs until the enumerator is advanced, for example
		// by StartCoroutine. All of the work finishes in that first step.
		Youtuber b = DAOExcel.Youtuber.getByid(user.Id_youtuber);
		Channel c = DAOExcel.Channel.getByid(user.Id_channel);


		youtuber = new YoutuberController();
		youtuber.Init(b);


		nombre.text = b.Name;
		channelName.text = c.Name;
		number.text = LocaleManager.formatNumberShort(num);

		numSubs.text = LocaleManager.formatNumberShort(user.Month_subs);
		numViews.text = LocaleManager.formatNumberShort(user.Month_views);

		Game.instance.youtubeGen.GetPhoto(youtuber, (sprite, extra_data) =>
		{
			if (avatar!=null)
				avatar.sprite = sprite;
		});

		yield break;
	}


	public void ButtonVerPerfil()
	{
		Game.instance.ShowProfile(youtuber);
	}
}
