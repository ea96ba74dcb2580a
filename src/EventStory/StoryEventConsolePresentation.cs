/*
 * Offers a console presentation story a week before a platform's announce date. A static scheduler
 * asks GamingPlatformDAO for the next platform and creates the story once current_day reaches
 * seven days before that date. CreateStory then picks a platform announced within a day of a week
 * from today, stores its id in Param1 and shows an accept or decline popup. Accepting books a
 * Presentacion event on the announce date and stores its id in Param3. Polling then grants
 * experience once the event is attended, or fails the story 3.5 days after Finish_date.
 */
using UnityEngine;
using DAO;

public class StoryEventConsolePresentation : Story
{
    Gaming_platform platform = null;
    DAO.Event evt = null;
    /// <summary>
    /// Story type to create when dayNextstory is reached; it is null when no platform is pending.
    /// </summary>
    static DAO.Story_data nextStory = null;
    /// <summary>
    /// 0 means not scheduled yet. PositiveInfinity means no upcoming platform, and because that
    /// value is neither 0 nor reachable, the scheduler stops creating stories for the rest of the
    /// session.
    /// </summary>
    static float dayNextstory = 0;

    #region story_methods
    public StoryEventConsolePresentation()
    {
    }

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

        GenerateFirstTime(story_type, duration);

        // A Param1 of 0 or less means no platform has been chosen yet; otherwise the stored
        // platform is reloaded.
        if (data.Param1 <= 0)
        {
            // Keeps platforms announced between presDate and presDate + 1. For example, day 12.7
            // gives presDate 19: an announce date of 19.5 is kept and 20.5 is removed. The first
            // one left is used.
            float presDate = Mathf.Floor(Game.instance.GetEngine().current_day) + 7;
            
            Gaming_platforms plats = GamingPlatformDAO.GetAllPlatforms();
            plats.RemoveAll(o => o.Anounce_date < presDate || o.Anounce_date > presDate + 1);

            // With no matching platform the saved record stays without a platform and no popup is
            // shown.
            if (plats.Count == 0)
            {
                return;
            }

            platform = plats[0];
            data.Param1 = platform.Id;
            // The experience reward is level-based with 40 as the percentage argument.
            data.Experience = YoutuberController.getExperecienceLevelPercent(Game.instance.GetEngine().youtuber.GetLevel(),40);
        }
        else
        {
            platform = DAOExcel.Gaming_platform.getByid(data.Param1);
        }

        string title = LocaleManager.getLiteral("story_platform_presentation1_title");
        string bodyString = LocaleManager.getLiteral("_company_offer_talk_console_presentation", "companyName", GamingGameLibraryDAO.getConsoleBrand(platform.Name));
        Sprite picture = AssetsLoader.Instance.GetImage("GUI/Histories", "imagen_encargo").sprite;

        UIController.instance.ShowGenericPopupBi(title, bodyString, picture,
            delegate (bool ok)
            {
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

    public override void AcceptStory()
    {
        // Accepting without a platform cancels the story instead of booking it.
        if (platform == null)
        {
            CancelStory();
            return;
        }
        base.AcceptStory();

        evt = Engine.Get().storyFactory.CreateReferenceEvent(EventDAO.EType.Presentacion, platform.Anounce_date, "X_X_X", platform.Id, false, platform.Id_company);
        // Adds what is left of the current day to the announce date. For example, an announce date
        // of 30 with current_day 12.7 gives 30.3.
        data.Finish_date = platform.Anounce_date + (1f - (Game.instance.GetEngine().current_day % 1));
        data.Param3 = evt.Id;
        data.Save();
        Engine.Get().agendaDAO.InsertNewRow(evt.Day, Mathf.FloorToInt(Game.instance.GetEngine().current_day), GetAgendaTitle(), YoutubersEnums.AgendaDAORowType.release_platform, evt.Id.ToString());
        Engine.Get().storyFactory.AcceptStory(this);
    }
    public override void CancelStory()
    {
        data.Complete = 1;
        if(platform != null)
        {
            // The refuse action is only sent when the platform's company is known.
            CompanyDAO.SetCompanyAction(CompanyDAO.CompanyAction.RefuseEvent, (int)platform.Id_company);
        }
        data.Save();
    }

    public override bool CheckCompleteStory(StoryEvent eventTrigger, object refObject, ref bool isSuccess)
    {
        if (eventTrigger != StoryEvent.EnterHouse && eventTrigger != StoryEvent.HourlyUpdate)
        {
            return false;
        }

        if (!Loader.IsInHouse())
        {
            return false;
        }
        
        if(data == null)
        {
            return true;
        }

        // With no booked event it reports the story as finished and failed, without setting
        // _finished.
        if (evt == null)
        {
            isSuccess = false;
            return true;
        }
        evt = EventDAO.GetEvent(evt.Id);
        if (evt != null && evt.Assisted == 1)
        {
            Sprite picture = AssetsLoader.Instance.GetImage("GUI/Histories", "imagen_encargo").sprite;
            string title = LocaleManager.getLiteral("story_presentation_console_title");
            string body = string.Empty;
            if (data == null)
            {
                isSuccess = false;
                _finished = true;
                return _finished;
            }
            // Reloads the platform from Param1 to build the completion text.
            platform = GamingPlatformDAO.GetPlatformById((int)data.Param1);
            if (platform == null)
            {
                isSuccess = false;
                _finished = true;
                return _finished;
            }

            body = LocaleManager.getLiteral("story_presentation_console_complete", "name", Game.instance.GetEngine().youtuber.name, "companyName", GamingGameLibraryDAO.getConsoleBrand(platform.Name));

            UIController.instance.ShowGenericPopupHomo(title, body, picture,
                delegate (bool ok)
                {
                    // Experience is added only when the popup's callback runs.
                    Game.instance.GetEngine().youtuber.AddMainExp(data.Experience);
                },
            0, false);

            data.Complete = 1;
            data.Save();
            isSuccess = true;
            _finished = true;



        }
        else if(Game.instance.GetEngine().current_day > data.Finish_date + 3.5f)
        {
            data.Complete = 1;
            data.Save();
            isSuccess = false;
            _finished = true;

            Sprite picture = AssetsLoader.Instance.GetImage("GUI/Histories", "imagen_encargo").sprite;
            string title = LocaleManager.getLiteral("story_presentation_console_title");
            string body = string.Empty;

            body = LocaleManager.getLiteral("story_presentation_console_incomplete", "name", Game.instance.GetEngine().youtuber.name, "companyName", GamingGameLibraryDAO.getConsoleBrand(platform.Name));

            UIController.instance.ShowGenericPopupHomo(title, body, picture, null, 0, false);

            //Corroboramos que tenemos un pedido de fiesta y lo eliminamos
            PlayerStateManager playerStateManager = Game.instance.player[0];

            // If a party order is queued, every queued order for player 0 is cancelled.
            if (playerStateManager != null && playerStateManager.actionQueue != null)
            {
                if (playerStateManager.IsOrderEnqueued(EOrderActions.OA_GoParty) && playerStateManager.actionQueue != null)
                {
                    playerStateManager.CancelAllOrders();
                }
            }
        }
        _success = isSuccess;
        return _finished;
    }

    /// <summary>
    /// Reads story.Param1 right away, so it needs a non-null story.
    /// </summary>
    public override void LoadStory(DAO.Story story)
    {
        base.LoadStory(story);
        platform = GamingPlatformDAO.GetPlatformById(story.Param1);
        if (data == null)
            data = story;

        if (data.Param3 > 0)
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
    /// Loads the platform from Param1 if it is missing; if it cannot be found, the brief uses an
    /// empty platform name.
    /// </summary>
    public override string GetBrief()
    {
        if (platform == null)
        {
            platform = GamingPlatformDAO.GetPlatformById((int)data.Param1);
        }
        string platformName = "";
        if (platform != null)
        {
            platformName = GamingGameLibraryDAO.getConsoleFullName(platform.Name);
        }
        
        string fecha = string.Empty;
        if (evt != null)
        {
            fecha = LocaleManager.formatDate(evt.Day);
        }
        else
        {
            fecha = LocaleManager.getLiteral("event_in_the_past");

        }
        
        return LocaleManager.getLiteral("story_platform_presentation1_brief", "platformname", platformName, "fecha_evento", fecha);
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
        if (!Loader.IsInHouse())
        {
            return;
        }
        // Unlike the concert offer, this one is checked on both daily and hourly updates.
        if (eventTrigger != StoryEvent.DailyUpdate && eventTrigger != StoryEvent.HourlyUpdate)
            return;

        if(!Engine.Get().narrativa.CanAccessPresentations())
        {
            return;
        }

        // The first call only schedules. Creation happens on a later call once the day has been
        // reached, and that call also schedules the next presentation.
        if (dayNextstory == 0)
        {
            nextStory = NextEventPresentation();
        }
        else if (dayNextstory <= current_day)
        {
            Engine.Get().storyFactory.createStory(nextStory);
            nextStory = NextEventPresentation();
        }
    }

    static DAO.Story_data NextEventPresentation()
    {
        Story_datas story_types = StoryDAO.GetStorydatas(StoryDAO.EStoryType.EventConsolePresentation);

        Gaming_platform platform = GamingPlatformDAO.GetNextPlatformPresentation();
        if(platform == null)
        {
            dayNextstory = float.PositiveInfinity;
            return null;
        }
        // The offer arrives a week ahead. For example, an announce date of 40.5 fires on the first
        // update at or after day 33.5.
        dayNextstory = platform.Anounce_date - 7;

        // Uses the first story data defined for this type.
        return story_types[0];
    }
    #endregion
    public override string GetAgendaTitle()
    {
        // Needs platform to be set, which CreateStory or LoadStory does.
        return LocaleManager.getLiteral("story_platform_presentation_agenda", "platformnamename", GamingGameLibraryDAO.getConsoleFullName(platform.Name));
    }
}
