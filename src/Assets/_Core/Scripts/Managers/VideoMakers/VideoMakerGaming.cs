/*
 * Scores and comments a gaming-channel video made about one game. The constructor stores the game,
 * platform and genre ids in data.Extra_id, Extra_id2 and Extra_id3, and LoadSpecific rebuilds the
 * objects from those ids, so later steps rely on the saved ids. getInterestSpecific picks an
 * interest for the video type from how many videos of that type and how many gameplays the channel
 * already made with the game, saves a matching comment, then scales by the game's rating. The
 * game's and platform's trending give the starting trending values, and RetroAlimentarTrending
 * feeds the views back into the game. The talent and channel modifiers it overrides return 1.
 */
using DAO;
using UnityEngine;

// A video of the gaming channel: one of the games owned, picked in the collection. The game's trending and rating,
// its genre (the audience it aims at) and its platform's trending decide how it does.
public sealed class VideoMakerGaming : VideoMaker
{
    /// <summary>
    /// SaveSpecific does not write these three fields. LoadSpecific restores them from the Extra
    /// ids and leaves a field unchanged when its id is 0 or less.
    /// </summary>
    public Gaming_game game = null;
    public Gaming_genre genre = null;
    public Gaming_platform platform = null;

    //-----------------------
    //	Interest of each video type
    //-----------------------
    const int GAMEPLAY_INT_MAX = 80;
    /// <summary>
    /// Gameplay interest falls from the max toward this value as the game's gameplays near the
    /// per-item limit (see RepeatedInterest).
    /// </summary>
    const int GAMEPLAY_INT_MIN = 55;

    // First impressions: good while the game is new
    const float FIRST_IMPRESSIONS_DAYS = 15f;
    const int FIRST_IMPRESSIONS_INT_MAX = 100;
    const int FIRST_IMPRESSIONS_INT_MIN = 70;
    /// <summary>
    /// Used only after FIRST_IMPRESSIONS_DAYS; from here interest falls toward REPEATED_INT_MIN
    /// over two more such periods.
    /// </summary>
    const int FIRST_IMPRESSIONS_INT_OLD = 40;

    // Review: better once the game has been played on the channel
    const int REVIEW_INT_BASE = 40;
    const int REVIEW_INT_PLAYED = 70;
    /// <summary>
    /// Only up to three gameplays count, so a review tops out at 70 + 3 × 10 = 100.
    /// </summary>
    const int REVIEW_BONUS_PER_GAMEPLAY = 10;

    // Tutorial: the genres that are hard to learn want them more
    const int TUTORIAL_INT_HARD_GENRE = 80;
    /// <summary>
    /// Also the floor for hard genres, so an easy-genre tutorial stays at 50 until the limit is
    /// reached.
    /// </summary>
    const int TUTORIAL_INT_EASY_GENRE = 50;

    // Live gaming with friends: the more famous the friend, the better
    const int LIVE_INT_MAX = 100;
    /// <summary>
    /// The live value is halved later, before the collaborator bonus is added.
    /// </summary>
    const int LIVE_INT_MIN = 70;

    // Proeza: only after playing the game a lot
    const int PROEZA_GAMEPLAYS_NEEDED = 2;
    const int PROEZA_INT_PLAYED = 90;
    /// <summary>
    /// A partly played game adds 15 per gameplay, so one gameplay gives 45.
    /// </summary>
    const int PROEZA_INT_NOT_PLAYED = 30;

    /// <summary>
    /// The game's hype is added to this, capped at 100.
    /// </summary>
    const int UNBOXING_INT_FIRST = 90;

    const int REPEATED_INT_MAX = 35;
    /// <summary>
    /// Values used once a type reaches its per-item limit. RepeatedInterest goes from 35 at the
    /// limit down to 10 two videos later.
    /// </summary>
    const int REPEATED_INT_MIN = 10;

    #region constructors

    public VideoMakerGaming() { }

    public VideoMakerGaming(VideoType vType, int id_chanel, long yt_id)
        : base(vType, id_chanel, yt_id)
    { }

    public VideoMakerGaming(VideoType vType, int id_chanel, long yt_id, Gaming_game _game)
        : this(vType, id_chanel, yt_id)
    {
        channelType = ChannelDAO.ChannelType.Gaming;
        status = EState.None;

        // The ids must be in data before loadTarget runs, because loadTarget looks the genre up by
        // Extra_id3.
        game = _game;
        if (game != null)
        {
            data.Extra_id = game.Id;
            data.Extra_id2 = game.Id_platform;
            data.Extra_id3 = game.Id_genre;
            platform = GamingPlatformDAO.GetPlatformById(game.Id_platform);
            genre = DAOExcel.Gaming_genre.getByid(game.Id_genre);
        }

        // Copies the genre's audience targets into data. Without a game, Extra_id3 is not set here
        // and the targets may stay as they were.
        loadTarget();

        data.Id_youtuber = yt_id;
        youtuber = YoutuberDAO.GetYoutuber(data.Id_youtuber);
        // Built last, so the comments object gets data already filled with the game ids and the
        // youtuber.
        videoComments = new VideoComments(data);
    }
    #endregion

    /// <summary>
    /// Nothing extra is saved; the game, platform and genre ids already live in data's Extra ids.
    /// </summary>
    public override void SaveSpecific()
    {
    }

    public override void LoadSpecific()
    {
        // An id of 0 or less means none.
        if (data.Extra_id > 0)
        {
            game = GamingGameLibraryDAO.GetGameForID(data.Extra_id);
        }
        if (data.Extra_id2 > 0)
        {
            platform = GamingPlatformDAO.GetPlatformById(data.Extra_id2);
        }
        if (data.Extra_id3 > 0)
        {
            genre = DAOExcel.Gaming_genre.getByid(data.Extra_id3);
        }
    }

    string GameName()
    {
        return game != null ? game.Name : string.Empty;
    }

    string PlatformName()
    {
        return platform != null ? GamingGameLibraryDAO.getConsoleFullName(platform.Name) : string.Empty;
    }

    bool IsHardGenre()
    {
        // Reads the genre from Extra_id3 cast to the library's genre enum, not from the genre
        // field, so it does not depend on the genre lookup having succeeded.
        GamingGameLibraryDAO.GamingGameGenre g = (GamingGameLibraryDAO.GamingGameGenre)data.Extra_id3;
        return g == GamingGameLibraryDAO.GamingGameGenre.RPG ||
            g == GamingGameLibraryDAO.GamingGameGenre.Strategy ||
            g == GamingGameLibraryDAO.GamingGameGenre.Simulation ||
            g == GamingGameLibraryDAO.GamingGameGenre.Puzzle ||
            g == GamingGameLibraryDAO.GamingGameGenre.GraphicalAdventure;
    }

    // What the comments already taught about a video type with a game: 1 good idea, -1 bad idea, 0 unknown
    public static int getVideoComboAdequation(VideoType vType, long id_item)
    {
        Video_type vt = GetVideoTypeDAO(vType);
        // An unknown video type has no verdict.
        if (vt == null)
            return 0;

        long video_num_max = vt.Max_videos_per_item;
        long id_channel = ChannelDAO.getChannel().Id;
        // Counts are per channel and per game; num_gameplays feeds the Review and Proeza rules.
        int num_videos = ChannelDAO.GetNumberVideosDone(id_channel, (int)id_item, vType);
        int num_gameplays = ChannelDAO.GetNumberVideosDone(id_channel, (int)id_item, VideoType.Gameplay);

        VideoComments.CommentExtraInfoType hint = VideoComments.CommentExtraInfoType.None;
        // Base rule: a type is a good idea while the game has fewer than Max_videos_per_item
        // videos of it. Some types add a condition with &=.
        bool good = num_videos < video_num_max;

        switch (vType)
        {
            case VideoType.Gameplay:
                hint = VideoComments.CommentExtraInfoType.VideoTypeAdecuationGameplayNum;
                break;
            case VideoType.FirstImpressions:
                hint = VideoComments.CommentExtraInfoType.VideoTypeAdecuationFirstImpressionsDate;
                Gaming_game g = GamingGameLibraryDAO.GetGameForID(id_item);
                // Example: a game launched on day 100 still counts on day 115 (15 days) but not on
                // day 116.
                good &= g != null && Engine.Get().current_day - g.Launch_date <= FIRST_IMPRESSIONS_DAYS;
                break;
            case VideoType.Review:
                hint = VideoComments.CommentExtraInfoType.VideoTypeAdecuationReviewNumGameplays;
                good &= num_gameplays > 0;
                break;
            case VideoType.Tutorial:
                hint = VideoComments.CommentExtraInfoType.VideoTypeAdecuationTutorialNum;
                break;
            case VideoType.Live_GamingWFriends:
                hint = VideoComments.CommentExtraInfoType.VideoTypeAdecuationLiveGamingNum;
                break;
            case VideoType.Proeza:
                hint = VideoComments.CommentExtraInfoType.VideoTypeAdecuationProezaNumGameplays;
                good &= num_gameplays >= PROEZA_GAMEPLAYS_NEEDED;
                break;
            case VideoType.Game_Unboxing:
                hint = VideoComments.CommentExtraInfoType.VideoTypeAdecuationUnboxingNum;
                break;
        }

        // Types outside the switch get no hint, so they return 0.
        if (hint == VideoComments.CommentExtraInfoType.None)
            return 0;

        // The verdict is shown only when existsHint finds a hint of that type with the matching
        // sign; otherwise 0 hides it.
        if (good && ChannelDAO.existsHint((int)hint, 1, UICommentBox.CommentHintType.Video))
            return 1;
        if (!good && ChannelDAO.existsHint((int)hint, -1, UICommentBox.CommentHintType.Video))
            return -1;
        return 0;
    }

    // interest once the video has been made num_videos times already with the game
    float RepeatedInterest(int num_videos, long num_max, float max, float min)
    {
        // A limit of 0 or less is treated as 1, so the division below never divides by zero.
        if (num_max <= 0)
            num_max = 1;
        // Below the limit, interest goes linearly from max toward min. Example: a gameplay with
        // limit 4 and 2 done gives Lerp(80, 55, 0.5) = 67.5.
        if (num_videos < num_max)
            return Mathf.Lerp(max, min, num_videos / (float)num_max);
        // At or past the limit: 35 at the limit, 22.5 one video later, then 10 from two later on,
        // because Mathf.Lerp clamps its factor to 0..1.
        return Mathf.Lerp(REPEATED_INT_MAX, REPEATED_INT_MIN, (num_videos - num_max) / 2f);
    }

    public override float getInterestSpecific()
    {
        // Without a game there is nothing to score, so 50 is returned before any comment or rating
        // scaling.
        if (game == null)
        {
            Debug.LogError("VideoMakerGaming.getInterestSpecific: video of the gaming channel without a game");
            return 50f;
        }

        float interest = 50f;
        long num_max = vTypeDAO.Max_videos_per_item;
        int num_videos = ChannelDAO.GetNumberVideosDone(data.Id_channel, (int)game.Id, videoType);
        int num_gameplays = ChannelDAO.GetNumberVideosDone(data.Id_channel, (int)game.Id, VideoType.Gameplay);
        string type_name = GetVideoTypeName(videoType);
        string game_name = GameName();
        // Uses the same switch point as RepeatedInterest, so each "too much" comment goes with the
        // steep drop.
        bool repeated = num_videos >= num_max;

        switch (videoType)
        {
            case VideoType.Gameplay:
                interest = RepeatedInterest(num_videos, num_max, GAMEPLAY_INT_MAX, GAMEPLAY_INT_MIN);
                if (repeated)
                    videoComments.saveComment("comment_gaming_bad_too_much_gameplays_", 1, 3, type_name, game_name, string.Empty, -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationGameplayNum);
                else
                    videoComments.saveComment("comment_gaming_good_gameplay_", 1, 3, type_name, game_name, string.Empty, 1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationGameplayNum);
                break;

            case VideoType.FirstImpressions:
                // Clamped at 0, so a launch date after the current day counts as brand new.
                float days_launched = Mathf.Max(0f, Engine.Get().current_day - game.Launch_date);
                if (repeated)
                {
                    interest = REPEATED_INT_MIN;
                    videoComments.saveComment("comment_gaming_bad_too_much_first_impressions_", 1, 3, type_name, game_name, string.Empty, -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationFirstImpressionsDate);
                }
                else if (days_launched <= FIRST_IMPRESSIONS_DAYS)
                {
                    // Example: 6 days after launch gives Lerp(100, 70, 0.4) = 88.
                    interest = Mathf.Lerp(FIRST_IMPRESSIONS_INT_MAX, FIRST_IMPRESSIONS_INT_MIN, days_launched / FIRST_IMPRESSIONS_DAYS);
                    videoComments.saveComment("comment_gaming_good_first_impressions_", 1, 3, type_name, game_name, string.Empty, 1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationFirstImpressionsDate);
                }
                else
                {
                    // Example: 30 days gives Lerp(40, 10, 15 / 30) = 25; from 45 days on it stays
                    // at 10.
                    interest = Mathf.Lerp(FIRST_IMPRESSIONS_INT_OLD, REPEATED_INT_MIN, (days_launched - FIRST_IMPRESSIONS_DAYS) / (2f * FIRST_IMPRESSIONS_DAYS));
                    videoComments.saveComment("comment_gaming_bad_old_first_impressions_", 1, 3, type_name, game_name, string.Empty, -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationFirstImpressionsDate);
                }
                break;

            case VideoType.Review:
                if (repeated)
                {
                    interest = REPEATED_INT_MIN;
                    videoComments.saveComment("comment_gaming_bad_too_much_reviews_", 1, 3, type_name, game_name, string.Empty, -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationReviewNumGameplays);
                }
                else if (num_gameplays > 0)
                {
                    // Example: two gameplays give 70 + 20 = 90; three or more give 100.
                    interest = REVIEW_INT_PLAYED + Mathf.Min(num_gameplays, 3) * REVIEW_BONUS_PER_GAMEPLAY;
                    videoComments.saveComment("comment_gaming_good_review_", 1, 3, type_name, game_name, GetVideoTypeName(VideoType.Gameplay), 1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationReviewNumGameplays);
                }
                else
                {
                    interest = REVIEW_INT_BASE;
                    videoComments.saveComment("comment_gaming_bad_review_not_played_", 1, 3, type_name, game_name, GetVideoTypeName(VideoType.Gameplay), -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationReviewNumGameplays);
                }
                break;

            case VideoType.Tutorial:
                // Hard genres start at 80 and fall to 50. Easy genres have the same max and min,
                // so they stay at 50 until repeated.
                interest = RepeatedInterest(num_videos, num_max, IsHardGenre() ? TUTORIAL_INT_HARD_GENRE : TUTORIAL_INT_EASY_GENRE, TUTORIAL_INT_EASY_GENRE);
                if (repeated)
                    videoComments.saveComment("comment_gaming_bad_too_much_tutorials_", 1, 3, type_name, game_name, string.Empty, -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationTutorialNum);
                else
                    videoComments.saveComment(IsHardGenre() ? "comment_gaming_good_tutorial_" : "comment_gaming_easy_tutorial_", 1, 3, type_name, game_name, GamingGameLibraryDAO.getGenreName((GamingGameLibraryDAO.GamingGameGenre)data.Extra_id3), IsHardGenre() ? 1 : -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationTutorialNum);
                break;

            case VideoType.Live_GamingWFriends:
                // 51 with no collaborator makes the bonus 0. A rank-1 friend adds 50, and rank 51
                // or worse adds nothing.
                int collaborator_ranking = 51;
                string collaborator_name = string.Empty;
                if (collaborator != null)
                {
                    collaborator_ranking = YoutuberDAO.GetRanking(collaborator.data);
                    collaborator_name = collaborator.name;
                }
                float collaborator_modifier = Mathf.Max(0, 51 - collaborator_ranking);

                interest = RepeatedInterest(num_videos, num_max, LIVE_INT_MAX, LIVE_INT_MIN);
                // Example: a first live (100) with a rank-11 friend gives 100 / 2 + 40 = 90.
                // Before the rating factor the result is at most 100.
                interest = interest / 2f + collaborator_modifier;
                if (repeated)
                    videoComments.saveComment("comment_gaming_bad_too_much_live_", 1, 3, type_name, game_name, collaborator_name, -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationLiveGamingNum);
                else
                    videoComments.saveComment("comment_gaming_good_live_", 1, 3, type_name, game_name, collaborator_name, 1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationLiveGamingNum);
                break;

            case VideoType.Proeza:
                if (repeated)
                {
                    interest = REPEATED_INT_MIN;
                    videoComments.saveComment("comment_gaming_bad_too_much_proezas_", 1, 3, type_name, game_name, string.Empty, -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationProezaNumGameplays);
                }
                else if (num_gameplays >= PROEZA_GAMEPLAYS_NEEDED)
                {
                    interest = PROEZA_INT_PLAYED;
                    videoComments.saveComment("comment_gaming_good_proeza_", 1, 3, type_name, game_name, GetVideoTypeName(VideoType.Gameplay), 1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationProezaNumGameplays);
                }
                else
                {
                    // No gameplays give 30, one gives 45.
                    interest = PROEZA_INT_NOT_PLAYED + num_gameplays * 15;
                    videoComments.saveComment("comment_gaming_bad_proeza_not_played_", 1, 3, type_name, game_name, GetVideoTypeName(VideoType.Gameplay), -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationProezaNumGameplays);
                }
                break;

            case VideoType.Game_Unboxing:
                if (repeated)
                {
                    interest = REPEATED_INT_MIN;
                    videoComments.saveComment("comment_gaming_bad_unboxing_repeated_", 1, 3, type_name, game_name, string.Empty, -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationUnboxingNum);
                }
                else
                {
                    // a new game the audience waits for: its hype (0-10) adds
                    interest = Mathf.Min(100f, UNBOXING_INT_FIRST + game.Hype);
                    videoComments.saveComment("comment_gaming_good_unboxing_", 1, 3, type_name, game_name, string.Empty, 1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationUnboxingNum);
                }
                break;

            default:
                // Non-gaming types keep the starting 50 and still get the rating factor.
                Debug.LogError("VideoMakerGaming.getInterestSpecific: " + videoType + " is not a gaming video");
                break;
        }

        // a well rated game (0-10) keeps all its interest, a bad one loses up to 40%
        interest *= 0.6f + 0.04f * Mathf.Clamp(game.Rating, 0f, 10f);

        // Example for the rating factor: rating 5 multiplies by 0.6 + 0.2 = 0.8, so 90 becomes 72.
        if (interest < 0)
            interest = 0;
        return interest;
    }

    public override void loadTarget()
    {
        // An unknown Extra_id3 leaves genre and the four audience targets unchanged.
        Gaming_genre target_genre = DAOExcel.Gaming_genre.getByid(data.Extra_id3);
        if (target_genre != null)
        {
            genre = target_genre;
            data.Target_knowledge_entertainment = genre.Target_know_entertain;
            data.Target_serious_humour = genre.Target_serious_humor;
            data.Target_age = genre.Target_age;
            data.Target_sex = genre.Target_sex;
        }
    }

    float TrendingMult()
    {
        // The balance value is a percentage: 100 leaves trending unchanged, 150 multiplies it by
        // 1.5.
        return DAOExcel.Game_balance.videomaker_trending_game_mult.Value / 100.0f;
    }

    public override void loadBaseTrending(float current_time)
    {
        // Trending of the game, with its rating
        float game_start_tr = 50f;
        if (game != null)
        {
            // The game is looked up in the library again, so its current trending is used; if the
            // lookup fails, the held copy is kept.
            Gaming_game current = GamingGameLibraryDAO.GetGameForID(game.Id);
            if (current != null)
                game = current;

            game_start_tr = game.Trending_current;
            // Averages the current trending with a rating score of 30 + 7 × rating. Example:
            // trending 60 and rating 8 give (60 + 86) / 2 = 73, which is then scaled and truncated
            // to long.
            game_start_tr += 30f + game.Rating * 10f * 0.7f;
            game_start_tr /= 2;
        }
        data.Starting_trending_1 = (long)(game_start_tr * TrendingMult());

        // Trending of the platform it is played on
        float platform_tr = 50f;
        // Looked up from Extra_id2 when it is not set yet; without a platform the neutral 50 is
        // used.
        if (platform == null && data.Extra_id2 > 0)
            platform = GamingPlatformDAO.GetPlatformById(data.Extra_id2);
        if (platform != null)
        {
            platform_tr = Mathf.Clamp(GamingGameLibraryDAO.getConsoleTrending(platform, current_time) * 100f, 0f, 100f);
        }
        data.Starting_trending_2 = (long)(platform_tr * TrendingMult());
    }

    public override float loadSpecificTrending(float current_date)
    {
        float t = 100f;

        if (game != null)
        {
            Gaming_game current = GamingGameLibraryDAO.GetGameForID(game.Id);
            if (current != null)
                game = current;

            t = game.Trending_current;
        }

        // Interest scales trending between 30% at interest 0 and 100% at interest 100. Example:
        // trending 60 with interest 50 gives 60 × 0.65 = 39 before the balance multiplier. Without
        // a game the base is 100.
        t *= (0.3f + 0.7f * (data.Interest / 100f));
        t *= TrendingMult();

        return t;
    }

    // The gaming channel has no skill of its own nor balance multiplier: its talents open video types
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

    // The views of the video push the game's trending
    public override void RetroAlimentarTrending()
    {
        if (game != null)
        {
            // The field is replaced by the library's copy; if that lookup returns null, the field
            // becomes null and nothing is fed back.
            game = GamingGameLibraryDAO.GetGameForID(game.Id);

            if (game != null)
            {
                // One million views add 1 point. Trending_current is clamped to 0..100, while
                // Trending_date_change gets the same amount unclamped; the game is saved at once.
                float data_views = (float)data.Views / 1000000f;
                game.Trending_current += data_views;
                game.Trending_current = Mathf.Clamp(game.Trending_current, 0, 100);
                game.Trending_date_change += data_views;
                game.Save();
            }
        }
    }

    protected override void setVideoCompanyRewards()
    {
        if (game == null)
        {
            Debug.LogError("VideoMakerGaming: video of the gaming channel without a game");
            return;
        }

        // A company id of 0 or less means no company action is recorded.
        if (game.Id_company > 0)
        {
            CompanyDAO.SetCompanyAction(CompanyDAO.CompanyAction.RecordVideo, (int)game.Id_company);
        }
    }

    public override void generateGoodInterestComment()
    {
        if (game != null)
        {
            videoComments.saveComment("comment_good_interest_gaming_", 1, 8, GetVideoTypeName(videoType), game.Name, string.Empty, 1);
        }
    }

    public override void generateBadInterestComment()
    {
        if (game != null)
        {
            videoComments.saveComment("comment_bad_interest_gaming_", 1, 8, GetVideoTypeName(videoType), game.Name, string.Empty, -1);
        }
    }

    public override void generateTooMuchVideosComment()
    {
        if (game != null)
        {
            videoComments.saveComment("comment_bad_number_videos_gaming_", 1, 8, GetVideoTypeName(videoType), game.Name, string.Empty, -1);
        }
    }

    public override void generateTrendingComments()
    {
        // Compares the scaled platform trending: above 90 it is praised; below 50 it is criticized
        // only once the channel has 5 or more videos.
        if (data.Starting_trending_2 > 90)
        {
            videoComments.saveComment("comment_gaming_platform_trending", 0, 0, PlatformName(), string.Empty, string.Empty, 1, 0, VideoComments.CommentExtraInfoType.None);
        }
        else if (data.Starting_trending_2 < 50 && GetVideosDone(data.Id_channel).Count >= 5)
        {
            videoComments.saveComment("comment_gaming_platform_not_trending", 0, 0, PlatformName(), string.Empty, string.Empty, -1, 0, VideoComments.CommentExtraInfoType.None);
        }

        // The game's thresholds are 75 and 25, with no video-count condition.
        if (data.Starting_trending_1 > 75)
        {
            videoComments.saveComment("comment_gaming_game_trending", 0, 0, GameName(), string.Empty, string.Empty, 1, 0, VideoComments.CommentExtraInfoType.None);
        }
        else if (data.Starting_trending_1 < 25)
        {
            videoComments.saveComment("comment_gaming_game_not_trending", 0, 0, GameName(), string.Empty, string.Empty, -1, 0, VideoComments.CommentExtraInfoType.None);
        }
    }

    public override void generateSpecificComments()
    {
        if (game == null)
            return;

        // what the audience thinks of the game itself
        if (game.Rating >= 8)
        {
            videoComments.saveComment("comment_gaming_good_game_", 1, 3, GetVideoTypeName(videoType), game.Name, string.Empty, 1);
        }
        else if (game.Rating <= 4)
        {
            videoComments.saveComment("comment_gaming_bad_game_", 1, 3, GetVideoTypeName(videoType), game.Name, string.Empty, -1);
        }
    }

    public override Sprite getItemIconSpecific()
    {
        if (game != null)
        {
            // The icon comes from the game's genre id; without a game there is none.
            return GamingGameLibraryDAO.GetGenereSprite(game.Id_genre);
        }
        return null;
    }
}
