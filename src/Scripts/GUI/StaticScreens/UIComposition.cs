/*
 * In adds the cancel and random-name inputs and resets the compose step. OnButtonCompose stores
 * the chosen name and genre on the youtuber, queues one OA_CreateMusic order for the first player,
 * then closes. ShowResult later reads that info back, builds and saves the song, clears the info
 * and switches to the result panel. composedSong links the two steps: it is null while composing,
 * and ButtonClose uses that to keep the tutorial open until a song exists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DAO;

/// <summary>
/// Composing an original song (music channel). Step one: pick one of the music genres and a name, then
/// the player composes for a while (OA_CreateMusic). When he ends, YoutuberController opens the screen again
/// with ShowResult: the song is created, rated by the youtuber's skills, owned by him, and shown.
/// </summary>
public class UIComposition : UIGenericScreen
{
    public class CreateMusicInfo
    {
        public string name;
        public MusicLibraryDAO.MusicSongGenre genre;

        public CreateMusicInfo(string _name, MusicLibraryDAO.MusicSongGenre _genre)
        {
            name = _name;
            genre = _genre;
        }
    }

    [Header("Compose")]
    public GameObject composePanel;
    public InputField nameInputField;
    public Dropdown genreDropdown;
    public Button randomNameButton;
    public Button composeButton;

    [Header("Result")]
    public GameObject resultPanel;
    public Text songName;
    public Text songGenre;
    public Image genreIcon;
    public Image[] stars;
    public Text ratingText;
    public Button acceptButton;

    [Header("Close")]
    public Button closeButton;

    /// <summary>
    /// Parallel to the dropdown options: dropdown index i is genres[i].
    /// </summary>
    private MusicLibraryDAO.MusicSongGenre[] genres;
    private Music_song composedSong;

    void Awake()
    {
        randomNameButton.onClick.AddListener(OnClickGenerateRandomName);
        composeButton.onClick.AddListener(OnButtonCompose);
        acceptButton.onClick.AddListener(ButtonClose);
        closeButton.onClick.AddListener(ButtonClose);
        // Each edit of the name re-checks whether compose is allowed.
        nameInputField.onValueChanged.AddListener(delegate { OnChangeValues(); });
    }

    public override void OnDisable()
    {
        // Unsubscribes here too, so the inputs are dropped even when the screen is disabled
        // without Out.
        base.OnDisable();
        InputEventManager.OnCancel -= ButtonClose;
        InputEventManager.OnAlt1 -= OnClickGenerateRandomName;
    }

    public override void In(delegate_InFinished callback = null)
    {
        // The base gets no callback; this one is called right after FillData, with no wait.
        base.In(null);
        FillData();

        if (callback != null)
        {
            callback();
        }

        InputEventManager.OnCancel += ButtonClose;
        InputEventManager.OnAlt1 += OnClickGenerateRandomName;
    }

    public override void Out(delegate_OutFinished callback = null)
    {
        InputEventManager.OnCancel -= ButtonClose;
        InputEventManager.OnAlt1 -= OnClickGenerateRandomName;
        base.Out(null);

        if (callback != null)
        {
            callback();
        }
    }

    protected override void FillData()
    {
        composedSong = null;
        composePanel.SetActive(true);
        resultPanel.SetActive(false);

        List<MusicLibraryDAO.MusicSongGenre> list = new List<MusicLibraryDAO.MusicSongGenre>();
        foreach (Gaming_genre genre in MusicLibraryDAO.Generes)
        {
            // Genre ids are cast to the song genre enum through their integer value.
            list.Add((MusicLibraryDAO.MusicSongGenre)(int)genre.Id);
        }
        genres = list.ToArray();
        genreDropdown.options.Clear();
        for (int i = 0; i < genres.Length; i++)
        {
            genreDropdown.options.Add(new Dropdown.OptionData(MusicLibraryDAO.getGenreName(genres[i])));
        }
        genreDropdown.value = 0;
        // The caption is set by hand after the options are rebuilt. With no genres it shows the
        // none literal and the dropdown is locked.
        genreDropdown.captionText.text = genres.Length > 0 ? genreDropdown.options[0].text : LocaleManager.getLiteral("none");
        genreDropdown.interactable = genres.Length > 0;

        nameInputField.text = string.Empty;
        OnChangeValues();

        if (GamepadGUIController.instance != null)
        {
            GamepadGUIController.instance.SetFirstItem(genreDropdown);
        }
    }

    public void OnClickGenerateRandomName()
    {
        // Ignored on the result panel or when there are no genres.
        if (!composePanel.activeSelf || genres == null || genres.Length == 0)
        {
            return;
        }
        nameInputField.text = MusicLibraryDAO.getRandomName((int)genres[genreDropdown.value]);
        OnChangeValues();
    }

    public void OnChangeValues()
    {
        // Needs at least one genre and a name that is not blank after trimming.
        composeButton.interactable = genres != null && genres.Length > 0 && !string.IsNullOrEmpty(nameInputField.text.Trim());
    }

    public void OnButtonCompose()
    {
        if (!composeButton.interactable)
        {
            return;
        }

        PlayerStateManager player = Game.instance.player[0];
        // Only one composition can be queued; a second press does nothing.
        if (player.IsOrderEnqueued(EOrderActions.OA_CreateMusic))
        {
            return;
        }

        CreateMusicInfo info = new CreateMusicInfo(nameInputField.text.Trim(), genres[genreDropdown.value]);
        // The info is stored before the order is queued, because ShowResult reads it back from the
        // youtuber.
        Engine.Get().youtuber.SetCreateMusicInfo(info);
        player.EnqueueAction(new OrderQueue(EOrderActions.OA_CreateMusic, player));
        SoundManager.playSound("click");
        Out();
    }

    /// <summary>
    /// Called when the composition ends: creates the song and shows it
    /// </summary>
    public void ShowResult()
    {
        YoutuberController youtuber = Engine.Get().youtuber;
        CreateMusicInfo info = youtuber.GetCreateMusicInfo();
        // Without stored info nothing happens. The info is cleared once used, so a second call
        // does not create a second song.
        if (info == null)
        {
            return;
        }

        composedSong = CreateSong(info, youtuber);
        youtuber.SetCreateMusicInfo(null);

        composePanel.SetActive(false);
        resultPanel.SetActive(true);

        songName.text = composedSong.Name;
        songGenre.text = MusicLibraryDAO.getGenreName(info.genre);
        genreIcon.sprite = MusicLibraryDAO.GetGenereSprite((int)info.genre);
        // The stars shown count from the rating; the extra star images are hidden.
        int numStars = MusicLibraryDAO.getNumStarsRating(composedSong.Rating);
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].gameObject.SetActive(i < numStars);
        }
        ratingText.text = LocaleManager.formatNumber(composedSong.Rating);

        SoundManager.playSound("levelup");
        if (GamepadGUIController.instance != null)
        {
            GamepadGUIController.instance.SetFirstItem(acceptButton);
        }
    }

    // The song: the better the youtuber composes (sound and script), the better its rating and trend
    private Music_song CreateSong(CreateMusicInfo info, YoutuberController youtuber)
    {
        // For example, sound 60 and scripting 80 give skill 70. That yields rating 7 on the 1 to
        // 10 scale and a trend start of 20 + 42 = 62, clamped to 100.
        float skill = (youtuber.sound + youtuber.scripting) / 2f;
        float current_day = Engine.Get().current_day;

        Music_song song = new Music_song();
        song.Name = info.name;
        song.Id_genre = (long)info.genre;
        song.Id_company_discografica = 0;
        song.Composed = 1;
        song.Rating = Mathf.Clamp(Mathf.RoundToInt(skill / 10f), 1, 10);
        song.Price = 0;
        song.Launch_date = current_day;
        // The song stays available for 3650 days after today.
        song.Retire_date = current_day + 3650f;
        song.Trending_start = Mathf.Clamp(20f + skill * 0.6f, 0f, 100f);
        song.Trending_current = song.Trending_start;
        song.Trending_date_change = MathFuncs.RandomRange(10, 30);
        song.Duration = 30f;
        song.Core_data = string.Empty;
        song.Save();

        // Marks the saved song as owned, by its new id.
        MusicSongsOwnedDAO.AddPurchasedSong((int)song.Id, StoreDAO.PuchaseState.Purchased);
        return song;
    }

    public void ButtonClose()
    {
        // Ignored when the screen is destroyed or not active in the hierarchy.
        if (this == null || !gameObject.activeInHierarchy)
        {
            return;
        }
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
        {
            return;
        }
        // In the tutorial the compose step cannot be closed; only the result panel can.
        if (Engine.Get().tutorial.istutorialActive && composedSong == null)
        {
            return;
        }
        Out();
    }
}
