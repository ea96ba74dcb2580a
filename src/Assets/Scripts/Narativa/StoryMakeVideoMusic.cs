/*
 * Runs a music commission: a story record that asks the player to publish a music video of a set
 * song, instrument and video type before a deadline, for either a music network or a friend.
 * CreateStory either generates these three choices into data.Param1–Param3 or reads them back,
 * sets the deadline and reward, and then raises a network event or spawns the friend who offers
 * the job through ShowFriendPopup. AcceptStory shifts the dates to the day of acceptance and, when
 * the song is not owned, queues its delivery. CheckCompleteStory receives videos and hourly
 * updates: a matching video goes through CheckVideoMusic and Complete, while a passed deadline
 * ends the story as failed. The static CheckCreateNewEvent decides on which day the next
 * commission of this type is created.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class StoryMakeVideoMusic : Story
{
    /// <summary>
    /// Song rating divided by 10, written onto the finished video as its like-ratio external
    /// factor; CreateStory and LoadStory both recompute it.
    /// </summary>
    private float externalRatio;
    /// <summary>
    /// Song and instrument are rebuilt from data.Param1 and data.Param3 whenever the story is
    /// loaded.
    /// </summary>
    private DAO.Music_song song;
    private DAO.Instrument_data instrument;

    /// <summary>
    /// Selects the "_no_send" text variants, since an owned song needs no delivery; it is set only
    /// while CreateStory generates a new commission.
    /// </summary>
    private bool playerAlreadyOwnsSong=false;

    public StoryMakeVideoMusic()
        : base()
    {

    }

    /// <summary>
    /// Builds and saves a new record only when no record is loaded, so a story that was loaded
    /// keeps its stored values.
    /// </summary>
    public override void GenerateFirstTime(DAO.Story_data story_type, float duration)
    {
        if (data == null) // Creation Story --------------------------------------
        {
            data = new DAO.Story();
            data.Type = story_type.Id;
            data.Id_savegame = Engine.GetSavegame();
            // Id_channel keeps its default when no channel is found.
            var channel = ChannelDAO.getChannel();
            if (channel != null)
                data.Id_channel = channel.Id;
            data.Save();
        }
    }

    /// <summary>
    /// Serves both first creation and reload: data.Param1 holds the song id, and a value above zero
    /// means the choices were already made and are only read back.
    /// </summary>
    public override void CreateStory(DAO.Story_data story_type, float duration, YoutuberController forcedYoutuber = null, bool cheatMode = false)
    {
        if (story_type == null)
            return;
        GenerateFirstTime(story_type, duration);
        var isChannelNetwork = false;
        DAO.Channel type = ChannelDAO.getChannel(ChannelDAO.ChannelType.Music);
        DAO.Network network = NetworkDAO.GetNetwork(type);
        // The network path is taken only when no youtuber is forced and the network asks for at
        // least one commission per month.
        if (forcedYoutuber == null && network != null && network.Cond_encargos_month >= 1)
            isChannelNetwork = true;

        VideoMaker.VideoType videoType;
        if (data.Param1 <= 0)//generamos
        {
            //--------------------------------------------------------------------------------------   
            if (story_type.Param1 == 0)//No está fijada la cancion por startupparams
            {
                DAO.Music_songs songList;
                // With no free song slots, the song is drawn from owned songs that were not
                // composed, so nothing has to be delivered; otherwise it is drawn from active
                // songs the player does not own, which AcceptStory later delivers.
                int freeSongSpace = MusicSongsOwnedDAO.FreeSongsSpace();
                if (freeSongSpace <= 0)
                {
                    songList = MusicLibraryDAO.GetOwnedSongsNotComposed();
                    if (songList.Count > 0)
                        song = songList[Random.Range(0, songList.Count)];
                    playerAlreadyOwnsSong = true;
                }
                else
                {
                    songList = MusicLibraryDAO.GetActiveNotOwnedSongs();
                    if (songList.Count > 0)
                        song = songList[Random.Range(0, songList.Count)];
                    playerAlreadyOwnsSong = false;
                }
                // With no song to offer, the record is deleted and no offer is shown.
                if (song == null)
                {
                    Debug.LogWarning("No se han encontrado canciones, es necesario crear una cancion nueva");
                    data.Delete();
                    return;
                }
            }
            else
            {
                song = MusicLibraryDAO.GetSongForID(story_type.Param1);
                // A fixed song counts as owned in any purchase state other than NotOwned,
                // including one still being delivered.
                if (MusicSongsOwnedDAO.IsSongOwned(song.Id) != StoreDAO.PuchaseState.NotOwned)
                    playerAlreadyOwnsSong = true;
            }
            //---------------------------------------------------------------------------------
            if (story_type.Param3 == 0)//No está fijado el instrumento por startupparams
            {
                // Below house 2 only purchased physical instruments can be picked; from house 2
                // on, active unowned instruments join the pool. Random.Range with int bounds
                // excludes the upper bound, so the index stays within 0..Count-1.
                if (Engine.Get().savegameData.House < 2)
                {
                    DAO.Instrument_datas list = InstrumentDAO.GetPhysicalOwnedInstruments(StoreDAO.PuchaseState.Purchased);
                    instrument = list[Random.Range(0, list.Count)];
                }
                else
                {
                    DAO.Instrument_datas inslist1 = InstrumentDAO.GetPhysicalOwnedInstruments(StoreDAO.PuchaseState.Purchased);
                    DAO.Instrument_datas inslist2 = InstrumentDAO.GetActiveNotOwnedInstruments();
                    for (int i = 0; i < inslist1.Count; i++)
                    {
                        // Purchased instruments are appended to the unowned list, so every
                        // instrument in either pool has the same chance.
                        inslist2.Add(inslist1[i]);
                    }
                    instrument = inslist2[Random.Range(0, inslist2.Count)];
                }
            }
            else
                instrument = InstrumentDAO.GetInstrument(story_type.Param3);
            //---------------------------------------------------------------------------------
            if (song == null || instrument == null)
            {
                Debug.LogWarning("No se han encontrado instrument");
                data.Delete();
                return;
            }
            // Param2 of zero leaves the video type to chance. Cover is always possible, and
            // Concert and Duet are added past house 1 with their talents; with both talents each
            // type has a 1/3 chance.
            if (story_type.Param2 == 0)
            {
                List<VideoMaker.VideoType> availableVideos = new List<VideoMaker.VideoType>();
                availableVideos.Add(VideoMaker.VideoType.Cover);
                //-------------Unlockear en pro-----------------
                if (Engine.Get().current_house > 1)
                {
                    //--Aqui dentro estan los unlockeos de Pro----------------
                    if (Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.ConcertLive))
                        availableVideos.Add(VideoMaker.VideoType.Concert);
                    if (Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.Dueto))
                        availableVideos.Add(VideoMaker.VideoType.Duet);
                }

                videoType = availableVideos[Random.Range(0, availableVideos.Count)];
            }
            else
                videoType = (VideoMaker.VideoType)story_type.Param2;
            //---------------------------------------------------------------------------------

            data.Creation_date = Engine.Get().current_day;

            // These three values are what the reload branch, IsValidVideo and CheckVideoMusic
            // later compare against.
            data.Param1 = song.Id;
            data.Param2 = (int)videoType;
            data.Param3 = instrument.Id;

            data.Experience = GetReward();
            // For example, level 4 and song rating 7 give 3 × 4 × 7 = 84 money.
            data.Money = (3 * Engine.Get().youtuber.GetLevel()) * song.Rating;

            data.Complete = 0;
        }
        else//cargamos
        {
            // Reload path: the choices are rebuilt from the stored record.
            song = MusicLibraryDAO.GetSongForID(data.Param1);
            videoType = (VideoMaker.VideoType)data.Param2;
            instrument = InstrumentDAO.GetInstrument(data.Param3);
        }
        externalRatio = GetExternalRatio();//me invento utilizar el rating de la cancion como external factor del video.

        // A negative duration means the story type's own duration is used.
        if (duration < 0)//creacion de la historia 
            duration = story_type.Duration;

        // Rounds the deadline up to the next whole-day boundary: current_day 10.25 plus duration 3
        // gives 10.25 + 3 + 0.75 = 14.0; on a whole day 10.0 a full extra day is added, giving
        // 14.0.
        data.Finish_date = Engine.Get().current_day + duration + (1 - (Engine.Get().current_day % 1));

        if (videoType == VideoMaker.VideoType.Concert)
        {
            // Concert replaces the rounded deadline with a flat 60 extra days and no rounding:
            // 10.25 + 3 + 60 = 73.25.
            data.Finish_date = Engine.Get().current_day + duration + 60;
        }
        else if (videoType == VideoMaker.VideoType.Duet)
        {
            // Duet adds 5 days, and the network case below adds 5 more, so a network Duet gets 10
            // extra days.
            data.Finish_date += 5f;
        }
        if (isChannelNetwork)
        {
            data.Finish_date += 5f;
        }

        // The offer is shown only when commissions are accessible or cheatMode is set.
        if (Engine.Get().narrativa.CanAccessEncargos()||cheatMode)
        {
            string title = string.Empty;
            string text = string.Empty;

            if (isChannelNetwork && instrument != null)
            {
                data.Network = network.Id;

                // A Min_views value that is already set is kept on reload. Otherwise it is the
                // mean views of the music channel's last five videos, at least 1000; views 800,
                // 1200 and 2500 give 4500 / 3 = 1500. The division is on whole numbers, before the
                // float conversion.
                if (data.Min_views == 0)
                {
                    List<DAO.Video> lastVideos = ChannelDAO.GetLastVideos(type.Id, 5);
                    data.Min_views = 1000;
                    if (lastVideos.Count > 0)
                    {
                        long sum2 = 0;
                        for (int i = 0; i < lastVideos.Count; ++i)
                        {
                            sum2 += lastVideos[i].Views;
                        }
                        data.Min_views = (long)Mathf.Max(1000f, (float)(sum2 / lastVideos.Count));
                    }
                }


                // The same values are stored under several keys so that templates using either
                // placeholder name can be filled.
                Dictionary<string, string> fields = new Dictionary<string, string>();
                fields.Add("name", Engine.Get().youtuber.name);
                fields.Add("player_name", Engine.Get().youtuber.name);
                fields.Add("gamename", song.Name);
                fields.Add("instrument", InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)instrument.Id));
                fields.Add("platform_name", InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)instrument.Id));
                fields.Add("video_type", LocaleManager.getLiteral(VideoMaker.GetVideoTypeName((VideoMaker.VideoType)data.Param2)));
                fields.Add("company_name", network.Name);
                fields.Add("companyName", network.Name);


                title = LocaleManager.getLiteral("story_music1_title_network");
                var networkName = network.Name;
                if (playerAlreadyOwnsSong)
                    text = LocaleManager.getLiteral("_company_offer_talk_video_music_network_no_send", fields);
                else
                    text = LocaleManager.getLiteral("_company_offer_talk_video_music_network", fields);
                Sprite sprite = NetworkDAO.GetNetworkSprite(network);
                // Network offers go out as an event instead of a spawned friend.
                EventNetworkStory e = new EventNetworkStory(this, title, text, sprite);
                EventMessagingManager.TriggerEvent(e);
            }
            else
            {
                DAO.Youtuber youtuber_data = null;
                if (forcedYoutuber == null)
                {
                    // A friend who can give orders; the friend's youtuber becomes the client of
                    // this story.
                    DAO.Friend_data friend = FriendData.GetRandomKnownOrders();

                    // There is no available friend for Music Challenge missions
                    if (friend == null)
                    {

                        Debug.Log("No se han encontrado amigos para encargo de musica");
                        // With no friend available, CancelStory deletes the record.
                        CancelStory();
                        return;
                    }
                    youtuber_data = YoutuberDAO.GetYoutuber(friend.Youtuber);
                    data.Id_youtuber = friend.Youtuber;
                }
                else
                {
                    youtuber_data = forcedYoutuber.data;
                    data.Id_youtuber = forcedYoutuber.GetID();
                }
                // Spawns the client with AI_Talk. The talk callback is attached only when the
                // spawned object is this story's youtuber and has AI_Talk. When the talk ends,
                // ShowFriendPopup runs: accepting opens the mission brief and declining deletes
                // the story, and the talk is closed in either case.
                Game.instance.StartCoroutine(Game.instance.SpawnPlayer(youtuber_data, typeof(AI_Talk), -1, -1,
                    (psm2) =>
                    {
                        AI_Talk ai = psm2.GetComponent<AI_Talk>();
                        if (psm2.youtuberID == data.Id_youtuber && ai != null)
                        {
                            ai.isNarrativa = false;
                            ai.callback += () =>
                                        {
                                            this.ShowFriendPopup((ok) =>
                                            {
                                                // Accept event
                                                if (ok)
                                                {
                                                    UIController.instance.ShowMissionBrief(this);
                                                }
                                                // Decline event
                                                else
                                                    CancelStory();
                                                // Close talk window
                                                if (ai != null)
                                                    ai.CancelTalk();
                                            });
                                        };

                        }
                    }
                ));     
            }
        }
        
    }

    /// <summary>
    /// Needs song and instrument to be loaded. GetSimpleRandom(data) picks the text variant suffix.
    /// The photo is fetched asynchronously and the popup opens from its callback, so OntalkEnded
    /// runs only after the photo is ready.
    /// </summary>
    public override void ShowFriendPopup(UIGenericPopup.delegate_Result OntalkEnded)
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        fields.Add("name", Engine.Get().youtuber.name);
        fields.Add("player_name", Engine.Get().youtuber.name);
        fields.Add("gamename", song.Name);
        fields.Add("instrument", InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)instrument.Id));
        fields.Add("platform_name", InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)instrument.Id));
        fields.Add("videotype", LocaleManager.getLiteral(VideoMaker.GetVideoTypeName((VideoMaker.VideoType)data.Param2)));

        string textTitle = LocaleManager.getLiteral("narrativa_encargo_1_title");
        var textcontent = string.Empty;
        if (playerAlreadyOwnsSong)
            textcontent = LocaleManager.getLiteral("narrativa_encargo_music_1_" + GetSimpleRandom(data)+"_no_send", fields);
        else
            textcontent = LocaleManager.getLiteral("narrativa_encargo_music_1_" + GetSimpleRandom(data), fields);

        YoutuberController youtuber = YoutuberDAO.GetYoutuberController((int)data.Id_youtuber);
        Game.instance.youtubeGen.GetPhoto(youtuber, (sp, data2) =>
        {
            UIController.instance.ShowGenericPopupBi(textTitle, textcontent, sp, OntalkEnded, 0f);
        });
    }

    /// <summary>
    /// Keeps the length of the offer but starts it on the acceptance day: created on day 10 with
    /// deadline 14.0 and accepted on day 12, the deadline becomes 16.0.
    /// </summary>
    private void RecalculateStoryDates_OnAccept()
    {

        if (data == null)
            return;

        var story_offer_days = data.Finish_date - data.Creation_date;
        data.Creation_date = Engine.Get().current_day;
        data.Finish_date = data.Creation_date + story_offer_days; 
    }

    public override void AcceptStory()
    {
        base.AcceptStory();
        if (data == null)
            return;
        

        // Runs after base.AcceptStory, and the shifted dates are saved by the next line.
        RecalculateStoryDates_OnAccept();//Revisamos tambien las fechas aqui, ya que al generarlo se pone un margen y cuando se aceptar 
                                         //es segun la fecha actual en el momento en que se haga.

        data.Save();
        var songStory = MusicLibraryDAO.GetSongForID(data.Param1);
        if (songStory == null)
            return;
        // True when the song is owned in any state, including Delivering, so only a song that is
        // NotOwned is delivered.
        bool BBDDfirtTime = (MusicSongsOwnedDAO.IsSongOwned((int)data.Param1) != StoreDAO.PuchaseState.NotOwned);
        if(!BBDDfirtTime)
        {
            
            // The song arrives after the delivery system's delay. It is queued for delivery, added
            // to the agenda under the key "song_" plus its id, and marked Delivering so that later
            // ownership checks count it as owned.
            float deliveryTime = Game.instance.GetEngine().current_day + Engine.Get().deliverySystem.GetDeliveryTime();
            DeliveryDataDAO.AddSongDelivery(songStory, deliveryTime);
            Game.instance.GetEngine().agendaDAO.InsertNewRow(deliveryTime, Mathf.FloorToInt(Game.instance.GetEngine().current_day), "agenda_delivery",
                        YoutubersEnums.AgendaDAORowType.delivery, "song_" + songStory.Id);

            MusicSongsOwnedDAO.AddPurchasedSong((int)songStory.Id, StoreDAO.PuchaseState.Delivering);
            //---Mensaje de miniHistorias de llegada al finalizar el Encargo de Música.-------------
            Sprite[] miniatures_icons = Resources.LoadAll<Sprite>("MiniHistorias/icons_historias");
            // Uses the first sprite of the icon sheet, or none when the sheet is empty.
            Sprite spr_icon = miniatures_icons != null && miniatures_icons.Length > 0 ? miniatures_icons[0] : null;
            if (Engine.Get().narrativa.CanAccessEncargos())
            {
                // A network id above zero picks the network wording; otherwise the friend wording
                // is used.
                if (data.Network > 0)//Network
                {
                    UIController.instance.ShowGenericPopupHomo(LocaleManager.getLiteral("history_song_coming_title"), LocaleManager.getLiteral("history_song_coming_des"), spr_icon, null, 0f, false);
                }
                else//Friend
                {
                    UIController.instance.ShowGenericPopupHomo(LocaleManager.getLiteral("history_song_coming_friend_title"), LocaleManager.getLiteral("history_song_coming_friend_des"), spr_icon, null, 0f, false);
                }
            }
            Engine.Get().save();
        }
        // Registration with the story factory is reached whether or not a delivery was queued, but
        // is skipped when the song lookup returned null.
        Engine.Get().storyFactory.AcceptStory(this);
    }

    /// <summary>
    /// Only deletes the record; no friend or network counters are changed.
    /// </summary>
    public override void CancelStory()
    {
        data.Delete();
    }

    public override void UpdateStory()
    {

    }

    /// <summary>
    /// Accepts only a music video with the stored song and video type, made with the stored
    /// instrument or with the single next instrument that GetNextInstrument returns for it.
    /// </summary>
    public override bool IsValidVideo(VideoMaker vm)
    {
        if (vm is VideoMakerMusic)
        {
            VideoMakerMusic v = (VideoMakerMusic)vm;
            // the state / version in which the story was created or is in play
            // OR any better versions of the instrument
            bool validInstrument = false;
            // the state / version in which the story was created or is in play
            if (v.instrument.Id == data.Param3)
            {
                validInstrument = true;
            }
            else
            {
                // OR any better versions of the instrument
                var nextInstrument = InstrumentDAO.GetNextInstrument((int)data.Param3);
                if (nextInstrument != null && nextInstrument.Id == v.instrument.Id)
                {
                    validInstrument = true;
                }
            }

            // The video has the same song, video type and the instrument is valid
            if (v.song.Id == data.Param1 && (int)v.videoType == data.Param2 && validInstrument)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the same match as IsValidVideo and returns false if any reference is null. A network
    /// commission finishes once the video's views reach Min_views, and a friend commission finishes
    /// once the video is Published or in Comments. When finished it calls Complete.
    /// </summary>
    private bool CheckVideoMusic(VideoMakerMusic vm)
    {
        if (vm == null) return false;
        if (vm.data == null) return false;
        if (vm.song == null) return false;
        if (vm.instrument == null) return false;
        if (data == null) return false;

        // the state / version in which the story was created or is in play
        bool validInstrument = false;
        // the state / version in which the story was created or is in play
        if (vm.instrument.Id == data.Param3)
        {
            validInstrument = true;
        }
        else
        {
            // OR any better versions of the instrument
            var nextInstrument = InstrumentDAO.GetNextInstrument((int)data.Param3);
            if (nextInstrument != null && nextInstrument.Id == vm.instrument.Id)
            {
                validInstrument = true;
            }
        }

        // The video has the same song, video type and the instrument is valid
        if (vm.song.Id == data.Param1 && (int)vm.videoType == data.Param2 && validInstrument)
        {
            // No network found for data.Network means this is a friend commission.
            var net = NetworkDAO.GetNetwork(data.Network);
            if (net != null)
            {
                if (vm.data.Views >= data.Min_views)
                    _finished = true;
            }
            else
            {
                // if we are streaming to a friend channel, the minimum views amount is irrelevant
                if (vm.status == VideoMaker.EState.Published || vm.status == VideoMaker.EState.Comments)
                {
                    _finished = true;
                }
            }

            if (_finished)
                Complete(vm.data);

            return _finished;
        }

        return false;
    }
    
    /// <summary>
    /// Does nothing outside the house. A missing record reports true, as already finished. Music
    /// videos go to CheckVideoMusic; an hourly update after the deadline ends the story as failed.
    /// </summary>
    public override bool CheckCompleteStory(StoryEvent eventTrigger, object refObject, ref bool isSuccess)
    {

        if (!Loader.IsInHouse())
            return false;

        if (data == null)
            return true;
        
        if (refObject != null && refObject is VideoMakerMusic)
        {
            return CheckVideoMusic((VideoMakerMusic)refObject);
        }
        else if (eventTrigger == StoryEvent.HourlyUpdate && data.Finish_date < Game.instance.GetEngine().current_day)
        {
            // Popups appear only when commissions are accessible, but the failure below is
            // recorded in any case.
            if(Engine.Get().narrativa.CanAccessEncargos())
            {
                string title = string.Empty;
                string text = string.Empty;
                Sprite sprite = null;

                var networkData = NetworkDAO.GetNetwork(data.Network);
                if (networkData != null)
                {
                    sprite = NetworkDAO.GetNetworkSprite(networkData);
                    title = LocaleManager.getLiteral("story_music1_title_network");
                    // The network failure text has no fields to fill; the key is built from
                    // GetSimpleRandom(data).
                    text = LocaleManager.getLiteral("story_music" + GetSimpleRandom(data) + "_incomplete_network");
                    UIController.instance.ShowGenericPopupHomo(title, text, sprite, (ok)=> {}, -1f);
                }
                else
                {
                    title = LocaleManager.getLiteral("narrativa_encargo_1_title");
                    text = LocaleManager.getLiteral("narrativa_encargo_bad_" + GetSimpleRandom(data), "name", Engine.Get().youtuber.name);
                    DAO.Friend_data friendData = FriendData.GetByYoutuber((int)data.Id_youtuber);
                    if (friendData != null)
                    {
                        // A failed friend order adds 60 to that friend's Orders_failed.
                        friendData.Orders_failed += 60;//RATIO ups
                        friendData.Save();
                    }
                    YoutuberController youtuber = YoutuberDAO.GetYoutuberController((int)data.Id_youtuber);
                    UIController.instance.ShowGenericPopupHomoYoutuber(title, text, youtuber, (ok) => {}, -1);
                }

            }
                
            // Marks the story finished and unsuccessful, then reports the failed commission for
            // the client youtuber.
            _finished = true;
            isSuccess = false;
            _success = isSuccess;
            Engine.Get().narrativa.OnFinEncargoEvent(false,data.Id_youtuber);
        }
        
        return _finished;        
    }

    /// <summary>
    /// Rewards only a video finished before the deadline: it marks the record complete and writes
    /// externalRatio onto the video. Money, a possible card and experience are granted in the popup
    /// callback, so they arrive when the player closes it. The network path also counts the
    /// commission toward the month's quota and updates channel moral, and gives rewards only when
    /// the network channel record exists. _success and the success event are set whatever the
    /// deadline check gives.
    /// </summary>
    public void Complete(DAO.Video video)
    {
        Sprite imagen = AssetsLoader.Instance.GetImage("GUI/Histories", "imagen_encargo").sprite;
        DAO.Network networkData = NetworkDAO.GetNetwork(data.Network);
        if (networkData != null)
            imagen = NetworkDAO.GetNetworkSprite(networkData);
        else
            imagen = AssetsLoader.Instance.GetImage("GUI/Histories", "imagen_encargo").sprite;

        // The deadline must be strictly later than the current day.
        if (data.Finish_date > Engine.Get().current_day)
        {

            data.Complete = 1;
            data.Save();
            video.Like_ratio_external_factor = externalRatio;
            video.Save();

            if (Engine.Get().narrativa.CanAccessEncargos())
            {
                string title = string.Empty;
                string text = string.Empty;

                if (networkData != null)
                {
                    DAO.Channel channel = ChannelDAO.getChannel( ChannelDAO.ChannelType.Music);
                    // Month_encargos on the network channel record counts the commissions
                    // completed this month.
                    DAO.Network_user channel_status = NetworkDAO.GetNetworkChannel(channel.Id);//nos metemos en el canal para actualizar los encargos de musica.
                    if (channel_status != null)
                    {
                        channel_status.Month_encargos++;
                        channel_status.Save();
                        title = LocaleManager.getLiteral("story_music1_title_network");
                        text = LocaleManager.getLiteral("story_music" + GetSimpleRandom(data) + "_complete_network");
                        UIController.instance.ShowGenericPopupHomo(title, text, imagen, (ok) =>
                        {
                            Game.instance.GetEngine().AddMoney(data.Money);
                            CardsDAO.rewardNewCardIfAvailable(Engine.GetSavegame(), Engine.Get().youtuber.mainLevel, 40, "CardOrder");
                            Game.instance.GetEngine().youtuber.AddMainExp(data.Experience);
                        }, -1f);
                        ChannelDAO.UpdateMoral(channel, MoralSystemDAO.Action.encargo);
                    }
                }
                else
                {
                    title = LocaleManager.getLiteral("narrativa_encargo_1_title");
                    text = LocaleManager.getLiteral("narrativa_encargo_good_" + GetSimpleRandom(data), "name", Engine.Get().youtuber.name);
                    YoutuberController youtuber = YoutuberDAO.GetYoutuberController((int)data.Id_youtuber);
                    UIController.instance.ShowGenericPopupHomoYoutuber(title, text, youtuber, (ok) =>
                    {
                        Game.instance.GetEngine().AddMoney(data.Money);
                        CardsDAO.rewardNewCardIfAvailable(Engine.GetSavegame(), Engine.Get().youtuber.mainLevel, 40, "CardOrder");
                        Game.instance.GetEngine().youtuber.AddMainExp(data.Experience);
                    }, -1f);
                }
            }

        }
        
        _success = true;
        Engine.Get().narrativa.OnFinEncargoEvent(true,data.Id_youtuber);
    }

    public override void SaveStory()
    {                
    }

    /// <summary>
    /// Restores song, instrument and externalRatio from the stored Param values, so
    /// ShowFriendPopup, GetBrief and Complete can use them after a reload.
    /// </summary>
    public override void LoadStory(DAO.Story s)
    {
        base.LoadStory(s);
        data = s;
        song = MusicLibraryDAO.GetSongForID(data.Param1);
        instrument = InstrumentDAO.GetInstrument(data.Param3);
        externalRatio = GetExternalRatio();
    }

    ///////////////////////////////////////////////////////////
    /// AUXILIAR    
    private float GetExternalRatio()
    {
        // For example, a song rating of 7 gives 0.7.
        float externalRatio = song.Rating / 10f;//me invento utilizar el rating de la cancion como external factor del video.        

        return externalRatio;

    }

    ///////////////////////////////////////////////////////////
    /// Brief en la timeline

    public override string GetBrief()
    {
        // Fills the timeline brief with the formatted deadline and the job details, and picks the
        // network or friend template by whether data.Network resolves to a network.
        Dictionary<string, string> fields = new Dictionary<string, string>();
        fields.Add("fechafin", LocaleManager.formatDate(data.Finish_date));
        fields.Add("videotype", LocaleManager.getLiteral(VideoMaker.GetVideoTypeName((VideoMaker.VideoType)data.Param2)));
        fields.Add("gamename", song.Name);
        fields.Add("instrument", InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)instrument.Id));
        fields.Add("platform_name", InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)instrument.Id));
        fields.Add("name", Engine.Get().youtuber.name);
        fields.Add("player_name", Engine.Get().youtuber.name);
        if (instrument != null)
        {
            fields.Add("console_name", InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)instrument.Id));
        }

        if (NetworkDAO.GetNetwork(data.Network) != null)
                return LocaleManager.getLiteral("story_music1_brief_network", fields);
        else
                return LocaleManager.getLiteral("story_music1_brief_friend", fields);
    }

    public override string GetAgendaTitle()
    {
        // The agenda title shows only the song name.
        return LocaleManager.getLiteral("story_music_agenda", "gamename", song.Name);
    }

    ///////////////////////////////////////////////////////////

    static private float nextStory = 0;
    /// <summary>
    /// Works in two phases: when nextStory is zero or below it picks a future day, and a later call
    /// after that day creates a story and resets nextStory to -1 so that the following call
    /// schedules again. Only VideoEnd, VideoPublish and DailyUpdate events count.
    /// </summary>
    static public void CheckCreateNewEvent(StoryEvent eventTrigger, float current_day)
    {
        if (!Loader.IsInHouse())
            return;

        if (eventTrigger != StoryEvent.VideoEnd && eventTrigger != StoryEvent.VideoPublish && eventTrigger != StoryEvent.DailyUpdate)
            return;


        if (nextStory <= 0)
        {            
            // The random spread grows with level up to 30, where Mathf.Lerp clamps: with a min of
            // 5 and a max of 15 days, level 15 allows an offset of up to 5 days.
            var aleatory_day_offset = Mathf.Lerp(0, DAO.DAOExcel.Game_balance.story_encargo_max_day_appear.Value - DAO.DAOExcel.Game_balance.story_encargo_min_day_appear.Value, Engine.Get().youtuber.GetLevel() / 30f);
            DAO.Channel channel = ChannelDAO.getChannel(ChannelDAO.ChannelType.Music);
            
            // Brief information comes from Network
            DAO.Network network = null;
            if (channel != null)
            {
                network = NetworkDAO.GetNetwork(channel);
            }

            // A network quota sets the interval to 31 / (quota + 2) days times 0.8–1.2; a quota of
            // 2 gives 7.75 days, between 6.2 and 9.3.
            if (network != null && network.Cond_encargos_month >= 1)
                nextStory = current_day + ((31f / (network.Cond_encargos_month + 2f)) * UnityEngine.Random.Range(0.8f, 1.2f));
            else
                nextStory = current_day + DAO.DAOExcel.Game_balance.story_encargo_min_day_appear.Value + Random.Range(0, aleatory_day_offset);         
        }
        else if (Loader.IsInHouse() && Game.instance.player[0] != null && Game.instance.player[0].gameObject.activeInHierarchy &&
            current_day > nextStory)
        {                   
            // A story is created only while active stories are below the balance maximum; the
            // schedule is reset either way.
            int max = (int)DAO.DAOExcel.Game_balance.story_max_accepted_encargos.Value;
            int storydiff = max - Engine.Get().storyFactory.activeStories.Count;
            if (storydiff > 0)
            {
                var list = Engine.Get().storyFactory.GetAllStoriesOfType(new StoryDAO.EStoryType[] { StoryDAO.EStoryType.MakeVideoMusic });

                if (list != null && list.Count > 0)
                {
                    DAO.Story_data data = (DAO.Story_data)list[Random.Range(0, list.Count)];
                    Engine.Get().storyFactory.createStory(data);
                }
            }

            nextStory = -1;
        }
    }
}
