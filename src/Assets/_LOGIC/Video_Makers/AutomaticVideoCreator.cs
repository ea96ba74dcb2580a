using UnityEngine;

// Makes the content of a video nobody recorded or edited by hand: a collaborator's video, or the player's when he
// leaves it to be done automatically. The clips and the scores come from the skills of the youtuber making it
// (VideoMaker.SetScoreVideoAutomatic); the video is then ready to be published.
public class AutomaticVideoCreator
{
    public VideoMaker video;

    public AutomaticVideoCreator(VideoMaker _video)
    {
        video = _video;

        video.SetScoreVideoAutomatic();
        video.data.Absolute_score = VideoMaker.getAbsoluteScore(video.data);

        if (string.IsNullOrEmpty(video.data.Title))
        {
            int num = VideoMaker.GetVideosDone(video.data.Id_channel).FindAll(v => v.Video_type == video.data.Video_type).Count + 1;
            video.data.Title = VideoMaker.GetVideoTypeName(video.videoType) + " #" + num;
        }

        Debug.Log("AutomaticVideoCreator: video " + video.data.Title + " of youtuber " + video.data.Id_youtuber + " made, score " + video.data.Absolute_score);
    }

    // The video of an event whose recording the player bought (his concert, his cooking challenge), made at its end as
    // the automatic videos are, with none of the house's equipment (as an event's vlog, TPlayer.RecordVLog) and to be
    // rendered on the player's PC; like a collaborator's video, it waits for the player to publish it
    public static void MakeRecordedAtEvent(VideoMaker video)
    {
        video.data.Automatic = 1;
        video.CreateVideo(1, UIController.instance.pc_group_selected, -1, -1, -1, -1);
        Engine.Get().videoMaker.Add(video);
        while (video.status != VideoMaker.EState.Pending)
        {
            video.NextStep();
        }
        video.readyToPublish();
    }
}
