using UnityEngine;
using Xunit;

// J34 to J36: the channel screen (HUD's Channel button) with its info, videos, stats and ranking tabs, the networks tab
// and the companies tab.
public class ChannelTests
{
    const string Screen = "UIController/Screens/UIChannel(Clone)/";

    // A video of the player's channel published through the game's own calls (the recording screens are the video
    // pipeline's): made automatically, rendered and uploaded by the hours passing, its comments read, then on air.
    static VideoMaker PublishVideo(string title)
    {
        VideoMaker video = new VideoMakerGaming(VideoMaker.VideoType.Vlog, (int)ChannelDAO.getChannel().Id, Engine.Get().youtuber.GetID());
        video.data.Title = title;
        video.data.Automatic = 1;
        Game.instance.CreateBestVideoTechnology(video);
        Engine.Get().videoMaker.Add(video);
        video.status = VideoMaker.EState.Editing;
        video.NextStep();
        video.finishPublish(Engine.Get().current_day);
        for (int i = 0; i < 100 && video.status != VideoMaker.EState.Comments; i++)
        {
            Play.Do("frames 100");
        }
        video.NextStep();
        Play.Do("frames 1500");
        Assert.Equal(VideoMaker.EState.Published, video.status);
        return video;
    }

    // J34: subscribers, views, earnings, the ranking neighbours and the best video; the last videos, the graph and the
    // full ranking in their tabs.
    [Fact]
    public void TheChannelScreenShowsTheChannelItsVideosGraphAndRanking()
    {
        Play.NewGame();
        PublishVideo("First steps");
        int exceptions = PlayerLoop.exceptionCount;

        Play.Do("click UIController/HUD/UIGame/OptionsBar/Channel", "frames 20");

        Assert.Equal("0", Play.Text(Screen + "Info/subs"));
        Assert.Equal("$0", Play.Text(Screen + "Info/money"));
        Assert.Equal("Marc Plays", Play.Text(Screen + "Info/rankingChannel2"));
        Assert.Equal(ChannelDAO.getRankingChannels().Count.ToString(), Play.Text(Screen + "Info/rankingNumber2"));
        Assert.Equal(ChannelDAO.getRankingChannels()[ChannelDAO.getRankingChannels().Count - 2].Name, Play.Text(Screen + "Info/rankingChannel1"));
        // the best video is the tutorial's
        Assert.Equal("My first video", Play.Text(Screen + "Info/best_video_title"));
        Assert.Equal("video_type_gameplay", Play.Text(Screen + "Info/best_video_type"));

        Play.Do("click " + Screen + "Tabs/Videos", "frames 10");
        Assert.Equal("First steps", Play.Text(Screen + "Videos/Scroll/Content/UIBoxVideo(Clone)/videoName"));

        Play.Do("click " + Screen + "Tabs/Stats", "frames 10");
        Assert.Equal("First steps", Play.Text(Screen + "Stats/Graphic/UIGraphicBar(Clone)#2/videoTitle"));

        Play.Do("click " + Screen + "Tabs/Ranking", "frames 120");
        Transform ranking = Host.Find(Screen + "Ranking/List").transform;
        Assert.Equal(ChannelDAO.getRankingChannels().Count, ranking.childCount);
        Assert.Equal("# 1", ranking.GetChild(0).Find("number").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Marc Plays", ranking.GetChild(ranking.childCount - 1).Find("nombreCanal").GetComponent<UnityEngine.UI.Text>().text);

        Play.Do("click " + Screen + "Close", "frames 10");
        Assert.Null(Host.Find(Screen + "Info"));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }
}
