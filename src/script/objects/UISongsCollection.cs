using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DAO;

public class UISongsCollection : UIGenericScreen
{
    // Hablando con un amigo se quedo en grabar juntos: el video es un dueto con el
    public static bool MultiplayerGamePending = false;

    [Header("Songs")]
    public UIPopupItem originalSongItem;
    public Transform trSongs;
    public Text noSongsText;
    public Button shopButton;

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

    [Header("Video types")]
    public UIPopupItem originalVideoTypeItem;
    public Transform trVideoTypes;
    public Color colorGoodCombo = Color.green;
    public Color colorBadCombo = Color.red;
    public Color colorNormal = Color.white;

    [Header("Partner")]
    public GameObject partnerGo;
    public Text partnerName;
    public Image partnerAvatar;

    [Header("Buttons")]
    public Button recordButton;
    public Button closeButton;

    private Music_songs songs = new Music_songs();
    private Instrument_datas instruments = new Instrument_datas();
    private List<UIPopupItem> songItems = new List<UIPopupItem>();
    private List<UIPopupItem> instrumentItems = new List<UIPopupItem>();
    private List<UIPopupItem> typeItems = new List<UIPopupItem>();
    private List<VideoMaker.VideoType> types = new List<VideoMaker.VideoType>();

    private Music_song selectedSong;
    private Instrument_data selectedInstrument;
    private VideoMaker.VideoType selectedType = VideoMaker.VideoType.AllVideoTypes;

    private PlayerStateManager player;
    private YoutuberController partner;
    private bool filling;

    void Awake()
    {
        originalSongItem.gameObject.SetActive(false);
        originalInstrumentItem.gameObject.SetActive(false);
        originalVideoTypeItem.gameObject.SetActive(false);
        recordButton.onClick.AddListener(OnButtonRecord);
        closeButton.onClick.AddListener(ButtonClose);
        shopButton.onClick.AddListener(OnButtonShop);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        InputEventManager.OnCancel -= ButtonClose;
    }

    public override void In(delegate_InFinished callback = null)
    {
        base.In();

        FillData();

        if (callback != null)
            callback();

        InputEventManager.OnCancel += ButtonClose;
    }

    public override void Out(delegate_OutFinished callback = null)
    {
        base.Out();

        if (callback != null)
            callback();
    }

    protected override void FillData()
    {
        if (Game.instance.loading)
            return;

        player = GetPlayer();
        partner = GetPartner();

        partnerGo.SetActive(partner != null);
        if (partner != null)
        {
            partnerName.text = partner.name;
            Game.instance.youtubeGen.GetPhoto(partner, (photo, data) =>
            {
                if (partnerAvatar != null)
                {
                    partnerAvatar.sprite = photo;
                }
            });
        }

        ClearItems(songItems);
        songs = MusicLibraryDAO.GetOwnedSongs();
        for (int i = 0; i < songs.Count; i++)
        {
            Music_song song = songs[i];
            int index = i;
            UIPopupItem item = CreateItem(originalSongItem, trSongs, song.Name, index);
            item.label.text = song.Name;
            item.toggle.onValueChanged.AddListener((isOn) =>
            {
                if (!filling)
                {
                    SelectSong(index);
                }
            });
            songItems.Add(item);
        }
        noSongsText.gameObject.SetActive(songs.Count == 0);

        ClearItems(instrumentItems);
        instruments = InstrumentDAO.GetPhysicalOwnedInstruments();
        for (int i = 0; i < instruments.Count; i++)
        {
            Instrument_data instrument = instruments[i];
            int index = i;
            string instrumentName = InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)instrument.Id);
            UIPopupItem item = CreateItem(originalInstrumentItem, trInstruments, ((InstrumentDAO.Instrument)instrument.Id).ToString(), index);
            item.label.text = instrumentName;
            item.toggle.onValueChanged.AddListener((isOn) =>
            {
                if (!filling)
                {
                    SelectInstrument(index);
                }
            });
            instrumentItems.Add(item);
        }
        noInstrumentsText.gameObject.SetActive(instruments.Count == 0);

        shopButton.gameObject.SetActive(Game.instance.GetEngine().progress.CheckProgressElement(ProgressController.ProgressElement.MusicShop));

        selectedType = VideoMaker.VideoType.AllVideoTypes;
        selectedInstrument = null;
        SelectSong(songs.Count > 0 ? 0 : -1);

        if (GamepadGUIController.instance != null)
        {
            GamepadGUIController.instance.ResetPanel();
            if (songItems.Count > 0)
            {
                GamepadGUIController.instance.SetFirstItem(songItems[0].toggle);
            }
        }
    }

    PlayerStateManager GetPlayer()
    {
        if (MultiplayerGamePending)
        {
            return Game.instance.player[0];
        }
        PlayerStateManager selected = Game.instance.GetSelectedPlayerStateManager();
        return selected != null ? selected : Game.instance.player[0];
    }

    YoutuberController GetPartner()
    {
        if (!MultiplayerGamePending || player == null)
        {
            return null;
        }
        int partnerId = Game.instance.player[0].id_youtuber_collection;
        if (partnerId <= 0 || partnerId == player.youtuber.GetID())
        {
            return null;
        }
        return YoutuberDAO.GetYoutuberController(partnerId);
    }

    UIPopupItem CreateItem(UIPopupItem original, Transform parent, string itemName, int index)
    {
        GameObject go = Instantiate(original.gameObject, Vector3.zero, Quaternion.identity);
        go.transform.SetParent(parent, false);
        go.name = itemName;
        go.SetActive(true);
        UIPopupItem item = go.GetComponent<UIPopupItem>();
        item.index = index;
        item.toggle.isOn = false;
        return item;
    }

    void ClearItems(List<UIPopupItem> items)
    {
        foreach (UIPopupItem item in items)
        {
            if (item != null)
            {
                Destroy(item.gameObject);
            }
        }
        items.Clear();
    }

    void SelectSong(int index)
    {
        selectedSong = index >= 0 && index < songs.Count ? songs[index] : null;

        filling = true;
        for (int i = 0; i < songItems.Count; i++)
        {
            songItems[i].toggle.isOn = i == index;
        }
        filling = false;

        selectedSongGo.SetActive(selectedSong != null);
        if (selectedSong != null)
        {
            songName.text = selectedSong.Name;
            songGenre.text = MusicLibraryDAO.getGenreName((MusicLibraryDAO.MusicSongGenre)(int)selectedSong.Id_genre);
            songGenreIcon.sprite = MusicLibraryDAO.GetGenereSprite(selectedSong.Id_genre);

            Music_song_owned owned = MusicSongsOwnedDAO.GetSongOwnedById((int)selectedSong.Id);
            songViewsLeft.text = selectedSong.Composed == 0 && owned != null ? LocaleManager.formatNumber(owned.Remaining_views) : "-";
        }

        //por defecto el instrumento que mejor va con el genero de la cancion
        if (selectedInstrument == null)
        {
            SelectInstrument(GetBestInstrument());
        }
        else
        {
            FillVideoTypes();
        }
    }

    int GetBestInstrument()
    {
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

        filling = true;
        for (int i = 0; i < instrumentItems.Count; i++)
        {
            instrumentItems[i].toggle.isOn = i == index;
        }
        filling = false;

        instrumentImage.gameObject.SetActive(selectedInstrument != null);
        if (selectedInstrument != null)
        {
            instrumentImage.sprite = InstrumentDAO.GetInstrumentImage(selectedInstrument);
        }

        FillVideoTypes();
    }

    List<VideoMaker.VideoType> GetAvailableTypes()
    {
        List<VideoMaker.VideoType> list = new List<VideoMaker.VideoType>();
        if (selectedInstrument == null)
        {
            return list;
        }

        TalentTree talents = Engine.Get().talentController.talentTree;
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

    long GetVideoItemId(VideoMaker.VideoType type)
    {
        if (type == VideoMaker.VideoType.Music_Lessons)
        {
            return selectedInstrument != null ? selectedInstrument.Id : 0;
        }
        return selectedSong != null ? selectedSong.Id : 0;
    }

    void FillVideoTypes()
    {
        ClearItems(typeItems);
        types = GetAvailableTypes();

        long channelId = ChannelDAO.getChannel().Id;
        for (int i = 0; i < types.Count; i++)
        {
            VideoMaker.VideoType type = types[i];
            UIPopupItem item = CreateItem(originalVideoTypeItem, trVideoTypes, type.ToString(), i);
            int done = ChannelDAO.GetNumberVideosDone(channelId, (int)GetVideoItemId(type), type);
            item.label.text = VideoMaker.GetVideoTypeName(type) + " (" + done + ")";

            // lo aprendido de los comentarios dice si la combinacion gusta
            int adecuation = VideoMaker.GetVideoTypeDAO(type) != null ? VideoMakerMusic.getVideoComboAdequation(type, GetVideoItemId(type)) : 0;
            item.label.color = adecuation > 0 ? colorGoodCombo : (adecuation < 0 ? colorBadCombo : colorNormal);

            item.toggle.onValueChanged.AddListener((isOn) =>
            {
                if (!filling)
                {
                    SelectType(type);
                }
            });
            typeItems.Add(item);
        }

        if (!types.Contains(selectedType))
        {
            selectedType = types.Count > 0 ? types[0] : VideoMaker.VideoType.AllVideoTypes;
        }
        SelectType(selectedType);
    }

    void SelectType(VideoMaker.VideoType type)
    {
        selectedType = type;

        filling = true;
        for (int i = 0; i < typeItems.Count; i++)
        {
            typeItems[i].toggle.isOn = types[i] == type;
        }
        filling = false;

        bool valid = types.Contains(type);
        songVideosDone.text = valid ? ChannelDAO.GetNumberVideosDone(ChannelDAO.getChannel().Id, (int)GetVideoItemId(type), type).ToString() : string.Empty;
        recordButton.interactable = valid && selectedInstrument != null && player != null;
    }

    // Crea el video con la cancion, el instrumento y el tipo elegidos y manda al youtuber a pensarlo
    public void OnButtonRecord()
    {
        if (!recordButton.interactable || selectedInstrument == null || player == null)
        {
            return;
        }

        YoutuberController maker = player.youtuber;
        VideoMaker current = Engine.Get().GetCurrentWorkingVideo(maker.GetID());
        if (current != null && !VideoMaker.CanCreateNewVideo(current.status))
        {
            UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("_video_in_progress"), null);
            return;
        }

        Music_song song = selectedType == VideoMaker.VideoType.Music_Lessons ? null : selectedSong;
        MusicLibraryDAO.MusicSongGenre genre = selectedSong != null ? (MusicLibraryDAO.MusicSongGenre)(int)selectedSong.Id_genre : MusicLibraryDAO.MusicSongGenre.Pop;

        TComputer computer = GetComputer();

        VideoMakerMusic video = new VideoMakerMusic(selectedType, (int)ChannelDAO.getChannel().Id, maker.GetID(), song, selectedInstrument, genre);
        if (partner != null)
        {
            video.collaborator = partner;
            video.data.Id_interviewed = partner.GetID();
            video.instrument2 = GetPartnerInstrument(genre);
        }
        if (computer != null)
        {
            UIController.instance.pc_group_selected = computer.GetGroup();
            video.data.Id_group_pc = computer.GetGroup();
        }
        Engine.Get().videoMaker.Add(video);
        video.NextStep();

        OrderQueue order = new OrderQueue(EOrderActions.OA_CreateVideo, player, computer);
        order.playerIsActive = true;
        if (!player.EnqueueAction(order))
        {
            Engine.Get().CancelCurrentWorkingVideo(maker.GetID());
            return;
        }

        MultiplayerGamePending = false;
        Out();
    }

    // El amigo toca el otro instrumento que mejor va con el genero
    Instrument_data GetPartnerInstrument(MusicLibraryDAO.MusicSongGenre genre)
    {
        Instrument_data best = null;
        foreach (Instrument_data instrument in instruments)
        {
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

    TComputer GetComputer()
    {
        int group = UIController.instance.pc_group_selected;
        TComputer computer = Game.instance.tObjects.Find(o => o is TComputer && o.GetGroup() == group) as TComputer;
        if (computer == null || !Game.instance.IsComputerFree(computer, player))
        {
            computer = Game.instance.GetRealFreeComputer(player);
        }
        return computer;
    }

    public void OnButtonShop()
    {
        if (Engine.Get().tutorial.istutorialActive)
            return;

        Out();
        UIWebShopScreen.directOpenStore = UIWebShopScreen.StoreType.Music;
        Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Shop, Game.instance.player[0]));
    }

    public void ButtonClose()
    {
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
            return;

        if (Engine.Get().tutorial.istutorialActive)
            return;

        MultiplayerGamePending = false;
        Out();
    }
}
