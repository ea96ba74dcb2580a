/*
 * Fills one video card with its thumbnail, which arrives asynchronously, its title and its stats,
 * and shows the strike button while a strike is unresolved. Hovering re-checks that state and,
 * when the button is visible, binds the Alt1 input to open the resolve popup. Leaving the card or
 * disabling it unbinds Alt1 again. Clicking the card swaps the active popup for the video detail.
 */
using DAO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBoxVideo : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	//--- MEMBERS ---

	public Image photo;

	public Text videoName;
	public Text views;
	public Text subscriptors;
	public Text money;
	public Text thumbsup;
	public Text thumbsdown;

	public GameObject strikeButton;
	public Button buttonVideo;

	Video video;

	UIStrikeResolvePopup popup_resolve;
	UIGenericScreen uiParent;
	GameObject resolve_strike_pad_info;
	GameObject details_text;

	//--- PROPERTIES ---

	//--- EVENTS ---

	//--- METHODS ---

	public void Init(Video vid, UIStrikeResolvePopup _popup_resolve, UIGenericScreen _uiParent, GameObject _resolve_strike_pad_info, GameObject _details_text, bool findInfraction = false)
	{
		video = vid;
		popup_resolve = _popup_resolve;
		uiParent = _uiParent;
		resolve_strike_pad_info = _resolve_strike_pad_info;
		details_text = _details_text;

		YoutuberController youtuber = YoutuberDAO.GetYoutuberController((int)video.Id_youtuber);


		VideoCaratulaGenerator.Instance.GetCaratulaForVideo(youtuber, video, this, (tex, data) =>
		{
			// Converts the returned texture into a sprite covering the whole texture with a
			// centred pivot.
			Sprite sprite = Sprite.Create((Texture2D)tex, new Rect(0f, 0f, (float)tex.width, (float)tex.height), new Vector2(0.5f, 0.5f));
			photo.sprite = sprite;
		});

		float money_value = video.Money;

		videoName.text = LocaleManager.Truncate(video.Title,20,"...");

		views.text = LocaleManager.formatNumberShort(video.Views);
		subscriptors.text = LocaleManager.formatNumberShort(video.Subscribers);
		money.text = LocaleManager.formatMoneyShort(money_value);
		thumbsup.text = LocaleManager.formatNumberShort(video.Likes);
		thumbsdown.text = LocaleManager.formatNumberShort(video.Dislikes);



		buttonVideo.interactable = true;

		// Unresolved means a strike exists and Strike_fixed is below Tryied in the EStrikeFix
		// order.
		if (video.Strike > 0 && video.Strike_fixed < (long)Video.EStrikeFix.Tryied)
		{
			strikeButton.SetActive(true);
		}
		else
		{
			strikeButton.SetActive(false);
		}
	}

	public void OnStrikeButtonClick()
	{
		// The button is hidden only when the popup reports the strike as fixed.
		popup_resolve.Fill(video.Id, 0, (is_fixed) =>
		{
			if (is_fixed)
			{
				strikeButton.SetActive(false);
			}
		});

	}

	public void OnVideoClick()
	{
		// The active popup is closed before the detail opens. lastPopup is assigned afterwards, so
		// uiParent replaces whatever ShowVideoDetail may have set there.
		UIController.instance.activePopup.Out();

		UIController.instance.ShowVideoDetail(video);

		UIController.instance.lastPopup = uiParent;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (video.Strike > 0 && video.Strike_fixed < (long)DAO.Video.EStrikeFix.Tryied)
		{
			strikeButton.SetActive(true);
		}
		else
		{
			strikeButton.SetActive(false);
		}

		if (strikeButton.activeSelf)
		{
			resolve_strike_pad_info.SetActive(true);
			// Each enter with the button visible adds one handler, and exit or OnDisable removes
			// one.
			InputEventManager.OnAlt1+=OnStrikeButtonClick;
		}
		else
		{
			resolve_strike_pad_info.SetActive(false);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		InputEventManager.OnAlt1-=OnStrikeButtonClick;
	}

	void OnDisable()
	{
		InputEventManager.OnAlt1-=OnStrikeButtonClick;
	}
}
