/*
 * Scores vlogs, TAGs and interviews, which tie to no library item. The VideoMaker base drives
 * these overrides. getInterestSpecific picks a base interest by kind (event or house scene,
 * subscriber count, repeated guest). It then takes off a penalty for each other video of the same
 * kind among the channel's last five, noting audience remarks through videoComments as it goes.
 * loadTarget copies the channel's audience profile into the video's targets. loadBaseTrending
 * fixes two starting trends, which loadSpecificTrending averages and scales by interest. The
 * talent and channel modifiers stay neutral at 1.
 */
using DAO;
using UnityEngine;

// A video any channel makes, about no item of its library: a vlog (best recorded at an event), a TAG (the channel
// answering its subscribers) or an interview with someone met. It speaks to the audience the channel already has.
public sealed class VideoMakerGeneric : VideoMaker
{
    const int VLOG_INT_EVENT = 80;
    const int VLOG_INT_HOUSE = 40;
    const int TAG_INT_MIN = 30;
    const int TAG_INT_MAX = 90;
    const int INTERVIEW_INT_BASE = 60;
    const int INTERVIEW_REPEAT_PENAL = 20;

    // Same type videos among the last ones make it lose interest
    const int LAST_VIDEOS_CHECKED = 5;
    const int LAST_VIDEOS_SAME_TYPE_PENAL = 15;

    const int EVENT_TRENDING = 80;
    const int HOUSE_TRENDING = 40;

    // Subscribers (as a power of ten) with which a TAG reaches all its interest
    const float TAG_FULL_SUBSCRIBERS_LOG = 6f;

    #region constructors

    public VideoMakerGeneric() { }

    /// <summary>
    /// The targets are filled here, at construction, from the channel. If no channel can be found,
    /// they are left as they were.
    /// </summary>
    public VideoMakerGeneric(VideoType vType, int id_chanel, long yt_id)
        : base(vType, id_chanel, yt_id)
    {
        status = EState.None;
        loadTarget();
    }
    #endregion

    // Vlogs and interviews are recorded on the go: no camera, microphone or chroma of the house count
    public void CreateVideo(float like_external, int id_group_pc)
    {
        CreateVideo(like_external, id_group_pc, -1, -1, -1, -1);
    }

    public override void SaveSpecific()
    {
    }

    public override void LoadSpecific()
    {
        // no item: the saved video holds all it needs
    }

    /// <summary>
    /// Only the house, menu and intro scenes listed below count as home, and Unknown counts as home
    /// too. Any other Escenario value returns true and counts as an event.
    /// </summary>
    bool IsRecordedAtEvent()
    {
        Loader.Escenario scene = (Loader.Escenario)data.Scene;
        switch (scene)
        {
            case Loader.Escenario.Unknown:
            case Loader.Escenario.Casa1:
            case Loader.Escenario.Casa2:
            case Loader.Escenario.Casa3:
            case Loader.Escenario.Casa4:
            case Loader.Escenario.Casa5:
            case Loader.Escenario.Casa6:
            case Loader.Escenario.Descarga:
            case Loader.Escenario.CharacterCreation:
            case Loader.Escenario.IntroCinematic:
                return false;
        }
        return true;
    }

    int NumLastVideosSameType()
    {
        int num = 0;
        // The video itself is skipped by Id, so only other videos count. For example, if two vlogs
        // besides this one are among the last five, a vlog gets 2.
        foreach (Video v in ChannelDAO.GetLastVideos(data.Id_channel, LAST_VIDEOS_CHECKED))
        {
            if (v.Id != data.Id && v.Video_type == data.Video_type)
                num++;
        }
        return num;
    }

    float SubscribersFactor()
    {
        long subscribers = channel != null ? channel.Subscribers : 0;
        // Log10 of subscribers + 1, divided by 6, keeps zero subscribers at 0. For example, 999
        // subscribers give 3 / 6 = 0.5, and a million or more give 1.
        return Mathf.Clamp01((float)System.Math.Log10(subscribers + 1) / TAG_FULL_SUBSCRIBERS_LOG);
    }

    string CollaboratorName()
    {
        return collaborator != null ? collaborator.name : string.Empty;
    }

    public override float getInterestSpecific()
    {
        float interest = 50f;
        string type_name = GetVideoTypeName(videoType);
        int same_type = NumLastVideosSameType();

        switch (videoType)
        {
            case VideoType.Vlog:
                if (IsRecordedAtEvent())
                {
                    interest = VLOG_INT_EVENT;
                    videoComments.saveComment("comment_vlog_good_event_", 1, 3, type_name, string.Empty, string.Empty, 1);
                }
                else
                {
                    interest = VLOG_INT_HOUSE;
                    videoComments.saveComment("comment_vlog_bad_house_", 1, 3, type_name, string.Empty, string.Empty, -1);
                }
                break;

            case VideoType.TAG:
                // With a factor of 0.5 (about 1,000 subscribers), the interest is 60, which just
                // reaches the good TAG comment.
                interest = Mathf.Lerp(TAG_INT_MIN, TAG_INT_MAX, SubscribersFactor());
                videoComments.saveComment(interest >= 60 ? "comment_tag_good_" : "comment_tag_few_subscribers_", 1, 3, type_name, channel.Name, string.Empty, interest >= 60 ? 1 : -1);
                break;

            case VideoType.Interview:
                int num_interviews = 0;
                if (collaborator != null)
                {
                    long id_interviewed = collaborator.GetID();
                    // Counts earlier interviews on this channel with the same guest, leaving out
                    // this video. Without a collaborator the count stays 0, so the video scores as
                    // a new guest.
                    num_interviews = GetVideosDone(data.Id_channel).FindAll(v => v.Id != data.Id && v.Video_type == data.Video_type && v.Id_interviewed == id_interviewed).Count;
                }
                // One earlier interview gives 40, and three give 0. More go negative until the
                // floor below.
                interest = INTERVIEW_INT_BASE - num_interviews * INTERVIEW_REPEAT_PENAL;
                if (num_interviews > 0)
                    videoComments.saveComment("comment_interview_bad_repeated_", 1, 3, type_name, CollaboratorName(), string.Empty, -1);
                else
                    videoComments.saveComment("comment_interview_good_new_guest_", 1, 3, type_name, CollaboratorName(), string.Empty, 1);
                break;

            default:
                // An unexpected type keeps the starting 50 and still takes the same-type penalty.
                Debug.LogError("VideoMakerGeneric.getInterestSpecific: " + videoType + " is not a generic video");
                break;
        }

        if (same_type > 0)
        {
            // For example, a house vlog (40) with two other vlogs among the last five ends at 40 -
            // 30 = 10.
            interest -= same_type * LAST_VIDEOS_SAME_TYPE_PENAL;
            videoComments.saveComment("comment_generic_bad_same_type_", 1, 3, type_name, same_type.ToString(), string.Empty, -1);
        }

        // Only a floor is applied. The highest a branch can reach is 90, from a TAG.
        if (interest < 0)
            interest = 0;
        return interest;
    }

    // The audience the video aims at is the one the channel has
    public override void loadTarget()
    {
        // Prefers the channel already loaded and otherwise reads it by id.
        DAO.Channel target_channel = channel != null ? channel : ChannelDAO.getChannel(data.Id_channel);
        if (target_channel == null)
            return;

        float serious = 0, know = 0, age = 0, sex = 0;
        // Each target is the sum, over the reference values, of that value times the channel's
        // figure at the same index.
        for (int i = 0; i < MarketData.reference_values.Length; i++)
        {
            serious += MarketData.reference_values[i] * ChannelDAO.getChannelSerious(target_channel, i);
            know += MarketData.reference_values[i] * ChannelDAO.getChannelKnow(target_channel, i);
            age += MarketData.reference_values[i] * ChannelDAO.getChannelAge(target_channel, i);
            sex += MarketData.reference_values[i] * ChannelDAO.getChannelSex(target_channel, i);
        }

        data.Target_serious_humour = serious;
        data.Target_knowledge_entertainment = know;
        data.Target_age = age;
        data.Target_sex = sex;
    }

    public override void loadBaseTrending(float current_time)
    {
        float trending_1 = 50f;
        float trending_2;

        // A TAG's first trend goes from 20 to 100 with the subscriber factor, so 999 subscribers
        // give 60. Any other kind gets 80 at an event and 40 at the house.
        if (videoType == VideoType.TAG)
        {
            // "subscribers"
            trending_1 = Mathf.Lerp(20f, 100f, SubscribersFactor());
        }
        else
        {
            // "_events"
            trending_1 = IsRecordedAtEvent() ? EVENT_TRENDING : HOUSE_TRENDING;
        }

        if (videoType == VideoType.Interview && collaborator != null)
        {
            // "_character": how high the guest is in the ranking
            int ranking = YoutuberDAO.GetRanking(collaborator.data);
            // Rank 1 gives 100 and rank 21 gives 60. Rank 46 or lower is held at 10.
            trending_2 = Mathf.Clamp(100f - (ranking - 1) * 2f, 10f, 100f);
        }
        else
        {
            // Without a guest, the second trend copies the first, so the average in
            // loadSpecificTrending equals it.
            trending_2 = trending_1;
        }

        // The casts drop the fraction, for example 59.9 becomes 59. The thresholds in
        // generateTrendingComments compare these stored values.
        data.Starting_trending_1 = (long)trending_1;
        data.Starting_trending_2 = (long)trending_2;
    }

    // No library item whose trend changes: the video keeps the trend it started with
    public override float loadSpecificTrending(float current_date)
    {
        // Interest scales the trend from 30% to 100% of the average. For example, trends 80 and
        // 100 with interest 50 give 90 × 0.65 = 58.5.
        float t = (data.Starting_trending_1 + data.Starting_trending_2) / 2f;
        t *= (0.3f + 0.7f * (data.Interest / 100f));
        return t;
    }

    // No skill nor balance multiplier for these videos
    public override float GetModifyPercentTalent()
    {
        return 1f;
    }

    public override float CalculeTalentLikeModifier()
    {
        return 1f;
    }

    public override float CalculeTalentSubsModifier()
    {
        return 1f;
    }

    public override float CalculeChannelSubsModifier()
    {
        return 1f;
    }

    public override void RetroAlimentarTrending()
    {
        // Vlogs, TAGs and interviews feed no item's trending
    }

    public override void generateGoodInterestComment()
    {
        // Range 1 to 8 picks one of eight versions of the remark.
        videoComments.saveComment("comment_good_interest_generic_", 1, 8, GetVideoTypeName(videoType), CollaboratorName(), string.Empty, 1);
    }

    public override void generateBadInterestComment()
    {
        videoComments.saveComment("comment_bad_interest_generic_", 1, 8, GetVideoTypeName(videoType), CollaboratorName(), string.Empty, -1);
    }

    public override void generateTooMuchVideosComment()
    {
        videoComments.saveComment("comment_bad_number_videos_generic_", 1, 8, GetVideoTypeName(videoType), string.Empty, string.Empty, -1);
    }

    public override void generateTrendingComments()
    {
        // A stored trend above 75 means 76 or more. Event videos (80) pass and house ones (40)
        // don't. A TAG needs a factor of 0.7, which is roughly 15,850 subscribers.
        if (data.Starting_trending_1 > 75)
        {
            // A max of 0 keeps the literal without a number suffix, and is_interest 0 files the
            // comment under trends.
            videoComments.saveComment(videoType == VideoType.TAG ? "comment_generic_subscribers_trending" : "comment_generic_event_trending", 0, 0, GetVideoTypeName(videoType), string.Empty, string.Empty, 1, 0, VideoComments.CommentExtraInfoType.None);
        }

        if (videoType == VideoType.Interview && collaborator != null)
        {
            // Guests ranked 1 to 13 store 76 or more and are praised. Rank 39 and lower store 24
            // or less and are criticised.
            if (data.Starting_trending_2 > 75)
                videoComments.saveComment("comment_interview_guest_trending", 0, 0, CollaboratorName(), string.Empty, string.Empty, 1, 0, VideoComments.CommentExtraInfoType.None);
            else if (data.Starting_trending_2 < 25)
                videoComments.saveComment("comment_interview_guest_not_trending", 0, 0, CollaboratorName(), string.Empty, string.Empty, -1, 0, VideoComments.CommentExtraInfoType.None);
        }
    }

    public override void generateSpecificComments()
    {
        // with no item to talk about, the audience talks about how well it was made
        if (data.Percent_score >= 0.8f)
        {
            videoComments.saveComment("comment_generic_good_quality_", 1, 3, GetVideoTypeName(videoType), string.Empty, string.Empty, 1);
        }
        else if (data.Percent_score <= 0.3f)
        {
            videoComments.saveComment("comment_generic_bad_quality_", 1, 3, GetVideoTypeName(videoType), string.Empty, string.Empty, -1);
        }
    }

    public override Sprite getItemIconSpecific()
    {
        return GetVideoTypeIcon((long)videoType);
    }
}
