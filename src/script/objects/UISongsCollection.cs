/*
 * Lists the owned songs and the owned physical instruments as toggles, shows the picked song's
 * details, and offers video types based on the song, the instrument, the partner and the unlocked
 * talents. FillData rebuilds the partner and both lists, then selects the first song. SelectSong
 * picks the instrument best suited to the song's genre when none is picked yet. SelectSong or
 * SelectInstrument then has the base FillVideoTypes rebuild the types. CreateVideo turns the
 * current song, instrument and type into a VideoMakerMusic, with a second instrument for the
 * partner.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DAO;

public class UISongsCollection : UIVideoCollection
{
    // Hablando con un amigo se quedo en grabar juntos: el video es un dueto con el
    public static bool MultiplayerGamePending = false;

    [Header("Songs")]
    public UIPopupItem originalSongItem;
    public Transform trSongs;
    public Text noSongsText;

    [Header("Selected song")]
    public GameObject selectedSongGo;
    public Text songName;
    public Text songGenre;
    public Image songGenreIcon;
    public Text songViewsLeft;
    public Text songVideosDone;

    [Header("Instruments")]
    public UIPopupItem originalInstrumentItem;
    public Transform trInstruments;
    public Text noInstrumentsText;
    public Image instrumentImage;

    private Music_songs songs = new Music_songs();
    private Instrument_datas instruments = new Instrument_datas();
    private List<UIPopupItem> songItems = new List<UIPopupItem>();
    private List<UIPopupItem> instrumentItems = new List<UIPopupItem>();

    private Music_song selectedSong;
    private Instrument_data selectedInstrument;

    protected override bool MultiplayerPending
    {
        get { return MultiplayerGamePending; }
        set { MultiplayerGamePending = value; }
    }

    protected override UIWebShopScreen.StoreType ShopStore
    {
        get { return UIWebShopScreen.StoreType.Music; }
    }

    protected override Text VideosDoneText
    {
        get { return songVideosDone; }
    }

    /// <summary>
    /// Only the instrument is required, because a music lesson can be made with no song selected.
    /// </summary>
    protected override bool HasSelection()
    {
        return selectedInstrument != null;
    }

    protected override void Awake()
    {
        // The prototypes stay hidden in the hierarchy as templates that AddItem clones.
        originalSongItem.gameObject.SetActive(false);
        originalInstrumentItem.gameObject.SetActive(false);
        base.Awake();
    }

    protected override void FillData()
    {
        // While the game is loading nothing is rebuilt, so the lists keep their previous content.
        if (Game.instance.loading)
            return;

        FillPartner();

        // The old toggles are destroyed first, so toggle i always selects songs[i]; the song list
        // must not change between filling and a click.
        ClearItems(songItems);
        songs = MusicLibraryDAO.GetOwnedSongs();
        for (int i = 0; i < songs.Count; i++)
        {
            AddItem(songItems, originalSongItem, trSongs, songs[i].Name, songs[i].Name, i, SelectSong);
        }
        noSongsText.gameObject.SetActive(songs.Count == 0);

        ClearItems(instrumentItems);
        instruments = InstrumentDAO.GetPhysicalOwnedInstruments();
        for (int i = 0; i < instruments.Count; i++)
        {
            // The instrument's Id is read as the enum value: its name becomes the toggle's
            // GameObject name and GetInstrumentName gives the label.
            InstrumentDAO.Instrument instrument = (InstrumentDAO.Instrument)instruments[i].Id;
            AddItem(instrumentItems, originalInstrumentItem, trInstruments, instrument.ToString(), InstrumentDAO.GetInstrumentName(instrument), i, SelectInstrument);
        }
        noInstrumentsText.gameObject.SetActive(instruments.Count == 0);

        shopButton.gameObject.SetActive(Game.instance.GetEngine().progress.CheckProgressElement(ProgressController.ProgressElement.MusicShop));

        // Clearing the type and the instrument makes SelectSong choose the best instrument for the
        // new first song, and FillVideoTypes then falls back to the first available type. With no
        // songs, SelectSong(-1) clears the song but still picks instrument 0 if there is one.
        selectedType = VideoMaker.VideoType.AllVideoTypes;
        selectedInstrument = null;
        SelectSong(songs.Count > 0 ? 0 : -1);

        ResetGamepad(songItems.Count > 0 ? songItems[0] : null);
    }

    void SelectSong(int index)
    {
        // An out-of-range index such as -1 gives null, and CheckItem then leaves every song toggle
        // off.
        selectedSong = index >= 0 && index < songs.Count ? songs[index] : null;

        CheckItem(songItems, index);

        selectedSongGo.SetActive(selectedSong != null);
        if (selectedSong != null)
        {
            songName.text = selectedSong.Name;
            songGenre.text = MusicLibraryDAO.getGenreName((MusicLibraryDAO.MusicSongGenre)(int)selectedSong.Id_genre);
            songGenreIcon.sprite = MusicLibraryDAO.GetGenereSprite(selectedSong.Id_genre);

            Music_song_owned owned = MusicSongsOwnedDAO.GetSongOwnedById((int)selectedSong.Id);
            // Remaining views are shown only for a song that was not composed and has an owned
            // record; anything else shows "-".
            songViewsLeft.text = selectedSong.Composed == 0 && owned != null ? LocaleManager.formatNumber(owned.Remaining_views) : "-";
        }

        //por defecto el instrumento que mejor va con el genero de la cancion
        if (selectedInstrument == null)
        {
            // The best instrument is chosen only while none is selected, so later song changes
            // keep the instrument and only refill the types, which depend on the song.
            SelectInstrument(GetBestInstrument());
        }
        else
        {
            FillVideoTypes();
        }
    }

    int GetBestInstrument()
    {
        // The search starts from index 0 and uses a strict comparison, so ties keep the earlier
        // instrument. For example, adequacies 2, 5, 5 give index 1. An empty list gives -1, which
        // SelectInstrument turns into null.
        int best = instruments.Count > 0 ? 0 : -1;
        if (selectedSong == null)
        {
            return best;
        }
        for (int i = 1; i < instruments.Count; i++)
        {
            if (InstrumentDAO.GetGenreAdecuation(instruments[i], selectedSong.Id_genre) > InstrumentDAO.GetGenreAdecuation(instruments[best], selectedSong.Id_genre))
            {
                best = i;
            }
        }
        return best;
    }

    void SelectInstrument(int index)
    {
        selectedInstrument = index >= 0 && index < instruments.Count ? instruments[index] : null;

        CheckItem(instrumentItems, index);

        instrumentImage.gameObject.SetActive(selectedInstrument != null);
        if (selectedInstrument != null)
        {
            instrumentImage.sprite = InstrumentDAO.GetInstrumentImage(selectedInstrument);
        }

        FillVideoTypes();
    }

    protected override List<VideoMaker.VideoType> GetAvailableTypes()
    {
        List<VideoMaker.VideoType> list = new List<VideoMaker.VideoType>();
        // With no instrument the list is empty, so no type toggle appears and recording stays
        // disabled.
        if (selectedInstrument == null)
        {
            return list;
        }

        TalentTree talents = Engine.Get().talentController.talentTree;
        // With a partner the only type is Duet, and only when a song is selected. Without a
        // partner, a cover song with just MusicLesson unlocked gives [Cover, Music_Lessons].
        if (partner != null)
        {
            if (selectedSong != null)
            {
                list.Add(VideoMaker.VideoType.Duet);
            }
            return list;
        }

        if (selectedSong != null)
        {
            // las canciones compuestas por nosotros no son versiones
            list.Add(selectedSong.Composed != 0 ? VideoMaker.VideoType.OriginalSong : VideoMaker.VideoType.Cover);
            if (talents.GetUnlockedValue(TalentTree.TalentType.VideoClip))
            {
                list.Add(VideoMaker.VideoType.VideoClip);
            }
            if (talents.GetUnlockedValue(TalentTree.TalentType.ConcertLive))
            {
                list.Add(VideoMaker.VideoType.Concert);
            }
        }
        // la clase de musica va sobre el instrumento, no sobre una cancion
        if (talents.GetUnlockedValue(TalentTree.TalentType.MusicLesson))
        {
            list.Add(VideoMaker.VideoType.Music_Lessons);
        }
        return list;
    }

    protected override long GetVideoItemId(VideoMaker.VideoType type)
    {
        // Lessons are about the instrument, so counts and adequacy for that type use the
        // instrument's id. Every other type uses the song's id, and 0 stands for nothing selected.
        if (type == VideoMaker.VideoType.Music_Lessons)
        {
            return selectedInstrument != null ? selectedInstrument.Id : 0;
        }
        return selectedSong != null ? selectedSong.Id : 0;
    }

    // lo aprendido de los comentarios dice si la combinacion gusta
    protected override int GetTypeAdecuation(VideoMaker.VideoType type, int done)
    {
        // Types with no video-type DAO get 0, which leaves the label in the normal color; the done
        // count is not used here.
        return VideoMaker.GetVideoTypeDAO(type) != null ? VideoMakerMusic.getVideoComboAdequation(type, GetVideoItemId(type)) : 0;
    }

    // El video con la cancion, el instrumento y el tipo elegidos; con el amigo, el toca otro instrumento
    protected override VideoMaker CreateVideo(YoutuberController maker)
    {
        // A lesson is created without a song even when one is selected, but its genre still comes
        // from the selected song, or Pop when there is none.
        Music_song song = selectedType == VideoMaker.VideoType.Music_Lessons ? null : selectedSong;
        MusicLibraryDAO.MusicSongGenre genre = selectedSong != null ? (MusicLibraryDAO.MusicSongGenre)(int)selectedSong.Id_genre : MusicLibraryDAO.MusicSongGenre.Pop;

        VideoMakerMusic video = new VideoMakerMusic(selectedType, (int)ChannelDAO.getChannel().Id, maker.GetID(), song, selectedInstrument, genre);
        if (partner != null)
        {
            // With a single owned instrument the partner gets null.
            video.instrument2 = GetPartnerInstrument(genre);
        }
        return video;
    }

    // El amigo toca el otro instrumento que mejor va con el genero
    Instrument_data GetPartnerInstrument(MusicLibraryDAO.MusicSongGenre genre)
    {
        Instrument_data best = null;
        foreach (Instrument_data instrument in instruments)
        {
            // Instruments are compared by Id, so the partner never gets the player's instrument.
            // selectedInstrument is non-null here because OnButtonRecord checks HasSelection
            // before calling CreateVideo.
            if (instrument.Id == selectedInstrument.Id)
            {
                continue;
            }
            if (best == null || InstrumentDAO.GetGenreAdecuation(instrument, (long)genre) > InstrumentDAO.GetGenreAdecuation(best, (long)genre))
            {
                best = instrument;
            }
        }
        return best;
    }
}
