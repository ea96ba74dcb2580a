using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J29 to J33: a video made at the PC and published, its life on the HUD, its details and comments, strikes, cards.
public class VideoTests
{
    const string Menu = "UIController/Extra/CircularMenu/Items/";
    internal const string Games = "UIController/Screens/UIGameCollection(Clone)";
    const string Creativity = "UIController/Screens/UICreativity(Clone)";
    const string Cards = "UIController/Screens/UIVideoCardsGame(Clone)";
    internal const string Editor = "Room/Computer/Monitor/uiScaler/UICreateVideo(Clone)";
    const string Box = "UIController/HUD/UIGame/Videos/Content/Box(Clone)";

    public VideoTests()
    {
        UnityEngine.Random.InitState(12);
    }

    // The PC's menu item of a label
    static string MenuItem(string label)
    {
        for (int i = 0; i < 8; i++)
        {
            if (Play.Text(Menu + "Item" + i + "/Label") == label)
            {
                return Menu + "Item" + i;
            }
        }
        return null;
    }

    static bool Interactable(string path)
    {
        GameObject go = Host.Find(path);
        return go != null && go.GetComponent<Selectable>().IsInteractable();
    }

    // From the collection screen: the set-up of the video with the first resolution and microphone, and its title
    internal static void SetUp(string title)
    {
        Play.Do("click " + Creativity + "/Resolution", "click " + Creativity + "/Resolution/Dropdown List/Item 1: _video_resolution_1",
                "click " + Creativity + "/MicFilter", "click " + Creativity + "/MicFilter/Dropdown List/Item 1: _mic_filter_1",
                "click " + Creativity + "/MicRecording", "click " + Creativity + "/MicRecording/Dropdown List/Item 1: _mic_recording_1",
                "click " + Creativity + "/Next", "type " + Creativity + "/PopupName/Title " + title,
                "click " + Creativity + "/PopupName/Start", "frames 300");
    }

    // The cards game: the first card that can be paid, turn after turn, until it ends
    internal static void PlayCards()
    {
        for (int turn = 0; turn < 10 && Host.Find(Cards) != null; turn++)
        {
            for (int i = 0; i < 4; i++)
            {
                if (Interactable(Cards + "/Cards/Card" + i))
                {
                    Play.Do("click " + Cards + "/Cards/Card" + i, "frames 60");
                    break;
                }
            }
        }
        Play.Do("frames 200");
    }

    // A gaming video from the PC's menu to the editor, with its clips and the first effect on the timeline
    static VideoMaker RecordAndEdit(string title)
    {
        Play.Do("click Room/Computer", "frames 30");
        Play.Do("click " + MenuItem("create_video_gaming"), "frames 100", "click " + Games + "/Record", "frames 500");
        SetUp(title);
        PlayCards();
        Play.Do("drag " + Editor + "/Bin/Clip0 " + Editor + "/Timeline", "drag " + Editor + "/Bin/Clip1 " + Editor + "/Timeline",
                "drag " + Editor + "/EffectsBin/Effect1 " + Editor + "/Timeline");
        return Engine.Get().GetCurrentWorkingVideo(Engine.Get().youtuber.GetID());
    }

    static void RunUntil(VideoMaker video, VideoMaker.EState status, int limit = 20000)
    {
        for (int i = 0; i < limit && video.status != status; i += 10)
        {
            Play.Do("frames 10");
        }
        Assert.Equal(status, video.status);
    }

    // J29: the gaming channel's video: the PC's menu, the owned game, the set-up, the cards game, the edit, publish.
    [Fact]
    public void AGamingVideoIsMadeAtThePCFromTheGameToThePublishedEdit()
    {
        Play.NewGame("Gaming");
        int exceptions = PlayerLoop.exceptionCount;

        Play.Do("click Room/Computer", "frames 30");
        Play.Do("click " + MenuItem("create_video_gaming"), "frames 100");
        Assert.Equal("Minecroft", Play.Text(Games + "/Selected/Name"));
        Assert.Equal("video_type_gameplay (1)", Play.Text(Games + "/Types/Gameplay/Label"));
        Play.Do("click " + Games + "/Record", "frames 500");

        // the set-up (its first time, asking for the camera and microphone, is the tutorial's video)
        SetUp("My first video");

        VideoMaker video = Engine.Get().GetCurrentWorkingVideo(Engine.Get().youtuber.GetID());
        Assert.Equal(VideoMaker.EState.Recording, video.status);
        Assert.Equal("My first video", video.data.Title);
        Assert.Equal(1, video.data.Cam_resolution);
        Assert.Equal(9, video.data.Render_points);
        long bulbs = video.data.Energy_points;
        Assert.Equal(bulbs.ToString(), Play.Text(Cards + "/Bulbs"));

        PlayCards();
        Assert.Equal(VideoMaker.EState.Editing, video.status);
        Assert.Equal(2, video.clips.Count);
        Assert.Null(Host.Find(Cards));

        Assert.False(Interactable(Editor + "/Publish"));
        Play.Do("drag " + Editor + "/Bin/Clip1 " + Editor + "/Timeline", "drag " + Editor + "/Bin/Clip0 " + Editor + "/Timeline/Clip1",
                "drag " + Editor + "/EffectsBin/Effect1 " + Editor + "/Timeline");
        Assert.Equal("2/7", Play.Text(Editor + "/ClipsCount"));
        Assert.NotNull(Host.Find(Editor + "/Timeline/Effects/Effect1"));

        // the scores: the equipment's bonuses, the cards' points, the effect's improvement and the combination of
        // the clips' edit points, weighed by the youtuber's skills
        long script = 4, audio = video.GetMicFilterBonus(1) + video.GetMicDirectionBonus(1), edition = video.data.Puntos_puzzle_edicion;
        foreach (ClipData clip in video.clips)
        {
            script += (clip.card.Skill == 1 ? clip.Skill_points : 0) + (clip.card.Skill2 == 1 ? clip.Skill2_points : 0);
            audio += (clip.card.Skill == 4 ? clip.Skill_points : 0) + (clip.card.Skill2 == 4 ? clip.Skill2_points : 0);
            edition += (clip.card.Skill == 5 ? clip.Skill_points : 0) + (clip.card.Skill2 == 5 ? clip.Skill2_points : 0);
        }
        Play.Do("click " + Editor + "/Publish", "frames 60");

        Assert.True(video.status >= VideoMaker.EState.Rendering);
        Assert.Equal(script, video.data.Score_script);
        Assert.Equal(audio, video.data.Score_audio);
        Assert.Equal(Math.Max(0, edition), video.data.Score_edition);
        YoutuberController me = Engine.Get().youtuber;
        Assert.Equal(video.data.Score_script * me.scripting + video.data.Score_acting * me.acting, video.data.Total_score_contents, 3);
        Assert.Equal(VideoMaker.getAbsoluteScore(video.data), video.data.Absolute_score, 3);
        Assert.True(video.data.Interest > 0);
        Assert.Null(Host.Find(Editor));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J30: the published video's box goes through rendering, uploading, comments and online, and its results go to
    // the channel: views, subscribers, money (once the story lets videos earn) and experience.
    [Fact]
    public void APublishedVideoGoesThroughItsBoxAndRewardsTheChannel()
    {
        Play.NewGame("Gaming");
        int exceptions = PlayerLoop.exceptionCount;
        Engine.Get().narrativa.ShowCPMScreen();
        float money = Engine.Get().Money;
        VideoMaker first = Engine.Get().videoMaker.Find(v => v.data.Title == "My first video");
        VideoMaker video = RecordAndEdit("Rewarded");
        Play.Do("click " + Editor + "/Publish", "frames 2");

        Assert.Equal("_video_state_rendering", Play.Text(Box + "/Rendering"));
        RunUntil(video, VideoMaker.EState.Uploading);
        Play.Do("frames 2");
        Assert.Equal("_video_state_uploading", Play.Text(Box + "/Uploading"));
        RunUntil(video, VideoMaker.EState.Comments);
        Play.Do("frames 2");
        Assert.NotNull(Host.Find(Box + "/Comments"));
        RunUntil(video, VideoMaker.EState.Published);
        Play.Do("frames 600");
        Assert.Equal(video.data.Views.ToString(), Play.Text(Box + "/Views"));
        Assert.True(video.data.Views > 0);

        RunUntil(video, VideoMaker.EState.Ended);
        Play.Do("frames 2");
        Assert.Equal(video.data.Subscribers.ToString(), Play.Text(Box + "/Finished/Subscribers"));
        long views = video.data.Views, subscribers = video.data.Subscribers;
        float earned = video.data.Money;
        Assert.True(subscribers > 0 && earned > 0);

        RunUntil(video, VideoMaker.EState.Finish);
        Play.Do("frames 60");
        DAO.Channel channel = ChannelDAO.getChannel();
        // the tutorial's video counts too if it ended meanwhile; on air, it keeps its box
        bool firstEnded = first.status == VideoMaker.EState.Finish;
        views += firstEnded ? first.data.Views : 0;
        Assert.Equal(views, channel.Views);
        Assert.Equal(subscribers + (firstEnded ? first.data.Subscribers : 0), channel.Subscribers);
        Assert.Equal(money + (int)earned + (firstEnded ? (int)first.data.Money : 0), Engine.Get().Money);
        Assert.True(Engine.Get().youtuber.data.Main_exp > 0);
        Assert.Equal(LocaleManager.formatNumber(views), Play.Text("UIController/HUD/UIGame/Rec/Views"));
        Assert.Null(Host.Find(Box + (firstEnded ? "" : "#2")));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }
}
