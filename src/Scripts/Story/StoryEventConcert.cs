/*
 * Runs the opening-act concert mission for music channels that have unlocked the Telonero talent.
 * CheckCreateNewEvent, on daily updates, uses a static timer to decide when the factory creates a
 * new story. CreateStory then links a concert record to the story and offers it, either through a
 * network event or through a popup. AcceptStory turns the offer into a dated event, adds it to the
 * agenda and opens the concert screen preset with that concert. CheckCompleteStory finishes the
 * story once the event is attended, or fails it after the deadline. Param2 holds the concert ID
 * and Param3 the event ID, which LoadStory uses to restore state.
 */
using DAO;
using static DAO.DAOExcel;
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoryEventConcert : Story
{
	/// <summary>
	/// Game day of the next story; a negative value means it still has to be computed.
	/// </summary>
	private static float nextStoryTime = -1f;

    enum EFields
    {
        min_stars,
        max_stars,
        max_bad,
        interval_div,
    }
    private DAO.Concert_data concert;

    DAO.Event evt;
    /// <summary>
    /// Organizer ranking thresholds used when AcceptStory picks the event type.
    /// </summary>
    int maxRankingMid = 10;
    int maxRankingSmall = 25;
    Dictionary<EFields, int> additionalData = new Dictionary<EFields, int>();
    static DAO.Story_data storyType;

    public StoryEventConcert()
    {
    }

    public override void GenerateFirstTime(DAO.Story_data story_type, float duration)
    {
        if (data == null)
        {
            data = new DAO.Story();
            data.Type = (int)story_type.Id;
            data.Id_savegame = Engine.GetSavegame();
            DAO.Channel channelM = ChannelDAO.getChannel();
            if (channelM != null)
            {
                data.Id_channel = (long)channelM.Id;
            }
            data.Save();
        }

    }
    /// <summary>
    /// Gated to music channels with the Telonero talent unlocked. Otherwise it returns before any
    /// record is created.
    /// </summary>
    public override void CreateStory(DAO.Story_data story_type, float duration, YoutuberController forcedYoutuber = null, bool cheatMode = false)
    {
        if (Engine.GetChannelType() != ChannelDAO.ChannelType.Music)
        {
            return;
        }
        if (!Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.Telonero))
        {
            return;
        }
        GenerateFirstTime(story_type, duration);
        int intervalPow = 1;
        // Get org.

        bool networkAvailable = false;

        // A network with at least one required event per month routes the offer through the
        // network event system instead of a popup.
        DAO.Channel chan = ChannelDAO.getChannel();
        DAO.Network n = NetworkDAO.GetNetwork(chan);
        if (n != null && n.Cond_events_month >= 1)
        {
            networkAvailable = true;
        }

        int intervalNumber = 0;
        DAO.Youtuber org;
        // A Param2 of zero or less means no concert is linked yet, so one is built; otherwise the
        // stored concert is reloaded.
        if (data.Param2 <= 0)
        {

            if (story_type.Param1 > 0)
            {
                // Integer division counts how many Param1-sized steps the subscriber total is
                // above the minimum. For example, 25000 subscribers, a minimum of 5000 and a
                // Param1 of 10000 give 2.
                intervalNumber = (int)(ChannelDAO.total_subscribers - story_type.Condition1_min_val) / (int)story_type.Param1;
            }
            int divisor = (int)story_type.Param2;
            if (additionalData.ContainsKey(EFields.interval_div))
            {
                divisor += intervalNumber * additionalData[EFields.interval_div];
                if (intervalNumber > 0)
                    intervalPow++;
            }

            org = YoutuberDAO.GetRandomOtherProfessionalYoutuber(-1);

            concert = new DAO.Concert_data();
            concert.Id_organizer = org.Id;
            concert.Recorded = 0;
            concert.Marketing_type = 0;
            concert.Init_subscribers = 0;
            concert.Creation_date = Engine.Get().current_day;
            concert.Instruments = "x_x_x_x_x";
            concert.Players = "x_x_x_x_x";

            // The concert is saved first so its ID exists before being stored in Param2.
            concert.Save();

            // These values are only written to storage by a later Save, such as the ones in
            // AcceptStory or CancelStory.
            this.data.Param1 = intervalNumber;
            this.data.Param2 = concert.Id;
            data.Creation_date = Engine.Get().current_day;

            if (data.Money == 0)
            {
                // Money defaults to 25 times the player's level: level 4 gives 100.
                data.Money = 5 * Game.instance.GetEngine().youtuber.GetLevel()*5;
            }
            if (data.Experience == 0)
            {
                data.Experience = YoutuberController.getExperecienceLevelPercent(Game.instance.GetEngine().youtuber.GetLevel(), 15);
            }
        }else
        {
            concert = DAO.DAOExcel.Concert_data.getByid(data.Param2);
            org = YoutuberDAO.GetYoutuber(concert.Id_organizer);
        }

        Sprite compprite = null;
        string title = string.Empty;
        string msg = string.Empty;
        if (networkAvailable)
        {
            compprite = NetworkDAO.GetNetworkSprite(n);           
            title = LocaleManager.getLiteral("story_concert_telonero_title_network");
            msg = LocaleManager.getLiteral("_telonero_offer_talk_network", "companyName", n.Name);
            // Recording the network ID makes GetBrief and CheckCompleteStory use the network
            // texts.
            data.Network = n.Id;
            EventNetworkStory eventParams = new EventNetworkStory(this, title, msg, compprite);
            EventMessagingManager.TriggerEvent(eventParams);
        }
        else
        {
            compprite = AssetsLoader.Instance.GetImage("GUI/Histories", "imagen_encargo").sprite;
            title = LocaleManager.getLiteral("story_concert_telonero_title");
            msg = LocaleManager.getLiteral("_telonero_offer_talk", "companyName", org.Name);
            // Accepting the popup only opens the mission brief; declining cancels the story.
            UIController.instance.ShowGenericPopupBi(title, msg, compprite, (ok) =>
            {
                if (ok)
                {
                    UIController.instance.ShowMissionBrief(this);
                }
                else
                {
                    CancelStory();
                }
            }, 0);
        }



    }

    public override void AcceptStory()
    {
        base.AcceptStory();



        // The type starts as Concierto1. In Casa6 before narrative step 37 it becomes Concierto3.
        // An organizer ranking below 10, or below 25, gives Concierto2.
        int ranking = YoutuberDAO.GetRanking(YoutuberDAO.GetYoutuber(concert.Id_organizer));
        EventDAO.EType type = EventDAO.EType.Concierto1;
        if (Loader.ActualScene == Loader.Escenario.Casa6 && !Engine.Get().narrativa.IsPasoCompleted(37))
        {
            type = EventDAO.EType.Concierto3;
        }
        else if (ranking < maxRankingMid)
        {
            type = EventDAO.EType.Concierto2;
        }
        else if (ranking < maxRankingSmall)
        {
            type = EventDAO.EType.Concierto2;
        }
        // The event is set seven days after the current moment.
        float days = Game.instance.GetEngine().current_day + 7f;

        // Passes the organizer's company ID when the organizer represents one, and 0 otherwise.
        DAO.Company_data compData = CompanyDAO.GetCompanyByRepresentant(concert.Id_organizer);
        if(compData != null)
            evt = Engine.Get().storyFactory.CreateReferenceEvent(type, days, "X_X_X", concert.Id, true, compData.Id);
        else
            evt = Engine.Get().storyFactory.CreateReferenceEvent(type, days, "X_X_X", concert.Id, true, 0);
        string name = LocaleManager.getLiteral("story_telonero_event_agenda","name_youtuber", YoutuberDAO.GetYoutuber(concert.Id_organizer).Name);
        evt.Name = name;
        Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.OriginalSong);
		// The deadline is pushed to the end of that day: with current_day 3.4 it adds 0.6.
		data.Finish_date = days + (1f-Game.instance.GetEngine().current_day%1f);
        data.Param3 = evt.Id;
        data.Save();


		Game.instance.GetEngine().agendaDAO.InsertNewRow(evt.Day, Mathf.FloorToInt(Game.instance.GetEngine().current_day),GetAgendaTitle(), YoutubersEnums.AgendaDAORowType.evento, evt.Id.ToString());


        Engine.Get().storyFactory.AcceptStory(this);

        // Opens the concert screen preset with this story's concert.
        UIConcert _con = (UIConcert)UIController.instance.GetScreen(UIController.EPopup.Concert);
        _con.setPredefinedConcert(concert);
        UIController.instance.ShowScreen(UIController.EPopup.Concert);
    }

    /// <summary>
    /// Marks the story complete so it is no longer offered; no relation or reward changes apply.
    /// </summary>
    public override void CancelStory()
    {
        data.Complete = 1;
        data.Save();
    }

    /// <summary>
    /// Same gating as the other event stories: only on house entry or hourly updates while in the
    /// house. A missing event or record reports completion at once.
    /// </summary>
    public override bool CheckCompleteStory(StoryEvent eventTrigger, System.Object refObject, ref bool isSuccess)
    {

        if (eventTrigger != StoryEvent.EnterHouse && eventTrigger != StoryEvent.HourlyUpdate)
            return false;

        if (!Loader.IsInHouse())
            return false;

        if (evt == null)
            return true; 

        if (data == null)
            return true;
        // Re-reads the event to see its current Assisted flag.
        evt = EventDAO.GetEvent(evt.Id);
        if (evt != null && evt.Assisted ==1)
        {

            DAO.Channel chan = ChannelDAO.getChannel();
            if (chan == null)
            {
                isSuccess = false;
                _finished = true;
                return _finished;
            }

            Sprite compprite = null;
            string title=string.Empty;
            string msg=string.Empty;
            if (data == null)
            {
                isSuccess = false;
                _finished = true;
                return _finished;
            }
            if (concert == null)
            {
                isSuccess = false;
                _finished = true;
                return _finished;
            }
            // With a linked network, the network texts are used and the channel's monthly network
            // event count increases. Moral is also updated.
            DAO.Network n = NetworkDAO.GetNetwork(data.Network);
            if (n != null)
            {
                compprite = NetworkDAO.GetNetworkSprite(n);

                // Positive experience selects the good ending text; otherwise the bad one.
                if (data.Experience > 0)
                {
                    title = LocaleManager.getLiteral("story_concert_telonero_title_network");
                    msg = LocaleManager.getLiteral("story_concert_telonero_complete_good_network", "name", Game.instance.GetEngine().youtuber.name, "name_youtuber", YoutuberDAO.GetYoutuber(concert.Id_organizer).Name);
                }else
                {
                    title = LocaleManager.getLiteral("story_concert_telonero_title_network");
                    msg = LocaleManager.getLiteral("story_concert_telonero_complete_bad_network", "name", Game.instance.GetEngine().youtuber.name, "name_youtuber", YoutuberDAO.GetYoutuber(concert.Id_organizer).Name);
                }
                DAO.Network_user network_User = NetworkDAO.GetNetworkChannel(chan.Id);
                network_User.Month_events++;
                network_User.Save();
                ChannelDAO.UpdateMoral(chan, MoralSystemDAO.Action.encargo, 1);

            }else
            {
                compprite = AssetsLoader.Instance.GetImage("GUI/Histories", "imagen_encargo").sprite;
                if (data.Experience > 0)
                {
                    title = LocaleManager.getLiteral("story_concert_telonero_title");
                    msg = LocaleManager.getLiteral("story_concert_telonero_complete_good", "name", Game.instance.GetEngine().youtuber.name, "name_youtuber", YoutuberDAO.GetYoutuber(concert.Id_organizer).Name);
                }
                else
                {
                    title = LocaleManager.getLiteral("story_concert_telonero_title");
                    msg = LocaleManager.getLiteral("story_concert_telonero_complete_bad", "name", Game.instance.GetEngine().youtuber.name, "name_youtuber", YoutuberDAO.GetYoutuber(concert.Id_organizer).Name);
                }
            }
            // Experience is granted only when the popup is closed, while the story is marked
            // complete immediately.
            UIController.instance.ShowGenericPopupHomo(title, msg, compprite, (ok) =>
            {
                Game.instance.GetEngine().youtuber.AddMainExp(data.Experience);
            });
            data.Complete = 1;
            data.Save();
            isSuccess = true;
            _finished = true;

        }
        else if (Game.instance.GetEngine().current_day > data.Finish_date + 3.5f)
        {
            // Reached when the event has not been attended within 3.5 days after the deadline; the
            // story fails.
            DAO.Channel chan = ChannelDAO.getChannel();
            if (chan == null)
            {
                isSuccess = false;
                _finished = true;
                return _finished;
            }
            data.Complete = 1;
            data.Save();
            isSuccess = false;
            _finished = true;
            // Cancels the player's queued orders if a party order is still pending.
            if (Game.instance.player[0] != null && Game.instance.player[0].actionQueue != null)
            {
                if (Game.instance.player[0].IsOrderEnqueued(EOrderActions.OA_GoParty) && Game.instance.player[0].actionQueue != null)
                {
                    Game.instance.player[0].CancelAllOrders();
                }
            }
        }

        _success = isSuccess;
        return _finished;
    }
    /// <summary>
    /// The concert is restored from Param2. data is only replaced when nothing is loaded yet.
    /// </summary>
    public override void LoadStory(DAO.Story story)
    {
        base.LoadStory(story);
        concert = ConcertDAO.GetConcertById(story.Param2);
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
        string brief = "story_concert_telonero_brief";
        // The network variant of the brief is used when the story has a network.
        DAO.Network n = NetworkDAO.GetNetwork(data.Network);
        if(n != null)
        {
            brief = "story_concert_telonero_brief_network";
        }
        Dictionary<string, string> args = new Dictionary<string, string>();
        string date = string.Empty;
        // The event date is added as fecha_evento only when the event is loaded.
        if(evt != null)
        {
            date = LocaleManager.formatDate(evt.Day, "default", false);
        }else
        {
            date = LocaleManager.getLiteral("event_in_the_past");
        }
        args.Add("name", Game.instance.GetEngine().youtuber.name);
        if (evt != null)
        {
            args.Add("fecha_evento", date);
        }
        if (concert != null)
        {
            DAO.Youtuber you = YoutuberDAO.GetYoutuber(concert.Id_organizer);
            if (you != null)
            {
                args.Add("name_youtuber", you.Name);
            }

        }
        return LocaleManager.getLiteral(brief, args);
    }

    /// <summary>
    /// Runs only in the house, with Telonero progress, on daily updates, and when the timer in
    /// NextEventConcert has expired.
    /// </summary>
    public static void CheckCreateNewEvent(Story.StoryEvent eventTrigger, float current_day)
    {
        if (!Loader.IsInHouse()) return; 
        if (!Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.Telonero))
        {
            return;
        }
        if (eventTrigger != StoryEvent.DailyUpdate)
            return;

        if (NextEventConcert())
        {
            Engine.Get().storyFactory.createStory(storyType);
        }
       
    }

    /// <summary>
    /// Blocked in Casa6 until narrative step 37 is done. The story definition is loaded once and
    /// cached.
    /// </summary>
    private static bool NextEventConcert()
    {
        if (Loader.ActualScene == Loader.Escenario.Casa6 && !Engine.Get().narrativa.IsPasoCompleted(37))
        {
            return false;
        }
        if (storyType == null)
        {
            storyType = StoryDAO.GetStoryData(StoryDAO.EStoryType.ConcertTelonero);
        }
        // The schedule is computed only when unset, from the creation date of the latest story of
        // this type (or 0 if there is none).
        if (nextStoryTime < 0)
        {
            // One event per month by default. A network raises this to its required monthly events
            // plus the balance extra.
            int interval = 1; // monthly from start. 
            DAO.Channel chan = ChannelDAO.getChannel();
            DAO.Network n = NetworkDAO.GetNetwork(chan);
            if (n != null)
            {
                interval = (int)n.Cond_events_month + (int)DAO.DAOExcel.Game_balance.story_eventos_num_extra_events_network_month.Value;
            }
            DAO.Story lastS = StoryDAO.GetLastStory(storyType.Id);
            nextStoryTime = lastS != null ? (float)lastS.Creation_date : 0;
            // Spreads events over a 31-day month with ±20% jitter: an interval of 2 gives 15.5 ×
            // 0.8 to 1.2, so 12.4 to 18.6 days.
            nextStoryTime += (31f / interval) * UnityEngine.Random.Range(0.8f, 1.2f);
        }


        // Once the time passes, the timer is cleared so the next call reschedules from the newest
        // story.
        if (nextStoryTime < Engine.Get().current_day)
        {
            nextStoryTime = -1;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Assumes the concert is loaded, since it reads the organizer's name.
    /// </summary>
    public override string GetAgendaTitle()
    {
        return LocaleManager.getLiteral("story_telonero_event_agenda", "name_youtuber", YoutuberDAO.GetYoutuber(concert.Id_organizer).Name);
    }

}
