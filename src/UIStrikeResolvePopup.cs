/*
 * A popup that clears a strike on one video by deleting the video, paying a fine, or asking the
 * channel's network. Fill loads the video and the fine, sets which buttons are usable, stores the
 * callback and pauses the game. Each successful action marks the strike resolved, lowers
 * ChannelDAO.num_strikes, calls the callback with true and closes. OnEnable and OnDisable register
 * the popup with the gamepad panel and bind the cancel input to Close.
 */
using DAO;
using UnityEngine;
using UnityEngine.UI;

public class UIStrikeResolvePopup : MonoBehaviour
{
	public delegate void OnVideoStrikeResolved(bool is_fixed);

	public Text video_title;

	public Button button_delete_video;

	public Button button_pay;

	public Button button_network;

	public Button button_close;

	public GameObject text_network_fail;

	public Text text_info;

	public Text text_multa;

	private OnVideoStrikeResolved callback;

	private Video video;

	/// <summary>
	/// The fine computed in Fill; ButtonPay charges this same amount.
	/// </summary>
	private int multa;

	private void OnEnable()
	{
		if (GamepadGUIController.instance != null)
		{
			GamepadGUIController.instance.StartPanel(base.gameObject);
		}
		else
		{
			Debug.LogError("GamepadGUIController NULL! en " + base.gameObject.name);
		}
		InputEventManager.OnCancel += Close;
	}

	private void OnDisable()
	{
		if (GamepadGUIController.instance != null)
		{
			GamepadGUIController.instance.EndPanel(base.gameObject);
		}
		else
		{
			Debug.LogError("GamepadGUIController NULL! en " + base.gameObject.name);
		}
		InputEventManager.OnCancel -= Close;
	}

	public void Fill(long id_video, int _index, OnVideoStrikeResolved _callback)
	{
		video = DAOExcel.Video.getByid(id_video);
		multa = NetworkDAO.CalcularMulta(video);
		button_close.onClick.RemoveAllListeners();
		button_close.onClick.AddListener(delegate
		{
			Close();
		});
		// Deletion is offered only while Video_age is below 0.5.
		if (video.Video_age < 0.5f)
		{
			button_delete_video.gameObject.SetActive(value: true);
		}
		else
		{
			button_delete_video.gameObject.SetActive(value: false);
		}
		text_multa.text = LocaleManager.getLiteral("price") + ": " + LocaleManager.formatMoney(multa, 0);
		// Enabled only when current Money covers the fine; ButtonPay still checks SpendMoney.
		if (Game.instance.GetEngine().Money >= multa)
		{
			button_pay.interactable = true;
		}
		else
		{
			button_pay.interactable = false;
		}
		Network_user networkChannel = NetworkDAO.GetNetworkChannel(video.Id_channel);
		// Strike_fixed 2 is what a failed network attempt writes, so after one failure the network
		// option stays disabled and dimmed for this video.
		if (networkChannel != null && video.Strike_fixed != 2)
		{
			button_network.interactable = true;
			button_network.GetComponent<CanvasGroup>().alpha = 1f;
		}
		else
		{
			button_network.interactable = false;
			button_network.GetComponent<CanvasGroup>().alpha = 0.6f;
		}
		button_network.gameObject.SetActive(value: true);
		text_network_fail.SetActive(value: false);
		video_title.text = video.Title;
		if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
		{
			text_info.text = LocaleManager.getLiteral("_resolve_striker_description_music");
		}
		else
		{
			text_info.text = LocaleManager.getLiteral("_resolve_striker_description");
		}
		callback = _callback;
		base.gameObject.SetActive(value: true);
		// Pauses only if the game isn't already paused. Close resumes it only when canResumeTime
		// allows.
		if (Engine.Get() != null && !Engine.Get().game_paused)
		{
			Engine.Get().pause();
		}
	}

	public void Close()
	{
		// Close does nothing while the gamepad controller reports InItem for this popup.
		if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(base.gameObject))
		{
			return;
		}
		base.gameObject.SetActive(value: false);
		if (Game.instance.loaded && Engine.Get() != null && Engine.Get().game_paused && UIController.instance.canResumeTime())
		{
			Engine.Get().resume();
		}
	}

	public void ButtonDelete()
	{
		// Prefers the in-progress VideoMaker's data, so the deletion acts on the instance the
		// engine holds. That VideoMaker is removed afterwards.
		VideoMaker videoInProgressByID = Game.instance.GetEngine().GetVideoInProgressByID(video.Id);
		if (videoInProgressByID != null)
		{
			video = videoInProgressByID.data;
		}
		else
		{
			video = DAOExcel.Video.getByid(video.Id);
		}
		video.Delete();
		ChannelDAO.num_strikes--;
		if (videoInProgressByID != null)
		{
			Game.instance.GetEngine().videoMaker.Remove(videoInProgressByID);
		}
		UIController.instance.uiGame.uiBoxVideos.CleanDirtyVideos();
		if (callback != null)
		{
			callback(is_fixed: true);
		}
		Close();
	}

	public void ButtonPay()
	{
		if (Game.instance.GetEngine().SpendMoney(multa))
		{
			VideoMaker videoInProgressByID = Game.instance.GetEngine().GetVideoInProgressByID(video.Id);
			if (videoInProgressByID != null)
			{
				video = videoInProgressByID.data;
			}
			else
			{
				video = DAOExcel.Video.getByid(video.Id);
			}
			if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
			{
				// For Music channels, paying also refreshes the licence of an owned song whose
				// Composed value is 0.
				Music_song_owned songOwnedById = MusicSongsOwnedDAO.GetSongOwnedById((int)video.Extra_id);
				if (songOwnedById != null && MusicLibraryDAO.GetSongForID(video.Extra_id).Composed == 0)
				{
					MusicSongsOwnedDAO.refreshSongLicence((int)video.Extra_id);
				}
			}
			// 3 marks the strike as fixed. After saving, the video-strike notification is
			// disabled.
			video.Strike_fixed = 3L;
			video.Save();
			ChannelDAO.num_strikes--;
			EventDisableNotification evt = new EventDisableNotification(UINotification.EType.VIDEO_STRIKE);
			EventMessagingManager.TriggerEvent(evt);
			if (callback != null)
			{
				callback(is_fixed: true);
			}
			Close();
		}
	}

	public void ButtonNetwork()
	{
		Network_user networkChannel = NetworkDAO.GetNetworkChannel(video.Id_channel);
		if (networkChannel != null)
		{
			VideoMaker videoInProgressByID = Game.instance.GetEngine().GetVideoInProgressByID(video.Id);
			if (videoInProgressByID != null)
			{
				video = videoInProgressByID.data;
			}
			Network network = NetworkDAO.GetNetwork(networkChannel.Id_network);
			// CheckProbability uses the network's Strike_protection as the success chance. Success
			// writes 3 and then closes as paying does. Failure writes 2 and shows the failure
			// text. The network button is hidden in both cases.
			if (MathFuncs.CheckProbability((int)network.Strike_protection))
			{
				video.Strike_fixed = 3L;
			}
			else
			{
				video.Strike_fixed = 2L;
				text_network_fail.gameObject.SetActive(value: true);
			}
			button_network.gameObject.SetActive(value: false);
			video.Save();
			if (video.Strike_fixed == 3)
			{
				ChannelDAO.num_strikes--;
				if (callback != null)
				{
					callback(is_fixed: true);
				}
				Close();
			}
			GamepadGUIController.instance.ResetPanel();
		}
	}
}
