/*
 * Runs the concert offer story for music channels: a daily static check decides when an offer is
 * due, and CreateStory builds or reloads a song and concert and then shows the offer. Accepting
 * books the concert a week or more ahead on a day with no other event. The saved record links the
 * pieces across loads: Param2 holds the concert id, Param3 the booked event id, and Network the
 * network id for network offers. CheckCompleteStory is polled on entering the house or hourly. It
 * grants the stored experience once the event is attended, or fails the story 3.5 days after
 * Finish_date.
 */
using System.Collections.Generic;
using UnityEngine;
using DAO;

public class StoryEventConcertPublico : Story
{
    private enum EFields
    {
        min_stars = 0,
        max_stars,
        max_bad,
        interval_div,
    }

    Concert_data concert = null;
    Music_song song = null;
    DAO.Event evt = null;
    /// <summary>
    /// Shared by every instance because it is static. -1 means no due time has been computed yet;
    /// NextEventConcertPublico fills it in and sets it back to -1 once an offer fires, so the next
    /// interval is measured from the newest story.
    /// </summary>
    static float nextStoryTime = -1;
    /// <summary>
    /// Loaded lazily on the first NextEventConcertPublico call and passed to createStory whenever
    /// an offer becomes due.
    /// </summary>
    static DAO.Story_data storyType = null;
    /// <summary>
    /// Not saved. It is set when a new concert is built, or derived again from the stored concert's
    /// Min_players, so that AcceptStory books the right event type.
    /// </summary>
    EventDAO.EType tipoConcierto;

    /// <summary>
    /// Organizers ranked below this value get a two-player concert, for example ranking 10 gives
    /// Concierto2 and ranking 40 gives Concierto1.
    /// </summary>
    int maxRankingSmall = 25;

    #region story_methods
    public StoryEventConcertPublico()
    {
    }

    /// <summary>
    /// Builds and saves the story record only when none exists. A second CreateStory call, or a
    /// call after LoadStory, keeps the existing record and its Params.
    /// </summary>
    public override void GenerateFirstTime(Story_data story_type, float duration)
    {
        if (data != null)
            return;

        data = new DAO.Story();
        data.Type = story_type.Id;
        data.Id_savegame = Engine.GetSavegame();

        DAO.Channel channel = ChannelDAO.getChannel();
        if (channel != null)
            data.Id_channel = channel.Id;

        data.Save();
    }

    public override void CreateStory(Story_data story_type, float duration, YoutuberController forcedYoutuber = null, bool cheatMode = false)
    {
        // Only music channels get this offer; on any other channel type the story gets no record
        // and no popup.
        if (Engine.GetChannelType() != ChannelDAO.ChannelType.Music)
        {
            return;
        }

        GenerateFirstTime(story_type, duration);

        bool isNetwork = false;
        DAO.Channel myChannel = ChannelDAO.getChannel();
        // A network makes this a network offer only when it requires at least one event per month;
        // otherwise the song's label makes the offer.
        DAO.Network network = NetworkDAO.GetNetwork(myChannel);

        if (network != null)
        {
            if (network.Cond_events_month >= 1)
            {
                isNetwork = true;
            }
        }

        Youtuber offerer;
        // Param2 <= 0 means no concert exists yet, so a new song and concert are generated.
        // Otherwise the stored concert is reloaded so the same offer is shown again.
        if (data.Param2 <= 0)
        {
            List<Gaming_genre> generes = MusicLibraryDAO.Generes;
            song = MusicLibraryDAO.GenerateNewRandomSong(Game.instance.GetEngine().current_day, generes);
            song.Save();

            if (isNetwork)
            {
                offerer = YoutuberDAO.GetRandomOtherProfessionalYoutuber();
            }
            else
            {

                Company company = CompanyDAO.getUnlockedCompanyById((int)song.Id_company_discografica);
                if(company != null)
                {
                    // A label company without an NPC gets one created before the offerer is looked
                    // up by the company's Id_npc.
                    if(company.Id_npc == 0)
                        CompanyDAO.createCompanyNPC((int)company.Id);

                    offerer = YoutuberDAO.GetYoutuber(company.Id_npc);
                }
                else
                    offerer = YoutuberDAO.GetRandomOtherProfessionalYoutuber();
            }

            concert = new Concert_data();
            concert.Id_organizer = offerer.Id;
            concert.Recorded = 0;
            concert.Marketing_type = 0;
            concert.Init_subscribers = 0;
            concert.Creation_date = Engine.Get().current_day;
            concert.Instruments = "x_x_x_x_x";
            concert.Players = "x_x_x_x_x";
            concert.Song = song.Id;

            // The offerer's ranking picks both the event type and the minimum number of players
            // for the concert.
            int rankingOfferer = YoutuberDAO.GetRanking(offerer);
            tipoConcierto = EventDAO.EType.Concierto1;
            concert.Min_players = 1;
            if (rankingOfferer < maxRankingSmall)
            {
                tipoConcierto = EventDAO.EType.Concierto2;
                concert.Min_players = 2;
            }

            // The concert has to be saved first so that its Id exists; copying that Id into Param2
            // then marks the offer as generated.
            concert.Save();
            data.Creation_date = Engine.Get().current_day;
            data.Param1 = 0;
            data.Param2 = concert.Id;

            data.Money = 0;
            // The reward is a level-based experience amount with 15 as the percentage argument. It
            // is doubled when the song's label company level is 1 or higher.
            data.Experience = YoutuberController.getExperecienceLevelPercent(Game.instance.GetEngine().youtuber.GetLevel(),15);
            if (CompanyDAO.getCompanyLevel((int)song.Id_company_discografica) >= 1)
                data.Experience *= 2;
            data.Save();
        }
        else
        {
            concert = DAOExcel.Concert_data.getByid(data.Param2);
            // Reverses the choice made for new concerts: a stored Min_players of 2 or more means
            // Concierto2.
            tipoConcierto = concert.Min_players >= 2 ? EventDAO.EType.Concierto2 : EventDAO.EType.Concierto1;
            offerer = YoutuberDAO.GetYoutuber(concert.Id_organizer);
            song = MusicLibraryDAO.GetSongForID(concert.Song);
        }

        Sprite picture = null;
        string title = string.Empty;
        string body = string.Empty;
        if (isNetwork)
        {
            picture = NetworkDAO.GetNetworkSprite(network);
            title = LocaleManager.getLiteral("story_concert_publico_title_network");

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("company_name", network.Name);
            param.Add("companyName", network.Name);
            param.Add("name", Engine.Get().youtuber.name);
            param.Add("event_name", song.Name);
            body = LocaleManager.getLiteral("_company_offer_talk_concert_publico_network", "companyName", network.Name);

            // The network id stays on the record only once a later data.Save runs, for example in
            // AcceptStory or CancelStory. CheckCompleteStory and GetBrief read it back.
            data.Network = network.Id;
            EventNetworkStory evento = new EventNetworkStory(this, title, body, picture);
            EventMessagingManager.TriggerEvent(evento);
        }
        else
        {
            picture = AssetsLoader.Instance.GetImage("GUI/Histories", "imagen_encargo").sprite;
            title = LocaleManager.getLiteral("story_concert_publico_title");


            Dictionary<string, string> param = new Dictionary<string, string>();
            // The label's stored name is passed through the localizer before it goes into the
            // offer text.
            param.Add("company_name", LocaleManager.getLiteral(CompanyDAO.GetCompanyById(song.Id_company_discografica).Name));
            param.Add("name", Engine.Get().youtuber.name);
            param.Add("event_name", song.Name);
            body = LocaleManager.getLiteral("_company_offer_talk_concert_publico", param);


            //Haz clic en el botón para aceptar o declinar la oferta.
            UIController.instance.ShowGenericPopupBi(title, body, picture,
                delegate (bool ok)
                {
                    // Accepting opens the mission brief for this story; declining cancels it at
                    // once.
                    if (ok)
                    {
                        UIController.instance.ShowMissionBrief(this);
                    }
                    else
                    {
                        CancelStory();
                    }
                });
        }
    }

    public override void AcceptStory()
    {
        base.AcceptStory();

        // The event goes at least a week out. The loop moves forward one whole day at a time until
        // it finds a day with no event, keeping one concert or stream per day.
        float eventDay = Game.instance.GetEngine().current_day + 7;
        int nextDateFree = (int)eventDay; // Sólo agenda 1 evento de concierto/stream al día para guardarnos de solapamientos.
        DAO.Event evento = EventDAO.GetEventByDay(nextDateFree);

        while (evento != null)
        {
            nextDateFree++;
            evento = EventDAO.GetEventByDay(nextDateFree);
        }

        // Keeps the fractional hour of the day. For example, current_day 10.4 gives eventDay 17.4;
        // if days 17 and 18 are taken, nextDateFree becomes 19 and eventDay becomes 19.4.
        eventDay += nextDateFree - (int)eventDay;
        // When the organizer represents a company, the booked event is linked to that company's
        // id.
        Company_data companyData = CompanyDAO.GetCompanyByRepresentant(concert.Id_organizer);
        if(companyData != null)
            evt = Engine.Get().storyFactory.CreateReferenceEvent(tipoConcierto, eventDay, "X_X_X", concert.Id, false, companyData.Id);
        else
            evt = Engine.Get().storyFactory.CreateReferenceEvent(tipoConcierto, eventDay, "X_X_X", concert.Id);

        evt.Name = LocaleManager.getLiteral("story_concert_publico_agenda", "gamename", song.Name);

        // Adds what is left of the current day to the booked day. For example, current_day 10.4
        // with nextDateFree 19 gives Finish_date 19.6.
        data.Finish_date = nextDateFree + (1f - (Game.instance.GetEngine().current_day % 1));

        // Storing the event id lets LoadStory restore evt, which CheckCompleteStory needs.
        data.Param3 = evt.Id;
        data.Save();

        Engine.Get().agendaDAO.InsertNewRow(evt.Day, Mathf.FloorToInt(Game.instance.GetEngine().current_day), GetAgendaTitle(), YoutubersEnums.AgendaDAORowType.evento, evt.Id.ToString());
        Engine.Get().storyFactory.AcceptStory(this);
    }
    /// <summary>
    /// Closes the story as declined and registers a refuse action with the song's label. It needs
    /// song to be set.
    /// </summary>
    public override void CancelStory()
    {
        data.Complete = 1;
        CompanyDAO.SetCompanyAction(CompanyDAO.CompanyAction.RefuseEvent, (int)song.Id_company_discografica);
        data.Save();
    }

    public override bool CheckCompleteStory(StoryEvent eventTrigger, object refObject, ref bool isSuccess)
    {
        // Completion is only evaluated on these two triggers and only while the player is in the
        // house; in every other case the story stays open.
        if (eventTrigger != StoryEvent.EnterHouse && eventTrigger != StoryEvent.HourlyUpdate)
        {
            return false;
        }

        if (!Loader.IsInHouse())
        {
            return false;
        }

        // With no booked event or no record, it reports the story as finished without changing
        // isSuccess or _finished.
        if (evt == null)
        {
            return true;
        }

        if (data == null)
        {
            return true;
        }

        // Reads the event again from storage so that the current Assisted flag is used.
        evt = EventDAO.GetEvent(evt.Id);
        if (evt != null && evt.Assisted == 1)
        {
            //Concierto o stream completado
            DAO.Channel channel = ChannelDAO.getChannel();
            if (channel == null)
            {
                isSuccess = false;
                _finished = true;
                return _finished;
            }

            Sprite picture = null;
            string title = string.Empty;
            string body = string.Empty;

            if (data == null)
            {
                isSuccess = false;
                _finished = true;
                return _finished;
            }

            if (song == null)
            {
                isSuccess = false;
                _finished = true;
                return _finished;
            }

            DAO.Network network = NetworkDAO.GetNetwork(data.Network);
            if (network != null)
            {
                picture = NetworkDAO.GetNetworkSprite(network);

                // A positive stored Experience picks the good text; otherwise the bad text is
                // used.
                if (data.Experience > 0)
                {
                    title = LocaleManager.getLiteral("story_concert_publico_title_network");
                    body = LocaleManager.getLiteral("story_concert_publico_complete_good_network", "name", Game.instance.GetEngine().youtuber.name, "name_videojuego", song.Name);
                }
                else
                {
                    title = LocaleManager.getLiteral("story_concert_publico_title_network");
                    body = LocaleManager.getLiteral("story_concert_publico_complete_bad_network", "name", Game.instance.GetEngine().youtuber.name, "name_videojuego", song.Name);
                }

                // A network offer raises the channel's monthly event count on that network and
                // applies a moral update.
                Network_user mynetwork = NetworkDAO.GetNetworkChannel(channel.Id);
                mynetwork.Month_events++;
                mynetwork.Save();

                ChannelDAO.UpdateMoral(channel, MoralSystemDAO.Action.encargo, 1f);
            }
            else
            {
                picture = AssetsLoader.Instance.GetImage("GUI/Histories", "imagen_encargo").sprite;

                if (data.Experience > 0)
                {
                    title = LocaleManager.getLiteral("story_concert_publico_title");
                    body = LocaleManager.getLiteral("story_concert_publico_complete_good", "name", Game.instance.GetEngine().youtuber.name, "name_videojuego", song.Name);
                }
                else
                {
                    title = LocaleManager.getLiteral("story_concert_publico_title");
                    body = LocaleManager.getLiteral("story_concert_publico_complete_bad", "name", Game.instance.GetEngine().youtuber.name, "name_videojuego", song.Name);
                }
            }

            UIController.instance.ShowGenericPopupHomo(title, body, picture,
                delegate (bool ok)
                {
                    // Experience is granted only when the popup's callback runs, after the story
                    // has already been marked complete.
                    Game.instance.GetEngine().youtuber.AddMainExp(data.Experience);
                },
            0, false);

            data.Complete = 1;
            data.Save();
            isSuccess = true;
            _finished = true;
        }
        else if (Game.instance.GetEngine().current_day > data.Finish_date + 3.5f)
        {
            //Concierto o stream incompletado. Penalizamos la reputación sólo si aceptaste y no pudiste.

            DAO.Channel channel = ChannelDAO.getChannel();
            if (channel == null)
            {
                isSuccess = false;
                _finished = true;
                return _finished;
            }

            // The incomplete popup is shown only when SetCompanyAction returns false.
            if (!CompanyDAO.SetCompanyAction(CompanyDAO.CompanyAction.RefuseEvent, (int)song.Id_company_discografica))
            {
                Sprite picture = null;
                DAO.Network network = NetworkDAO.GetNetwork(data.Network);
                if (network != null)
                {
                    picture = NetworkDAO.GetNetworkSprite(network);
                    UIController.instance.ShowGenericPopupHomo(
                        LocaleManager.getLiteral("story_concert_publico_title_network"),
                        LocaleManager.getLiteral("story_concert_publico_incomplete_network"), picture);
                }
                else
                {
                    picture = AssetsLoader.Instance.GetImage("GUI/Histories", "imagen_encargo").sprite;
                    UIController.instance.ShowGenericPopupHomo(
                        LocaleManager.getLiteral("story_concert_publico_title"),
                        LocaleManager.getLiteral("story_concert_publico_incomplete"), picture);
                }
            }


            data.Complete = 1;
            data.Save();
            isSuccess = false;
            _finished = true;

            //Corroboramos que tenemos un pedido de fiesta y lo eliminamos
            PlayerStateManager playerStateManager = Game.instance.player[0];

            if (playerStateManager != null && playerStateManager.actionQueue != null)
            {
                if (playerStateManager.IsOrderEnqueued(EOrderActions.OA_GoParty) && playerStateManager.actionQueue != null)
                {
                    playerStateManager.CancelAllOrders();
                }
            }
            
        }
        // When neither branch runs, the story stays open and the earlier _finished value is
        // returned.
        _success = isSuccess;
        return _finished;
    }

    /// <summary>
    /// A null story is ignored. Otherwise the concert comes from Param2, the song from the concert,
    /// and the booked event from Param3 when it is positive.
    /// </summary>
    public override void LoadStory(DAO.Story story)
    {
        if (story == null)
        {
            return;
        }
        base.LoadStory(story);
        concert = ConcertDAO.GetConcertById(story.Param2);
        if (concert != null)
        {
            song = MusicLibraryDAO.GetSongForID(concert.Song);
        }

        if (data == null)
            data = story;

        if (data != null && data.Param3 > 0)
            evt = EventDAO.GetEvent(data.Param3);


    }

    /// <summary>
    /// Brief de la story para mostrarla en el briefing.
    /// </summary>
    /// <returns></returns>
    public override void SaveStory()
    {
    }

    public override void UpdateStory()
    {
    }

    /// <summary>
    /// The date shown comes from the booked event; without one, the "event in the past" text is
    /// used. A missing song gives an empty name.
    /// </summary>
    public override string GetBrief()
    {
        if (data == null)
        {
            Debug.LogError("Trying to show a StoryEventConcertPublico GetBrief when data is NULL");
            return string.Empty;
        }

        string literal = "story_concierto_publico_brief";
        DAO.Network network = NetworkDAO.GetNetwork(data.Network);
        if (network != null)
        {
            literal = "story_concierto_publico_brief";
        }
        string fecha = string.Empty;
        if(evt != null)
        {
            fecha = LocaleManager.formatDate(evt.Day);
        }
        else
        {
            fecha = LocaleManager.getLiteral("event_in_the_past");

        }
        Dictionary<string, string> param = new Dictionary<string, string> { 
            { "name_videojuego", song != null ? song.Name : string.Empty},
            { "fecha_evento", fecha },
            {"name", Engine.Get().youtuber.name }
        };
        return LocaleManager.getLiteral(literal, param);

    }
    #endregion

    #region statics
    /// <summary>
    /// En base a los eventos recibidos decidimos si puede llegar una nueva oferta de trabajo
    /// </summary>
    /// <param name="eventTrigger"></param>
    /// <param name="current_day"></param>
    public static void CheckCreateNewEvent(StoryEvent eventTrigger, float current_day)
    {
        //Actualmente queremos que todos los encargos de contenido se activen en el DailyUpdate para tener algo de tiempo de reacción con centavos
        //y hacerlos más atractivos.
        if (!Loader.IsInHouse())
        {
            return;
        }

        if (!Engine.Get().narrativa.CanAccessPresentations())
        {
            return;
        }

        if (eventTrigger != StoryEvent.DailyUpdate)
            return;
        if (NextEventConcertPublico())
            Engine.Get().storyFactory.createStory(storyType);
    }

    /// <summary>
    /// Returns true at most once per computed due time. The due time is the last story's creation
    /// day, or 0, plus 31 divided by the monthly event count, scaled randomly by 0.8 to 1.2.
    /// </summary>
    private static bool NextEventConcertPublico()
    {
        if (storyType == null)
            storyType = StoryDAO.GetStoryData(StoryDAO.EStoryType.ConcertPublico);

        if (nextStoryTime < 0)
        {
            int network_events = 1;
            DAO.Channel myChannel = ChannelDAO.getChannel();
            DAO.Network network = NetworkDAO.GetNetwork(myChannel);
            if (network != null)
            {
                // With a network, the count is its monthly requirement plus the balance extra. For
                // example, 2 + 1 gives 3, so the interval is about 10.3 days, ranging from about
                // 8.3 to 12.4.
                network_events = (int)network.Cond_events_month + (int)DAOExcel.Game_balance.story_eventos_num_extra_events_network_month.Value;
            }

            DAO.Story lastEvent = StoryDAO.GetLastStory(storyType.Id);
            nextStoryTime = lastEvent != null ? lastEvent.Creation_date : 0f;
            nextStoryTime += (31f/ network_events) * Random.Range(0.8f, 1.2f);
        }
        // Without a network the interval is 24.8 to 37.2 days. Once the due time has passed, it is
        // cleared so the next call computes a new one.
        if (nextStoryTime < Engine.Get().current_day)
        {
            nextStoryTime = -1;
            return true;
        }

        return false;
    }
    #endregion
    public override string GetAgendaTitle()
    {
        // Needs song to be set, which CreateStory or LoadStory does.
        return LocaleManager.getLiteral("story_concert_publico_agenda", "gamename", song.Name);
    }
}
