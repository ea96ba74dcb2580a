/*
 * A song preview panel for a radio-station shop. initialize loads the station's songs and applies
 * label discounts. It also reads owned songs and builds a shuffled play order, then plays the
 * first song in that order. Update advances a timer and the progress slider, moving to the next
 * song when the current one's duration ends. Next and previous wrap around the shuffled order.
 * refreshSongState compares the current song against owned songs and the UIRadiofyShop cart to
 * choose normal, selected or owned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DAO;

public class UIViewerShop : MonoBehaviour
{
    private UIRadiofyShop radiofy;

    [Header("Song Info")]
    public Text songText;
    public Image songCaratula;
    public Image trendingImage;
    public Text songGenre;
    public Text songPrice;

    public Sprite playIcon;
    public Sprite pauseIcon;

    public Slider slider;

    public GameObject viewerHolder;

    public Image[] stars;

    public Sprite[] trendingSprites;/* 0 = down, 1 = idle, 2 = up*/

    public Color colorSelected;
    public Color colorOwned;
    public Color colorNormal;

    [HideInInspector]
    public Radio_station_data radio;

    private Music_songs songs;
    private Dictionary<int, Company_data> songCompanies;
    private Dictionary<int, Music_song_artist> songArtists;
    /// <summary>
    /// Keyed by song id. prepareOwnedSongs rebuilds it, and refreshSongState only reads it.
    /// </summary>
    private Dictionary<int, Music_song_owned> ownedSongs;

    private int playingSongIndex;
    /// <summary>
    /// A shuffled list of indices into songs; playingSongIndex is a position in this list, not a
    /// song index.
    /// </summary>
    private List<int> randomOrderList;

    private float timeCounter;

    [HideInInspector]
    public Music_song currentSong;
    private bool playing;

    private SongState itemState;

    public enum SongState
    {
        normal,
        selected,
        owned
    };

    static Action daq;

    public void initialize(UIRadiofyShop _radiofy, Radio_station_data _radio)
    {
        radiofy = _radiofy;
        radio = _radio;
        // Songs must be loaded first, because every later step reads them. prepareSongUI also
        // needs randomOrderList and playingSongIndex set.
        songs = RadioDAO.getSongsFromRadio((int)radio.Id);
        generateSongCompanies();
        calculateSongDiscounts();
        prepareOwnedSongs();
        generateRandomOrderList();
        playingSongIndex = 0;
        playing = true;
        timeCounter = 0;
        viewerHolder.SetActive(true);
        prepareSongUI();
    }

    public void ClearViewer()
    {
        // Music is stopped only when the channel type is Music; the panel is hidden either way.
        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
        {
            Engine.Get().audioCore.StopMusic();
        }
        viewerHolder.SetActive(false);
    }

    public void PlaySong(Music_song song)
    {
        if (!viewerHolder.activeSelf)
        {
            viewerHolder.SetActive(true);
        }

        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
        {
            Engine.Get().audioCore.StopMusic();
        }


        CaratulaGenerator.Instance.GetCaratulaForSong(song, null, delegate (Texture tex, object data)
        {
            // Crops 28 pixels off the texture's bottom and uses a bottom-left pivot at 128 pixels
            // per unit. Example: a 256x256 cover becomes a 256x228 sprite.
            Sprite caratulaSprite = Sprite.Create((Texture2D)tex, new Rect(0, 0, tex.width, tex.height - 28), new Vector2(0f, 0.0f), 128);
            songCaratula.sprite = caratulaSprite;
        }, true);

        // Both players are stopped before the new song is loaded and started, so two tracks do not
        // overlap.
        SoundManager.stopMusic();
        Engine.Get().audioCore.CargarCancion(song);
        Engine.Get().audioCore.PlayMusic();
        currentSong = song;

        // Deferred so the gamepad selection is settled. The legend is refreshed on the
        // UISongListHolder that is the parent of the selected item.
        StartCoroutine(Utils.DelayedFunction(() =>
        {
            Selectable selectable = GamepadGUIController.instance.GetSelectedItem();
            if (selectable != null)
            {
                UISongListHolder text = selectable.transform.parent.GetComponent<UISongListHolder>();
                if (text != null) text.updateTextLegend();
                else Debug.LogWarning("uiSongListHolder currentSelectable NULL");
            }
            else
            {
                Debug.LogWarning("currentSelectable NULL");
            }
        }));
    }

    /// <summary>
    /// Shows a song's details and resets the timer and slider without loading audio. It also sets
    /// playingSongIndex to 0, so the next or previous button continues from the start of the
    /// shuffled order.
    /// </summary>
    public void UpdateText(Music_song song)
    {
        songText.text = song.Name;
        songGenre.text = MusicLibraryDAO.getGenreName((MusicLibraryDAO.MusicSongGenre)song.Id_genre);
        songPrice.text = LocaleManager.formatMoney(song.Price);
        int num = MusicLibraryDAO.getNumStarsRating(song.Rating);
        for (int i = 0; i < 5; i++)
        {
            // Shows the first num stars. Example: 3 stars activates stars 0 to 2. The stars array
            // needs at least 5 entries.
            if (i <= num - 1)
            {
                stars[i].gameObject.SetActive(true);
            }
            else
            {
                stars[i].gameObject.SetActive(false);
            }
        }
        // Trending 70 or above uses the up arrow, 40 to under 70 the idle one, and below 40 the
        // down one. Example: 55 shows idle.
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
        currentSong = song;
        playingSongIndex = 0;
        timeCounter = 0.0f;
        slider.value = 0.0f;
        playing = true;
        refreshSongState();

    }

    public void initializeEmpty(UIRadiofyShop _radiofy)
    {
        radiofy = _radiofy;

        songText.text = String.Empty;
        songGenre.text = String.Empty;
        songPrice.text = String.Empty;

        playing = false;
        viewerHolder.SetActive(false);
        timeCounter = 0;
        slider.value = 0;
    }

    private void generateSongCompanies()
    {
        // Company ids are collected per song, so several songs from one label repeat the same id
        // in the request.
        List<long> list = new List<long>();
        for (int i = 0; i < songs.Count; i++)
        {
            list.Add(songs[i].Id_company_discografica);
        }
        Company_datas companiesByIds = CompanyDAO.GetCompaniesByIds(list);
        songCompanies = new Dictionary<int, Company_data>();
        for (int j = 0; j < companiesByIds.Count; j++)
        {
            songCompanies.Add((int)companiesByIds[j].Id, companiesByIds[j]);
        }
        Music_song_artists artists = MusicLibraryDAO.GetArtists();
        songArtists = new Dictionary<int, Music_song_artist>();
        for (int k = 0; k < artists.Count; k++)
        {
            songArtists.Add((int)artists[k].Id, artists[k]);
        }
    }

    private void calculateSongDiscounts()
    {
        for (int i = 0; i < songs.Count; i++)
        {
            int companyLevel = CompanyDAO.getCompanyLevel((int)songs[i].Id_company_discografica);
            // Labels at level 2 or above give 15% off. Example: a price of 20 becomes 17.
            if (companyLevel >= 2)
            {
                songs[i].Price *= 0.85f;
            }
        }
    }

    private void prepareOwnedSongs()
    {
        ownedSongs = new Dictionary<int, Music_song_owned>();
        Music_song_owneds songsOwned = MusicSongsOwnedDAO.GetSongsOwned();
        foreach (Music_song_owned current in songsOwned)
        {
            // Only the first record per song id is kept, so duplicate ownership rows do not throw
            // on Add.
            if (!ownedSongs.ContainsKey((int)current.Id_song))
            {
                ownedSongs.Add((int)current.Id_song, current);
            }
        }
    }

    private void generateRandomOrderList()
    {
        randomOrderList = new List<int>();
        for (int i = 0; i < songs.Count; i++)
        {
            // Each index is redrawn until it is not already in the list, so the list holds no
            // duplicates. Later slots need more retries as the list fills. With no songs, the list
            // stays empty.
            int item = MathFuncs.RandomRange(0, songs.Count);
            while (randomOrderList.Contains(item))
            {
                item = MathFuncs.RandomRange(0, songs.Count);
            }
            randomOrderList.Add(item);
        }
    }

    private void prepareSongUI()
    {
        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
        {
            Engine.Get().audioCore.StopMusic();
        }

        // Needs at least one song, because an empty randomOrderList cannot be indexed.
        currentSong = songs[randomOrderList[playingSongIndex]];
        songText.text = currentSong.Name;
        songGenre.text = MusicLibraryDAO.getGenreName((MusicLibraryDAO.MusicSongGenre)currentSong.Id_genre);
        songPrice.text = LocaleManager.formatMoney(currentSong.Price);
        int num = MusicLibraryDAO.getNumStarsRating(currentSong.Rating);
        for (int i = 0; i < 5; i++)
        {
            if (i <= num - 1)
            {
                stars[i].gameObject.SetActive(true);
            }
            else
            {
                stars[i].gameObject.SetActive(false);
            }
        }
        if (currentSong.Trending_current >= 70f)
        {
            trendingImage.sprite = trendingSprites[2];
        }
        else if (currentSong.Trending_current >= 40f)
        {
            trendingImage.sprite = trendingSprites[1];
        }
        else
        {
            trendingImage.sprite = trendingSprites[0];
        }

        PlaySong(currentSong);
        radiofy.radioInfo.showPlayingSong(currentSong);
        refreshSongState();
    }

    public void onClickPlayPause()
    {
        // The playing flag also gates Update, so pausing freezes the timer and slider as well as
        // the audio.
        if (playing)
        {
            Engine.Get().audioCore.StopMusic();
        }
        else
        {
            Engine.Get().audioCore.PlayMusic();
        }
        playing = !playing;

    }

    public void onClickNextSong()
    {
        if (randomOrderList == null)
        {
            generateRandomOrderList();
        }
        // Wraps around. Example: with 5 songs, position 4 goes back to 0.
        if (playingSongIndex < randomOrderList.Count - 1)
        {
            playingSongIndex++;

        }
        else
        {
            playingSongIndex = 0;
        }
        timeCounter = 0;
        slider.value = 0;
        prepareSongUI();
    }
    public void onClickPreviousSong()
    {
        if (randomOrderList == null)
        {
            generateRandomOrderList();
        }
        // Wraps backward, from position 0 to the last position.
        if (playingSongIndex > 0)
        {
            playingSongIndex--;
        }
        else
        {
            playingSongIndex = randomOrderList.Count - 1;
        }
        timeCounter = 0;
        slider.value = 0;
        prepareSongUI();
    }

    void Update()
    {
        if (playing)
        {
            timeCounter += Time.deltaTime;
            // Reaching the duration advances the song and resets the timer, so the next line sets
            // the slider to 0. Example: 30 s into a 120 s song gives 0.25.
            if (timeCounter >= currentSong.Duration)
            {
                onClickNextSong();
            }
            slider.value = timeCounter / currentSong.Duration;
        }
    }

    public void onClickAddToCart()
    {
        radiofy.currentlyPlayingSongSelected(currentSong);
        refreshSongState();
    }

    public void refreshSongsBought()
    {
        prepareOwnedSongs();
        refreshSongState();
    }

    public void refreshSongPrices()
    {
        if (radio != null)
        {
            songs = RadioDAO.getSongsFromRadio((int)radio.Id);
            calculateSongDiscounts();
            // The order is reshuffled only when the song count changed; otherwise the current
            // position is kept.
            if (randomOrderList == null || randomOrderList.Count != songs.Count)
            {
                generateRandomOrderList();
                playingSongIndex = 0;
            }
            // Re-preparing restarts the current song so its discounted price is shown.
            if (playing)
            {
                prepareSongUI();
            }
        }
    }

    public void refreshSongState()
    {
        // Does nothing before owned songs and a current song exist, for example after
        // initializeEmpty.
        if (ownedSongs != null && currentSong != null)
        {

            // Owned takes priority over in the cart, which takes priority over normal.
            if (ownedSongs.ContainsKey((int)currentSong.Id))
            {
                setState(SongState.owned);
            }
            else if (radiofy.isAlreadyInCart(currentSong))
            {
                setState(SongState.selected);
            }
            else
            {
                setState(SongState.normal);
            }
        }
    }

    private void setState(SongState newState)
    {
    }
}
