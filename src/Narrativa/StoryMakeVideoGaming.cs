/*
 * Manages a commission to publish a chosen video type about a chosen game, offered either by the
 * network of the player's gaming channel or by a friend. CheckCreateNewEvent schedules and
 * triggers offers. CreateStory picks the game, the video type, the rewards and the deadline,
 * storing the game id in Param1 and the type in Param2. It then raises a network event or sends
 * the friend over to talk. AcceptStory restarts the deadline and orders the game when it isn't
 * owned. Videos reaching CheckCompleteStory go through CheckVideoGaming and Complete, and the
 * first hourly update past the deadline records a failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoryMakeVideoGaming : Story

{
    /// <summary>
    /// Like-ratio factor derived from the game's rating and written onto the finished video;
    /// recomputed in CreateStory and LoadStory.
    /// </summary>
    private float externalRatio;
    private DAO.Gaming_game game;
    private DAO.Gaming_platform gamePlatform;
    private const float MIN_REWARD = 50;
    /// <summary>
    /// Selects the _no_send dialogue texts when the chosen game is already owned.
    /// </summary>
    private bool isAlreadyOwnedGame = false;
    /// <summary>
    /// Static day after which the next offer is created, shared by all instances; zero or below
    /// means none is scheduled, so the first qualifying event schedules one.
    /// </summary>
    private static float nextStory = 0;

    public StoryMakeVideoGaming()
        : base()
    { 
    }
    



    /// <summary>
    /// Creates and saves the record only when none exists, so a loaded story keeps its data.
    /// </summary>
    public override void GenerateFirstTime(DAO.Story_data story_type, float duration)
    {
        if (data == null)
        {
            data = new DAO.Story();
            data.Type = story_type.Id;
            data.Id_savegame = Engine.GetSavegame();

            DAO.Channel channel = ChannelDAO.getChannel();
            if (channel != null)
                data.Id_channel = channel.Id;

            data.Save();
        }
    }




    /// <summary>
    /// Accepts only gaming videos whose game id equals Param1 and whose type equals Param2.
    /// </summary>
    public override bool IsValidVideo(VideoMaker vm)
    {
        if (vm is VideoMakerGaming)
        {
            VideoMakerGaming vmg = (VideoMakerGaming)vm;
            if (vmg.game.Id == data.Param1 && vmg.videoType == (VideoMaker.VideoType)data.Param2)
            {
                return true;
            }

        }

        return false;
    }

    /// <summary>
    /// Param1 above zero means the record was already filled, and game and type are read back;
    /// otherwise they are chosen here and written into the record.
    /// </summary>
    public override void CreateStory(DAO.Story_data story_type, float duration, YoutuberController forcedYoutuber = null, bool cheatMode = false)
    {
        bool isCreatingGameMakerStory_FromMechanichsTutor = false;

        GenerateFirstTime(story_type, duration);

        bool hasCompanyOffer = false;
        DAO.Channel associatedChannel = ChannelDAO.getChannel(ChannelDAO.ChannelType.Gaming);
        DAO.Network network = NetworkDAO.GetNetwork(associatedChannel);
        // A network offer needs no forced youtuber and a network requiring at least one commission
        // a month; it changes the dialogue and adds five days to the deadline.
        if (forcedYoutuber == null && network != null && network.Cond_encargos_month >= 1)
        {
            hasCompanyOffer = true;
        }

        VideoMaker.VideoType init_videoType;
        if (data.Param1 <= 0)
        {
            if (story_type.Param1 == 0)
            {
                if (Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.AmigoDeLasEditoras))
                {
                    // Range(0, 99) yields 0–98, so 49 of 99 draws pick an upcoming game instead of
                    // an available one.
                    isCreatingGameMakerStory_FromMechanichsTutor = UnityEngine.Random.Range(0, 99) >= 50;
                }
                
                if (!isCreatingGameMakerStory_FromMechanichsTutor)
                {
                    List<DAO.Gaming_game> games;

                    // With no free game space, the game comes from GetOwnedGames(6) and is already
                    // owned. Otherwise an active game not yet owned is drawn, limited to owned
                    // consoles when House is zero.
                    if (GamingGamesOwnedDAO.FreeGamesSpace() <= 0)
                    {
                        games = GamingGameLibraryDAO.GetOwnedGames(6);
                        if (games.Count > 0)
                            game = games[UnityEngine.Random.Range(0, games.Count)];
                        isAlreadyOwnedGame = true;

                    }
                    else
                    {
                        if (Engine.Get().savegameData.House > 0)
                        {
                            games = GamingGameLibraryDAO.GetActiveNotOwnedGames();
                        }
                        else
                        {
                            games = GamingGameLibraryDAO.GetActiveNotOwnedGamesForOwnedConsoles();
                        }

                        if (games.Count > 0)
                            game = games[UnityEngine.Random.Range(0, games.Count)];
                        isAlreadyOwnedGame = false;

                    }

                    // With no candidate, the fresh record is deleted and no offer is made.
                    if (games == null || games.Count <= 0)
                    {
                        Debug.LogWarning("StoryMakeVideoGaming No se han encontrado juegos, es necesario crear un juego nuevo");
                        data.Delete();
                        return;
                    }

                }
                else
                {
                    List<DAO.Gaming_game> games = GamingGameLibraryDAO.GetCommingNotOwnedGames();
                    if (games.Count > 0)
                    {
                        game = games[UnityEngine.Random.Range(0, games.Count)];
                        isAlreadyOwnedGame = false;
                    }
                    else
                    {
                        Debug.LogError("StoryMakeVideoGaming No se han encontrado juegos, es necesario crear un juego nuevo");
                        data.Delete();
                        return;
                    }
                }
            }
            else
            {
                // A story type with a fixed Param1 always uses that game, and the code only
                // records whether it is owned.
                game = GamingGameLibraryDAO.GetGameForID((int)story_type.Param1);

                if (GamingGamesOwnedDAO.isGameOwned(game.Id) != StoreDAO.PuchaseState.NotOwned)
                {
                    isAlreadyOwnedGame = true;

                }
            }


            if (game == null)
            {
                Debug.LogError("StoryMakeVideoGaming We should never be here. GAME has to be something! the world will implode!");
                return;
            }

            // Param2 zero draws the type at random from Gameplay plus each unlocked talent type.
            // FirstImpressions also needs a launch date later than 15 days ago: on day 100 a game
            // launched on day 90 qualifies, one from day 80 does not.
            if (story_type.Param2 == 0)
            {
                List<VideoMaker.VideoType> listTypeOptions = new List<VideoMaker.VideoType>();
                listTypeOptions.Add(VideoMaker.VideoType.Gameplay);

                if (Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.PrimerasImpresiones)  && game.Launch_date >Engine.Get().current_day-15)
                {
                    listTypeOptions.Add(VideoMaker.VideoType.FirstImpressions);
                }

                if (Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.Review))
                {
                    listTypeOptions.Add(VideoMaker.VideoType.Review);
                }
                if (Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.Tutorial))
                {
                    listTypeOptions.Add(VideoMaker.VideoType.Tutorial);
                }
                if (Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.SpeedRun))
                {
                    listTypeOptions.Add(VideoMaker.VideoType.Proeza);
                }
                init_videoType = listTypeOptions[UnityEngine.Random.Range(0, listTypeOptions.Count)];
              
            }
            else
            {
                init_videoType = (VideoMaker.VideoType)story_type.Param2;
               
            }
            data.Creation_date = Engine.Get().current_day;
            data.Param1 = game.Id;
            data.Param2 = (long)init_videoType;
            data.Experience = GetReward();
            // Money is 3 × player level × game rating, so level 5 and rating 8 give 120.
            data.Money =3*Game.instance.GetEngine().youtuber.GetLevel() * game.Rating;
            data.Complete = 0;
        }
        else
        {
            game = GamingGameLibraryDAO.GetGameForID((int)data.Param1);

            init_videoType = (VideoMaker.VideoType)data.Param2;

        }
        externalRatio = GetExternalRatio();
        if (duration < 0)
            duration = story_type.Duration;

        // The deadline first falls on a day boundary, then gains days by type: day 20.5, duration
        // 4, Proeza and a network offer give 20.5 + 4 + 0.5 + 10 + 5 = 40.
        data.Finish_date = Engine.Get().current_day + duration + (1 - (Engine.Get().current_day % 1));
        if (init_videoType == VideoMaker.VideoType.Review)
        {
            data.Finish_date += 5;
        }
        else if (init_videoType == VideoMaker.VideoType.Tutorial)
        {
            data.Finish_date += 5;
        }
        else if (init_videoType == VideoMaker.VideoType.Proeza)
        {
            data.Finish_date += 10;
        }
        if (hasCompanyOffer)
        {
            data.Finish_date += 5;
        }


        gamePlatform = GamingPlatformDAO.GetPlatformById(game.Id_platform);

        // The offer is shown only when commissions are accessible or in cheat mode; otherwise the
        // method ends after setting the fields.
        if (Engine.Get().narrativa.CanAccessEncargos() || cheatMode == true)
        {

            string title = string.Empty;
            string content = string.Empty;
            // The network path also needs the game's platform; without one, a network offer falls
            // through to the friend path.
            if (gamePlatform != null && hasCompanyOffer)
            {
                data.Network = network.Id;
                // The view target is set once, to the average of the channel's last five videos,
                // integer-divided and at least 1000. For example, 800, 1200 and 2500 views give
                // 1500. With no videos it stays zero.
                if (data.Min_views == 0)
                {
                    List<DAO.Video> listVideos = ChannelDAO.GetLastVideos(associatedChannel.Id, 5);
                    if (listVideos != null && listVideos.Count > 0)
                    {
                        long viewsDanum = 0;
                        for (int i = 0; i < listVideos.Count; i++)
                        {
                            viewsDanum += listVideos[i].Views;
                        }
                        data.Min_views = (long)Mathf.Max(1000, (viewsDanum / listVideos.Count));
                    }
                }


                Dictionary<string, string> locales = new Dictionary<string, string>();
                locales.Add("name", Engine.Get().youtuber.name);
                locales.Add("gamename", game.Name);
                locales.Add("console_name", gamePlatform.Name);
                locales.Add("videotype", LocaleManager.getLiteral(VideoMaker.GetVideoTypeName((VideoMaker.VideoType)data.Param2)));
                locales.Add("company_name", network.Name);
                locales.Add("companyName", network.Name);

                title = LocaleManager.getLiteral("story_gameplay1_title_network");
                if (isAlreadyOwnedGame)
                {
                    content = LocaleManager.getLiteral("_company_offer_talk_video_gaming_network_no_send", locales);
                }
                else
                {
                    content = LocaleManager.getLiteral("_company_offer_talk_video_gaming_network", locales);
                }

                Sprite sp = NetworkDAO.GetNetworkSprite(network);
                // A network offer is raised as an EventNetworkStory rather than shown as a popup
                // here.
                EventNetworkStory ens = new EventNetworkStory(this, title, content, sp);
                EventMessagingManager.TriggerEvent(ens);
            }
            else
            {
                DAO.Youtuber selectedYoutuber = null;
                // A friend offer uses the forced youtuber or a random friend with known orders;
                // with neither, the record is deleted.
                if (forcedYoutuber == null)
                {
                    DAO.Friend_data youtubersWithOrders = FriendData.GetRandomKnownOrders();
                    if (youtubersWithOrders == null)
                    {
                        Debug.LogError("StoryMakeVideoGaming No se han encontrado amigos para encargo de juegos");
                        CancelStory();
                        return;
                    }
                    selectedYoutuber = YoutuberDAO.GetYoutuber(youtubersWithOrders.Youtuber);
                    data.Id_youtuber = youtubersWithOrders.Youtuber;
                }
                else
                {
                    selectedYoutuber = forcedYoutuber.data;
                    data.Id_youtuber = forcedYoutuber.GetID();
                }

                // The friend is spawned with AI_Talk. Only a spawned player matching Id_youtuber
                // gets the popup hooked to the end of its talk. Accepting opens the brief,
                // declining cancels, and the talk is closed either way.
                Game.instance.StartCoroutine(Game.instance.SpawnPlayer(selectedYoutuber, typeof(AI_Talk), -1, -1, delegate(PlayerStateManager psm2)
                {
                    AI_Talk ai = psm2.GetComponent<AI_Talk>();

                    if (psm2.youtuberID == data.Id_youtuber && ai != null)
                    {

                        ai.isNarrativa = false;
                        ai.callback += delegate()
                        {

                            ShowFriendPopup((bool ok) =>
                            {

                                if (ok)
                                {
                                    UIController.instance.ShowMissionBrief(this);
                                }
                                else
                                {
                                    CancelStory();
                                }
                                if (ai != null)
                                    ai.CancelTalk();
                            });


                        };
                    }
                }));

            }
        }
    }

    // Set creation dates to today, keeping the same duration
    void RecalculateStoryDates_OnAccept()
    {
        if (data == null)
            return;

        // Created on day 10 with deadline 18 and accepted on day 12, the story runs from 12 to 20.
        float duration = data.Finish_date - data.Creation_date;
        data.Creation_date = Engine.Get().current_day;
        data.Finish_date = data.Creation_date + duration;
    }

    /// <summary>
    /// Locale keys are added only for the values present, and one of three texts, or its _no_send
    /// form, is picked. Nothing is shown when data is null; OntalkEnded receives the popup's
    /// answer.
    /// </summary>
    public override void ShowFriendPopup(UIGenericPopup.delegate_Result OntalkEnded)
    {

        Dictionary<string, string> locales = new Dictionary<string, string>();
        if (Engine.Get() != null && Engine.Get().youtuber != null)
        {
            locales.Add("name", Engine.Get().youtuber.name);
        }
        if (game != null)
            locales.Add("gamename", game.Name);
        if (gamePlatform != null)
            locales.Add("console_name", gamePlatform.Name);
        if (data != null)
            locales.Add("videotype", LocaleManager.getLiteral(VideoMaker.GetVideoTypeName((VideoMaker.VideoType)data.Param2)));


        string textTitle = LocaleManager.getLiteral("narrativa_encargo_1_title");
        string textcontent = string.Empty;
        int random = UnityEngine.Random.Range(1, 4);

        if (isAlreadyOwnedGame)
        {
            textcontent = LocaleManager.getLiteral("narrativa_encargo_1_" + random + "_no_send", locales);
        }
        else
        {
            textcontent = LocaleManager.getLiteral("narrativa_encargo_1_" + random, locales);
        }

        if (data != null)
        {

            YoutuberController Youtuber = YoutuberDAO.GetYoutuberController((int)data.Id_youtuber);
            Game.instance.youtubeGen.GetPhoto(Youtuber, delegate (Sprite sp, UnityEngine.Object data2)
            {
                UIController.instance.ShowGenericPopupBi(textTitle, textcontent, sp, OntalkEnded);
            });
        }
    }



    /// <summary>
    /// The dates are restarted and saved before the game is checked; if Param1 no longer resolves
    /// to a game, the method returns before the story factory registers the story.
    /// </summary>
    public override void AcceptStory()
    {
        base.AcceptStory();
        if (data == null)
            return;


        RecalculateStoryDates_OnAccept();
        data.Save();

        DAO.Gaming_game game = GamingGameLibraryDAO.GetGameForID(data.Param1);
        if (game == null)
            return;

        bool ownsGame = GamingGamesOwnedDAO.isGameOwned((int)data.Param1) != StoreDAO.PuchaseState.NotOwned;

        // A game not yet owned is ordered. This means a delivery and an agenda row dated today
        // plus the delivery time, and a popup worded for network or friend. It also adds a
        // purchase in the Delivering state, an engine save, and a shelf refresh when a shelf
        // exists.
        if (ownsGame == false)
        {

            DeliveryDataDAO.AddGameDelivery(
                     game,
                    Engine.Get().current_day + Engine.Get().deliverySystem.GetDeliveryTime()
            );

            Engine.Get().agendaDAO.InsertNewRow(
                Engine.Get().current_day + Engine.Get().deliverySystem.GetDeliveryTime(),
                Mathf.FloorToInt(Engine.Get().current_day)
                , "agenda_delivery",
                YoutubersEnums.AgendaDAORowType.delivery, "game_" + game.Id
                );
            Sprite[] historyIcons = Resources.LoadAll<Sprite>("MiniHistorias/icons_historias");
            Sprite sIcon = historyIcons != null && historyIcons.Length > 0 ? historyIcons[0] : null;
            if (Engine.Get().narrativa.CanAccessEncargos())
            {

                if (data.Network > 0)
                {
                    UIController.instance.ShowGenericPopupHomo(LocaleManager.getLiteral("history_game_coming_title"),
                        LocaleManager.getLiteral("history_game_coming_des"), sIcon);
                }
                else
                {
                    UIController.instance.ShowGenericPopupHomo(LocaleManager.getLiteral("history_game_coming_friend_title"),
                        LocaleManager.getLiteral("history_game_coming_friend_des"), sIcon);
                }
            }
            GamingGamesOwnedDAO.AddPurchasedGame((int)game.Id, StoreDAO.PuchaseState.Delivering);
            Engine.Get().save();
            if (Engine.Get().gamesShelf)
            {
                Engine.Get().gamesShelf.InitShelves();
            }

        }



        Engine.Get().storyFactory.AcceptStory(this);

    }

    public override void CancelStory()
    {
         data.Delete();
    }

    public override void UpdateStory()
    {

    }

    /// <summary>
    /// Returns false on any missing input or on a video for another game or type. A network story
    /// needs the video's views to reach Min_views; a friend story only needs it Published or in
    /// Comments. A finish runs Complete. The returned _finished may already have been true from an
    /// earlier call.
    /// </summary>
    bool CheckVideoGaming(VideoMakerGaming vm)
    {

        if (vm == null)
        {
            Debug.Log("CheckVideoGaming vm is null");

            return false;
        }
        if (vm.data == null)
        {
            Debug.Log("CheckVideoGaming vm.data is null");

            return false;
        }

        if (vm.game == null)
        {
            Debug.Log("CheckVideoGaming vm.game is null");

            return false;
        }
        if (data == null)
        {
            Debug.Log("CheckVideoGaming data is null");

            return false;
        }
        if (vm.game.Id == data.Param1 && vm.videoType == (VideoMaker.VideoType)data.Param2)
        {


            DAO.Channel associatedChannel = ChannelDAO.getChannel(ChannelDAO.ChannelType.Gaming);

            // Without a gaming channel the video is not judged, and the current _finished is
            // returned.
            if (associatedChannel != null)
            {
                DAO.Network network = NetworkDAO.GetNetwork(data.Network);
                if (network != null)
                {
                    if (vm.data.Views >= data.Min_views)
                    {
                        _finished = true;
                    }
                }
                else
                {
                    if (vm.status == VideoMaker.EState.Published || vm.status == VideoMaker.EState.Comments)
                    {
                        _finished = true;

                    }
                }
                if (_finished)
                {
                    Complete(vm.data);
                }
            }
            return _finished;
        }

        return false;
    }

	public override bool CheckCompleteStory(StoryEvent eventTrigger, System.Object refObject, ref bool isSuccess)
    {
        if (!Loader.IsInHouse())
        {
            return false;
        }

        if (data == null)
            return true;//finished never created

        // Any gaming video is judged first; otherwise only an HourlyUpdate past the deadline ends
        // the story, as a failure.
        if (refObject != null && refObject is VideoMakerGaming)
        {
            return CheckVideoGaming((VideoMakerGaming)refObject);
        }
        else if (eventTrigger == Story.StoryEvent.HourlyUpdate && data.Finish_date < Game.instance.GetEngine().current_day)
        {

            // Failure popups appear only when commissions are accessible, but the story is marked
            // failed and OnFinEncargoEvent(false) is reported either way.
            if (Engine.Get().narrativa.CanAccessEncargos())
            {
                string title = string.Empty;
                string content = string.Empty;

                Sprite sp = null;
                DAO.Network network = NetworkDAO.GetNetwork(data.Network);

                if (network != null)
                {
                    sp = NetworkDAO.GetNetworkSprite(network);
                    title = LocaleManager.getLiteral("story_gameplay1_title_network");
                    content = LocaleManager.getLiteral("story_gameplay1_incomplete_network");

                    UIController.instance.ShowGenericPopupHomo(title, content, sp, delegate (bool ok)
                    {
                    });
                }
                else
                {

                    int message_bad = UnityEngine.Random.Range(1, 4);
                    title = LocaleManager.getLiteral("narrativa_encargo_1_title");
                    content = LocaleManager.getLiteral("narrativa_encargo_bad_" + message_bad, "name", Engine.Get().youtuber.name);
                    DAO.Friend_data friend = FriendData.GetByYoutuber((int)data.Id_youtuber);
                    if (friend != null)
                    {
                        // Failing a friend's commission raises that friend's Orders_failed by 60
                        // and saves it.
                        friend.Orders_failed+=60;
                        friend.Save();
                    }


                    YoutuberController youtuber = YoutuberDAO.GetYoutuberController((int)data.Id_youtuber);
                    UIController.instance.ShowGenericPopupHomoYoutuber(title, content, youtuber, delegate (bool ok)
                    {


                    });


                }
            }    
			_finished = true;
			isSuccess = false;
			Engine.Get().narrativa.OnFinEncargoEvent(false, data.Id_youtuber);
        }

        return _finished;
    }

    /// <summary>
    /// Rewards apply only before the deadline. The record is marked complete and the video's like
    /// factor is set to externalRatio. When commissions are accessible, a popup pays money, card
    /// and experience on close. A network story also needs the channel's network record, which gets
    /// Month_encargos incremented and the moral updated. After the deadline none of this happens,
    /// yet success is still set and reported.
    /// </summary>
    public void Complete(DAO.Video video)
    {
        Sprite sp = AssetsLoader.Instance.GetImage("GUI/Histories", "imagen_encargo").sprite;
        DAO.Channel associatedChannel = ChannelDAO.getChannel(ChannelDAO.ChannelType.Gaming);

        DAO.Network network = NetworkDAO.GetNetwork(data.Network);
        if (network != null)
        {
            sp = NetworkDAO.GetNetworkSprite(network);
        }
        else
        {
            sp = AssetsLoader.Instance.GetImage("GUI/Histories", "imagen_encargo").sprite;
            // for the friend requests harcoded picture
        }

        if (data.Finish_date > Engine.Get().current_day)
        {
            
                data.Complete = 1;
            data.Save();

            video.Like_ratio_external_factor = externalRatio;
            video.Save();

            if (Engine.Get().narrativa.CanAccessEncargos())
            {
                string title = string.Empty;
                string content = string.Empty;
                if (network != null)
                {
                    DAO.Network_user c = NetworkDAO.GetNetworkChannel(associatedChannel.Id);



                    if (c != null)
                    {
                        c.Month_encargos++;
                        c.Save();

                        title = LocaleManager.getLiteral("story_gameplay1_title_network");
                        content = LocaleManager.getLiteral("story_gameplay1_complete_network");
                            UIController.instance.ShowGenericPopupHomo(title, content, sp, delegate (bool ok)
                              {
                                  Game.instance.GetEngine().AddMoney((int)data.Money);
                                  CardsDAO.rewardNewCardIfAvailable(Engine.GetSavegame(), Engine.Get().youtuber.mainLevel, StoryDAO.EStoryType.MakeVideoCocinaOutside, "CardOrder");
                                  Game.instance.GetEngine().youtuber.AddMainExp(data.Experience);
                              });
                            ChannelDAO.UpdateMoral(associatedChannel, MoralSystemDAO.Action.encargo, 1);
                        

                    }
                }
                else
                {

                    int random = UnityEngine.Random.Range(1, 4);
                    title = LocaleManager.getLiteral("narrativa_encargo_1_title");
                    content = LocaleManager.getLiteral("narrativa_encargo_good_" + random, "name", Engine.Get().youtuber.name);

                    YoutuberController youtuber = YoutuberDAO.GetYoutuberController((int)data.Id_youtuber);

                    UIController.instance.ShowGenericPopupHomoYoutuber(title, content, youtuber, delegate (bool ok)
                    {
                        Game.instance.GetEngine().AddMoney((int)data.Money);
                        CardsDAO.rewardNewCardIfAvailable(Engine.GetSavegame(), Engine.Get().youtuber.mainLevel, StoryDAO.EStoryType.MakeVideoCocinaOutside, "CardOrder");
                        Game.instance.GetEngine().youtuber.AddMainExp(data.Experience);


                    });
                }
            }

        }

        _success = true;
            Engine.Get().narrativa.OnFinEncargoEvent(true, data.Id_youtuber);
    }

    public override void SaveStory()
    {

    }

    /// <summary>
    /// Restores game and externalRatio from Param1; gamePlatform is not restored, so GetBrief looks
    /// the platform up itself.
    /// </summary>
    public override void LoadStory(DAO.Story s)
    {
        base.LoadStory(s);
        this.data = s;

        game = GamingGameLibraryDAO.GetGameForID(data.Param1);
        externalRatio = GetExternalRatio();

    }

    /// <summary>
    /// Rating divided by ten, so rating 7 gives 0.7; game must already be set.
    /// </summary>
    float GetExternalRatio()
    {
        float average = game.Rating / 10f;

        return average;

    }

    public override string GetBrief()
    {
        DAO.Gaming_platform platform = GamingPlatformDAO.GetPlatformById(game.Id_platform);
        Dictionary<string, string> locales = new Dictionary<string, string>();
        locales.Add("fechafin", LocaleManager.formatDate(data.Finish_date, "default"));
        locales.Add("videotype", LocaleManager.getLiteral(VideoMaker.GetVideoTypeName((VideoMaker.VideoType)data.Param2)));
        locales.Add("gamename", game.Name);
        locales.Add("console_name", platform.Name);
        locales.Add("name", Engine.Get().youtuber.name);
        // A stored network id selects the network wording; otherwise the friend wording is used.
        DAO.Network company = NetworkDAO.GetNetwork(data.Network);
        if (company != null)
        {

            return LocaleManager.getLiteral("story_gameplay1_brief_network", locales);
        }
        else
        {

            return LocaleManager.getLiteral("story_gameplay1_brief_friend", locales);
        }
    }

    public override string GetAgendaTitle()
    {
        return LocaleManager.getLiteral("story_gameplay_agenda", "gamename", game.Name);
    }
    /// <summary>
    /// Reacts to video end, publish or the daily update while in the house. With no day scheduled,
    /// a network requiring N ≥ 1 commissions a month sets the next offer 31/(N+2) days ahead,
    /// scaled by 0.8–1.2. N = 1 gives about 8.3 to 12.4 days. Otherwise the delay is the balance
    /// minimum plus a random part of the balance spread, which reaches its full size at level 30
    /// since Lerp clamps.
    /// </summary>
    public static void CheckCreateNewEvent(Story.StoryEvent eventTrigger, float current_day)
    {

        if (!Loader.IsInHouse())
        {
            return;
        }
        if (eventTrigger != Story.StoryEvent.VideoEnd && eventTrigger != Story.StoryEvent.VideoPublish && eventTrigger != Story.StoryEvent.DailyUpdate)
        {
            return;
        }
        

        if (nextStory <= 0)
        {
            float maxTime = Mathf.Lerp(0, DAO.DAOExcel.Game_balance.story_encargo_max_day_appear.Value - DAO.DAOExcel.Game_balance.story_encargo_min_day_appear.Value , (Engine.Get().youtuber.GetLevel()) / 30.0f);
            DAO.Channel channel = ChannelDAO.getChannel(ChannelDAO.ChannelType.Gaming);
            DAO.Network network = null;
            if (channel != null)
            {
                network = NetworkDAO.GetNetwork(channel);
            }
            if (network != null && network.Cond_encargos_month >= 1)
            {
                nextStory = current_day + (31f / (network.Cond_encargos_month + 2f )) * UnityEngine.Random.Range(0.8f, 1.2f) ;
            }
            else
            {
                nextStory = current_day + DAO.DAOExcel.Game_balance.story_encargo_min_day_appear.Value + UnityEngine.Random.Range(0, maxTime);
            }

        }
        else
        {
            if (Loader.IsInHouse() && Game.instance.player[0] != null &&
                                Game.instance.player[0].gameObject.activeInHierarchy)
            {
                if (current_day > nextStory)
                {

                    List<DAO.Story_data> availables = null;
                    // A new offer is created only while active stories number fewer than
                    // story_max_accepted_encargos, drawing one MakeVideoGaming type at random.
                    if ((int)DAO.DAOExcel.Game_balance.story_max_accepted_encargos.Value-Engine.Get().storyFactory.activeStories.Count >0)
                    {

                        availables = Engine.Get().storyFactory.GetAllStoriesOfType(StoryDAO.EStoryType.MakeVideoGaming);
                        if (availables != null && availables.Count > 0)
                        {

                            DAO.Story_data newStory = availables[UnityEngine.Random.Range(0, availables.Count)];
                            Engine.Get().storyFactory.createStory(newStory);




                        }

                    }
                    
                    // Cleared whether or not a story was created, so the next qualifying event
                    // schedules a new day.
                    nextStory = -1;

                }
            }
        }

    }


}
