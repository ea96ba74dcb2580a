/*
 * Holds the player's channels in a static list, along with totals derived from them: subscribers,
 * views and average status. Other youtubers' channels are read from the table on every call.
 * Changes to subscribers, views or the three moral values clamp the value and save the row; for
 * the player's own channels they also refresh the totals and raise a messaging event. Each
 * channel's audience per segment is built from its finished videos on first use and then cached by
 * channel id, and hints are cached as a set of keys. Init clears these caches and reloads, so it
 * must run when a savegame is loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DAO;

public class ChannelDAO
{
    // Channel.Type holds these values: Video_type.Channel_type uses 0 gaming, 3 cooking, 4 music and -1 for every channel.
    public enum ChannelType
    {
        /// <summary>
        /// Undefined, NoCanal and General share the value -1, and Default has the same value as
        /// Gaming.
        /// </summary>
        Undefined = -1,
        NoCanal = Undefined,
        General = Undefined,
        Gaming = 0,
        Fashion = 1,
        Life = 2,
        Cocina = 3,
        Music = 4,
        Homo = 5,
        Tech = 6,
        Default = Gaming
    }

    /// <summary>
    /// num_strikes is set only in Init. The three totals are written only by RefreshTotals.
    /// </summary>
    public static int num_strikes = 0;
    public static long total_subscribers = 0;
    public static long total_views = 0;
    /// <summary>
    /// 50 is also the value RefreshTotals uses when the player has no channels.
    /// </summary>
    public static float average_status = 50f;

    // colours of the adequation levels 1 to 5, and of an empty level
    public static Color[] colorAdecuation = new Color[] {
        new Color(0.85f, 0.2f, 0.2f, 1f),
        new Color(0.95f, 0.55f, 0.15f, 1f),
        new Color(0.95f, 0.85f, 0.2f, 1f),
        new Color(0.55f, 0.8f, 0.25f, 1f),
        new Color(0.2f, 0.7f, 0.3f, 1f),
        new Color(0.5f, 0.5f, 0.5f, 0.5f)
    };

    /// <summary>
    /// Taken from each moral value per whole day; updateHourStatus scales it by the fraction of a
    /// day that has passed.
    /// </summary>
    private const float moral_decrease_per_day = 10f;
    /// <summary>
    /// Upper bound of the three moral values. Half of it, 50, is their starting value and the point
    /// where UpdateDailyChannelStats neither adds nor removes subscribers.
    /// </summary>
    private const float max_moral = 100f;
    /// <summary>
    /// Five segments in each dimension, matched against the first five entries of
    /// MarketData.reference_values.
    /// </summary>
    private const int audience_segments = 5;
    private const string hint_key = "hint_";

    // the player's channels, the ones the game keeps changing
    private static List<Channel> myChannels = null;
    // audience of each channel per segment: serious, know, age, sex
    private static Dictionary<long, long[][]> audiences = new Dictionary<long, long[][]>();
    /// <summary>
    /// Null until Hints() first loads it; Init sets it back to null.
    /// </summary>
    private static HashSet<string> hints = null;

    /// <summary>
    /// Name suffixes chosen by channel type; types without their own list use otherNames.
    /// </summary>
    private static string[] gamingNames = { "Plays", "Games", "Gamer", "GG", "Pixel" };
    private static string[] musicNames = { "Music", "Sounds", "Beats", "Live", "Songs" };
    private static string[] cookingNames = { "Kitchen", "Cooks", "Chef", "Recipes", "Tasty" };
    private static string[] otherNames = { "TV", "Channel", "Vlogs", "Show", "World" };

    public static void Init()
    {
        // The caches are cleared before the channels reload, and the totals and strikes are then
        // computed from the fresh list.
        audiences.Clear();
        hints = null;
        LoadMyChannels();
        RefreshTotals();
        Channel channel = getChannel();
        num_strikes = channel != null ? GetStrikedVideos(channel.Id).Count : 0;
    }

    public static void Save()
    {
        // Only the player's held channels are saved here.
        if (myChannels == null)
            return;
        foreach (Channel c in myChannels)
        {
            c.Save();
        }
    }

    /// <summary>
    /// Returns -1 when there is no engine or youtuber, and every owner filter then compares against
    /// -1.
    /// </summary>
    private static long PlayerId()
    {
        Engine engine = Engine.Get();
        if (engine == null || engine.youtuber == null)
            return -1;
        return engine.youtuber.GetID();
    }

    private static void LoadMyChannels()
    {
        long player = PlayerId();
        Channels list = new Channels();
        list.FillData(o => o.Id_youtuber == player, (a, b) => a.Id.CompareTo(b.Id));
        // a channel already held (a video on its way keeps its own across scene loads) stays the same object, with
        // its row's values
        List<Channel> held = myChannels;
        myChannels = new List<Channel>(list);
        for (int i = 0; held != null && i < myChannels.Count; i++)
        {
            Channel kept = held.Find(c => c.Id == myChannels[i].Id);
            if (kept != null)
            {
                // Every public field of the freshly read row is copied onto the held object by
                // reflection, and the held object then takes its place in the list. Other code
                // holding it keeps a valid reference with current values.
                foreach (System.Reflection.FieldInfo field in typeof(Channel).GetFields())
                {
                    field.SetValue(kept, field.GetValue(myChannels[i]));
                }
                myChannels[i] = kept;
            }
        }
    }

    private static List<Channel> MyChannels()
    {
        long player = PlayerId();
        // Reloads when the list was never loaded, is empty, or belongs to another youtuber. An
        // empty result therefore reloads on every call.
        if (myChannels == null || (myChannels.Count > 0 && myChannels[0].Id_youtuber != player) || myChannels.Count == 0)
        {
            LoadMyChannels();
        }
        return myChannels;
    }

    private static bool IsMine(Channel channel)
    {
        // A null channel, or one owned by anyone else, is not the player's.
        return channel != null && channel.Id_youtuber == PlayerId();
    }

    private static void RefreshTotals()
    {
        long subs = 0;
        long views = 0;
        float status = 0;
        List<Channel> mine = MyChannels();
        foreach (Channel c in mine)
        {
            subs += c.Subscribers;
            views += c.Views;
            status += c.Status;
        }
        total_subscribers = subs;
        total_views = views;
        // For example, channels with status 40 and 60 give an average of 50.
        average_status = mine.Count > 0 ? status / mine.Count : 50f;
    }

    // the player's channel
    public static Channel getChannel()
    {
        List<Channel> mine = MyChannels();
        // The first of the player's channels in Id order.
        return mine.Count > 0 ? mine[0] : null;
    }

    public static Channel getChannel(long id_channel)
    {
        // The player's held object takes priority, so changes to it are visible; other ids come
        // from DAOExcel.
        Channel mine = MyChannels().Find(c => c.Id == id_channel);
        if (mine != null)
            return mine;
        return DAOExcel.Channel.getByid(id_channel);
    }

    public static Channel getChannel(ChannelType type)
    {
        // Searches only the player's channels; returns null if there is none of that type.
        return MyChannels().Find(c => c.Type == (long)type);
    }

    public static Channel getChannel(ChannelType type, long id_youtuber)
    {
        // For the player this returns the held object rather than a fresh row.
        if (id_youtuber == PlayerId())
            return getChannel(type);

        Channels list = new Channels();
        list.FillData(o => o.Id_youtuber == id_youtuber && o.Type == (long)type, null, 1);
        return list.Count > 0 ? list[0] : null;
    }

    public static Channel getYoutuberChannel(long id_youtuber)
    {
        if (id_youtuber == PlayerId())
            return getChannel();

        Channels list = new Channels();
        list.FillData(o => o.Id_youtuber == id_youtuber, (a, b) => a.Id.CompareTo(b.Id), 1);
        return list.Count > 0 ? list[0] : null;
    }

    public static List<Channel> getChannelsList()
    {
        // A copy of the list, so callers can change it without touching the cache; the channel
        // objects themselves are shared.
        return new List<Channel>(MyChannels());
    }

    public static List<Channel> getChannelsList(long id_youtuber)
    {
        if (id_youtuber == PlayerId())
            return getChannelsList();

        Channels list = new Channels();
        list.FillData(o => o.Id_youtuber == id_youtuber, (a, b) => a.Id.CompareTo(b.Id));
        return new List<Channel>(list);
    }

    public static List<Channel> GetAllChannelsList()
    {
        List<Channel> result = new List<Channel>(MyChannels());
        result.AddRange(getOthersChannelsList());
        return result;
    }

    public static List<Channel> getOthersChannelsList()
    {
        long player = PlayerId();
        Channels list = new Channels();
        list.FillData(o => o.Id_youtuber != player, (a, b) => a.Id.CompareTo(b.Id));
        return new List<Channel>(list);
    }

    // every channel, most subscribers first
    public static List<Channel> getRankingChannels()
    {
        // Ties in subscribers are broken by Id, so equal channels keep a fixed order.
        List<Channel> all = GetAllChannelsList();
        all.Sort((a, b) =>
        {
            int compared = b.Subscribers.CompareTo(a.Subscribers);
            return compared != 0 ? compared : a.Id.CompareTo(b.Id);
        });
        return all;
    }

    public static List<Channel> GetBestChannelsList(int from, int count)
    {
        List<Channel> ranking = getRankingChannels();
        // Both bounds are clamped to the ranking. With 10 channels, from 8 and count 5 return
        // ranks 8 and 9, while from 12 returns an empty list.
        from = Mathf.Clamp(from, 0, ranking.Count);
        count = Mathf.Clamp(count, 0, ranking.Count - from);
        return ranking.GetRange(from, count);
    }

    public static Channel GetRandomChannel(ChannelType type)
    {
        // Only other youtubers' channels are picked.
        List<Channel> others = getOthersChannelsList().FindAll(c => c.Type == (long)type);
        if (others.Count == 0)
            return null;
        return others[UnityEngine.Random.Range(0, others.Count)];
    }

    public static Channel createChannel(ChannelType type, MarketData.MarketLanguages language, long id_youtuber, string name, int position)
    {
        Channel channel = new Channel();
        channel.Id_youtuber = id_youtuber;
        channel.Name = name;
        channel.Type = (long)type;
        channel.Language = (long)language;
        channel.Creation_date = Engine.Get() != null ? Engine.Get().current_day : 0;
        // All three moral values and the status start at half of max_moral, which is 50.
        channel.ContentDesire = max_moral / 2f;
        channel.ExposureDesire = max_moral / 2f;
        channel.PublicationDesire = max_moral / 2f;
        channel.Status = max_moral / 2f;
        channel.Bufduration = 0;
        channel.Bufmodificator = 0;
        channel.Video_needed = 100;

        if (position > 0)
        {
            // the youtubers already in the market: the first ones are the biggest
            float size = 2000000f / Mathf.Pow(position, 1.3f) * UnityEngine.Random.Range(0.8f, 1.2f);
            // The result is never below 100 subscribers.
            channel.Subscribers = (long)Mathf.Max(100f, size);
            // Integer Random.Range excludes the upper bound, so views are 8 to 15 times
            // subscribers and the video count is 20 to 299.
            channel.Views = channel.Subscribers * UnityEngine.Random.Range(8, 16);
            channel.Num_videos = UnityEngine.Random.Range(20, 300);
            // Views per video, with Max(1, …) avoiding a division by zero.
            channel.Last_video_views = channel.Views / Mathf.Max(1, (int)channel.Num_videos);
        }
        channel.Save();

        // Only a new channel of the player's reloads the cache and totals.
        if (id_youtuber == PlayerId())
        {
            LoadMyChannels();
            RefreshTotals();
        }
        return channel;
    }

    public static string GetRandomChannelName(Youtuber youtuber, ChannelType type)
    {
        string[] names;
        switch (type)
        {
            case ChannelType.Gaming:
                names = gamingNames;
                break;
            case ChannelType.Music:
                names = musicNames;
                break;
            case ChannelType.Cocina:
                names = cookingNames;
                break;
            default:
                names = otherNames;
                break;
        }
        // Spaces are removed from the owner's name, so "A B" becomes "AB" followed by one suffix.
        // "Channel" is used when there is no name.
        string owner = youtuber != null && !string.IsNullOrEmpty(youtuber.Name) ? youtuber.Name.Replace(" ", string.Empty) : "Channel";
        return owner + names[UnityEngine.Random.Range(0, names.Length)];
    }

    public static string GetChannelTypeName(ChannelType type)
    {
        // The literal key comes from the lowercased enum name, so Cocina looks up
        // "channel_cocina".
        return LocaleManager.getLiteral("channel_" + type.ToString().ToLower());
    }

    public static Sprite GetChannelTypeSprite(ChannelType type)
    {
        return Resources.Load<Sprite>("GUI/Channels/icon_channel_" + type.ToString().ToLower());
    }

    public static string GetStatusStringModifier(int value)
    {
        // Positive values get a "+" added; negative ones already carry their minus sign.
        if (value > 0)
            return LocaleManager.getLiteral("_status_modifier_up", "value", "+" + value);
        if (value < 0)
            return LocaleManager.getLiteral("_status_modifier_down", "value", value.ToString());
        return LocaleManager.getLiteral("_status_modifier_none");
    }

    #region subscribers and views

    public static void IncreaseChannelSubscribers(Channel channel, long subscribers)
    {
        // Negative changes are allowed, and a zero change saves nothing.
        if (channel == null || subscribers == 0)
            return;

        // Subscribers never drop below 0. The event carries the requested change, not the applied
        // one: 30 subscribers with -50 become 0, but the event still says -50.
        channel.Subscribers = Math.Max(0, channel.Subscribers + subscribers);
        channel.Save();

        if (IsMine(channel))
        {
            RefreshTotals();
            EventMessagingManager.TriggerEvent(new EventChannelSubsChange(subscribers));
        }
    }

    public static void IncreaseChannelViews(Channel channel, long views)
    {
        if (channel == null || views == 0)
            return;

        // Views work the same way: floored at 0, and the event carries the requested amount.
        channel.Views = Math.Max(0, channel.Views + views);
        channel.Save();

        if (IsMine(channel))
        {
            RefreshTotals();
            EventMessagingManager.TriggerEvent(new EventChannelViewsChange(views));
        }
    }

    // the channel's status follows its three moral values; the subscribers objective follows the player's channel
    public static void checkChannelScores(Channel channel)
    {
        if (channel == null)
            return;

        // UpdateStatus clamps and saves the moral values before the objective reads the
        // subscribers.
        UpdateStatus(channel);

        if (IsMine(channel))
        {
            Engine engine = Engine.Get();
            if (engine != null && engine.lifeObjectives != null)
            {
                engine.lifeObjectives.SetValueObjective(LifeObjectivesDAO.OBJ_SUSCRIPTORES, channel.Subscribers);
            }
        }
    }

    /// <summary>
    /// Status is the mean of the three clamped values; 80, 50 and 20 give 50.
    /// </summary>
    private static void UpdateStatus(Channel channel)
    {
        channel.ContentDesire = Mathf.Clamp(channel.ContentDesire, 0f, max_moral);
        channel.PublicationDesire = Mathf.Clamp(channel.PublicationDesire, 0f, max_moral);
        channel.ExposureDesire = Mathf.Clamp(channel.ExposureDesire, 0f, max_moral);
        channel.Status = (channel.ContentDesire + channel.PublicationDesire + channel.ExposureDesire) / 3f;
        channel.Save();

        if (IsMine(channel))
        {
            RefreshTotals();
        }
    }

    #endregion

    #region moral

    public static void UpdateMoral(Channel channel, MoralSystemDAO.Action action, float factor = 1f)
    {
        if (channel == null)
            return;

        // Each add comes from the moral table for that type, action and subscriber count, scaled
        // by factor. A missing row adds 0.
        float content = GetMoralAdd(MoralSystemDAO.Type.content, action, channel.Subscribers) * factor;
        float publication = GetMoralAdd(MoralSystemDAO.Type.publication, action, channel.Subscribers) * factor;
        float exposure = GetMoralAdd(MoralSystemDAO.Type.expose, action, channel.Subscribers) * factor;

        UpdateMoral(channel, content, publication, exposure, true);
    }

    private static float GetMoralAdd(MoralSystemDAO.Type type, MoralSystemDAO.Action action, long subscribers)
    {
        Moral_system_actions_data data = MoralSystemDAO.GetMoralAction(type, action, subscribers);
        return data != null ? data.Add : 0f;
    }

    public static void UpdateMoral(Channel channel, float content, float publication, float exposure, bool fx)
    {
        if (channel == null)
            return;

        // Each value is clamped to 0..100 after the add, so a single change cannot push it out of
        // range.
        channel.ContentDesire = Mathf.Clamp(channel.ContentDesire + content, 0f, max_moral);
        channel.PublicationDesire = Mathf.Clamp(channel.PublicationDesire + publication, 0f, max_moral);
        channel.ExposureDesire = Mathf.Clamp(channel.ExposureDesire + exposure, 0f, max_moral);
        UpdateStatus(channel);

        if (IsMine(channel))
        {
            // Other youtubers' channels change silently; only the player's raise the status event.
            NotifyStatus(channel, content, publication, exposure, fx);
        }
    }

    private static void NotifyStatus(Channel channel, float content, float publication, float exposure, bool fx)
    {
        // The position stays at the origin when there is no player object.
        Vector3 position = Vector3.zero;
        if (Game.instance != null && Game.instance.player != null && Game.instance.player.Length > 0 && Game.instance.player[0] != null)
        {
            position = Game.instance.player[0].transform.position;
        }
        EventMessagingManager.TriggerEvent(new EventChangeChannelStatus(content, publication, exposure, position,
            channel.ContentDesire, channel.PublicationDesire, channel.ExposureDesire, fx));
    }

    // each hour the public wants new content, new posts and to see the youtuber out
    public static void updateHourStatus(long id_savegame, long id_youtuber, float delta_days)
    {
        List<Channel> channels = getChannelsList(id_youtuber);
        // delta_days is a fraction of a day. One hour is 1/24, so each value drops by about 0.42.
        float decrease = moral_decrease_per_day * delta_days;
        foreach (Channel channel in channels)
        {
            // Channels with no subscribers keep their moral values.
            if (channel.Subscribers <= 0)
                continue;

            // fx is false, so the hourly drop raises the status event without effects.
            UpdateMoral(channel, -decrease, -decrease, -decrease, false);
        }
    }

    public static void updateBufsDuration(float delta_days)
    {
        List<Channel> mine = MyChannels();
        foreach (Channel channel in mine)
        {
            // Bufduration counts down in days, and only running buffs are touched.
            if (channel.Bufduration <= 0)
                continue;

            channel.Bufduration -= delta_days;
            // The row is saved and the event raised only once the buff ends; its modifier is then
            // reset to 0.
            if (channel.Bufduration <= 0)
            {
                channel.Bufduration = 0;
                channel.Bufmodificator = 0;
                channel.Save();
                EventMessagingManager.TriggerEvent(new EventBufChange(channel.Bufduration, channel.Bufmodificator));
            }
        }
    }

    // once a day a happy public brings new subscribers and an angry one takes them away
    public static void UpdateDailyChannelStats(long id_savegame, long id_youtuber, float factor)
    {
        List<Channel> channels = getChannelsList(id_youtuber);
        foreach (Channel channel in channels)
        {
            if (channel.Subscribers <= 0)
                continue;

            // change = subscribers × (status − 50) / 5000 × factor. With 10,000 subscribers and
            // factor 1, status 75 gives +50, status 25 gives −50, and 50 gives nothing.
            long change = (long)Mathf.Round(channel.Subscribers * (channel.Status - max_moral / 2f) / 5000f * factor);
            if (change != 0)
            {
                IncreaseChannelSubscribers(channel, change);
            }
        }
    }

    #endregion

    #region other youtubers

    public static void updateAIChannel(Channel channel, Network_user networkUser, float current_day, int num)
    {
        if (channel == null)
            return;

        // Growth is 0.1% to 1% of subscribers and never less than 1. Views are 8 to 15 per new
        // subscriber.
        float growth = UnityEngine.Random.Range(0.001f, 0.01f);
        long subs = (long)Mathf.Max(1f, channel.Subscribers * growth);
        long views = subs * UnityEngine.Random.Range(8, 16);

        channel.Subscribers += subs;
        channel.Views += views;
        // The channel and network user change only in memory; SaveOtherChannelChanges writes the
        // channels afterwards.
        channel.Last_video_views = views;

        // Range(0, 3) gives 0, 1 or 2, so a new video comes one time in three.
        bool newVideo = UnityEngine.Random.Range(0, 3) == 0;
        if (newVideo)
        {
            channel.Num_videos++;
            channel.Last_video_date = current_day;
        }

        if (networkUser != null)
        {
            networkUser.Month_subs += subs;
            networkUser.Month_views += views;
            if (newVideo)
            {
                networkUser.Month_videos++;
            }
        }
    }

    public static void SaveOtherChannelChanges(List<Channel> channels)
    {
        foreach (Channel channel in channels)
        {
            // Null entries in the list are skipped.
            if (channel != null)
            {
                channel.Save();
            }
        }
    }

    #endregion

    #region videos

    private static Videos ChannelVideos(long id_channel)
    {
        Videos videos = new Videos();
        // Canceled videos never count in any of the video totals below.
        videos.FillData(o => o.Id_channel == id_channel && o.Status != (long)VideoMaker.EState.Canceled);
        return videos;
    }

    public static int GetNumberVideosDone(long id_channel, long id_item, VideoMaker.VideoType type)
    {
        return ChannelVideos(id_channel).FindAll(v => v.Extra_id == id_item && v.Video_type == (long)type).Count;
    }

    public static int GetNumberVideosDonePerEntity(long id_channel, long id_item)
    {
        return ChannelVideos(id_channel).FindAll(v => v.Extra_id == id_item).Count;
    }

    // videos of an item that repeat its second or third element (instrument, genre ...)
    public static long GetNumberVideosSameExtraID(long id_item, VideoMaker.VideoType type, long extra, string extra_field)
    {
        long id_channel = getChannel() != null ? getChannel().Id : -1;
        // extra_field "2" compares Extra_id2, and any other value compares Extra_id3.
        return ChannelVideos(id_channel).FindAll(v =>
            v.Extra_id == id_item && v.Video_type == (long)type &&
            (extra_field == "2" ? v.Extra_id2 == extra : v.Extra_id3 == extra)).Count;
    }

    // the channel's most recent videos, the newest first
    public static List<Video> GetLastVideos(long id_channel, int count, bool published_only = true)
    {
        Videos videos = new Videos();
        // With published_only set, only statuses at or past Published in EState order are kept.
        // The sort puts the latest publish date first, with ties broken by the higher Id, and
        // count is passed on as the third argument.
        videos.FillData(o => o.Id_channel == id_channel && o.Status != (long)VideoMaker.EState.Canceled
            && (!published_only || o.Status >= (long)VideoMaker.EState.Published),
            (a, b) =>
            {
                int compared = b.Publish_date.CompareTo(a.Publish_date);
                return compared != 0 ? compared : b.Id.CompareTo(a.Id);
            }, count);
        return new List<Video>(videos);
    }

    public static Videos GetStrikedVideos(long id_channel)
    {
        Videos videos = new Videos();
        // Only strikes whose fix state is below Tryied are returned.
        videos.FillData(o => o.Id_channel == id_channel && o.Strike > 0 && o.Strike_fixed < (long)Video.EStrikeFix.Tryied,
            (a, b) => a.Id.CompareTo(b.Id));
        return videos;
    }

    public static long GetTotalVideosDone()
    {
        Channel channel = getChannel();
        if (channel == null)
            return 0;
        return ChannelVideos(channel.Id).FindAll(v => v.Status >= (long)VideoMaker.EState.Published).Count;
    }

    public static long GetTotalVideosOfCollabsDone()
    {
        Channel channel = getChannel();
        if (channel == null)
            return 0;
        long player = PlayerId();
        // A collab is a published video on the player's channel whose youtuber is someone other
        // than the player.
        return ChannelVideos(channel.Id).FindAll(v => v.Status >= (long)VideoMaker.EState.Published && v.Id_youtuber != player).Count;
    }

    // what the videos published in the last month earned, less what they cost
    public static float GetIncomeLastMonth()
    {
        Channel channel = getChannel();
        if (channel == null || Engine.Get() == null)
            return 0;

        // The window covers the last 30 days, and each video adds its earnings and crowdfunding
        // minus its spending.
        float since = Engine.Get().current_day - 30f;
        float income = 0;
        foreach (Video v in ChannelVideos(channel.Id))
        {
            if (v.Status >= (long)VideoMaker.EState.Published && v.Publish_date >= since)
            {
                income += v.Money + v.Money_crowdfunding - v.Money_spent;
            }
        }
        return income;
    }

    #endregion

    #region audience

    // subscribers per segment, as the ended videos brought them
    private static long[][] Audience(Channel channel)
    {
        // Cached by channel id until Init clears the cache, so IncAudience changes stay in memory.
        // Dimension 0 is serious/humour, 1 knowledge/entertainment, 2 age and 3 sex.
        long[][] audience;
        if (audiences.TryGetValue(channel.Id, out audience))
            return audience;

        audience = new long[4][];
        for (int d = 0; d < 4; d++)
        {
            audience[d] = new long[audience_segments];
        }

        Videos videos = new Videos();
        // Only videos that gained subscribers and reached Ended, Reward or Finish feed the
        // audience.
        videos.FillData(o => o.Id_channel == channel.Id && o.Subscribers > 0 &&
            (o.Status == (long)VideoMaker.EState.Ended || o.Status == (long)VideoMaker.EState.Reward || o.Status == (long)VideoMaker.EState.Finish));
        foreach (Video v in videos)
        {
            AddAudience(audience[0], v.Target_serious_humour, v.Subscribers);
            AddAudience(audience[1], v.Target_knowledge_entertainment, v.Subscribers);
            AddAudience(audience[2], v.Target_age, v.Subscribers);
            AddAudience(audience[3], v.Target_sex, v.Subscribers);
        }
        audiences[channel.Id] = audience;
        return audience;
    }

    /// <summary>
    /// Spreads a video's subscribers over the five segments, each weighted by 1 − |reference −
    /// target| and normalised. Weights 1, 0.75, 0.5, 0.25 and 0 sum to 2.5, so 100 subscribers go
    /// 40, 30, 20, 10 and 0. Rounding can make the parts differ slightly from the whole.
    /// </summary>
    private static void AddAudience(long[] segments, float target, long subscribers)
    {
        float total = 0;
        for (int i = 0; i < audience_segments; i++)
        {
            total += 1f - Mathf.Abs(MarketData.reference_values[i] - target);
        }
        // A zero or negative weight sum adds nothing.
        if (total <= 0)
            return;
        for (int i = 0; i < audience_segments; i++)
        {
            segments[i] += (long)Mathf.Round((1f - Mathf.Abs(MarketData.reference_values[i] - target)) * subscribers / total);
        }
    }

    // share of the audience in a segment, 0 to 1
    private static float GetShare(Channel channel, int dimension, int segment)
    {
        // A null channel or an out-of-range segment gives 0.
        if (channel == null || segment < 0 || segment >= audience_segments)
            return 0;

        long[] segments = Audience(channel)[dimension];
        long total = 0;
        for (int i = 0; i < audience_segments; i++)
        {
            total += segments[i];
        }
        // A dimension with no audience yet gives every segment an equal 0.2.
        if (total <= 0)
            return 1f / audience_segments;
        // For example, segments 30, 10, 0, 0 and 0 give segment 0 a share of 0.75.
        return segments[segment] / (float)total;
    }

    private static void IncAudience(Channel channel, int dimension, int segment, int value)
    {
        if (channel == null || segment < 0 || segment >= audience_segments)
            return;
        long[] segments = Audience(channel)[dimension];
        // The cached count never drops below 0. The change is not saved and is lost when Init
        // rebuilds the audience from videos.
        segments[segment] = Math.Max(0, segments[segment] + value);
    }

    public static float getChannelSerious(Channel channel, int segment) { return GetShare(channel, 0, segment); }
    public static float getChannelKnow(Channel channel, int segment) { return GetShare(channel, 1, segment); }
    public static float getChannelAge(Channel channel, int segment) { return GetShare(channel, 2, segment); }
    public static float getChannelSex(Channel channel, int segment) { return GetShare(channel, 3, segment); }

    public static void incChannelSerious(Channel channel, int segment, int value) { IncAudience(channel, 0, segment, value); }
    public static void incChannelKnow(Channel channel, int segment, int value) { IncAudience(channel, 1, segment, value); }
    public static void incChannelAge(Channel channel, int segment, int value) { IncAudience(channel, 2, segment, value); }
    public static void incChannelSex(Channel channel, int segment, int value) { IncAudience(channel, 3, segment, value); }

    #endregion

    #region hints

    // what the comments taught the player, kept in the savegame's Player_data
    private static string HintKey(int id, int value, UICommentBox.CommentHintType type)
    {
        // The key combines the prefix, the hint type name, the id and the value, separated by
        // underscores.
        return hint_key + type + "_" + id + "_" + value;
    }

    private static HashSet<string> Hints()
    {
        // Loaded once from the current savegame's Player_data and kept until Init clears it.
        if (hints == null)
        {
            hints = new HashSet<string>();
            Rows<Player_data> rows = new Rows<Player_data>();
            long savegame = Engine.GetSavegame();
            rows.FillData(o => o.Id_savegame == savegame && o.Key_field != null && o.Key_field.StartsWith(hint_key));
            foreach (Player_data row in rows)
            {
                hints.Add(row.Key_field);
            }
        }
        return hints;
    }

    public static bool existsHint(int id, int value, UICommentBox.CommentHintType type)
    {
        return Hints().Contains(HintKey(id, value, type));
    }

    public static void addHint(int id, int value, UICommentBox.CommentHintType type)
    {
        string key = HintKey(id, value, type);
        // A hint that is already known is not saved a second time.
        if (Hints().Contains(key))
            return;

        Player_data row = new Player_data();
        row.Id_savegame = Engine.GetSavegame();
        row.Key_field = key;
        row.Value_field = "1";
        row.Save();
        // The field is used directly because Hints() above has already loaded it.
        hints.Add(key);
    }

    #endregion
}
