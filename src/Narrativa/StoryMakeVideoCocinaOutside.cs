/*
 * Offers, runs and rewards a cooking commission in which the player goes outside to film with
 * another Cocina creator. The static CheckCreateNewEvent schedules an offer some days ahead and,
 * once that day has passed, asks the story factory to create one. CreateStory then picks the
 * partner channel, fills and saves the story record and shows an accept/decline popup. AcceptStory
 * queues the player's outside-video order, and CheckCompleteStory ends the story when the player
 * is back in the house, moving subscribers and paying money and experience.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoryMakeVideoCocinaOutside : Story

{
    /// <summary>
    /// Day after which CheckCreateNewEvent creates the next offer; zero or below means no day is
    /// scheduled. Static, so shared by all instances.
    /// </summary>
    private static float nextStory = -1;
    private const float MIN_REWARD = 50;

    public StoryMakeVideoCocinaOutside()
        : base()
    { 
    }
    




    /// <summary>
    /// Creates and saves the record only when none exists, so CreateStory can call it for a loaded
    /// story without touching its data.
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
    /// Nothing is shown unless the ChefInvitado talent is unlocked and commissions are accessible.
    /// </summary>
    public override void CreateStory(DAO.Story_data story_type, float duration, YoutuberController forcedYoutuber = null, bool cheatMode = false)
    {
        if (!Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.ChefInvitado))
        { 
            return;
        }

        if (!Engine.Get().narrativa.CanAccessEncargos()  )
        {
            return;
        }
        DAO.Channel channel = null;
        // A loaded story keeps its partner through the Cocina channel of the stored youtuber; a
        // new story, or one whose channel is gone, falls back to a random Cocina channel.
        if (data != null)
        {
            channel = ChannelDAO.getChannel(ChannelDAO.ChannelType.Cocina, data.Id_youtuber);
        }

        if (channel == null)
        {
            channel = ChannelDAO.GetRandomChannel(ChannelDAO.ChannelType.Cocina);
            if (channel == null)
            {
                Debug.LogError("Trying to generate a StoryMakeVideoCocinaOutside story, but no cocina hannels where found");
                return;
            }
        }
        GenerateFirstTime(story_type, duration);

        YoutuberController Youtuber = YoutuberDAO.GetYoutuberController(channel.Id_youtuber);

        

        // Id_youtuber is zero until this block runs, so rewards are fixed only once; money is 25
        // per player level, e.g. level 4 gives 100.
        if (data.Id_youtuber <= 0)
        {
            data.Creation_date = Engine.Get().current_day;
            data.Id_youtuber = Youtuber.GetID();
            data.Experience = GetReward();
            data.Money = 5 * Engine.Get().youtuber.GetLevel() * 5;
            data.Complete = 0;
        }

        if (duration < 0)
            duration = story_type.Duration;

        // Adds what is left of the current day, so the deadline falls on a day boundary: day 10.25
        // with duration 3 gives 10.25 + 3 + 0.75 = 14, and on a whole day such as 10 a full extra
        // day is added, also giving 14.
        data.Finish_date = Engine.Get().current_day + duration + (1 - (Engine.Get().current_day % 1));
       

        string textTitle = string.Empty;
        string textcontent = string.Empty;

        textTitle = LocaleManager.getLiteral("story_make_cocina_outside_title");
        textcontent = LocaleManager.getLiteral("story_make_cocina_outside", "player_name", Engine.Get().youtuber.name);
        // The popup waits for the partner's photo; accepting opens the mission brief, and
        // declining deletes the record through CancelStory.
        Game.instance.youtubeGen.GetPhoto(Youtuber, delegate(Sprite sp, UnityEngine.Object data2)
        {
            UIController.instance.ShowGenericPopupBi(textTitle, textcontent, sp, delegate(bool ok)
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
        });


    }



    public override void AcceptStory()
    {
        base.AcceptStory();

        // The outside-video order targets the first TDoor found among the scene objects.
        OrderQueue action = new OrderQueue( EOrderActions.OA_VideoOutside, Game.instance.player[0], Game.instance.tObjects.Find(o => o is TDoor));

        Game.instance.player[0].EnqueueAction(action);

        data.Save();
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
    /// Ends the story only on EnterHouse while in the house, and only for the player's own
    /// PlayerStateManager; any other case returns false and the story keeps running.
    /// </summary>
    public override bool CheckCompleteStory(StoryEvent eventTrigger, object refObject, ref bool isSuccess)
    {
        if (eventTrigger != StoryEvent.EnterHouse)
        {
            return false;
        }
        if (!Loader.IsInHouse())
        {
            return false;
        }
        if (!(refObject is PlayerStateManager))
        {
            return false;
        }



        PlayerStateManager targetenemy = (PlayerStateManager)refObject;


        if (targetenemy.youtuberID != Engine.Get().youtuber.GetID())
        {
            return false;
        }
        data.Complete = 1;
        data.Save();
        string textTitle = string.Empty;
        string textcontent = string.Empty;

        textTitle = LocaleManager.getLiteral("story_make_cocina_outside_title");
        DAO.Channel ChannelCocina = ChannelDAO.getChannel(ChannelDAO.ChannelType.Cocina, data.Id_youtuber);
        DAO.Channel playerCocinaChannel = ChannelDAO.getChannel(ChannelDAO.ChannelType.Cocina);
        // Used when either channel is missing: a value from -100 to 9 that appears in the message
        // but is not applied.
        int subs = UnityEngine.Random.Range(-100, 10);
        if (ChannelCocina != null && playerCocinaChannel != null)
        {
            // Gain is 10% of the subscriber gap, scaled by 0.6–1.4 and floored at -10000: partner
            // 50000 and player 20000 give 3000, times 1.2 gives 3600; a bigger player channel
            // loses subscribers.
            subs = (int)((ChannelCocina.Subscribers - playerCocinaChannel.Subscribers) * 0.1f);
            subs = (int)(subs * (UnityEngine.Random.Range(0.6f, 1.4f)));
            subs = Mathf.Max(-10000, subs);
            ChannelDAO.IncreaseChannelSubscribers(playerCocinaChannel, subs);
            ChannelDAO.checkChannelScores(playerCocinaChannel);
        }

        Dictionary<string, string> locales = new Dictionary<string, string>();
        locales.Add("money", LocaleManager.formatMoney((float)data.Money));
        locales.Add("subs", LocaleManager.formatNumber(subs));



        textcontent = LocaleManager.getLiteral("story_make_cocina_outside_complete", locales);
        YoutuberController Youtuber = YoutuberDAO.GetYoutuberController((int)data.Id_youtuber);
        // Money is paid at once; the card and the experience come only when the popup is closed.
        Game.instance.GetEngine().AddMoney((int)data.Money);
        UIController.instance.ShowGenericPopupHomoYoutuber(textTitle, textcontent, Youtuber, delegate(bool ok)
        {

            CardsDAO.rewardNewCardIfAvailable(Engine.GetSavegame(), Engine.Get().youtuber.mainLevel, StoryDAO.EStoryType.MakeVideoCocinaOutside, "CardOrder");
            Game.instance.GetEngine().youtuber.AddMainExp(data.Experience);
        });

        _finished = true;
        isSuccess = true;
        _success = isSuccess;

        return _finished;
    }




    public override void SaveStory()
    {

    }

    public override void LoadStory(DAO.Story s)
    {
        base.LoadStory(s);
        this.data = s;

    }

    public override string GetBrief()
    {
        return LocaleManager.getLiteral("story_video_outside_agenda_brief");
    }

    public override string GetAgendaTitle()
    {
        return LocaleManager.getLiteral("story_video_outside_agenda");
    }
    /// <summary>
    /// Runs only on video end or publish, while in the house, with the Capitulos talent. The first
    /// call sets nextStory 7 to 12 days ahead plus 3 to 6 days that grow with level; Lerp clamps,
    /// so level 15 adds 4.5 and level 30 or above adds 6. A later call past that day, with player 0
    /// active, creates the story.
    /// </summary>
    public static void CheckCreateNewEvent(Story.StoryEvent eventTrigger, float current_day)
    {

        if (!Loader.IsInHouse())
        {
            return;
        }

        if (eventTrigger != Story.StoryEvent.VideoEnd && eventTrigger != Story.StoryEvent.VideoPublish)
        {
            return;
        }


        if (!Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.Capitulos))
        {
            return;
        }


        if (nextStory <= 0)
        {
            float maxTime = Mathf.Lerp(3, 6, (Engine.Get().youtuber.GetLevel()) / 30.0f);
            nextStory = current_day + UnityEngine.Random.Range(7f, 12f) + maxTime;
        }
        else
        {
            if (Loader.IsInHouse() && Game.instance.player[0] != null &&
                                Game.instance.player[0].gameObject.activeInHierarchy)
            {
                if (current_day > nextStory)
                {

                    // Collects the type of every stored story, so non-repeatable types already
                    // present are skipped while repeatable ones always qualify.
                    DAO.Storys stories = new DAO.Storys();
                    stories.GetAll();
                    List<long> stids = new List<long>();
                    foreach (DAO.Story st in stories)
                    {
                        stids.Add(st.Type);
                    }

                    DAO.Story_datas storys = new DAO.Story_datas();

                    storys.FillData(o => ((o.Can_repeat == 0 && !stids.Contains(o.Id)) || o.Can_repeat == 1)
                          && o.Name == "MakeVideoCocinaOutside");
                    if (storys != null && storys.Count > 0)
                    {

                        DAO.Story_data newStory = storys[UnityEngine.Random.Range(0, storys.Count)];
                        Engine.Get().storyFactory.createStory(newStory);




                    }
                    // Cleared even when nothing was created, so the next qualifying event
                    // schedules a new day.
                    nextStory = -1;

                }
            }
        }

    }


}
