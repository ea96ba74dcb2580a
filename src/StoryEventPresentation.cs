/*
 * Runs the game presentation story: a static daily check decides when one is due, CreateStory
 * generates or reloads a random game and offers covering its presentation through a network event
 * or a yes/no popup, AcceptStory books a presentation event halfway between the game's announce
 * and launch dates, and CheckCompleteStory rewards attendance or closes the story once overdue.
 * The persistent story row links the parts: Param1 holds the subscriber-based level, Param2 the
 * game id and Param3 the event id, which LoadStory restores. Declining or missing the event
 * records a refusal against the game's company.
 */
using System;
using System.Collections.Generic;
using DAO;
using static DAO.DAOExcel;
using UnityEngine;

public class StoryEventPresentation : Story
{
    /// <summary>
    /// Generated game for this story, stored by id in data.Param2; AcceptStory, CancelStory,
    /// GetBrief and GetAgendaTitle all read it.
    /// </summary>
    private Gaming_game game;
    private DAO.Event evt;

    private static Story_data storyType;

    /// <summary>
    /// Optional tuning values; CreateStory falls back to one star minimum and maximum when the keys
    /// are absent.
    /// </summary>
    private Dictionary<EFields, int> additionalData = new Dictionary<EFields, int>();

    private enum EFields
    {
        min_stars,
        max_stars,
        max_bad,
        interval_div
    }

    public override void GenerateFirstTime(Story_data story_type, float duration)
    {
        // Creates and saves the persistent row only when none is attached yet, so repeated calls
        // reuse the same record.
        if (data == null)
        {
            data = new DAO.Story();
            data.Type = story_type.Id;
            data.Id_savegame = Engine.GetSavegame();
            Channel chan = ChannelDAO.getChannel();
            if (chan != null)
            {
                data.Id_channel = chan.Id;
            }
            data.Save();
        }
    }

    public override void CreateStory(Story_data story_type, float duration, YoutuberController forcedYoutuber = null, bool cheatMode = false)
    {

        int stars_min = 1;
        int stars_max = 1;
        bool is_network = false;

        Channel chan = ChannelDAO.getChannel();
        Network network = NetworkDAO.GetNetwork(chan);

        // A forced youtuber always takes the popup path; otherwise a network with at least one
        // monthly commission takes the network path.
        if (forcedYoutuber == null && network != null && network.Cond_encargos_month >= 1)
        {
            is_network = true;
        }

        GenerateFirstTime(story_type, duration);
        if (additionalData.ContainsKey(EFields.min_stars))
        {
            stars_min = additionalData[EFields.min_stars];
        }

        if (additionalData.ContainsKey(EFields.max_stars))
        {
            stars_max = additionalData[EFields.max_stars];
        }

        int yote_lvl = 0;
        Gaming_platform platform;
        // A Param2 of zero or less means no game has been generated yet; otherwise the saved game
        // and its platform are reloaded.
        if (data.Param2 <= 0)
        {
            if (story_type.Param1 > 0)
            {
                // Integer step level from subscribers above the story minimum: 25000 subscribers,
                // minimum 5000 and Param1 10000 give 2.
                yote_lvl = (int)(ChannelDAO.total_subscribers - story_type.Condition1_min_val) / ((int)story_type.Param1);
            }

            int minMoney = (int)story_type.Param2;
            // When interval_div is present and the level is above 0, the top star count rises by
            // one.
            if (additionalData.ContainsKey(EFields.interval_div))
            {
                minMoney += yote_lvl * additionalData[EFields.interval_div];
                if (yote_lvl > 0)
                {
                    stars_max++;
                }
            }

            // Rating is twice a random value between stars_min and stars_max + 1, floored: with
            // one star minimum and maximum it lands between 2 and 4; raising the maximum to 2
            // widens it to 2..6.
            int max_rating = Mathf.FloorToInt(UnityEngine.Random.Range((float)stars_min, stars_max + 1f) * 2f);

            Gaming_platforms platforms = GamingGameLibraryDAO.GetActivePlatforms(Game.instance.GetEngine().current_day);
            // Picks one platform active on the current day at random; the game is then generated
            // for it.
            platform = platforms[UnityEngine.Random.Range(0, platforms.Count)];

            // Every genre except the one with Id 13 is offered to the random game generator.
            List<Gaming_genre> genres = GamingGameLibraryDAO.Generes.FindAll(g => g.Id != 13);

            game = GamingGameLibraryDAO.GenerateNewRandomgame(platform, Game.instance.GetEngine().current_day, genres, Engine.GetSavegame(), false);
            game.Rating = max_rating;
            game.Save();
            data.Creation_date = Engine.Get().current_day;
            data.Param1 = yote_lvl;
            data.Param2 = game.Id;
            data.Money = 0;
            data.Experience = YoutuberController.getExperecienceLevelPercent(Game.instance.GetEngine().youtuber.GetLevel(), 15);
            // Experience reward doubles when the game's company is at level 1 or higher.
            if(CompanyDAO.getCompanyLevel((int)game.Id_company) >= 1)
            {
                data.Experience *= 2;
            }

            GamingPlatformDAO.SetConsoleCompleted(1, 1);
        }
        else
        {
            game = GamingGameLibraryDAO.GetGameForID(data.Param2);
            platform = GamingPlatformDAO.GetPlatformById(game.Id_platform);
            yote_lvl = (int)data.Param1;
        }

        Sprite img = null;
        string title = string.Empty;
        string descripcion = string.Empty;

        var param = new Dictionary<string, string>();
        param.Add("name", Engine.Get().youtuber.name);
        if (is_network == true)
        {
            // Both companyName and company_name are filled so either placeholder in the literal
            // resolves.
            param.Add("companyName", network.Name);
            param.Add("company_name", network.Name);
            param.Add("event_name", game.Name);

            img = NetworkDAO.GetNetworkSprite(network);
            title = LocaleManager.getLiteral("story_presentation1_title_network");
            descripcion = LocaleManager.getLiteral("_company_offer_talk_presentation_network", param);
            // Recording the network id here is what later makes GetBrief and CheckCompleteStory
            // choose the network variants.
            data.Network = network.Id;
            EventNetworkStory eventNetwork = new EventNetworkStory(this, title, descripcion, img);
            EventMessagingManager.TriggerEvent(eventNetwork);
        }
        else
        {
            // On the popup path the company name shown is the console brand of the chosen
            // platform.
            param.Add("companyName", GamingGameLibraryDAO.getConsoleBrand(platform.Name));
            param.Add("company_name", GamingGameLibraryDAO.getConsoleBrand(platform.Name));
            param.Add("event_name", game.Name);

            img = AssetsLoader.Instance.GetImage("GUI/Histories", "imagen_encargo").sprite;
            title = LocaleManager.getLiteral("story_presentation1_title");
            descripcion = LocaleManager.getLiteral("_company_offer_talk_presentation", param);
            // Accepting opens the mission brief; declining marks the story complete and records a
            // refusal through CancelStory.
            UIController.instance.ShowGenericPopupBi(title, descripcion, img, delegate (bool ok)
            {
                if (ok)
                {
                    UIController.instance.ShowMissionBrief(this);
                }
                else
                {
                    CancelStory();
                }
            }, 0.0f);
        }
    }

    public override void AcceptStory()
    {
        base.AcceptStory();

        // Event day is the midpoint of the game's announce and launch dates: announce 100 and
        // launch 140 give day 120.
        evt = Engine.Get().storyFactory.CreateReferenceEvent(EventDAO.EType.Presentacion, game.Anounce_date + (game.Launch_date - game.Anounce_date) / 2, "X_X_X", game.Id, true, game.Id_company);
        // Adds the remaining fraction of the current day to the midpoint: with current day 50.3
        // and midpoint 120, Finish_date becomes 120.7.
        data.Finish_date = game.Anounce_date + (game.Launch_date - game.Anounce_date) / 2 + (1.0f - Game.instance.GetEngine().current_day % 1.0f);
        // Param3 must hold the event id so LoadStory can restore evt after a reload.
        data.Param3 = evt.Id;
        data.Save();
        Engine.Get().agendaDAO.InsertNewRow(evt.Day, Mathf.FloorToInt(Game.instance.GetEngine().current_day), GetAgendaTitle(), YoutubersEnums.AgendaDAORowType.release_game, evt.Id.ToString());
        Engine.Get().storyFactory.AcceptStory(this);
    }

    public override void CancelStory()
    {
        data.Complete = 1;
        // Declining counts as refusing the game's company event.
        CompanyDAO.SetCompanyAction(CompanyDAO.CompanyAction.RefuseEvent, (int)game.Id_company);
        data.Save();
    }

    public override bool CheckCompleteStory(StoryEvent eventTrigger, object refObject, ref bool isSuccess)
    {
        // Completion is only evaluated on entering the house or on hourly updates, and only while
        // inside the house.
        if (eventTrigger != StoryEvent.EnterHouse && eventTrigger != StoryEvent.HourlyUpdate)
        {
            return false;
        }

        if (!Loader.IsInHouse())
        {
            return false;
        }

        // With no event or no row there is nothing to wait for, so it reports the story as
        // finished without touching isSuccess.
        if (evt == null)
        {
            return true;
        }

        if (data == null)
        {
            return true;
        }

        // Re-reads the event so its Assisted flag reflects attendance recorded elsewhere.
        evt = EventDAO.GetEvent(evt.Id);
        if (evt != null && evt.Assisted == 1)
        {
            Channel chan = ChannelDAO.getChannel();

            if (chan == null)
            {
                isSuccess = false;
                _finished = true;
                return _finished;
            }

            Sprite img = null;
            string title = string.Empty;
            string descripcion = string.Empty;

            if (data == null)
            {
                isSuccess = false;
                _finished = true;
                return _finished;
            }

            if (game == null)
            {
                isSuccess = false;
                _finished = true;
                return _finished;
            }


            var param = new Dictionary<string, string>();
            param.Add("name", Engine.Get().youtuber.name);
            param.Add("name_videojuego", game.Name);

            Network network = NetworkDAO.GetNetwork(data.Network);
            if (network != null)
            {
                img = NetworkDAO.GetNetworkSprite(network);
                // A positive experience reward selects the good completion text, otherwise the bad
                // one.
                if (data.Experience > 0)
                {
                    title = LocaleManager.getLiteral("story_presentation1_title_network");
                    descripcion = LocaleManager.getLiteral("story_presentation1_complete_good_network", param);
                }
                else
                {
                    title = LocaleManager.getLiteral("story_presentation1_title_network");
                    descripcion = LocaleManager.getLiteral("story_presentation1_complete_bad_network", param);
                }

                Network_user nChannel = NetworkDAO.GetNetworkChannel(chan.Id);
                // Attending a network presentation counts toward the channel's monthly network
                // events, raises moral and notifies listeners that network data changed.
                nChannel.Month_events++;
                nChannel.Save();

                //Actualizar la moral por hacer un encargo unos puntos positivos.
                ChannelDAO.UpdateMoral(chan, MoralSystemDAO.Action.encargo);
               
                EventMessagingManager.TriggerEvent(new EventUpdateNewNetwork());
            }
            else
            {
                img = AssetsLoader.Instance.GetImage("GUI/Histories", "imagen_encargo").sprite;
                if (data.Experience > 0)
                {
                    title = LocaleManager.getLiteral("story_presentation1_title");
                    descripcion = LocaleManager.getLiteral("story_presentation1_complete_good", param);
                }
                else
                {
                    title = LocaleManager.getLiteral("story_presentation1_title");
                    descripcion = LocaleManager.getLiteral("story_presentation1_complete_bad", param);
                }
            }

            // Experience is granted only when the player closes the result popup.
            UIController.instance.ShowGenericPopupHomo(title, descripcion, img, delegate (bool ok)
            {
                Game.instance.GetEngine().youtuber.AddMainExp(data.Experience);
            }, 0.0f, false);

            data.Complete = 1;
            data.Save();
            isSuccess = true;
            _finished = true;
        }
        else if (Game.instance.GetEngine().current_day > data.Finish_date + 3.5f)
        {
            Channel chan = ChannelDAO.getChannel();
            if (chan == null)
            {
                isSuccess = false;
                _finished = true;
                return _finished;
            }

            // A refusal is recorded against the company; the incomplete popup is shown only when
            // SetCompanyAction returns false.
            if (!CompanyDAO.SetCompanyAction(CompanyDAO.CompanyAction.RefuseEvent, (int)game.Id_company))
            {
                Sprite img = null;

                Network network = NetworkDAO.GetNetwork(data.Network);
                if (network != null)
                {
                    img = NetworkDAO.GetNetworkSprite(network);
                    UIController.instance.ShowGenericPopupHomo(LocaleManager.getLiteral("story_presentation1_title_network"), LocaleManager.getLiteral("story_presentation1_incomplete_network"), img, null, 0.0f, false);
                }
                else
                {
                    img = AssetsLoader.Instance.GetImage("GUI/Histories", "imagen_encargo").sprite;
                    UIController.instance.ShowGenericPopupHomo(LocaleManager.getLiteral("story_presentation1_title"), LocaleManager.getLiteral("story_presentation1_incomplete"), img, null, 0.0f, false);
                }
            }
            

            data.Complete = 1;
            data.Save();
            isSuccess = false;
            _finished = true;
            //Disable orders
            PlayerStateManager player = Game.instance.player[0];
            if (player != null && player.actionQueue != null)
            {
                // Clears the player's queued orders only if a go-to-party order is among them.
                if (player.IsOrderEnqueued(EOrderActions.OA_GoParty) && player.actionQueue != null)
                {
                    player.CancelAllOrders();
                }
            }
        }
        // Mirrors the outcome into the base fields so callers that read _success see the same
        // result.
        _success = isSuccess;
        return _finished;
    }

    public override void LoadStory(DAO.Story story)
    {
        base.LoadStory(story);
        // Restores the game from Param2 and, when an event was booked, the event from Param3.
        game = GamingGameLibraryDAO.GetGameForID(story.Param2);
        if (data == null)
        {
            data = story;
        }
        if (data.Param3 > 0)
        {
            evt = EventDAO.GetEvent(data.Param3);
        }
    }

    public override void SaveStory()
    {
    }

    public override void UpdateStory()
    {
    }

    public override string GetBrief()
    {
        string litteral = "story_presentation1_brief";
        Channel chan = ChannelDAO.getChannel();
        Network network = NetworkDAO.GetNetwork(data.Network);
        if (network != null)
        {
            litteral = "story_presentation1_brief_network";
        }

        string date_evnt = string.Empty;
        if (evt != null)
        {
            date_evnt = LocaleManager.formatDate(evt.Day, "default", false);
        }
        else
        {
            date_evnt = LocaleManager.getLiteral("event_in_the_past");
        }
        // The brief always needs the game loaded; the date falls back to the past-event literal
        // when no event is booked.
        return LocaleManager.getLiteral(litteral, "name_videojuego", game.Name, "fecha_evento", date_evnt);
    }

    private void ParseAdditionalData(string additional)
    {
        // Expects entries like key:value separated by semicolons, for example
        // min_stars:2;max_stars:3. An unrecognised key is stored as max_stars, a repeated key
        // throws on Add, and a value that is not an integer or a pair without a colon throws.
        string[] pairs = additional.Split(';');
        foreach (string pair in pairs)
        {
            string[] keyValue = pair.Split(':');
            EFields key = EFields.max_stars;
            if (keyValue[0] == EFields.min_stars.ToString())
            {
                key = EFields.min_stars;
            }
            else if (keyValue[0] == EFields.max_stars.ToString())
            {
                key = EFields.max_stars;
            }
            else if (keyValue[0] == EFields.max_bad.ToString())
            {
                key = EFields.max_bad;
            }
            else if (keyValue[0] == EFields.interval_div.ToString())
            {
                key = EFields.interval_div;
            }

            additionalData.Add(key, int.Parse(keyValue[1]));
        }
        // min_stars defaults to 1 when the text does not set it.
        if (!additionalData.ContainsKey(EFields.min_stars))
        {
            additionalData.Add(EFields.min_stars, 1);
        }
    }

    #region static

    /// <summary>
    /// Next due day for a new presentation story; -1 means it has not been computed yet and is
    /// shared by all instances of this class.
    /// </summary>
    private static float nextStoryTime = -1;

    public static void CheckCreateNewEvent(StoryEvent eventTrigger, float current_day)
    {
        if (!Loader.IsInHouse())
        {
            return;
        }

        // Gates run in order: inside the house, narrative access, then DailyUpdate only; the timer
        // is consulted last so it is only computed and consumed when all gates pass.
        if (!Engine.Get().narrativa.CanAccessPresentations())
        {
            return;
        }
        if (eventTrigger != StoryEvent.DailyUpdate)
        {
            return;
        }

        if (NextEventPresentation())
        {
            Engine.Get().storyFactory.createStory(storyType, -1.0f);
        }
    }

    private static bool NextEventPresentation()
    {
        if (storyType == null)
        {
            storyType = StoryDAO.GetStoryData(StoryDAO.EStoryType.EventPresentation);
        }

        // Schedules from the last story's creation day, or day 0 if none: the 31-day base is
        // divided by the network's monthly events plus the balance extra and scaled by 0.8 to 1.2,
        // so num_extra 1 gives about 24.8 to 37.2 days.
        if (nextStoryTime < 0)
        {
            //Recoger los eventos que tiene la network.
            int num_extra = 1;
            DAO.Channel chan = ChannelDAO.getChannel();
            Network network = NetworkDAO.GetNetwork(chan);
            if(network != null)
            {
                num_extra = (int)network.Cond_events_month + (int)Game_balance.story_eventos_num_extra_events_network_month.Value;
            }

            DAO.Story lastStory = StoryDAO.GetLastStory(storyType.Id);
            nextStoryTime = lastStory != null ? lastStory.Creation_date : 0;
            nextStoryTime += (31.0f / num_extra) * UnityEngine.Random.Range(0.8f, 1.2f);
        }
        if (nextStoryTime < Engine.Get().current_day)
        {
            // Resetting to -1 makes the next check schedule again from the story just created.
            nextStoryTime = -1;
            return true;
        }
        return false;
    }
    #endregion

    public override string GetAgendaTitle()
    {
        // Depends on game being loaded, as it is after CreateStory or LoadStory.
        return LocaleManager.getLiteral("story_event_agenda", "gamename", game.Name);
    }

}
