/*
 * Drives one row of the song shop list. It shows song details and a cover generated on request,
 * and keeps one of three states (normal, selected in the cart, owned) that set the background,
 * button label and price display. Clicks go through onClickAddButton. An owned row re-selects its
 * song. A row that is not previewing starts a preview through OnSelectItem, and a previewing row
 * passes the song to the shop's SongItemSelected. While the row is enabled, each money change
 * event redraws the price. initialize must run first, since the other methods use the stored song
 * and shop.
 */
using DAO;
using UnityEngine;
using UnityEngine.UI;

public class UISongListHolder : MonoBehaviour
{
	public enum itemState
	{
		normal = 0,
		selected = 1,
		owned = 2
	}

	public Image caratula;

	public Text songName;

	public Text songRecord;

	public Text songGenre;

	public Image[] stars;

	public Image trendingImage;

	public Text price;

	public Text addButtonText;

	public Button addButton;

	public Image imageButton;

	public Image imageBackground;

	public Sprite[] trendingSprites;

	public Color colorSelected;

	public Color colorOwned;

	public Color colorNormal;

	public Color colorNormal2;

	public GameObject playImage;

	public GameObject ownedGo;

	private Music_song song;

	private string recordName;

	private UIRadiofyShop radiofy;

	private int index;

	private void OnEnable()
	{
		// The listener is added on enable and removed on disable, so only active rows react to
		// money changes.
		EventMessagingManager.AddListener(new EventMessagingManager.EventDelegate<EventMoneyChange>(OnMoneyChange));
	}

	private void OnDisable()
	{
		EventMessagingManager.RemoveListener(new EventMessagingManager.EventDelegate<EventMoneyChange>(OnMoneyChange));
	}

	private void OnMoneyChange(EventMoneyChange ev)
	{
		UpdatePrice();
	}

	private void UpdatePrice()
	{
		// Owned rows keep a green price instead of recomputing it from the song's price.
		if (ownedGo.activeSelf)
		{
			price.color = Color.green;
		}
		else
		{
			UtilsColor.SetPriceAndColor(price, song.Price);
		}
	}

	public void initialize(Music_song _song, string _recordName, UIRadiofyShop _radiofy, int _index, bool _owned)
	{
		// Clears any preview marker left on a reused row before the new song is shown.
		setPlaying(false);
		radiofy = _radiofy;
		song = _song;
		index = _index;
		recordName = _recordName;
		prepareUI();
		UISongListHolderButton component = addButton.GetComponent<UISongListHolderButton>();
		// References are filled only when they are unset, so the first assignment stays.
		if (component.uiRadiofyShop == null)
		{
			component.uiRadiofyShop = radiofy;
		}
		if (component.uiSongListHolder == null)
		{
			component.uiSongListHolder = this;
		}
		// Owned takes precedence over the cart check.
		if (_owned)
		{
			ChangeState(itemState.owned);
		}
		else if (radiofy.isAlreadyInCart(song, this))
		{
			ChangeState(itemState.selected);
		}
		else
		{
			ChangeState(itemState.normal);
		}
	}

	private void prepareUI()
	{
		songName.text = song.Name;
		songRecord.text = LocaleManager.getLiteral(recordName);
		songGenre.text = MusicLibraryDAO.getGenreName((MusicLibraryDAO.MusicSongGenre)(int)song.Id_genre);
		int numStarsRating = MusicLibraryDAO.getNumStarsRating(song.Rating);
		// Expects five star images. A rating of 3 shows stars 0 to 2 and hides stars 3 and 4.
		for (int i = 0; i < 5; i++)
		{
			if (i <= numStarsRating - 1)
			{
				stars[i].gameObject.SetActive(true);
			}
			else
			{
				stars[i].gameObject.SetActive(false);
			}
		}
		// Picks the trending icon by threshold. A value of 75 uses sprite 2, 50 uses sprite 1, and
		// 39.9 uses sprite 0.
		if (song.Trending_current >= 70f)
		{
			trendingImage.sprite = trendingSprites[2];
		}
		else if (song.Trending_current >= 40f)
		{
			trendingImage.sprite = trendingSprites[1];
		}
		else
		{
			trendingImage.sprite = trendingSprites[0];
		}
		// The cover arrives through a callback that may fire after the row is destroyed, which is
		// why the image is checked before it is used.
		CaratulaGenerator.Instance.GetCaratulaForSong(song, null, delegate(Texture tex, object data)
		{
			// Unity's texture rect starts at the bottom-left, so this drops the top 28 pixel rows.
			// The pivot is the bottom-left corner, at 128 pixels per unit.
			Sprite sprite = Sprite.Create(tex as Texture2D, new Rect(0f, 0f, tex.width, tex.height - 28), new Vector2(0f, 0f), 128f);
			if (caratula != null && !caratula.IsDestroyed())
			{
				caratula.sprite = sprite;
			}
		}, true);
	}

	public void OnSelectItem()
	{
		if (radiofy != null)
		{
			UIRadioInfo uIRadioInfo = radiofy.radioInfo;
			if (uIRadioInfo != null)
			{
				radiofy.radioInfo.setOthersStop();
			}
			else
			{
				Debug.Log("Warning! uiRadioInfo NULL");
			}
		}
		else
		{
			Debug.Log("Warning! radiofy NULL");
		}
		if (radiofy != null)
		{
			radiofy.SongSelection(song);
		}
		else
		{
			Debug.Log("Warning! uiRadioInfo NULL");
		}
		// Showing the play image and hiding the cover marks the row as previewing, which
		// onClickAddButton and the hover hint check.
		setPlaying(true);
	}

	public void setPlaying(bool playing)
	{
		playImage.SetActive(playing);
		caratula.gameObject.SetActive(!playing);
	}

	public void onClickAddButton()
	{
		if (ownedGo.activeSelf && radiofy != null)
		{
			radiofy.SongSelection(song);
		}
		else if (playImage != null && !playImage.activeSelf)
		{
			OnSelectItem();
		}
		else if (radiofy != null)
		{
			radiofy.SongItemSelected(song, this);
		}
	}

	public void ChangeState(itemState newState)
	{
		if (newState == itemState.normal)
		{
			if (index % 2 == 0)
			{
				imageBackground.color = colorNormal;
			}
			else
			{
				imageBackground.color = colorNormal2;
			}
			ownedGo.SetActive(false);
			addButton.interactable = true;
			addButtonText.text = LocaleManager.getLiteral("purchase");
		}
		else if (newState == itemState.selected)
		{
			// Selected and owned rows use their colors at 0.2 alpha, while normal rows use the
			// alternating colors unchanged.
			Color color = new Color(colorSelected.r, colorSelected.g, colorSelected.b, 0.2f);
			imageBackground.color = color;
			ownedGo.SetActive(false);
			addButton.interactable = true;
			addButtonText.text = LocaleManager.getLiteral("cancel");
		}
		else if (newState == itemState.owned)
		{
			Color color2 = new Color(colorOwned.r, colorOwned.g, colorOwned.b, 0.2f);
			imageBackground.color = color2;
			ownedGo.SetActive(true);
			addButton.interactable = true;
			addButtonText.text = LocaleManager.getLiteral("purchased");
			// Owned rows show the button label in the price field as well. UpdatePrice below keeps
			// it green because ownedGo is now active.
			price.text = addButtonText.text;
			price.color = Color.green;
		}
		// For normal and selected rows this rewrites the price text and color through UtilsColor.
		UpdatePrice();
	}

	public void updateTextLegend()
	{
		UISongListHolderButton component = addButton.GetComponent<UISongListHolderButton>();
		if (component.uiRadiofyShop == null)
		{
			component.uiRadiofyShop = radiofy;
		}
		if (component.uiSongListHolder == null)
		{
			component.uiSongListHolder = this;
		}
		// Passes null to refresh the hover hint after a state change, without a real pointer
		// event. The handler never reads its argument.
		component.OnPointerEnter(null);
	}

	public void refreshState()
	{
		if (ownedGo.activeSelf)
		{
			ChangeState(itemState.owned);
		}
		else if (radiofy != null && radiofy.isAlreadyInCart(song, this))
		{
			ChangeState(itemState.selected);
		}
		else
		{
			ChangeState(itemState.normal);
		}
	}

	public void setPrice(float _price)
	{
		// Stores the new price on the song object, then redraws it.
		song.Price = _price;
		UpdatePrice();
	}
}
