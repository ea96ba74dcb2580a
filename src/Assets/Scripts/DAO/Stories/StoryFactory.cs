/*
 * Builds and tracks the game's story missions: it turns saved story records into typed Story
 * objects for the current channel type, keeps the active and completed ones in two lists, and
 * checks them against game events. InitFactory must run first, because NewStory picks a subclass
 * from the stored channel type and LoadStories fills activeStories with it. Creating a story,
 * accepting it, completing it and capping network stories all write to the story records and fire
 * EventStoryRefresh so listeners can redraw. The Fill methods build localized titles and
 * descriptions from a record's params, choosing network, generic or friend text from its Network
 * field.
 */
using System;
using System.Collections.Generic;
using DAO;

public class StoryFactory
{
    /// <summary>
    /// Set by LoadStories once activeStories has been rebuilt; ResetFactory only clears it and
    /// leaves the list as it is.
    /// </summary>
    public bool hasInited;
    /// <summary>
    /// Set by LoadOldStories after oldStories has been rebuilt from completed records.
    /// </summary>
    public bool hasOldInited;
    /// <summary>
    /// Read by NewStory and CheckCreateStories to choose which story subclasses exist. Until
    /// InitFactory runs it holds the enum's default value.
    /// </summary>
    private ChannelDAO.ChannelType channelType;
    /// <summary>
    /// Stories that have been started and are not complete; CheckStories removes entries from it
    /// and AcceptStory and LoadStory add to it.
    /// </summary>
    public List<Story> activeStories = new List<Story>();
    /// <summary>
    /// Stories whose records have Complete set to 1, as loaded by LoadOldStories.
    /// </summary>
    public List<Story> oldStories = new List<Story>();

    public StoryFactory()
    {
    }

    /// <summary>
    /// The channel type is stored before LoadStories runs, because LoadStories builds each Story
    /// through NewStory, which returns null for any story name outside the chosen channel.
    /// </summary>
    public void InitFactory(ChannelDAO.ChannelType chtype)
    {
        channelType = chtype;
        LoadStories();
    }

    public void ResetFactory()
    {
        hasInited = false;
    }

    /// <summary>
    /// The type of every saved story is collected so that non-repeatable definitions already used
    /// can be left out. A definition passes if Can_repeat is 1, or if Can_repeat is 0 and its Id is
    /// not among the saved types. An explicit null array means no name filter. Calling with no
    /// arguments passes an empty array, so no names can match and the result is empty.
    /// </summary>
    public List<Story_data> GetAllStoriesOfType(params StoryDAO.EStoryType[] desiredStorytypes)
    {
        Storys storys = new Storys();
        storys.GetAll();
        List<long> stids = new List<long>();
        foreach (DAO.Story story in storys)
        {
            stids.Add(story.Type);
        }

        Story_datas datas = new Story_datas();

        // Here only the repeat rule applies; every definition that passes it is returned, whatever
        // its name.
        if (desiredStorytypes == null)
        {
            datas.FillData(
                delegate(Story_data o) { return (o.Can_repeat == 0 && !stids.Contains(o.Id)) || (o.Can_repeat == 1); });
        }
        else
        {
            // The definitions are matched to the requested enum values by name, so each Story_data
            // Name must equal the enum member's ToString text exactly.
            List<string> storyNames = new List<string>(desiredStorytypes.Length);
            foreach (StoryDAO.EStoryType type in desiredStorytypes)
            {
                storyNames.Add(type.ToString());
            }

            datas.FillData(
                delegate(Story_data o)
                {
                    return ((o.Can_repeat == 0 && !stids.Contains(o.Id)) || (o.Can_repeat == 1)) &&
                           storyNames.Contains(o.Name);
                });
        }

        return datas;
    }

    /// <summary>
    /// NewStory returns null when the definition's name has no subclass for the current channel
    /// type, and then nothing is created or fired. After a story is created, the network story caps
    /// are enforced and a refresh event is raised.
    /// </summary>
    public Story createStory(Story_data story_type, float duration = -1.0f, YoutuberController forcedYoutuber = null,
        bool cheatMode = false)
    {
        Story story = null;


        story = NewStory(story_type);

        if (story == null)
        {
            return null;
        }

        story.CreateStory(story_type, duration, forcedYoutuber, cheatMode);
        CheckMaxNetworkStories();

        EventMessagingManager.TriggerEvent(new EventStoryRefresh());
        return story;
    }

    /// <summary>
    /// Rebuilds a runtime story around an existing record. The record is attached to data before
    /// CreateStory runs, so CreateStory sees the saved record. Unlike createStory, it does not
    /// enforce the network caps and fires no refresh event.
    /// </summary>
    public Story createNetworkStory(DAO.Story story, float duration = -1.0f)
    {
        if (story == null)
        {
            return null;
        }

        Story newStory = null;
        Story_data story_type = DAOExcel.Story_data.getByid(story.Type);

        newStory = NewStory(story_type);

        if (newStory == null)
        {
            return null;
        }

        newStory.data = story;
        newStory.CreateStory(story_type, duration);
        return newStory;
    }

    public Story GetExistingStory(Story_data story_type, float duration)
    {
        Story story = null;

        // A story counts as existing if it is incomplete, of the same type, and finishes no
        // earlier than duration days ago. For example, on day 20 with a duration of 3, records
        // finishing on day 17 or later match.
        float checkDate = Engine.Get().current_day - duration;
        Storys stories = new Storys();
        stories.FillData(delegate(DAO.Story o) { return o.Complete == 0 && o.Type == story_type.Id && o.Finish_date >= checkDate; });
        if (stories.Count > 0)
        {
            story = NewStory(story_type);
            // Only the first match is loaded. The refresh event below fires whether or not a match
            // was found.
            story.LoadStory(stories[0]);
        }

        EventMessagingManager.TriggerEvent(new EventStoryRefresh());
        return story;
    }

    public Story GetStory(DAO.Story story_dao)
    {
        // Matches on record Id; List.Find returns null when no active story has that Id.
        return activeStories.Find(delegate(Story s) { return s.data.Id == story_dao.Id; });
    }

    public bool HasStoryCollab(int youtuber)
    {
        return activeStories.Exists(s => s.data.Id_colaborator == youtuber);
    }

    /// <summary>
    /// Started is saved before the story is added to the list, because LoadStories only reloads
    /// records with Started equal to 1. This lets an accepted story come back after a reload.
    /// </summary>
    public void AcceptStory(Story s)
    {
        s.data.Started = 1;
        s.data.Save();

        activeStories.Add(s);
        EventMessagingManager.TriggerEvent(new EventStoryRefresh());
    }

    /// <summary>
    /// Reports whether any active story completed for this event, firing the end event and the
    /// completion popup for each one. Unlike CheckStories, it removes nothing from activeStories
    /// and deletes no records. It returns false at once when not in the house.
    /// </summary>
    public bool CheckSomeStories(Story.StoryEvent eventTrigger, object refObject)
    {
        if (Loader.IsInHouse() == false)
        {
            return false;
        }

        bool anyCompleted = false;
        foreach (Story story in activeStories)
        {
            bool story_summary_success = false;
            bool result = false;

            // Hourly video updates are passed only to the gaming, music and cooking make-video
            // stories. Every other event is checked against all active stories.
            if (eventTrigger != Story.StoryEvent.VideoHourlyUpdate || story is StoryMakeVideoGaming ||
                story is StoryMakeVideoMusic || story is StoryMakeVideoCocina)
            {
                result = story.CheckCompleteStory(eventTrigger, refObject, ref story_summary_success);
                if (result && story.data != null)
                {
                    EventMessagingManager.TriggerEvent(new EventStoryEnded(story.data.Id));
                    UISpawner.ShowMissionComplete(story.GetBrief(), null, story_summary_success, null,
                        "_mission_completed");
                }
            }

            anyCompleted = anyCompleted || result;
        }

        return anyCompleted;
    }

    /// <summary>
    /// Same check as CheckSomeStories, but finished stories are also removed. With forceDelete set,
    /// every active story is treated as ended and removed, whatever its check result.
    /// </summary>
    public void CheckStories(Story.StoryEvent eventTrigger, object refObject, bool forceDelete = false)
    {
        if (Loader.IsInHouse() == false)
        {
            return;
        }

        bool update = false;
        // Removals are collected here and applied after the loop, since removing from
        // activeStories while enumerating it with foreach would throw InvalidOperationException.
        List<Story> storiesToRemove = new List<Story>();

        foreach (Story story in activeStories)
        {
            bool story_summary_success = false;
            bool result = false;
            if (eventTrigger != Story.StoryEvent.VideoHourlyUpdate || story is StoryMakeVideoGaming ||
                story is StoryMakeVideoMusic || story is StoryMakeVideoCocina)
            {
                result = story.CheckCompleteStory(eventTrigger, refObject, ref story_summary_success);
            }

            if ((result && story.data != null) || forceDelete)
            {
                EventMessagingManager.TriggerEvent(new EventStoryEnded(story.data.Id));
                UISpawner.ShowMissionComplete(story.GetBrief(), null, story_summary_success, null,
                    "_mission_completed");
                storiesToRemove.Add(story);
                update = true;
            }
        }

        foreach (Story story in storiesToRemove)
        {
            if (story.data != null)
            {
                // Only incomplete records are deleted. Completed ones stay in storage so
                // LoadOldStories can still find them.
                if (story.data.Complete == 0)
                    story.data.Delete();
            }

            activeStories.Remove(story);
        }


        // The refresh event fires only if at least one story was removed.
        if (update)
        {
            EventMessagingManager.TriggerEvent(new EventStoryRefresh());
        }
    }

    public void LoadOldStories()
    {
        if (Game.instance == null)
        {
            return;
        }

        // The list is cleared before reloading, so repeated calls do not add duplicates.
        oldStories.Clear();

        Storys storys = new Storys();
        storys.FillData(delegate(DAO.Story o) { return o.Complete == 1; });
        foreach (DAO.Story s in storys)
        {
            LoadOldStory(s);
        }

        hasOldInited = true;
    }

    /// <summary>
    /// Looks up the definition whose Id equals the record's Type. Records with no matching
    /// definition are skipped.
    /// </summary>
    private void LoadOldStory(DAO.Story s)
    {
        Story story;
        Story_datas datas = new Story_datas();
        datas.FillData(delegate(Story_data o) { return o.Id == s.Type; });
        if (datas.Count > 0)
        {
            story = NewStory(datas[0]);
            story.LoadStory(s);
            oldStories.Add(story);
        }
    }

    public void LoadStories()
    {
        if (Game.instance == null)
        {
            return;
        }

        // Cleared first so a reload replaces the list rather than adding to it.
        activeStories.Clear();

        Storys storys = new Storys();
        storys.FillData(delegate(DAO.Story o)
        {
            // Keeps started, incomplete records that finish within the last five days or later.
            // For example, on day 30 a record finishing on day 25 is loaded and one finishing on
            // day 24 is not.
            return o.Finish_date >= Engine.Get().current_day - 5 && o.Started == 1 && o.Complete == 0;
        });
        foreach (DAO.Story s in storys)
        {
            LoadStory(s);
        }

        hasInited = true;
    }

    /// <summary>
    /// Mirrors LoadOldStory but adds the result to activeStories.
    /// </summary>
    private void LoadStory(DAO.Story s)
    {
        Story story;
        Story_datas datas = new Story_datas();
        datas.FillData(delegate(Story_data o) { return o.Id == s.Type; });
        if (datas.Count > 0)
        {
            story = NewStory(datas[0]);
            story.LoadStory(s);
            activeStories.Add(story);
        }
    }

    /// <summary>
    /// Pending means not started, not complete, tied to a network and not of type 10. The filter
    /// runs only when the current channel has a network; otherwise the Storys collection is
    /// returned without being filled.
    /// </summary>
    public List<DAO.Story> GetPendingNetworkStories()
    {
        Storys storys = new Storys();
        Channel c = ChannelDAO.getChannel();
        Network n = null;
        if (c != null)
        {
            n = NetworkDAO.GetNetwork(c);
        }

        if (n != null)
        {
            storys.FillData(delegate(DAO.Story o) { return o.Started == 0 && o.Complete == 0 && o.Type != 10 && o.Network > 0; });
        }

        return storys;
    }

    public int GetPendingNetworkStoriesCount()
    {
        return GetPendingNetworkStories().Count;
    }

    /// <summary>
    /// Deletes every network-tied record whether or not it has started or completed. CheckStories
    /// is then run with GameStart so the active list can settle; forceDelete is passed through to
    /// drop all active stories.
    /// </summary>
    public void RemovePendingNetworkStories(bool forceDelete = false)
    {
        Storys storys = new Storys();
        storys.FillData(delegate(DAO.Story o) { return o.Network > 0; });
        for (int i = 0; i < storys.Count; i++)
        {
            storys[i].Delete();
        }

        CheckStories(Story.StoryEvent.GameStart, null, forceDelete);
    }

    /// <summary>
    /// Enforces limits on pending network stories. With no channel or network, all network stories
    /// are removed. Otherwise order-type and event-type stories are each capped by a game balance
    /// value, and any pending story created seven or more days ago is deleted.
    /// </summary>
    public void CheckMaxNetworkStories()
    {
        Channel c = ChannelDAO.getChannel();
        Network n = null;
        if (c != null)
        {
            n = NetworkDAO.GetNetwork(c);
        }

        if (n == null)
        {
            RemovePendingNetworkStories();
            return;
        }

        List<DAO.Story> pendingStories = GetPendingNetworkStories();

        long maxOrder = DAOExcel.Game_balance.boardquest_order_max.Value;
        // Type 15 appears in both this list and the event list below, so such a story counts
        // toward both caps.
        List<DAO.Story> order_stories = pendingStories.FindAll(delegate(DAO.Story s)
        {
            return s.Type == 1 ||
                   s.Type == 11 ||
                   s.Type == 12 ||
                   s.Type == 15 ||
                   s.Type == 16;
        });
        if (order_stories.Count > maxOrder)
        {
            // The surplus is taken from the front of the list in the order FillData returned it.
            // For example, 7 order stories with a maximum of 5 delete indexes 0 and 1.
            for (int i = 0; i < order_stories.Count - maxOrder; i++)
            {
                order_stories[i].Delete();
            }
        }

        long maxEvent = DAOExcel.Game_balance.boardquest_event_max.Value;
        List<DAO.Story> event_stories = pendingStories.FindAll(delegate(DAO.Story s)
        {
            return (s.Type >= 2 && s.Type <= 7)
                   || s.Type == 9 ||
                   s.Type == 13 ||
                   s.Type == 14 ||
                   s.Type == 15 ||
                   s.Type == 17;
        });
        if (event_stories.Count > maxEvent)
        {
            {
                for (int i = 0; i < event_stories.Count - maxEvent; i++)
                {
                    event_stories[i].Delete();
                }
            }
        }

        // Uses the pending list fetched before the cap deletions, so a record deleted above can be
        // selected again here. For example, on day 20 stories created on day 13 or earlier are
        // deleted.
        List<DAO.Story> old_stories =
            pendingStories.FindAll(delegate(DAO.Story s) { return s.Creation_date <= Engine.Get().current_day - 7f; });
        for (int i = 0; i < old_stories.Count; i++)
        {
            if (old_stories[i] != null)
            {
                old_stories[i].Delete();
            }
        }
    }

    /// <summary>
    /// Maps a definition's Name to a Story subclass. It returns null for a null definition, for an
    /// unknown name, or for a name that belongs to a different channel type.
    /// </summary>
    private Story NewStory(Story_data story_type)
    {
        Story story = null;
        if (story_type == null)
        {
            return null;
        }

        // The cinema party story is created for every channel type. The channel branches below
        // assign only when a name matches, so they leave it in place.
        if (story_type.Name == StoryDAO.EStoryType.EventCinemaParty.ToString()) {
            story = new StoryEventCinemaParty();
        }


        if (channelType == ChannelDAO.ChannelType.Gaming)
        {
            if (story_type.Name == StoryDAO.EStoryType.MakeVideoGaming.ToString())
            {
                story = new StoryMakeVideoGaming();
            }
            else if (story_type.Name == StoryDAO.EStoryType.EventPresentation.ToString())
            {
                story = new StoryEventPresentation();
            }
            else if (story_type.Name == StoryDAO.EStoryType.EventConsolePresentation.ToString())
            {
                story = new StoryEventConsolePresentation();
            }
            else if (story_type.Name == StoryDAO.EStoryType.MakeVideoOutside.ToString())
            {
                story = new StoryMakeVideoOutside();
            }

        }
        else if (channelType == ChannelDAO.ChannelType.Music)
        {
            if (story_type.Name == StoryDAO.EStoryType.MakeVideoMusic.ToString())
            {
                story = new StoryMakeVideoMusic();
            }
            else if (story_type.Name == StoryDAO.EStoryType.ConcertTelonero.ToString())
            {
                story = new StoryEventConcert();
            }
            else if (story_type.Name == StoryDAO.EStoryType.ConcertPublico.ToString())
            {
                story = new StoryEventConcertPublico();
            }
        }
        else if (channelType == ChannelDAO.ChannelType.Cocina)
        {
            if (story_type.Name == StoryDAO.EStoryType.MakeVideoCocina.ToString())
            {
                story = new StoryMakeVideoCocina();
            }
            else if (story_type.Name == StoryDAO.EStoryType.MakeVideoCocinaOutside.ToString())
            {
                story = new StoryMakeVideoCocinaOutside();
            }
            else if (story_type.Name == StoryDAO.EStoryType.DesafioCocina.ToString())
            {
                story = new StoryEventDesafioCocina();
            }
        }

        return story;
    }


    /// <summary>
    /// Does nothing while the game is loading or before the narrative allows errands. The cinema
    /// party check runs for every channel, and then only the checks for the current channel type
    /// run.
    /// </summary>
    public void CheckCreateStories(Story.StoryEvent eventTrigger)
    {
        if (Game.instance.loading)
        {
            return;
        }

        if (Engine.Get().narrativa.CanAccessEncargos())
        {
            float dia_actual = Engine.Get().current_day;
            StoryEventCinemaParty.CheckCreateNewEvent(eventTrigger, dia_actual);

            if (channelType == ChannelDAO.ChannelType.Gaming)
            {
                StoryEventPresentation.CheckCreateNewEvent(eventTrigger, dia_actual);
                StoryEventConsolePresentation.CheckCreateNewEvent(eventTrigger, dia_actual);
                StoryMakeVideoGaming.CheckCreateNewEvent(eventTrigger, dia_actual);
                StoryMakeVideoOutside.CheckCreateNewEvent(eventTrigger, dia_actual);
            }
            else if (channelType == ChannelDAO.ChannelType.Music)
            {
                StoryMakeVideoMusic.CheckCreateNewEvent(eventTrigger, dia_actual);
                StoryEventConcert.CheckCreateNewEvent(eventTrigger, dia_actual);
                StoryEventConcertPublico.CheckCreateNewEvent(eventTrigger, dia_actual);
            }
            else if (channelType == ChannelDAO.ChannelType.Cocina)
            {
                StoryMakeVideoCocina.CheckCreateNewEvent(eventTrigger, dia_actual);
                StoryMakeVideoCocinaOutside.CheckCreateNewEvent(eventTrigger, dia_actual);
                StoryEventDesafioCocina.CheckCreateNewEvent(eventTrigger, dia_actual);
            }
        }
    }

    /// <summary>
    /// Creates the calendar event linked to a story, registers it as incoming and saves it. Most
    /// event types are scheduled at day plus 0.01, for example day 12 becomes 12.01. Presentations
    /// keep the day passed in and carry refId and the company directly.
    /// </summary>
    public Event CreateReferenceEvent(EventDAO.EType type, float day, string friendsString, long refId, bool isgame = false,
        long company_id = 0)
    {
        Event evento = null;

        float dia_evento = day + 0.01f;

        if (type == EventDAO.EType.Cine)
        {
            evento = EventDAO.CreateCinema(dia_evento);
        }
        else if (type == EventDAO.EType.Disco)
        {
            evento = EventDAO.CreateDisco(dia_evento);
        }
        else if (type == EventDAO.EType.Presentacion)
        {
            evento = EventDAO.CreatePresentation((int) refId, day, isgame ? 1 : 0, company_id);
        }
        else if (type == EventDAO.EType.Concierto1 || type == EventDAO.EType.Concierto2 ||
                 type == EventDAO.EType.Concierto3)
        {
            evento = EventDAO.CreateConcert(type, dia_evento, false, company_id);
            // Param1 keeps the reference id on the event for the concert and cooking challenge
            // types.
            evento.Param1 = refId;

            evento.Is_game = 0;
            if (isgame)
            {
                evento.Is_game = 1;
            }
        }
        else if (type == EventDAO.EType.Restaurante1 || type == EventDAO.EType.Restaurante2 ||
                 type == EventDAO.EType.Restaurante3)
        {
            evento = EventDAO.CreateDesafioCocina(type, dia_evento, false, company_id);
            evento.Param1 = refId;
            evento.Is_game = 1;
        }

        // Friends are set before the event is handed to the events list and before the Payed value
        // is settled.
        evento.Friends_ids = friendsString;
        Engine.Get().events.AddIncomingEvent(evento);

        if (type == EventDAO.EType.Concierto1 || type == EventDAO.EType.Concierto2 || type == EventDAO.EType.Concierto3)
        {
            if (isgame)
            {
                evento.Payed = 0;
            }
        }

        // The final Payed value is 0 for restaurant challenges and for concerts created with
        // isgame set, and 1 for every other type. Save then stores the event with that value.
        if (type == EventDAO.EType.Restaurante1 || type == EventDAO.EType.Restaurante2 ||
            type == EventDAO.EType.Restaurante3)
        {
            evento.Payed = 0;
        }
        else if (!(isgame && (type == EventDAO.EType.Concierto1 || type == EventDAO.EType.Concierto2 ||
                              type == EventDAO.EType.Concierto3)))
        {
            evento.Payed = 1;
        }


        evento.Save();
        return evento;
    }


    /// <summary>
    /// Param1 is the game id and Param2 the video type. If the game is missing, fixed placeholder
    /// text is returned. The text variant depends on the network: an existing network gives network
    /// text with the minimum views and subscribers; a positive Network id with no matching network
    /// gives generic text; a Network of 0 gives the friend errand text.
    /// </summary>
    public void FillStoryMakeVideoGaming(DAO.Story s, out string title, out string description)
    {
        Gaming_game g = DAOExcel.Gaming_game.getByid(s.Param1);

        if (g == null)
        {
            title = "XXXX";
            description = "YYYYY";
            return;
        }

        Gaming_platform p = DAOExcel.Gaming_platform.getByid(g.Id_platform);

        GamingPlatformDAO.GetConsoleEnumName(0);
        Dictionary<string, string> ldict = new Dictionary<string, string>();
        ldict.Add("name", Game.instance.GetEngine().youtuber.name);
        ldict.Add("company_name", GamingGameLibraryDAO.getConsoleBrand(p.Name));
        ldict.Add("videotype", LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(s.Param2)));
        ldict.Add("gamename", g.Name);
        ldict.Add("console_name", LocaleManager.getLiteral(GamingGameLibraryDAO.getConsoleFullName(p.Name)));

        string t = String.Empty;
        string d = String.Empty;

        Network n = NetworkDAO.GetNetwork(s.Network);
        if (n != null)
        {
            {
                ldict.Add("min_views", LocaleManager.formatNumber(s.Min_views));
                ldict.Add("min_subs", LocaleManager.formatNumber(s.Min_subs));

                t = LocaleManager.getLiteral("story_gameplay1_title_network");
                d = LocaleManager.getLiteral("story_gameplay1_network", ldict);
            }
        }
        else if (s.Network > 0)
        {
            t = LocaleManager.getLiteral("story_gameplay1_title");
            d = LocaleManager.getLiteral("story_gameplay1", ldict);
        }
        else
        {
            t = LocaleManager.getLiteral("narrativa_encargo_1_title");
            d = LocaleManager.getLiteral("story_gameplay1_friend", ldict);
        }

        title = t;
        description = d;
    }

    /// <summary>
    /// The game comes from the record's Param2, but the event id comes from the definition's
    /// Param3, not the record's. The event date placeholder is added only when that event exists.
    /// </summary>
    public void FillStoryEventPresentation(DAO.Story s, Story_data sd, out string title, out string description)
    {
        Gaming_game g = DAOExcel.Gaming_game.getByid(s.Param2);
        Gaming_platform p = DAOExcel.Gaming_platform.getByid(g.Id_platform);
        Event evento = null;
        if (sd.Param3 > 0)
        {
            evento = EventDAO.GetEvent(sd.Param3);
        }


        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("name", Game.instance.GetEngine().youtuber.name);
        dict.Add("name_videojuego", g.Name);
        dict.Add("console_name", LocaleManager.getLiteral(GamingGameLibraryDAO.getConsoleFullName(p.Name)));
        if (evento != null)
        {
            dict.Add("fecha_evento", LocaleManager.formatDate(evento.Day, "default", false));
        }

        string t = LocaleManager.getLiteral("story_presentation1_title");
        string d = LocaleManager.getLiteral("story_presentation1", dict);

        // The network variant replaces the default title and description only when the record's
        // network can be found.
        Network n = NetworkDAO.GetNetwork(s.Network);
        if (n != null)
        {
            t = LocaleManager.getLiteral("story_presentation1_title_network");
            d = LocaleManager.getLiteral("story_presentation1_network", dict);
        }

        title = t;
        description = d;
    }

    public void FillStoryMakeVideoOutside(out string title, out string description)
    {
        title = LocaleManager.getLiteral("story_make_videogame_outside_title");
        description = LocaleManager.getLiteral("story_make_videogame_outside", "name", Engine.Get().youtuber.name);
    }


    public void FillStoryConcertTelonero(out string title, out string description)
    {
        title = LocaleManager.getLiteral("story_concert_telonero_title");
        description = LocaleManager.getLiteral("story_concert_telonero", "name", Engine.Get().youtuber.name);
    }

    /// <summary>
    /// Param2 is the concert id. Without a concert, only the title is returned and the description
    /// is empty.
    /// </summary>
    public void FillStoryConcertPublico(DAO.Story s, Story_data sd, out string title, out string description)
    {
        Concert_data concert = ConcertDAO.GetConcertById(s.Param2);
        Music_song m = null;
        if (concert != null)
        {
            m = MusicLibraryDAO.GetSongForID(concert.Song);
        }
        else
        {
            title = LocaleManager.getLiteral("story_concert_publico_title");
            description = string.Empty;
            return;
        }


        Event evento = null;
        if (sd.Param3 > 0)
        {
            evento = EventDAO.GetEvent(sd.Param3);
        }


        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("name", Game.instance.GetEngine().youtuber.name);
        if (m != null)
        {
            // The song name goes under the same name_videojuego key used by the presentation text.
            dict.Add("name_videojuego", m.Name);
        }

        if (evento != null)
        {
            dict.Add("fecha_evento", LocaleManager.formatDate(evento.Day, "default", false));
        }

        string t = LocaleManager.getLiteral("story_concert_publico_title");
        string d = LocaleManager.getLiteral("story_concierto_publico", dict);

        Network n = NetworkDAO.GetNetwork(s.Network);
        if (n != null)
        {
            t = LocaleManager.getLiteral("story_concert_publico_title_network");
            d = LocaleManager.getLiteral("story_concierto_publico_network", dict);
        }

        title = t;
        description = d;
    }


    /// <summary>
    /// Both outputs start empty, so a null record returns empty strings. Param1 is the song, Param2
    /// the video type and Param3 the instrument. The gaming placeholder keys are reused: gamename
    /// holds the song, console_name the instrument and company_name the song's record label.
    /// </summary>
    public void FillStoryMakeVideoMusic(DAO.Story s, out string title, out string description)
    {
        title = String.Empty;
        description = String.Empty;

        if (s != null)
        {
            Music_song m = MusicLibraryDAO.GetSongForID(s.Param1);
            Instrument_data p = InstrumentDAO.GetInstrument(s.Param3);

            Company_data c = m != null ? CompanyDAO.GetCompanyById(m.Id_company_discografica) : null;

            Dictionary<string, string> ldict = new Dictionary<string, string>();
            ldict.Add("name", Engine.Get().youtuber.name);
            ldict.Add("company_name", c != null ? LocaleManager.getLiteral(c.Name) : string.Empty);
            ldict.Add("videotype", LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(s.Param2)));
            ldict.Add("gamename", m != null ? m.Name : string.Empty);
            ldict.Add("console_name", p != null ? InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument) p.Id) : string.Empty);

            string t = string.Empty;
            string d = string.Empty;

            Network n = NetworkDAO.GetNetwork(s.Network);
            if (n != null)
            {
                {
                    ldict.Add("min_views", LocaleManager.formatNumber(s.Min_views));
                    ldict.Add("min_subs", LocaleManager.formatNumber(s.Min_subs));

                    t = LocaleManager.getLiteral("story_music1_title_network");
                    // GetSimpleRandom picks the description variant from the record, for example a
                    // value of 2 gives story_music2_network. The title always uses variant 1.
                    d = LocaleManager.getLiteral("story_music" + Story.GetSimpleRandom(s) + "_network", ldict);
                }
            }
            else if (s.Network > 0)
            {
                t = LocaleManager.getLiteral("story_music1_title");
                d = LocaleManager.getLiteral("story_music" + Story.GetSimpleRandom(s), ldict);
            }
            else
            {
                t = LocaleManager.getLiteral("narrativa_encargo_1_title");
                d = LocaleManager.getLiteral("story_music" + Story.GetSimpleRandom(s) + "_friend", ldict);
            }

            title = t;
            description = d;
        }
    }

    /// <summary>
    /// Param1 is the recipe, Param2 the video type and Param3 the utensil, whose company fills
    /// company_name. Any missing lookup leaves its placeholder empty. It uses the same network,
    /// generic and friend split as the other make-video texts.
    /// </summary>
    public void FillStoryMakeVideoCocina(DAO.Story s, out string title, out string description)
    {
        Cocina_receta receta = CocinaLibraryDAO.GetRecetaForID(s.Param1);
        Cocina_utensilio_data utensilio = UtensilioDAO.GetUtensilio(s.Param3);

        Company_data company = null;
        if (utensilio != null)
        {
            company = CompanyDAO.GetCompanyById(utensilio.Id_companyia);
        }


        Dictionary<string, string> ldict = new Dictionary<string, string>();
        ldict.Add("player_name", Game.instance.GetEngine().youtuber.name);
        ldict.Add("video_type", LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(s.Param2)));
        ldict.Add("company_name", company == null ? String.Empty : LocaleManager.getLiteral(company.Name));
        ldict.Add("recipe_name", receta == null ? String.Empty : receta.Name);
        ldict.Add("platform_name", utensilio == null ? String.Empty : UtensilioDAO.GetUtensilioName(utensilio.Id));


        string t = String.Empty;
        string d = String.Empty;

        Network n = NetworkDAO.GetNetwork(s.Network);
        if (n != null)
        {
            {
                ldict.Add("min_views", LocaleManager.formatNumber(s.Min_views));
                ldict.Add("min_subs", LocaleManager.formatNumber(s.Min_subs));

                t = LocaleManager.getLiteral("story_cocina1_title_network");
                d = LocaleManager.getLiteral("story_cocina" + Story.GetSimpleRandom(s) + "_network", ldict);
            }
        }
        else if (s.Network > 0)
        {
            t = LocaleManager.getLiteral("story_cocina1_title");
            d = LocaleManager.getLiteral("story_cocina" + Story.GetSimpleRandom(s), ldict);
        }
        else
        {
            // On a cooking channel where narrative step 4 is not completed, the chef errand text
            // is used and names the narrative friend instead of a random variant.
            if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina && (Engine.Get().narrativa.IsPasoCompleted(4) == false))
            {
                YoutuberController friend = Narrativa.GetYoutuberController();
                ldict.Add("friend_name", friend.name);
                t = LocaleManager.getLiteral("narrativa_encargo_chef_title");
                d = LocaleManager.getLiteral("narrativa_encargo_chef_1_desc", ldict);
            }
            else
            {
                t = LocaleManager.getLiteral("narrativa_encargo_1_title");
                d = LocaleManager.getLiteral("story_cocina" + Story.GetSimpleRandom(s) + "_friend", ldict);
            }
        }

        title = t;
        description = d;
    }

    public void FillStoryMakeVideoCocinaOutside(out string title, out string description)
    {
        title = LocaleManager.getLiteral("story_make_videoreceta_outside_title");
        description = LocaleManager.getLiteral("story_make_videoreceta_outside", "player_name",
            Engine.Get().youtuber.name);
    }


    /// <summary>
    /// Param2 is the cooking challenge. When the challenge is missing, only the title is returned.
    /// The organizer's name is empty if the youtuber record is not found. The title is the same for
    /// both branches; only the description changes with the network.
    /// </summary>
    public void FillStoryDesafioCocina(DAO.Story s, out string title, out string description)
    {
        Cocina_desafio_data dd = DAOExcel.Cocina_desafio_data.getByid(s.Param2);

        if (dd == null)
        {
            title = LocaleManager.getLiteral("story_chef_invitado_title");
            description = string.Empty;
            return;
        }

        Youtuber yt = YoutuberDAO.GetYoutuber(dd.Id_organizador);
        string nombreYoutuber = yt == null ? string.Empty : yt.Name;

        Dictionary<string, string> ldict = new Dictionary<string, string>();
        ldict.Add("player_name", Game.instance.GetEngine().youtuber.name);
        ldict.Add("youtuber_name", nombreYoutuber);

        string t = string.Empty;
        string d = string.Empty;

        Network n = NetworkDAO.GetNetwork(s.Network);
        if (n != null)
        {
            t = LocaleManager.getLiteral("story_chef_invitado_title");
            d = LocaleManager.getLiteral("story_chef_invitado_network", ldict);
        }
        else
        {
            t = LocaleManager.getLiteral("story_chef_invitado_title");
            d = LocaleManager.getLiteral("story_chef_invitado", ldict);
        }

        title = t;
        description = d;
    }

    /// <summary>
    /// Clears the collaborator on every record that references it by setting Id_colaborator to 0
    /// and saving each one. The records themselves are kept.
    /// </summary>
    public void RemoveCollaboratorFromStories(long idcollab)
    {
        Storys storys = new Storys();
        storys.FillData(delegate(DAO.Story o) { return o.Id_colaborator == idcollab; });

        if (storys == null || storys.Count <= 0)
        {
            return;
        }

        for (int i = 0; i < storys.Count; i++)
        {
            storys[i].Id_colaborator = 0;
            storys[i].Save();
        }
    }
}
