/*
 * Fills the info section of a channel screen with the channel's totals, a status icon, a three-row
 * ranking slice around the player, strike penalties, the most-viewed video and the channel's
 * network membership. FillData stores the channel and then calls FillPenalties, FillBestVideo and
 * FillNetwork, which all read that field, so they must run after it is set. Thumbnails and avatars
 * come back through callbacks and are assigned whenever they arrive. The button handlers depend on
 * arrays built during filling: ButtonResolveClicked reads video_ids_strike and ButtonVerPerfil
 * reads youtubers_ranking.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DAO;
using System.Linq;

public class UIChannelScreenSectionInfo : UIChannelScreenSection 
{
	public Text subs;
	public Text views;
	public Text money;
	public Image subs_status;
	public Sprite[] status_icons;	

	public Text[] rankingAlias;
	public Text[] rankingChannel;
	public Text[] rankingNumber;
	public Text[] rankingLevel;
	public Text[] rankingSubs;
	public Image[] rankingAvatar;

	public Text[] strikeResolveVideoTitles;
	public GameObject[] strikeResolveButtons;
	public Image[] strikeResolveImages;

	/// <summary>
	/// Ids of the channel's striked videos, sized to the strike count; entry i belongs to strike
	/// button i and is what ButtonResolveClicked passes to the resolve popup.
	/// </summary>
	long[] video_ids_strike;

	public GameObject no_penalties;

	Channel channel;

	public Image best_video_image;
	public Text best_video_title;
	public Text best_video_type;
	public Text best_video_views;
	public Text best_video_subs;
	public Text best_video_money;
	public GameObject goBoxBestVideo;

    [Header("Network data")]
    public GameObject has_network;
    public GameObject do_not_has_network;
    public Text no_network_message;

    public Sprite[] network_icons;
    public Image icon;
    public Text title;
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

    /// <summary>
    /// Controllers for the ranking rows, in row order, so ButtonVerPerfil can open the profile for
    /// a row index.
    /// </summary>
    List<YoutuberController> youtubers_ranking;

    public GameObject xbutton_info;
    public Text xbutton_text;

    public UIChannelScreenSectionInfo() { }
	
	
    #region private methods
    
	public override void FillData(Channel _channel, bool findInfraction=false) 
	{
		this.channel = _channel;

#region  info
		// Earnings shown here are the sum of Money over every video of the channel, not a stored
		// channel total.
		Videos videos = new Videos();
		videos.FillData(o => o.Id_channel == channel.Id);

		float ganancias=0;

		foreach(Video v in videos)
		{
            ganancias += v.Money;
            
		}


		this.subs.text = LocaleManager.formatNumberShortDigits(this.channel.Subscribers, 0);
		this.views.text = LocaleManager.formatNumberShortDigits(this.channel.Views, 0);
		this.money.text = LocaleManager.formatMoneyShortDigits(ganancias, 0);

#endregion

#region 
		// Maps Status (read as 0-100) onto the icon array, for example Status 55 with 4 icons
		// gives floor(2.2) = 2, and Status 100 gives 4, which is clamped to 3.
		int new_status = Mathf.Clamp((int) Mathf.Floor(channel.Status / 100f * status_icons.Length), 0, status_icons.Length-1);

		// A channel with no subscribers always gets the last icon, whatever its Status.
		if (channel.Subscribers==0)
		{
			new_status = status_icons.Length - 1;
		}
		subs_status.sprite = status_icons[new_status];
#endregion

#region ranking
		// my_ranking is one less than GetRanking, and the list is read from offset my_ranking - 2,
		// so with GetRanking returning 10 the rows come from offset 7 and are numbered 8, 9, 10.
		int my_ranking = YoutuberDAO.GetRanking(Engine.Get().youtuber.data) - 1;
		youtubers_ranking = new List<YoutuberController>();

		// Raising my_ranking to 2 keeps the offset from going negative; GetRanking of 1 or 2 shows
		// offset 0 with rows numbered 1, 2, 3.
		if (my_ranking <= 1)
			my_ranking = 2;

        List<Channel> rankingList = ChannelDAO.GetBestChannelsList(my_ranking - 2, 3);

        // The row count comes from rankingAlias, and rankingList is indexed with it directly, so
        // the list must hold at least that many channels.
        for (int i = 0; i < rankingAlias.Length; i++)
        {
            Channel c = rankingList[i];
            Youtuber youtuber = DAOExcel.Youtuber.getByid(c.Id_youtuber);

            rankingNumber[i].text = (i + my_ranking - 1).ToString();
            rankingChannel[i].text = System.Object.ReferenceEquals(c, null) ? string.Empty : c.Name;
            rankingAlias[i].text = youtuber.Name;
            rankingLevel[i].text = "" + youtuber.Main_level;
            rankingSubs[i].text = LocaleManager.formatNumberShort(c.Subscribers, 2);
            YoutuberController yt = new YoutuberController();
            yt.Init(youtuber);
            youtubers_ranking.Add(yt);

            // The for variable is shared by every iteration in C#, so a per-iteration copy lets
            // each photo callback write to its own avatar slot.
            int newindex = i;
            Game.instance.youtubeGen.GetPhoto(yt, (Sprite s, UnityEngine.Object d) =>
            {
                // The photo may arrive later, so the array and the slot are checked before use.
                if (rankingAvatar!=null && rankingAvatar[newindex] != null)
                    rankingAvatar[newindex].sprite = s;
            });
        }

		

        #endregion

        if (xbutton_info != null) {
			xbutton_info.SetActive (false);
		}

        // These three read this.channel, so they have to follow the assignment at the top of
        // FillData.
        FillPenalties();
		FillBestVideo();
        FillNetwork();

        // Gamepad navigation is reset only after every part of the section has been filled;
        // without a controller, an error is logged instead.
        if (GamepadGUIController.instance != null)
        {
            GamepadGUIController.instance.ResetPanel();
        }
        else
        {
            Debug.LogError("GamepadGUIController NULL! en " + gameObject.name);
        }
	}

    private void FillBestVideo()
    {
	    // The comparison puts p2 before p1, so the list is sorted by views in descending order and
	    // element 0 is the most-viewed video.
	    Videos videos = new Videos();
		videos.FillData(o => o.Id_channel == channel.Id, 
			delegate(DAO.Video p1, DAO.Video p2)
		{
			int compareViews = p2.Views.CompareTo(p1.Views);
			return compareViews;
		});

		if (videos.Count>0)
		{
			// Titles are cut to 30 characters with "..." appended.
			best_video_title.text = LocaleManager.Truncate(videos[0].Title, 30, "...");
			best_video_type.text = LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(videos[0].Video_type));
			best_video_subs.text = LocaleManager.formatNumberShort(videos[0].Subscribers, 0);
			best_video_views.text = LocaleManager.formatNumberShort(videos[0].Views,0);
			best_video_money.text = LocaleManager.formatMoneyShort(videos[0].Money,0);

			Video_type vt = VideoMaker.getVideoType((VideoMaker.VideoType)(int)videos[0].Video_type);
            YoutuberController ytb = YoutuberDAO.GetYoutuberController((int)videos[0].Id_youtuber);

			// The thumbnail arrives as a Texture through a callback and is wrapped in a
			// centre-pivot sprite; the cast requires it to be a Texture2D.
			VideoCaratulaGenerator.Instance.GetCaratulaForVideo(ytb, videos[0], this, delegate(Texture tex, System.Object data)
			{
                Sprite finalSprite = Sprite.Create((Texture2D)tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                best_video_image.sprite = finalSprite;

            });
			
		}
		else
		{
			// With no videos, the whole best-video box is hidden and its fields are left
			// untouched.
			goBoxBestVideo.SetActive(false);
		}
    }
    
    private void FillPenalties()
    {
	    // Strikes are shown one per button; strikes beyond the button count get no button, and
	    // buttons beyond the strike count are hidden.
	    Videos videos = ChannelDAO.GetStrikedVideos(this.channel.Id);
		
		video_ids_strike = new long[videos.Count];

		for(int i = 0; i < strikeResolveButtons.Length; i++)
		{
			if(i >= videos.Count)
			{
				strikeResolveButtons[i].SetActive(false);
			}
			else
			{
				strikeResolveButtons[i].SetActive(true);
				video_ids_strike[i] = videos[i].Id;
				strikeResolveVideoTitles[i].text = videos[i].Title;
                YoutuberController yt = YoutuberDAO.GetYoutuberController((int)videos[i].Id_youtuber);

                YoutuberController ytb = YoutuberDAO.GetYoutuberController((int)videos[i].Id_youtuber);
				// Copy of i for the thumbnail callback, so each strike's image lands in its own
				// slot.
				int imageIndex = i;
				VideoCaratulaGenerator.Instance.GetCaratulaForVideo(ytb, videos[i], this, delegate(Texture tex, System.Object data)
				{
					Sprite finalSprite = Sprite.Create((Texture2D)tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					strikeResolveImages[imageIndex].sprite = finalSprite;
				});
			}
		}

		//no hay multas
		if (videos.Count > 0)
		{
			no_penalties.SetActive(false);
		}
		else
		{
			no_penalties.SetActive(true);
		}

        // Publishes the strike count on ChannelDAO's static field each time penalties are
        // refilled, including after a resolve.
        ChannelDAO.num_strikes = videos.Count;
    }

    private void FillNetwork()
    {
        Network_user network_user = NetworkDAO.GetNetworkChannel(channel.Id);


        // Exactly one of the two panels is active, depending on whether the channel has a network
        // record.
        has_network.SetActive(network_user != null);
        do_not_has_network.SetActive(network_user == null);

        if (network_user != null)
        {
            Network network = NetworkDAO.GetNetwork(network_user.Id_network);

            title.text = network.Name;
            // Icons are indexed by network Id - 1, so network ids must start at 1 and follow the
            // order of network_icons.
            icon.sprite = network_icons[network.Id-1];

            cpm.text = LocaleManager.formatMoney(network.Cpm,0);
            strike_protection.text = network.Strike_protection+"%";

            events.SetActive(network.Cond_events_month > 0 ? true : false);
            encargos.SetActive(network.Cond_encargos_month > 0 ? true : false);

            // Each monthly condition row is shown only when the network sets a target above zero,
            // as "current / target"; the subscriber row's objects are null-checked before use.
            if (network.Cond_views_month > 0)
            {
                cond_views.SetActive(true);
                cond_views_num.text = LocaleManager.formatNumberShort(network_user.Month_views)+" / "+LocaleManager.formatNumberShort(network.Cond_views_month);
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
                    cond_subs_num.text = LocaleManager.formatNumberShort(network_user.Month_subs) + " / " + LocaleManager.formatNumberShort(network.Cond_subs_month);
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
                cond_events_num.text = LocaleManager.formatNumberShort(network_user.Month_events) + " / " + LocaleManager.formatNumberShort(network.Cond_events_month);
            }
            else
            {
                cond_events.SetActive(false);
            }

            if (network.Cond_encargos_month > 0)
            {
                cond_encargos.SetActive(true);
                cond_encargos_num.text = LocaleManager.formatNumberShort(network_user.Month_encargos) + " / " + LocaleManager.formatNumberShort(network.Cond_encargos_month);
            }
            else
            {
                cond_encargos.SetActive(false);
            }
            
        }
        else
        {
            // Without a network, the message depends on the house: below house 3 it gives the
            // unlock requirement, otherwise it says the channel belongs to no network.
            if (Engine.Get().current_house < 3)
            {
                no_network_message.text = LocaleManager.getLiteral("_networks_hasta_casa4");
            }
            else
            {
                no_network_message.text = LocaleManager.getLiteral("_actualmente_no_perteneces");
            }
        }
    }
    #endregion

    #region public methods
    /// <summary>
    /// index is the strike button's position; when the popup reports back, penalties are rebuilt
    /// whether or not the strike was fixed.
    /// </summary>
    public void ButtonResolveClicked(int index)
    {
        UIController.instance.popup_resolve.Fill(video_ids_strike[index], index, delegate(bool is_fixed)
        {
            FillPenalties();
        });
    }

    /// <summary>
    /// idx is the ranking row, matching the order in which youtubers_ranking was built.
    /// </summary>
    public void ButtonVerPerfil(int idx)
    {
        Game.instance.ShowProfile(youtubers_ranking[idx], false, false, true);
    }

    
    #endregion

    /// <summary>
    /// Sets the gamepad hint label to the resolve action, upper-cased.
    /// </summary>
    public void UpdateResolveInfo()
    {
        if (xbutton_text != null)
        {
            xbutton_text.text = LocaleManager.getLiteral("_resolver_button").ToUpper();
        }
    }

    /// <summary>
    /// Sets the gamepad hint label to the view-profile action, upper-cased.
    /// </summary>
    public void UpdateSeeInfo()
    {
        if (xbutton_text != null)
        {
            xbutton_text.text = LocaleManager.getLiteral("_ver_perfil").ToUpper();
        }
    }

}
