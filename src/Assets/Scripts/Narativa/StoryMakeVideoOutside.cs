/*
 * Runs an outside-video job offered by the youtuber of another gaming channel, available only with
 * the Capitulos talent. Accepting it queues the player to leave through a door. Re-entering the
 * house completes the job, pays money and experience, and moves the player's gaming subscribers by
 * a share of the gap to that channel. The static CheckCreateNewEvent creates new offers after a
 * random number of days.
 */
using System.Collections.Generic;
using UnityEngine;


public class StoryMakeVideoOutside : Story
{
    private const float MIN_REWARD = 50;

    public StoryMakeVideoOutside()
        : base()
    {

    }

    public override void GenerateFirstTime(DAO.Story_data story_type, float duration)
    {
        if (data == null) // Creation Story --------------------------------------
        {
            data = new DAO.Story();
            data.Type = story_type.Id;
            data.Id_savegame = Engine.GetSavegame();

            var channel = ChannelDAO.getChannel();
            if (channel != null)
                data.Id_channel = channel.Id;

            data.Save();
        }
    }

    /// <summary>
    /// Works only with the Capitulos talent and with commission access. A stored Id_youtuber above
    /// zero means a reload, which keeps the existing client and reward.
    /// </summary>
    public override void CreateStory(DAO.Story_data story_type, float duration, YoutuberController forcedYoutuber = null, bool cheatMode = false)
    {

        //4 if Talento adecuado
        if (!Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.Capitulos))
            return;

        if(Engine.Get().narrativa.CanAccessEncargos())
        {

            GenerateFirstTime(story_type, duration);
            DAO.Channel channel = null;
            if (data.Id_youtuber <= 0)
            {
                //3 - generar youtuber (channel)
                channel = ChannelDAO.GetRandomChannel(ChannelDAO.ChannelType.Gaming);

                // With no gaming channel to act as client, the record is deleted.
                if (channel == null)
                {
                    data.Delete();
                    return;
                }
                data.Creation_date = Engine.Get().current_day;
                data.Id_youtuber = channel.Id_youtuber;
                data.Experience = GetReward();
                // For example, level 4 gives 5 × 4 × 5 = 100 money.
                data.Money = 5 * Game.instance.GetEngine().youtuber.GetLevel() * 5;
                data.Complete = 0;
            }
            else
            {
                channel = ChannelDAO.getChannel(ChannelDAO.ChannelType.Gaming, data.Id_youtuber);
            }

            if (duration < 0)
                duration = story_type.Duration;
            //-------------------------
            data.Finish_date = Engine.Get().current_day + duration + (1 - (Engine.Get().current_day % 1));

            YoutuberController youtuber = YoutuberDAO.GetYoutuberController(data.Id_youtuber);
            string title = string.Empty;
            string text = string.Empty;

            title = LocaleManager.getLiteral("story_make_videogame_outside_title");
            text = LocaleManager.getLiteral("story_make_videogame_outside", "name", Engine.Get().youtuber.name);
            // The photo loads asynchronously. Accepting opens the mission brief and declining
            // deletes the record.
            Game.instance.youtubeGen.GetPhoto(youtuber, (sp, data2) =>
            {
                //4 - llamada (talkSystem?)
                UIController.instance.ShowGenericPopupBi(title, text, sp, (ok) =>
                 {
                     if (ok)
                         UIController.instance.ShowMissionBrief(this);
                     else
                         CancelStory();
                 }, 0f);
            });
        }
            
    }

    public override void AcceptStory()
    {
        // ---------------------
        // Aceptar

        base.AcceptStory();
        // Sends the player to the first TDoor found among the scene objects to go outside.
        OrderQueue order = new OrderQueue(EOrderActions.OA_VideoOutside, Game.instance.player[0], Game.instance.tObjects.Find((o) => { return o is TDoor; }));
        Game.instance.player[0].EnqueueAction(order);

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
    /// Completes only when the player's own youtuber enters the house, with the player state
    /// manager as refObject.
    /// </summary>
    public override bool CheckCompleteStory(StoryEvent eventTrigger, object refObject, ref bool isSuccess)
    {

        if (eventTrigger != StoryEvent.EnterHouse)
            return false;
        
        if (!Loader.IsInHouse())
            return false;

        if (!(refObject is PlayerStateManager)) return false;

        PlayerStateManager psm = (PlayerStateManager)refObject;

        if (psm.youtuberID != Engine.Get().youtuber.GetID()) return false;

        data.Complete = 1;
        data.Save();
        
        //6 story ended
        string title = string.Empty;
        string text = string.Empty;
        title = LocaleManager.getLiteral("story_make_videogame_outside_title");
        DAO.Channel channel1 = ChannelDAO.getChannel(ChannelDAO.ChannelType.Gaming, data.Id_youtuber);
        DAO.Channel my_gaming_channel = ChannelDAO.getChannel(ChannelDAO.ChannelType.Gaming);
        // Random.Range with int bounds gives -100 to 9. This value is shown when either channel is
        // missing, but no subscribers are applied then.
        int suscsrubers = UnityEngine.Random.Range(-100, 10);
        if(channel1 != null && my_gaming_channel!=null)
        {
            // Takes 10% of the subscriber gap, scales it by 0.6–1.4 and keeps it at -10000 or
            // above. Another channel with 50,000 and the player's with 20,000 give 3,000, then
            // 1,800–4,200; a larger player channel gives a loss.
            suscsrubers = (int)((channel1.Subscribers - my_gaming_channel.Subscribers) * 0.10f);
            suscsrubers = (int)(suscsrubers * Random.Range(0.6f,1.4f));
            suscsrubers = Mathf.Max(-10000, suscsrubers);
            ChannelDAO.IncreaseChannelSubscribers(my_gaming_channel, suscsrubers);
            ChannelDAO.checkChannelScores(my_gaming_channel);
        }

        Dictionary<string, string> fields = new Dictionary<string, string>();
        fields.Add("money", LocaleManager.formatMoney(data.Money, 0));
        fields.Add("subs", LocaleManager.formatNumber(suscsrubers));
        text = LocaleManager.getLiteral("story_make_videogame_outside_complete", fields);
        YoutuberController youtuber = YoutuberDAO.GetYoutuberController((int)data.Id_youtuber);
        // Money is paid at once; the card chance and experience wait for the popup to close.
        Game.instance.GetEngine().AddMoney(data.Money);

        UIController.instance.ShowGenericPopupHomoYoutuber(title, text, youtuber, (ok) =>
        {
            CardsDAO.rewardNewCardIfAvailable(Engine.GetSavegame(), Engine.Get().youtuber.mainLevel, 40, "CardOrder");
                Game.instance.GetEngine().youtuber.AddMainExp(data.Experience);
            
        }, 0f);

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

        data = s;
    }
    public override string GetBrief()
    {
        return LocaleManager.getLiteral("story_video_outside_agenda_brief");
    }
    public override string GetAgendaTitle()
    {
        return LocaleManager.getLiteral("story_video_outside_agenda");
    }

    static float nextStory = -1;

    /// <summary>
    /// Reacts only to VideoEnd and VideoPublish, and only with the Capitulos talent. When nextStory
    /// is zero or below it schedules a day; a call after that day creates an offer and resets the
    /// schedule.
    /// </summary>
    static public void CheckCreateNewEvent(StoryEvent eventTrigger, float current_day)
    {
        if (!Loader.IsInHouse())
            return;

        if (eventTrigger != StoryEvent.VideoEnd && eventTrigger != StoryEvent.VideoPublish)
            return;

        if (!Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.Capitulos))
            return;

        if (nextStory <= 0)
        {
            // The offset grows from 3 to 6 days up to level 30, so the gap is 10–15 days at level
            // 0 and 13–18 days from level 30.
            var aleatory_day_offset = Mathf.Lerp(3, 6, Engine.Get().youtuber.GetLevel() / 30f);
            nextStory = current_day + Random.Range(7f, 12f) + aleatory_day_offset;
        }
        else if (Loader.IsInHouse() && Game.instance.player[0] != null && Game.instance.player[0].gameObject.activeInHierarchy &&
            current_day > nextStory)
        {
            {
                DAO.Storys s = new DAO.Storys();
                s.GetAll();


                List<long> stids = new List<long>();
                foreach (DAO.Story s1 in s)
                {
                    stids.Add(s1.Type);
                }

                DAO.Story_datas order_list = new DAO.Story_datas();
                // Keeps "MakeVideoOutside" entries that can repeat, or that cannot repeat and have
                // no stored story of their type.
                order_list.FillData(o => ((o.Can_repeat == 0 && !stids.Contains(o.Id)) || o.Can_repeat == 1) && o.Name == "MakeVideoOutside");

                if (order_list != null && order_list.Count > 0)
                {
                    DAO.Story_data order = order_list[Random.Range(0, order_list.Count)];
                    Engine.Get().storyFactory.createStory(order);
                }
            }
            nextStory = -1;
        }
    }
}
