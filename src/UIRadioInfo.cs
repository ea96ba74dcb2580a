/*
 * Shows one radio station in the Radiofy shop, with its name, image, genres and the songs it
 * plays, each in a row of the list. initialize fills the window; fillSongs makes extra rows from
 * the hidden template only when there are more songs than rows, and reuses the rows it already
 * has. refreshAllSongs redraws the rows after a purchase and keeps the playing highlight.
 * recalculateSongPrices changes only the prices, matching rows by position. onClickBack hides the
 * window and tells the shop to go up one level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DAO;

public class UIRadioInfo : MonoBehaviour
{
    [Header("Radio")]
    public GameObject infoWindow;
    public Text radioName;
    public Image radioImage;
    public Text radioGenres;
    public Button backButton;

    [Header("Songs")]
    public Transform songListContent;
    public UISongListHolder originalSongHolder;
    public Text noSongsText;

    /// <summary>
    /// Null until initialize; refreshAllSongs and recalculateSongPrices do nothing while it is
    /// null.
    /// </summary>
    [HideInInspector]
    public Radio_station_data radio;

    private UIRadiofyShop radiofy;
    /// <summary>
    /// Index i here is the song shown by holders[i].
    /// </summary>
    private Music_songs songs = new Music_songs();
    /// <summary>
    /// Grows to the largest song count seen and never shrinks; rows past the current count are
    /// hidden.
    /// </summary>
    private List<UISongListHolder> holders = new List<UISongListHolder>();

    void Awake()
    {
        // The template stays hidden so only its clones show in the list.
        originalSongHolder.gameObject.SetActive(false);
        backButton.onClick.AddListener(onClickBack);
    }

    public void initialize(Radio_station_data _radio, int _radioIndex, UIRadiofyShop _radiofy, Sprite _radioImage)
    {
        radio = _radio;
        radiofy = _radiofy;

        infoWindow.SetActive(true);
        radioName.text = LocaleManager.getLiteral(radio.Name);
        radioImage.sprite = _radioImage;

        string genres = string.Empty;
        foreach (int g in RadioDAO.getRadioGenres(radio))
        {
            // The separator goes before every genre but the first, so two genres read "A, B".
            if (genres != string.Empty)
            {
                genres += ", ";
            }
            genres += MusicLibraryDAO.getGenreName((MusicLibraryDAO.MusicSongGenre)g);
        }
        radioGenres.text = genres;

        fillSongs();

        if (GamepadGUIController.instance != null && holders.Count > 0)
        {
            GamepadGUIController.instance.SetFirstItem(holders[0].addButton);
        }
    }

    void fillSongs()
    {
        songs = RadioDAO.getSongsFromRadio((int)radio.Id);

        // With 3 rows and 5 songs, only 2 rows are made; the click listener is added once, at
        // creation, so reused rows do not stack listeners.
        for (int i = holders.Count; i < songs.Count; i++)
        {
            GameObject go = Instantiate(originalSongHolder.gameObject, Vector3.zero, Quaternion.identity);
            go.transform.SetParent(songListContent, false);
            UISongListHolder holder = go.GetComponent<UISongListHolder>();
            holder.addButton.onClick.AddListener(holder.onClickAddButton);
            holders.Add(holder);
        }

        // With 5 rows and 3 songs, rows 3 and 4 are hidden.
        for (int i = 0; i < holders.Count; i++)
        {
            if (i < songs.Count)
            {
                Music_song song = songs[i];
                holders[i].gameObject.name = song.Name;
                holders[i].gameObject.SetActive(true);
                // Any purchase state other than NotOwned counts as owned.
                bool owned = MusicSongsOwnedDAO.IsSongOwned(song.Id) != StoreDAO.PuchaseState.NotOwned;
                holders[i].initialize(song, getRecordName(song), radiofy, i, owned);
            }
            else
            {
                holders[i].gameObject.SetActive(false);
            }
        }

        noSongsText.gameObject.SetActive(songs.Count == 0);
    }

    //Nombre (literal) de la discografica de la cancion
    string getRecordName(Music_song song)
    {
        Company_data company = CompanyDAO.GetCompanyById(song.Id_company_discografica);
        // An empty string when the company is not found.
        return company != null ? company.Name : string.Empty;
    }

    public void onClickBack()
    {
        back();
        if (radiofy != null)
        {
            radiofy.lessDepth();
        }
    }

    public void back()
    {
        // The playing marks are cleared before the window is hidden.
        setOthersStop();
        infoWindow.SetActive(false);
    }

    public void setOthersStop()
    {
        foreach (UISongListHolder holder in holders)
        {
            if (holder.gameObject.activeSelf)
            {
                holder.setPlaying(false);
            }
        }
    }

    public void showPlayingSong(Music_song song)
    {
        for (int i = 0; i < songs.Count && i < holders.Count; i++)
        {
            // Matched by Id; a null song clears every row.
            holders[i].setPlaying(song != null && songs[i].Id == song.Id);
        }
    }

    //Despues de una compra: las compradas pasan a tenerse
    public void refreshAllSongs()
    {
        if (radio == null)
        {
            return;
        }
        // Taken before fillSongs initializes the rows again, so the highlight can be set back
        // afterwards.
        Music_song playing = radiofy != null && radiofy.viewer != null ? radiofy.viewer.currentSong : null;
        fillSongs();
        showPlayingSong(playing);
    }

    //Con otra licencia las canciones cambian de precio
    public void recalculateSongPrices()
    {
        if (radio == null)
        {
            return;
        }
        // Rows are matched by position, so this relies on the songs coming back in the same order
        // as when the rows were filled.
        Music_songs updated = RadioDAO.getSongsFromRadio((int)radio.Id);
        for (int i = 0; i < updated.Count && i < holders.Count; i++)
        {
            if (holders[i].gameObject.activeSelf)
            {
                holders[i].setPrice(updated[i].Price);
            }
        }
    }
}
