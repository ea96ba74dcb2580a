/*
 * Builds the gaming video setup screen from the owned games and offers the video types allowed by
 * the selected game, partner and unlocked talents. It then creates the VideoMakerGaming. Games
 * whose platform is not purchased are listed but cannot be toggled. CanRecord also requires that
 * platform, so such a game cannot be recorded. FillData selects the first playable game, and
 * selecting a game refreshes the video types.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DAO;

public class UIGamesCollection : UIVideoCollection
{
    // Hablando con un amigo se quedo en grabar juntos: el video es un directo con el
    public static bool MultiplayerGamePending = false;

    [Header("Games")]
    public UIPopupItem originalGameItem;
    public Transform trGames;
    public Text noGamesText;

    [Header("Selected game")]
    public GameObject selectedGameGo;
    public Text gameName;
    public Text gamePlatform;
    public Image gamePlatformImage;
    public Text gameGenre;
    public Image gameGenreIcon;
    public Text gameVideosDone;
    public GameObject noPlatformGo;

    private Gaming_games games = new Gaming_games();
    private List<UIPopupItem> gameItems = new List<UIPopupItem>();

    private Gaming_game selectedGame;

    protected override bool MultiplayerPending
    {
        get { return MultiplayerGamePending; }
        set { MultiplayerGamePending = value; }
    }

    protected override UIWebShopScreen.StoreType ShopStore
    {
        get { return UIWebShopScreen.StoreType.Games; }
    }

    protected override Text VideosDoneText
    {
        get { return gameVideosDone; }
    }

    protected override bool HasSelection()
    {
        return selectedGame != null;
    }

    /// <summary>
    /// Recording needs a selected game whose platform is purchased.
    /// </summary>
    protected override bool CanRecord()
    {
        return selectedGame != null && IsPlatformOwned(selectedGame);
    }

    /// <summary>
    /// While the tutorial asks the player to pick a game, the screen cannot be closed.
    /// </summary>
    protected override bool IsCloseLocked()
    {
        return Engine.Get().tutorial.istutorialActive && Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.EscogeJuego);
    }

    protected override void Awake()
    {
        originalGameItem.gameObject.SetActive(false);
        base.Awake();
    }

    public override void Out(delegate_OutFinished callback = null)
    {
        // The base Out is called without the callback; the callback runs here after the shelf
        // camera transition starts.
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

        FillPartner();

        ClearItems(gameItems);
        games = GamingGameLibraryDAO.GetOwnedGames();
        int firstPlayable = -1;
        for (int i = 0; i < games.Count; i++)
        {
            Gaming_game game = games[i];
            UIPopupItem item = AddItem(gameItems, originalGameItem, trGames, game.Name, game.Name, i, SelectGame);
            // Games without their platform stay listed but their toggle cannot be used.
            item.toggle.interactable = IsPlatformOwned(game);

            if (firstPlayable == -1 && item.toggle.interactable)
            {
                firstPlayable = i;
            }
        }

        noGamesText.gameObject.SetActive(games.Count == 0);
        shopButton.gameObject.SetActive(Game.instance.GetEngine().progress.CheckProgressElement(ProgressController.ProgressElement.GamesShop));

        selectedType = VideoMaker.VideoType.AllVideoTypes;
        // If no game is playable, -1 leaves nothing selected.
        SelectGame(firstPlayable);

        // The gamepad starts on the first playable game, or on nothing.
        ResetGamepad(firstPlayable != -1 ? gameItems[firstPlayable] : null);
    }

    // Sin la consola del juego no se puede grabar
    static bool IsPlatformOwned(Gaming_game game)
    {
        // Only the purchased state counts as owned.
        return GamingPlatformDAO.isGamingPlatformOwned((int)game.Id_platform) == StoreDAO.PuchaseState.Purchased;
    }

    void SelectGame(int index)
    {
        selectedGame = index >= 0 && index < games.Count ? games[index] : null;

        CheckItem(gameItems, index);

        selectedGameGo.SetActive(selectedGame != null);
        if (selectedGame != null)
        {
            Gaming_platform platform = GamingPlatformDAO.GetPlatformById(selectedGame.Id_platform);
            gameName.text = selectedGame.Name;
            // Without platform data the platform text is left empty.
            gamePlatform.text = platform != null ? GamingGameLibraryDAO.getConsoleFullName(platform.Name) : string.Empty;
            gamePlatformImage.sprite = GamingPlatformDAO.GetPlatformImage(platform);
            gameGenre.text = GamingGameLibraryDAO.getGenreName((GamingGameLibraryDAO.GamingGameGenre)(int)selectedGame.Id_genre);
            gameGenreIcon.sprite = GamingGameLibraryDAO.GetGenereSprite(selectedGame.Id_genre);
            // Shows the missing-console notice for a game whose platform is not purchased.
            noPlatformGo.SetActive(!IsPlatformOwned(selectedGame));
        }

        FillVideoTypes();
    }

    protected override List<VideoMaker.VideoType> GetAvailableTypes()
    {
        List<VideoMaker.VideoType> list = new List<VideoMaker.VideoType>();
        // No game means no types at all.
        if (selectedGame == null)
        {
            return list;
        }
        // With a partner only the live-with-friends video is offered.
        if (partner != null)
        {
            list.Add(VideoMaker.VideoType.Live_GamingWFriends);
            return list;
        }

        TalentTree talents = Engine.Get().talentController.talentTree;
        list.Add(VideoMaker.VideoType.Gameplay);
        // FirstImpressions needs its talent and a game launched within the last 15 days: on day 40
        // a launch on day 26 qualifies and one on day 25 does not.
        if (talents.GetUnlockedValue(TalentTree.TalentType.PrimerasImpresiones) && selectedGame.Launch_date > Engine.Get().current_day - 15)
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

    // Hay tipos de video solo con un juego elegido
    protected override long GetVideoItemId(VideoMaker.VideoType type)
    {
        // Every type is keyed by the selected game's id.
        return selectedGame.Id;
    }

    // repetir mucho un tipo de video con el mismo juego aburre
    protected override int GetTypeAdecuation(VideoMaker.VideoType type, int done)
    {
        Video_type typeData = VideoMaker.GetVideoTypeDAO(type);
        // A type scores -1 once it has been done with this game as many times as its per-item
        // maximum allows: with a maximum of 3, two videos give 0 and three give -1.
        return typeData != null && done >= typeData.Max_videos_per_item ? -1 : 0;
    }

    protected override VideoMaker CreateVideo(YoutuberController maker)
    {
        // The video is made with the selected type, the current channel id, the maker's id and the
        // selected game.
        return new VideoMakerGaming(selectedType, (int)ChannelDAO.getChannel().Id, maker.GetID(), selectedGame);
    }
}
