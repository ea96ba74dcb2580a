/*
 * Runs one slot of the subscribed-radio panel in UIRadiofyShop, showing either an empty
 * placeholder or a subscribed station. initializeEmpty or initializeRadio must run before any
 * click handler, because they store the shop, station and index that the handlers pass back to the
 * shop. Both also give the shop reference to the UIRadioPrefabButton on the slot's clickable
 * button, which writes the hover hint. The playing markers are local: onClickPlay and
 * onClickOpenRadio turn them on and stopRadio clears them. Pointer enter and exit show and hide
 * the play and unsubscribe buttons.
 */
using DAO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIRadioPrefab : MonoBehaviour
{
	[Header("Full Slot")]
	public Text radioTitle;

	public Image playingHover;

	public Button playRadioButton;

	public Button unsubscribeRadioButton;

	public Button fullButton;

	public Image currentlyPlaying;

	public Image radioMusicImage;

	[Header("Empty Slot")]
	public Text emptyText;

	public Button backgroundEmpty;

	[Header("Other")]
	public GameObject emptySlot;

	public GameObject fullSlot;

	private UIRadiofyShop radiofy;

	private Radio_station_data radio;

	private bool isEnabled;

	private bool playing;

	/// <summary>
	/// Slot position, passed back to the shop with every play, unsubscribe and info callback.
	/// </summary>
	private int radioIndex;

	private Sprite radioImage;

	public void initializeEmpty(UIRadiofyShop _radiofy, bool _enabled, int _radioIndex)
	{
		radioIndex = _radioIndex;
		radiofy = _radiofy;
		isEnabled = _enabled;
		backgroundEmpty.interactable = isEnabled;
		prepareEmptyUI();
		// Hides the hover buttons so that a reused slot starts without them showing.
		onPointerExit();
		playing = false;
		// The empty slot's button needs the shop reference to write its hover hint. GetComponent
		// assumes the component is on the button.
		UIRadioPrefabButton component = backgroundEmpty.GetComponent<UIRadioPrefabButton>();
		component.uiRadiofyShop = radiofy;
	}

	public void initializeRadio(UIRadiofyShop _radiofy, Radio_station_data _radio, int _radioIndex, Sprite _radioImage)
	{
		radioIndex = _radioIndex;
		radiofy = _radiofy;
		radio = _radio;
		radioImage = _radioImage;
		prepareFullUI();
		onPointerExit();
		playing = false;
		UIRadioPrefabButton component = fullButton.GetComponent<UIRadioPrefabButton>();
		component.uiRadiofyShop = radiofy;
	}

	private void prepareEmptyUI()
	{
		fullSlot.SetActive(false);
		emptySlot.SetActive(true);
	}

	private void prepareFullUI()
	{
		fullSlot.SetActive(true);
		emptySlot.SetActive(false);
		radioTitle.text = LocaleManager.getLiteral(radio.Name);
		radioMusicImage.sprite = radioImage;
		currentlyPlaying.gameObject.SetActive(false);
		playingHover.gameObject.SetActive(false);
	}

	public void stopRadio()
	{
		currentlyPlaying.gameObject.SetActive(false);
		playingHover.gameObject.SetActive(false);
		playing = false;
	}

	public void onClickPlay()
	{
		// A second click while already playing does not call the shop again. The flag is set true
		// either way.
		if (!playing)
		{
			radiofy.playRadioClicked(radio, radioIndex);
			currentlyPlaying.gameObject.SetActive(true);
			playingHover.gameObject.SetActive(true);
		}
		playing = true;
	}

	public void onClickUnsubscribe()
	{
		if (!(radiofy == null))
		{
			radiofy.unsubscribeRadioClicked(radio, radioIndex);
		}
	}

	/// <summary>
	/// Unlike onClickPlay, this neither checks nor sets playing, so the shop's play call runs on
	/// every click.
	/// </summary>
	public void onClickOpenRadio()
	{
		if (!(radiofy == null))
		{
			radiofy.radioInfoClicked(radio, radioIndex);
			radiofy.playRadioClicked(radio, radioIndex);
			currentlyPlaying.gameObject.SetActive(true);
			playingHover.gameObject.SetActive(true);
		}
	}

	public void onClickEmptyRadio()
	{
		if (!(radiofy == null))
		{
			radiofy.emptySlotClicked();
		}
	}

	public void onPointerEnter()
	{
		playRadioButton.gameObject.SetActive(true);
		unsubscribeRadioButton.gameObject.SetActive(true);
	}

	public void onPointerExit()
	{
		playRadioButton.gameObject.SetActive(false);
		unsubscribeRadioButton.gameObject.SetActive(false);
	}
}
