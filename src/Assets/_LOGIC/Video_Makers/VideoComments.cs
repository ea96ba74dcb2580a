using System.Collections.Generic;
using DAO;
using UnityEngine;

// The comments of a video. While the video is made, the video maker notes what the audience will say about it
// (saveComment); when it goes online they are written to the Video_comment table, filled up with the audience's
// own comments (generateComments). A video's comments take the ids videoId * COMMENT_ID_BLOCK + 1 ... + n.
public class VideoComments
{
    // What a comment teaches the player once he reads it (the hint it unlocks, see UIBoxComments.Anotar):
    // the numbers are the hint ids the collections check.
    public enum CommentExtraInfoType
    {
        None = 0,
        InstrumentGenreAdecuation = 1,
        Utensilio1GastronomiaAdecuation = 2,
        Utensilio2GastronomiaAdecuation = 3,
        VideoTypeAdecuationGameplayNum = 4,
        VideoTypeAdecuationFirstImpressionsDate = 5,
        VideoTypeAdecuationReviewNumGameplays = 6,
        VideoTypeAdecuationTutorialNum = 7,
        VideoTypeAdecuationLiveGamingNum = 8,
        VideoTypeAdecuationProezaNumGameplays = 9,
        VideoTypeAdecuationUnboxingNum = 10,
        VideoTypeAdecuationCoverNum = 19,
        VideoTypeAdecuationOriginalSongNum = 20,
        VideoTypeAdecuationVideoclipNum = 21,
        VideoTypeAdecuationDuetNum = 22,
        VideoTypeAdecuationConsejoCulinarioNum = 23,
        VideoTypeAdecuationConsejoCulinarioNumRecetas = 24,
        VideoTypeAdecuationRecetaNum = 25,
        VideoTypeAdecuationRecetaNumVideos = 26,
        VideoTypeAdecuationKyarabenNum = 27,
        VideoTypeAdecuationKyarabenNumVideos = 28,
        VideoTypeAdecuationSpeedCookNum = 29,
        VideoTypeAdecuationSpeedCookNumVideos = 30,
        VideoTypeAdecuationMenuDegustacionNum = 31,
        VideoTypeAdecuationMenuDegustacionNumVideos = 32,
        VideoTypeAdecuationMenuDegustacionNumCulinarios = 33,
        VideoTypeAdecuationMenuDegustacionNumRecetas = 34,
        VideoTypeAdecuationCocinandoConNum = 35
    }

    public const int MAX_COMMENTS = 5;
    public const long COMMENT_ID_BLOCK = 1000;
    const int NUM_AUDIENCE_LITERALS = 8;

    // Comments that liked or disliked the video, added to its likes and dislikes
    public int comment_likes = 0;
    public int comment_dislikes = 0;

    private Video video;
    private List<Video_comment> noted = new List<Video_comment>();

    public VideoComments(Video _video)
    {
        video = _video;
    }

    public static Video_comments GetVideoComments(long id_video)
    {
        Video_comments comments = new Video_comments();
        if (id_video <= 0)
            return comments;

        comments.FillData(
            delegate (Video_comment o) { return o.Id / COMMENT_ID_BLOCK == id_video; },
            delegate (Video_comment c1, Video_comment c2) { return c1.Id.CompareTo(c2.Id); }
        );
        return comments;
    }

    // literal: the comment's key; when max > 0 a number between min and max is added to it, to pick one of its
    // versions. karma: > 0 the commenter liked it, < 0 he didn't. is_interest: -1 (the default) or 1 the comment
    // is about the video's interest, 0 it is about trends.
    public void saveComment(string literal, int min, int max, string param1, string param2, string param3, int karma, int is_interest = -1, CommentExtraInfoType extra_info = CommentExtraInfoType.None)
    {
        Video_comment comment = new Video_comment();
        comment.Comment = max > 0 ? literal + Random.Range(min, max + 1) : literal;
        comment.Param1 = param1 ?? string.Empty;
        comment.Param2 = param2 ?? string.Empty;
        comment.Param3 = param3 ?? string.Empty;
        comment.Karma = karma;
        comment.Is_interest = is_interest != 0 ? 1 : 0;
        comment.Extra_info = extra_info.ToString();

        // the same remark only once
        if (noted.Exists(c => c.Comment.StartsWith(literal) && c.Param1 == comment.Param1 && c.Param2 == comment.Param2 && c.Param3 == comment.Param3))
            return;

        noted.Add(comment);
    }

    // Writes the video's comments: the noted ones first (those that teach something before the others), then the
    // audience's, liking the video as often as its like ratio says. Returns how many of them liked it.
    public int generateComments()
    {
        Database.DeleteWhere<Video_comment>(o => o.Id / COMMENT_ID_BLOCK == video.Id);

        List<Video_comment> comments = new List<Video_comment>();
        comments.AddRange(noted.FindAll(c => c.Extra_info != CommentExtraInfoType.None.ToString()));
        comments.AddRange(noted.FindAll(c => c.Extra_info == CommentExtraInfoType.None.ToString()));
        if (comments.Count > MAX_COMMENTS)
            comments.RemoveRange(MAX_COMMENTS, comments.Count - MAX_COMMENTS);

        string video_type = VideoMaker.GetVideoTypeName(video.Video_type);
        while (comments.Count < MAX_COMMENTS)
        {
            Video_comment comment = new Video_comment();
            bool likes = Random.Range(0f, 1f) < video.Like_ratio;
            comment.Comment = (likes ? "comment_audience_good_" : "comment_audience_bad_") + Random.Range(1, NUM_AUDIENCE_LITERALS + 1);
            comment.Param1 = video_type;
            comment.Param2 = video.Title ?? string.Empty;
            comment.Param3 = string.Empty;
            comment.Karma = likes ? 1 : -1;
            comment.Is_interest = 0;
            comment.Extra_info = CommentExtraInfoType.None.ToString();
            comments.Add(comment);
        }

        List<long> commenters = new List<long>();
        long next_id = video.Id * COMMENT_ID_BLOCK + 1;
        foreach (Video_comment comment in comments)
        {
            Youtuber commenter = YoutuberDAO.GetRandomOtherYoutuber(video.Id_youtuber);
            if (commenter == null)
                break;

            // one comment per commenter while there are enough of them
            for (int tries = 0; tries < 3 && commenters.Contains(commenter.Id); tries++)
            {
                commenter = YoutuberDAO.GetRandomOtherYoutuber(video.Id_youtuber);
            }
            commenters.Add(commenter.Id);

            comment.Id = next_id++;
            comment.Id_user = commenter.Id;
            comment.Save();
        }

        noted.Clear();
        LoadComments();
        return comment_likes;
    }

    public void LoadComments()
    {
        comment_likes = 0;
        comment_dislikes = 0;
        foreach (Video_comment comment in GetVideoComments(video.Id))
        {
            if (comment.Karma > 0)
                comment_likes++;
            else if (comment.Karma < 0)
                comment_dislikes++;
        }
    }
}
