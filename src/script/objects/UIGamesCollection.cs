using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DAO;

public class UIGamesCollection : UIGenericScreen
{
    // Hablando con un amigo se quedo en grabar juntos: el video es un directo con el
    public static bool MultiplayerGamePending = false;

    [Header("Games")]
    public UIPopupItem originalGameItem;
    public Transform trGames;
    public Text noGamesText;
    public Button shopButton;

    [Header("Selected game")]
    public GameObject selectedGameGo;
    public Text gameName;
    public Text gamePlatform;
    public Image gamePlatformImage;
    public Text gameGenre;
    public Image gameGenreIcon;
    public Text gameVideosDone;
    public GameObject noPlatformGo;

    [Header("Video types")]
    public UIPopupItem originalVideoTypeItem;
    public Transform trVideoTypes;
    public Color colorBadCombo = Color.red;
    public Color colorNormal = Color.white;

    [Header("Partner")]
    public GameObject partnerGo;
    public Text partnerName;
    public Image partnerAvatar;

    [Header("Buttons")]
    public Button recordButton;
    public Button closeButton;

    private Gaming_games games = new Gaming_games();
    private List<UIPopupItem> gameItems = new List<UIPopupItem>();
    private List<UIPopupItem> typeItems = new List<UIPopupItem>();
    private List<VideoMaker.VideoType> types = new List<VideoMaker.VideoType>();

    private Gaming_game selectedGame;
    private VideoMaker.VideoType selectedType = VideoMaker.VideoType.AllVideoTypes;

    private PlayerStateManager player;
    private YoutuberController partner;
    private bool filling;

    void Awake()
    {
        originalGameItem.gameObject.SetActive(false);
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

        if (Engine.Get() != null && Engine.Get().gamesShelf != null)
        {
            Engine.Get().gamesShelf.StartCloseCameraTransition();
        }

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
            YoutuberController shown = partner;
            Game.instance.youtubeGen.GetPhoto(shown, (photo, data) =>
            {
                if (partnerAvatar != null)
                {
                    partnerAvatar.sprite = photo;
                }
            });
        }

        ClearItems(gameItems);
        games = GamingGameLibraryDAO.GetOwnedGames();
        int firstPlayable = -1;
        for (int i = 0; i < games.Count; i++)
        {
            Gaming_game game = games[i];
            int index = i;
            UIPopupItem item = CreateItem(originalGameItem, trGames, game.Name, index);
            item.label.text = game.Name;
            item.toggle.interactable = IsPlatformOwned(game);
            item.toggle.onValueChanged.AddListener((isOn) =>
            {
                if (!filling)
                {
                    SelectGame(index);
                }
            });
            gameItems.Add(item);

            if (firstPlayable == -1 && item.toggle.interactable)
            {
                firstPlayable = i;
            }
        }

        noGamesText.gameObject.SetActive(games.Count == 0);
        shopButton.gameObject.SetActive(Game.instance.GetEngine().progress.CheckProgressElement(ProgressController.ProgressElement.GamesShop));

        selectedType = VideoMaker.VideoType.AllVideoTypes;
        SelectGame(firstPlayable);

        if (GamepadGUIController.instance != null)
        {
            GamepadGUIController.instance.ResetPanel();
            if (firstPlayable != -1)
            {
                GamepadGUIController.instance.SetFirstItem(gameItems[firstPlayable].toggle);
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

    // Sin la consola del juego no se puede grabar
    static bool IsPlatformOwned(Gaming_game game)
    {
        return GamingPlatformDAO.isGamingPlatformOwned((int)game.Id_platform) == StoreDAO.PuchaseState.Purchased;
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

    void SelectGame(int index)
    {
        selectedGame = index >= 0 && index < games.Count ? games[index] : null;

        filling = true;
        for (int i = 0; i < gameItems.Count; i++)
        {
            gameItems[i].toggle.isOn = i == index;
        }
        filling = false;

        selectedGameGo.SetActive(selectedGame != null);
        if (selectedGame != null)
        {
            Gaming_platform platform = GamingPlatformDAO.GetPlatformById(selectedGame.Id_platform);
            gameName.text = selectedGame.Name;
            gamePlatform.text = platform != null ? GamingGameLibraryDAO.getConsoleFullName(platform.Name) : string.Empty;
            gamePlatformImage.sprite = GamingPlatformDAO.GetPlatformImage(platform);
            gameGenre.text = GamingGameLibraryDAO.getGenreName((GamingGameLibraryDAO.GamingGameGenre)(int)selectedGame.Id_genre);
            gameGenreIcon.sprite = GamingGameLibraryDAO.GetGenereSprite(selectedGame.Id_genre);
            noPlatformGo.SetActive(!IsPlatformOwned(selectedGame));
        }

        FillVideoTypes();
    }

    List<VideoMaker.VideoType> GetAvailableTypes(Gaming_game game)
    {
        List<VideoMaker.VideoType> list = new List<VideoMaker.VideoType>();
        if (game == null)
        {
            return list;
        }
        if (partner != null)
        {
            list.Add(VideoMaker.VideoType.Live_GamingWFriends);
            return list;
        }

        TalentTree talents = Engine.Get().talentController.talentTree;
        list.Add(VideoMaker.VideoType.Gameplay);
        if (talents.GetUnlockedValue(TalentTree.TalentType.PrimerasImpresiones) && game.Launch_date > Engine.Get().current_day - 15)
        {
            list.Add(VideoMaker.VideoType.FirstImpressions);
        }
        if (talents.GetUnlockedValue(TalentTree.TalentType.Review))
        {
            list.Add(VideoMaker.VideoType.Review);
        }
        if (talents.GetUnlockedValue(TalentTree.TalentType.Tutorial))
        {
            list.Add(VideoMaker.VideoType.Tutorial);
        }
        if (talents.GetUnlockedValue(TalentTree.TalentType.SpeedRun))
        {
            list.Add(VideoMaker.VideoType.Proeza);
        }
        return list;
    }

    void FillVideoTypes()
    {
        ClearItems(typeItems);
        types = GetAvailableTypes(selectedGame);

        long channelId = ChannelDAO.getChannel().Id;
        for (int i = 0; i < types.Count; i++)
        {
            VideoMaker.VideoType type = types[i];
            UIPopupItem item = CreateItem(originalVideoTypeItem, trVideoTypes, type.ToString(), i);
            int done = ChannelDAO.GetNumberVideosDone(channelId, (int)selectedGame.Id, type);
            item.label.text = VideoMaker.GetVideoTypeName(type) + " (" + done + ")";

            // repetir mucho un tipo de video con el mismo juego aburre
            Video_type typeData = VideoMaker.GetVideoTypeDAO(type);
            item.label.color = typeData != null && done >= typeData.Max_videos_per_item ? colorBadCombo : colorNormal;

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

        if (selectedGame != null && types.Contains(type))
        {
            int done = ChannelDAO.GetNumberVideosDone(ChannelDAO.getChannel().Id, (int)selectedGame.Id, type);
            gameVideosDone.text = done.ToString();
        }
        else
        {
            gameVideosDone.text = string.Empty;
        }

        recordButton.interactable = selectedGame != null && IsPlatformOwned(selectedGame) && types.Contains(type) && player != null;
    }

    // Crea el video con el juego y el tipo elegidos y manda al youtuber al ordenador a pensarlo
    public void OnButtonRecord()
    {
        if (!recordButton.interactable || selectedGame == null || player == null)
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

        TComputer computer = GetComputer();

        VideoMakerGaming video = new VideoMakerGaming(selectedType, (int)ChannelDAO.getChannel().Id, maker.GetID(), selectedGame);
        if (partner != null)
        {
            video.collaborator = partner;
            video.data.Id_interviewed = partner.GetID();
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
        Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.EscogeJuego);
        Out();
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
        UIWebShopScreen.directOpenStore = UIWebShopScreen.StoreType.Games;
        Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Shop, Game.instance.player[0]));
    }

    public void ButtonClose()
    {
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
            return;

        if (Engine.Get().tutorial.istutorialActive && Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.EscogeJuego))
            return;

        MultiplayerGamePending = false;
        Out();
    }
}
