/*
 * Fills one row of the radio subscription list from a station record: name, cover, update
 * frequency, song limit, alternating background, star rating and up to three genre badges. The
 * subscribe button reports the station back to UIRadioSubscribeList.
 */
using DAO;
using UnityEngine;
using UnityEngine.UI;

public class UIRadioSubscribeHolder : MonoBehaviour
{
	public Text textName;

	public Image caratula;

	public GameObject[] genresGO;

	public Text[] genresTexts;

	public Image bgImage;

	public Color32 color1;

	public Color32 color2;

	public Image[] starImages;

	public Color32 activeStarColor;

	public Color32 disableStarColor;

	public GameObject textRandomObj;

	public Text respawnSongDaysText;

	public Text maxSongsText;

	public GameObject subscribeButtonGO;

	public GameObject BoxStars;

	private Radio_station_data radio;

	private UIRadioSubscribeList uiRadioList;

	private int index;

	public void initialize(Radio_station_data _radio, Sprite radioImg, UIRadioSubscribeList _uiRadioList, int _index)
	{
		radio = _radio;
		index = _index;
		uiRadioList = _uiRadioList;
		textName.text = LocaleManager.getLiteral(radio.Name);
		caratula.sprite = radioImg;
		textRandomObj.SetActive(false);
		respawnSongDaysText.text = radio.Update_frequency.ToString();
		maxSongsText.text = radio.Limit_songs.ToString();
		// Alternates row colors by index. Rows 0, 1 and 2 get color1, color2 and color1.
		if (index % 2 == 0)
		{
			bgImage.color = color1;
		}
		else
		{
			bgImage.color = color2;
		}
		int[] radioGenres = RadioDAO.getRadioGenres(radio);
		for (int i = 0; i < genresGO.Length; i++)
		{
			// Hides every badge first, so that a reused row keeps no badges from an earlier
			// station.
			genresGO[i].GetComponent<CanvasGroup>().alpha = 0f;
		}
		for (int j = 0; j < starImages.Length; j++)
		{
			starImages[j].color = disableStarColor;
			// A Value of exactly -1 leaves every star disabled and shows textRandomObj instead.
			if (radio.Value == -1f)
			{
				textRandomObj.SetActive(true);
				continue;
			}
			// A star lights when Value exceeds its index. Value 2.5 lights stars 0, 1 and 2 but
			// not star 3.
			if (radio.Value > (float)j)
			{
				starImages[j].color = activeStarColor;
			}
		}
		// More than three genres collapse into one "allgenres" badge in slot 0. Otherwise each
		// genre fills its own slot, and unused slots stay at alpha 0.
		if (radioGenres.Length > 3)
		{
			genresGO[0].GetComponent<CanvasGroup>().alpha = 1f;
			genresTexts[0].text = LocaleManager.getLiteral("allgenres");
			return;
		}
		for (int k = 0; k < radioGenres.Length && k < 3; k++)
		{
			genresGO[k].GetComponent<CanvasGroup>().alpha = 1f;
			genresTexts[k].text = MusicLibraryDAO.getGenreName((MusicLibraryDAO.MusicSongGenre)radioGenres[k]);
		}
	}

	public void onClickSubscribeRadio()
	{
		uiRadioList.onRadioSelected(radio);
	}
}
