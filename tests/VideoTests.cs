using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J29 to J33: a video made at the PC and published, its life on the HUD, its details and comments, strikes, cards.
public class VideoTests : IDisposable
{
    const string Menu = "UIController/Extra/CircularMenu/Items/";
    internal const string Games = "UIController/Screens/UIGameCollection(Clone)";
    const string Creativity = "UIController/Screens/UICreativity(Clone)";
    const string Cards = "UIController/Screens/UIVideoCardsGame(Clone)";
    internal const string Editor = "Room/Computer/Monitor/uiScaler/UICreateVideo(Clone)";
    const string Box = "UIController/HUD/UIGame/Videos/Content/Box(Clone)";
    const string Songs = "UIController/Screens/UIMusicCollection(Clone)";
    const string CreativityMusic = "UIController/Screens/UICreativityMusic(Clone)";
    const string Recipes = "UIController/Screens/UICookingCollection(Clone)";

    public VideoTests()
    {
        // xUnit makes a new instance for each test, so every test starts from the same seed.
        Play.Seed(12);
    }

    // The channels a test bought stay bought for no other test: the store starts afresh
    public void Dispose()
    {
        // xUnit calls Dispose after each test; the field is static and non-public, hence the
        // reflection to set it to null.
        typeof(Purchaser).GetField("_instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
    }

    // The PC's menu item of a label
    static string MenuItem(string label)
    {
        // Only the first eight items are looked at; null when none of them has the label.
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
        // A missing object counts as not interactable instead of throwing.
        return go != null && go.GetComponent<Selectable>().IsInteractable();
    }

    // From the collection screen: the set-up of the video with the first resolution and microphone, and its title
    internal static void SetUp(string title, string Creativity = Creativity)
    {
        // Unity's Dropdown names each item "Item <index>: <text>", so these paths hold the
        // option's text as well as its index. The 300 frames let the cards game come up.
        Play.Do("click " + Creativity + "/Resolution", "click " + Creativity + "/Resolution/Dropdown List/Item 1: Low resolution",
                "click " + Creativity + "/MicFilter", "click " + Creativity + "/MicFilter/Dropdown List/Item 1: No filter",
                "click " + Creativity + "/MicRecording", "click " + Creativity + "/MicRecording/Dropdown List/Item 1: Monodirectional",
                "click " + Creativity + "/Next", "type " + Creativity + "/PopupName/Title " + title,
                "click " + Creativity + "/PopupName/Start", "frames 300");
    }

    // The cards game: the first card that can be paid (a copyrighted one first, if asked), turn after turn
    internal static void PlayCards(bool copyright = false)
    {
        // At most 10 turns; the loop ends as soon as the cards screen is gone.
        for (int turn = 0; turn < 10 && Host.Find(Cards) != null; turn++)
        {
            int pick = -1;
            for (int i = 3; i >= 0; i--)
            {
                if (Interactable(Cards + "/Cards/Card" + i) && (pick < 0 || (copyright && Host.Find(Cards + "/Cards/Card" + i + "/Copyright") != null)))
                {
                    pick = i;
                }
            }
            Play.Do("click " + Cards + "/Cards/Card" + pick, "frames 60");
        }
        // The frames after the last turn let the editor open on the PC.
        Play.Do("frames 200");
    }

    // A video (gaming, unless told) from the PC's menu to the editor, with its clips and the first effect on the
    // timeline; of the collection's game named, if given
    internal static VideoMaker RecordAndEdit(string title, bool copyright = false, string item = "Create a gaming video", string collection = Games, string creativity = Creativity, string game = null)
    {
        Play.Do("click Room/Computer", "frames 30");
        // The label decides the channel's item, so this holds however the PC's menu orders its
        // items.
        Play.Do("click " + MenuItem(item), "frames 100");
        if (game != null)
        {
            Play.Do("click " + collection + "/Games/" + game, "frames 10");
        }
        Play.Do("click " + collection + "/Record", "frames 500");
        SetUp(title, creativity);
        PlayCards(copyright);
        Play.Do("drag " + Editor + "/Bin/Clip0 " + Editor + "/Timeline", "drag " + Editor + "/Bin/Clip1 " + Editor + "/Timeline",
                "drag " + Editor + "/EffectsBin/Effect1 " + Editor + "/Timeline");
        // Read while the video is still in the editor, before the caller publishes it.
        return Engine.Get().GetCurrentWorkingVideo(Engine.Get().youtuber.GetID());
    }

    // The popups that come up meanwhile (a friend's invitation, a level-up) are put away, the tutorial's read
    static void ClosePopups()
    {
        UIController ui = UIController.instance;
        // All popups hidden first, then the rival's and the mini-stories' put away without their
        // out effect, then the queue cleared so none of them comes back.
        ui.HideAllPopups();
        ui.popRival.OutSilent();
        ui.popMiniHistorias.OutSilent();
        ui.queuePopups.Clear();
        // At most five tutorial popups, 30 frames each, so a chain of them is read through.
        for (int i = 0; i < 5 && Host.Find("UIController/Tutorial/UITutorial/Popup/OK") != null; i++)
        {
            Play.Do("click UIController/Tutorial/UITutorial/Popup/OK", "frames 30");
        }
        Play.Do("frames 2");
    }

    // A finished video of the youtuber's waiting to be published (an event's recording): his own menu offers it, its
    // result screen publishes it, and it goes through rendering, uploading and comments to online
    internal static void PublishFromTheYoutubersMenu(VideoMaker video)
    {
        // The 60 frames let the scene settle before the youtuber is clicked for his menu.
        Play.Do("frames 60", "click Youtuber_Marc");
        Assert.Equal("Publish the recorded video", Play.Text(Menu + "Item0/Label"));
        Play.Do("click " + Menu + "Item0", "frames 30", "click UIController/Screens/UIResultadoVideo(Clone)/Publish", "frames 30");
        RunUntil(video, VideoMaker.EState.Published);
    }

    // The menu of the video's box on the HUD, and its item of a label
    static void BoxMenu(string label)
    {
        // Popups are cleared first so none lies over the box when it is clicked.
        ClosePopups();
        Play.Do("click " + Box + "/Button", "frames 5");
        Play.Do("click " + MenuItem(label), "frames 30");
    }

    internal static void RunUntil(VideoMaker video, VideoMaker.EState status, int limit = 20000)
    {
        // i counts frames, 10 at a time: the default 20000 is 2000 steps. The assertion after the
        // loop reports the status reached when time runs out.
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
        Play.Do("click " + MenuItem("Create a gaming video"), "frames 100");
        Assert.Equal("Minecroft", Play.Text(Games + "/Selected/Name"));
        Assert.Equal("Gameplay (1)", Play.Text(Games + "/Types/Gameplay/Label"));
        Play.Do("click " + Games + "/Record", "frames 500");

        // the set-up (its first time, asking for the camera and microphone, is the tutorial's video)
        SetUp("My first video");

        VideoMaker video = Engine.Get().GetCurrentWorkingVideo(Engine.Get().youtuber.GetID());
        Assert.Equal(VideoMaker.EState.Recording, video.status);
        Assert.Equal("My first video", video.data.Title);
        // Cam_resolution 1 is the "Item 1: Low resolution" that SetUp chooses.
        Assert.Equal(1, video.data.Cam_resolution);
        // Render points are 10 less the resolution's cost: 10 - 1 = 9.
        Assert.Equal(9, video.data.Render_points);
        long bulbs = video.data.Energy_points;
        // Read before the cards game spends any bulbs.
        Assert.Equal(bulbs.ToString(), Play.Text(Cards + "/Bulbs"));

        PlayCards();
        Assert.Equal(VideoMaker.EState.Editing, video.status);
        Assert.Equal(2, video.clips.Count);
        Assert.Null(Host.Find(Cards));

        // Publish stays disabled while the timeline is empty.
        Assert.False(Interactable(Editor + "/Publish"));
        // Clip0 dropped onto Clip1 already on the timeline still counts as one of the timeline's
        // clips.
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
        // The clips' points are summed before Publish, while the clips are still in the editor.
        Play.Do("click " + Editor + "/Publish", "frames 60");

        Assert.True(video.status >= VideoMaker.EState.Rendering);
        Assert.Equal(script, video.data.Score_script);
        Assert.Equal(audio, video.data.Score_audio);
        // Edition never goes below 0: edit points of -3 and a clip's 2 give -1, kept as 0.
        Assert.Equal(Math.Max(0, edition), video.data.Score_edition);
        YoutuberController me = Engine.Get().youtuber;
        // Floats, compared to 3 decimal places.
        Assert.Equal(video.data.Score_script * me.scripting + video.data.Score_acting * me.acting, video.data.Total_score_contents, 3);
        Assert.Equal(VideoMaker.getAbsoluteScore(video.data), video.data.Absolute_score, 3);
        Assert.True(video.data.Interest > 0);
        Assert.Null(Host.Find(Editor));

        // the result screen, which the PC's video item opens for a finished video still waiting to be published (an
        // automatic one): this one is on its way, so it can't be published or discarded from there
        UIController.instance.ShowVideoResult(video);
        Play.Do("frames 30");
        const string Result = "UIController/Screens/UIResultadoVideo(Clone)";
        Assert.Equal("My first video", Play.Text(Result + "/Title"));
        Assert.Equal("Marc", Play.Text(Result + "/Youtuber"));
        Assert.Equal(LocaleManager.formatNumber(video.data.Score_script, 0) + "/" + LocaleManager.formatNumber(video.getMaxPointsAttribute(video.getMaxPoints(), VideoMaker.VideoAttribute.Script)), Play.Text(Result + "/Script"));
        Assert.False(Interactable(Result + "/Publish"));
        Play.Do("click " + Result + "/Close", "frames 30");
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J29: with the last video still rendering on the only PC, the collection's Record says the PC is busy and makes no
    // video; once the video is up, Record sets the next one up
    [Fact]
    public void RecordWhileThePCRendersSaysThePCIsBusy()
    {
        Play.NewGame("Gaming");
        int exceptions = PlayerLoop.exceptionCount;
        VideoMaker rendering = RecordAndEdit("Rendering");
        // Only 2 frames, so the video is still rendering when Record is pressed.
        Play.Do("click " + Editor + "/Publish", "frames 2");
        Assert.Equal(VideoMaker.EState.Rendering, rendering.status);

        Play.Do("click Room/Collection", "click " + Menu + "Item0", "frames 100", "click " + Games + "/Record", "frames 30");
        Assert.Equal("The PC is busy", Play.Text("UIController/Popups/GlobalAlert/Title"));
        // The busy PC makes no working video at all.
        Assert.Null(Engine.Get().GetCurrentWorkingVideo(Engine.Get().youtuber.GetID()));
        Play.Do("frames 40", "click UIController/Popups/GlobalAlert/Accept", "click " + Games + "/Close", "frames 30");

        // Once the video is on to comments, the PC is free for the next one.
        RunUntil(rendering, VideoMaker.EState.Comments);
        Play.Do("click Room/Collection", "click " + Menu + "Item0", "frames 100", "click " + Games + "/Record", "frames 500");
        SetUp("Next");
        Assert.Equal("Next", Engine.Get().GetCurrentWorkingVideo(Engine.Get().youtuber.GetID()).data.Title);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J30: the published video's box goes through rendering, uploading, comments and online, and its results go to
    // the channel: views, subscribers, money (once the story lets videos earn) and experience.
    [Fact]
    public void APublishedVideoGoesThroughItsBoxAndRewardsTheChannel()
    {
        Play.NewGame("Gaming");
        int exceptions = PlayerLoop.exceptionCount;
        // The CPM screen comes first so this test's video earns money.
        Engine.Get().narrativa.ShowCPMScreen();
        float money = Engine.Get().Money;
        // Found before this video is made, so its results can be added if it ends during the test.
        VideoMaker first = Engine.Get().videoMaker.Find(v => v.data.Title == "My first video");
        VideoMaker video = RecordAndEdit("Rewarded");
        // Read before Publish, which raises it.
        float content = ChannelDAO.getChannel().ContentDesire;
        Play.Do("click " + Editor + "/Publish", "frames 2");

        Assert.Equal("Rendering", Play.Text(Box + "/Rendering"));
        // a new video is what the audience wants: the moral system's content desire rises with its interest
        Assert.Equal(content + MoralSystemDAO.GetMoralAction(MoralSystemDAO.Type.content, MoralSystemDAO.Action.video, 0).Add * video.data.Trending_video_type / 100f, ChannelDAO.getChannel().ContentDesire, 3);
        RunUntil(video, VideoMaker.EState.Uploading);
        // The box changes a couple of frames after the status.
        Play.Do("frames 2");
        Assert.Equal("Uploading", Play.Text(Box + "/Uploading"));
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
        // The game's money takes each video's earnings truncated to whole units: 12.7 adds 12.
        Assert.Equal(money + (int)earned + (firstEnded ? (int)first.data.Money : 0), Engine.Get().Money);
        Assert.True(Engine.Get().youtuber.data.Main_exp > 0);
        Assert.Equal(LocaleManager.formatNumber(views), Play.Text("UIController/HUD/UIGame/Rec/Views"));
        // When the tutorial's video has also ended, no box is left; otherwise only its own box
        // stays, so the second one is gone.
        Assert.Null(Host.Find(Box + (firstEnded ? "" : "#2")));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J30: a video that has just ended when the player goes to the cinema (its event in the agenda) is collected back
    // home, and its views and subscribers reach the channel and its saved row, as the other video's do.
    [Fact]
    public void AVideoEndedAsThePlayerGoesOutRewardsTheChannelBackHome()
    {
        Play.NewGame("Gaming");
        int exceptions = PlayerLoop.exceptionCount;
        Engine.Get().narrativa.ShowCPMScreen();
        VideoMaker video = RecordAndEdit("Rewarded");
        Play.Do("click " + Editor + "/Publish", "frames 2");
        RunUntil(video, VideoMaker.EState.Ended);
        DAO.Friend_data friend = FriendData.GetRandomGoodFriend();
        // A cinema event for today, so dressing and going takes the player out at once.
        Engine.Get().storyFactory.CreateReferenceEvent(EventDAO.EType.Cine, Engine.Get().current_day, friend.Youtuber + "_X_X", 0);
        EventTests.DressAndGo();
        Play.Until(() => EventTests.In("cinema"));
        // still uncollected when the house was left
        Assert.Equal(VideoMaker.EState.Ended, video.status);
        Play.Until(() => EventTests.In("habitacio_marc_house0"));

        // Both videos must be collected before the channel's totals are read.
        Play.Until(() => Engine.Get().videoMaker.TrueForAll(v => v.status == VideoMaker.EState.Finish));
        Play.Do("frames 60");
        long views = 0, subscribers = 0;
        foreach (VideoMaker v in Engine.Get().videoMaker)
        {
            views += v.data.Views;
            subscribers += v.data.Subscribers;
        }
        // The tutorial's video and this one.
        Assert.Equal(2, Engine.Get().videoMaker.Count);
        // The saved row, not the channel in memory, so the results must have been written through.
        DAO.Channel saved = DAO.DAOExcel.Channel.getByid(ChannelDAO.getChannel().Id);
        Assert.Equal(views, saved.Views);
        Assert.Equal(subscribers, saved.Subscribers);
        Assert.Equal(LocaleManager.formatNumber(views), Play.Text("UIController/HUD/UIGame/Rec/Views"));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J30: a video online as the player goes out, to the cinema and the disco in turn, goes on growing while he is out,
    // ends there once, and the channel counts it once
    [Fact]
    public void AVideoOnlineDuringTripsOutEndsOnceAndIsCountedOnce()
    {
        Play.NewGame("Gaming");
        int exceptions = PlayerLoop.exceptionCount;
        Engine.Get().narrativa.ShowCPMScreen();
        // The tutorial's video is finished first, so the channel's count can rise only by this
        // video.
        RunUntil(Engine.Get().videoMaker.Find(v => v.data.Title == "My first video"), VideoMaker.EState.Finish);
        long videos = ChannelDAO.getChannel().Num_videos;
        VideoMaker video = RecordAndEdit("Castle tour");
        Play.Do("click " + Editor + "/Publish", "frames 2");
        RunUntil(video, VideoMaker.EState.Published);
        long id = video.data.Id;
        // Looked up by id on every call, so the checks follow whatever object the list holds for
        // it after each trip.
        Func<VideoMaker> online = () => Engine.Get().videoMaker.Find(v => v.data.Id == id);
        DAO.Friend_data friend = FriendData.GetRandomGoodFriend();
        // At most four trips, cinema and disco in turn, ending once the video is no longer online.
        for (int trip = 0; trip < 4 && online().status == VideoMaker.EState.Published; trip++)
        {
            string scene = trip % 2 == 0 ? "cinema" : "discoteca";
            Engine.Get().storyFactory.CreateReferenceEvent(trip % 2 == 0 ? EventDAO.EType.Cine : EventDAO.EType.Disco, Engine.Get().current_day, friend.Youtuber + "_X_X", 0);
            EventTests.DressAndGo();
            Play.Until(() => EventTests.In(scene));
            long views = online().data.Views;
            // At most 10000 frames in the scene, leaving early if he goes home or the video ends.
            for (int i = 0; i < 1000 && EventTests.In(scene) && online().status == VideoMaker.EState.Published; i++)
            {
                Play.Do("frames 10");
            }
            Assert.True(online().data.Views > views);
            Play.Until(() => EventTests.In("habitacio_marc_house0"));
        }
        Assert.NotEqual(VideoMaker.EState.Published, online().status);

        Play.Until(() => Engine.Get().videoMaker.TrueForAll(v => v.status == VideoMaker.EState.Finish));
        Play.Do("frames 60");
        // Counted once both in memory and in the saved row, however many trips the video lived
        // through.
        Assert.Equal(videos + 1, ChannelDAO.getChannel().Num_videos);
        Assert.Equal(videos + 1, DAO.DAOExcel.Channel.getByid(ChannelDAO.getChannel().Id).Num_videos);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J31: the published video's promotion and the moderation of its comments from its box; its details at the end
    [Fact]
    public void AVideoIsPromotedItsCommentsModeratedAndItsDetailsShown()
    {
        Play.NewGame("Gaming");
        int exceptions = PlayerLoop.exceptionCount;
        VideoMaker video = RecordAndEdit("Commented");
        Play.Do("click " + Editor + "/Publish");
        RunUntil(video, VideoMaker.EState.Published);
        // moderating comments comes with level 17 (TalentTree), promotions before: the experience as the game gives it
        Engine.Get().youtuber.AddMainExp(YoutuberController.getExperienciePerLevel(18));
        Play.Do("frames 100");

        BoxMenu("Promote");
        // Promotion on social media costs $50; Ads is not open to this channel.
        Assert.Equal("$50", Play.Text("UIController/Screens/UIPromocionar(Clone)/Social/Price"));
        Assert.False(Interactable("UIController/Screens/UIPromocionar(Clone)/Ads"));
        float money = Engine.Get().Money;
        Play.Do("click UIController/Screens/UIPromocionar(Clone)/Social", "frames 30");
        Assert.Equal(money - 50, Engine.Get().Money);
        Assert.Equal(50, video.data.Money_spent);
        Assert.NotEqual(1f, video.data.Promo_factor);
        // A video can be promoted once; after it, its promotion is closed.
        Assert.False(video.isPromobable);

        DAO.Channel channel = ChannelDAO.getChannel();
        float publication = channel.PublicationDesire;
        DAO.Video_comments comments = VideoComments.GetVideoComments(video.data.Id);
        BoxMenu("View comments");
        Assert.Equal("Answering comments", Play.Text("UIController/Extra/uiBoxComments(Clone)/nameText"));
        // Up to 3000 frames for the first answer; exactly one comes from this box.
        for (int i = 0; i < 3000 && video.data.Reply_comments == 0; i += 10)
        {
            Play.Do("frames 10");
        }
        Assert.Equal(1, video.data.Reply_comments);
        // Each answer adds the response action's Add to the publication desire.
        Assert.Equal(publication + MoralSystemDAO.GetMoralAction(MoralSystemDAO.Type.publication, MoralSystemDAO.Action.response, 0).Add, ChannelDAO.getChannel().PublicationDesire);
        // Every comment with extra info must have a hint for its type and karma.
        foreach (DAO.Video_comment comment in comments)
        {
            if (comment.Extra_info != VideoComments.CommentExtraInfoType.None.ToString())
            {
                VideoComments.CommentExtraInfoType type = (VideoComments.CommentExtraInfoType)Enum.Parse(typeof(VideoComments.CommentExtraInfoType), comment.Extra_info);
                Assert.True(ChannelDAO.existsHint((int)type, (int)comment.Karma, UICommentBox.CommentHintType.Video));
            }
        }

        RunUntil(video, VideoMaker.EState.Ended);
        Play.Do("frames 2");
        BoxMenu("View result");
        const string Details = "UIController/Screens/UIVideoDetails(Clone)";
        Assert.Equal("Commented", Play.Text(Details + "/Title"));
        Assert.Equal(LocaleManager.formatNumberShort(video.data.Views, 0), Play.Text(Details + "/Results/Views"));
        Assert.Equal("$50", Play.Text(Details + "/Results/Spent"));
        Assert.Equal("Gameplay", Play.Text(Details + "/Results/Param1/Name"));
        Play.Do("click " + Details + "/TabComments");
        // The first comment of the video's list is the first one the details show.
        Assert.Equal(YoutuberDAO.GetYoutuberController((int)comments[0].Id_user).name, Play.Text(Details + "/Comments/List/Comment1/Name"));
        Assert.Equal(LocaleManager.getLiteral(comments[0].Comment, new Dictionary<string, string> { { "param1", comments[0].Param1 }, { "param2", comments[0].Param2 }, { "param3", comments[0].Param3 } }), Play.Text(Details + "/Comments/List/Comment1/Text"));
        string firstComment = Play.Text(Details + "/Comments/List/Comment1/Text");
        Play.Do("click " + Details + "/Close", "frames 30");
        Assert.Null(Host.Find(Details));

        // the comments as they come in, the popup UIController.ShowVideoComments queues (no first-commit file calls it)
        ClosePopups();
        UIController.instance.ShowVideoComments(video.data);
        Play.Do("frames 400");
        Assert.Equal("Commented", Play.Text("UIController/Screens/UIComentarios(Clone)/Title"));
        Assert.Equal(firstComment, Play.Text("UIController/Screens/UIComentarios(Clone)/Comments/Comment1/Text"));
        Play.Do("click UIController/Screens/UIComentarios(Clone)/Close", "frames 30");
        Assert.Null(Host.Find("UIController/Screens/UIComentarios(Clone)"));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // A published video with a copyrighted clip that the copyright holders struck (the roll comes at the end of the
    // upload, and only for channels of some size: strike_probability_min_subs)
    static VideoMaker StruckVideo()
    {
        // Enough subscribers for the strike's roll to be made at all.
        ChannelDAO.IncreaseChannelSubscribers(ChannelDAO.getChannel(), 300000);
        for (int attempt = 0; attempt < 8; attempt++)
        {
            VideoMaker video = RecordAndEdit("Copyrighted " + attempt, true);
            Play.Do("click " + Editor + "/Publish");
            // By Comments the upload has ended, so the strike has been rolled.
            RunUntil(video, VideoMaker.EState.Comments);
            if (video.data.Strike > 0)
            {
                return video;
            }
        }
        return null;
    }

    // J32: a copyrighted video gets a strike, which shows on its box and in the channel's strike rows; paying the
    // fine resolves it
    [Fact]
    public void ACopyrightStrikeShowsAndPayingTheFineResolvesIt()
    {
        Play.NewGame("Gaming");
        int exceptions = PlayerLoop.exceptionCount;
        VideoMaker video = StruckVideo();
        Play.Do("frames 2");
        Assert.True(video.data.Copyright > 0);
        Assert.Equal(1, ChannelDAO.num_strikes);
        Assert.Equal(video.data.Id, ChannelDAO.GetStrikedVideos(video.data.Id_channel)[0].Id);
        Assert.Equal("This video has a strike", Play.Text(Box + "/Strike"));

        float money = Engine.Get().Money;
        int fine = NetworkDAO.CalcularMulta(video.data);
        Assert.Equal(4 * video.data.Copyright * Engine.Get().youtuber.mainLevel, fine);
        BoxMenu("Solve");
        const string Popup = "UIController/Popups/PopupStrike";
        Assert.Equal(video.data.Title, Play.Text(Popup + "/Title"));
        Assert.Equal("Price: " + LocaleManager.formatMoney(fine, 0), Play.Text(Popup + "/Fine"));
        // Without a network its protection can't be asked for.
        Assert.False(Interactable(Popup + "/Network"));
        Play.Do("click " + Popup + "/Pay", "frames 5");

        Assert.Null(Host.Find(Popup));
        Assert.Equal(money - fine, Engine.Get().Money);
        // Both paying and the network's protection leave Strike_fixed at 3.
        Assert.Equal(3, video.data.Strike_fixed);
        Assert.Equal(0, ChannelDAO.num_strikes);
        Assert.Empty(ChannelDAO.GetStrikedVideos(video.data.Id_channel));
        Play.Do("frames 30");
        Assert.Null(Host.Find(Box + "/Strike"));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J32: a struck video can be deleted while it is fresh, and its strike goes with it
    [Fact]
    public void AFreshStruckVideoCanBeDeleted()
    {
        Play.NewGame("Gaming");
        VideoMaker video = StruckVideo();
        BoxMenu("Solve");
        Play.Do("click UIController/Popups/PopupStrike/Delete", "frames 5");
        Assert.DoesNotContain(video, Engine.Get().videoMaker);
        // Its saved row goes too, not just the video in memory.
        Assert.Null(DAO.DAOExcel.Video.getByid(video.data.Id));
        Assert.Equal(0, ChannelDAO.num_strikes);
        Assert.Null(UIController.instance.uiGame.uiBoxVideos.FindBoxVideo(video.data.Id));
    }

    // J32: while a strike stands, the channel's videos earn nothing
    [Fact]
    public void AStandingStrikeLeavesTheVideosWithoutMoney()
    {
        Play.NewGame("Gaming");
        Engine.Get().narrativa.ShowCPMScreen();
        VideoMaker video = StruckVideo();
        float money = Engine.Get().Money;
        RunUntil(video, VideoMaker.EState.Finish);
        // The video earns nothing, and the game's money is unchanged from before it finished.
        Assert.Equal(0, video.data.Money);
        Assert.Equal(money, Engine.Get().Money);
        Assert.Equal(video.data.Id, ChannelDAO.GetStrikedVideos(video.data.Id_channel)[0].Id);
    }

    // J32: the network's protection clears a strike (at its chance: the roll is seeded to succeed)
    [Fact]
    public void TheNetworksProtectionClearsAStrike()
    {
        Play.NewGame("Gaming");
        VideoMaker video = StruckVideo();
        // the channel joins the biggest network (its protection is 50%), as the channel screen's networks do (J35)
        NetworkDAO.JoinNetwork(Engine.Get().youtuber.GetID(), video.data.Id_channel, 4);
        BoxMenu("Solve");
        Assert.True(Interactable("UIController/Popups/PopupStrike/Network"));
        // the roll is the click's first draw: seeded here, it succeeds whatever the game drew before
        UnityEngine.Random.InitState(12);
        Play.Do("click UIController/Popups/PopupStrike/Network", "frames 5");
        Assert.Equal(3, video.data.Strike_fixed);
        Assert.Null(Host.Find("UIController/Popups/PopupStrike"));
        Assert.Empty(ChannelDAO.GetStrikedVideos(video.data.Id_channel));
        Play.Do("frames 300");
        Assert.Null(Host.Find(Box + "/Strike"));
        Assert.Equal(3, DAO.DAOExcel.Video.getByid(video.data.Id).Strike_fixed);
    }

    // J33: the album shows the deck and its counts and buys a card with personality points; a new card as a reward is
    // picked from three
    [Fact]
    public void TheAlbumBuysACardAndANewCardIsPickedFromThree()
    {
        Play.NewGame("Gaming");
        int exceptions = PlayerLoop.exceptionCount;
        const string Album = "UIController/Screens/UIAlbum(Clone)";
        const string Humor = Album + "/Sections/Section(Clone)";
        Play.Do("click UIController/HUD/UIGame/OptionsBar/Cards", "frames 100");
        ClosePopups();
        // Rich text: 8 cards owned of 20.
        Assert.Equal("8<size=28>/20</size>", Play.Text(Album + "/Count"));
        Assert.Equal("Humor cards in your deck <size=24>2</size>/5", Play.Text(Humor + "/CartasSeccion/Title"));
        Assert.Equal("Comedy sketch", Play.Text(Humor + "/Card(Clone)#3/Name"));
        Assert.Equal("Unlocks at level 3", Play.Text(Humor + "/Card(Clone)#3/LevelRequired"));
        Play.Do("click " + Album + "/Close", "frames 30");

        // level 3 and personality points, as experience and missions give them
        Engine.Get().youtuber.AddMainExp(YoutuberController.getExperienciePerLevel(4));
        // 30 points, the card costs 20: 10 are left after buying it.
        Engine.Get().AddPersonalityPoint(30);
        Play.Do("frames 100");
        ClosePopups();
        Play.Do("click UIController/HUD/UIGame/OptionsBar/Cards", "frames 100");
        ClosePopups();
        Assert.Equal("30", Play.Text(Album + "/PersonalityPoints"));
        Assert.Equal("20", Play.Text(Humor + "/Card(Clone)#3/Price"));
        // The card's click asks for confirmation, which Accept gives.
        Play.Do("click " + Humor + "/Card(Clone)#3", "frames 30", "click UIController/Popups/GlobalAlert/Accept", "frames 100");
        Assert.Equal(10, Engine.Get().Personality_Points);
        Assert.Equal("10", Play.Text(Album + "/PersonalityPoints"));
        Assert.NotNull(CardsDAO.GetIfCardOwned(CardsDAO.InitializeCards().Find(c => c.Id == 3)));
        Assert.Equal("9<size=28>/20</size>", Play.Text(Album + "/Count"));
        Play.Do("click " + Album + "/Close", "frames 30");

        // at level 6, a reward of a new card, as a delivery of decoration gives it (DeliverySystem)
        Engine.Get().youtuber.AddMainExp(YoutuberController.getExperienciePerLevel(7));
        Play.Do("frames 100");
        ClosePopups();
        CardsDAO.rewardNewCardIfAvailable(Engine.GetSavegame(), Engine.Get().youtuber.mainLevel, 100, "CardDecoration");
        Play.Do("frames 100");
        const string NewCard = "UIController/Screens/UINewCard(Clone)";
        List<string> offered = new List<string>();
        for (int i = 1; i <= 3; i++)
        {
            offered.Add(Play.Text(NewCard + "/Cards/Card" + i + "/Name"));
        }
        // Sorted so the check does not depend on the order the three come up in.
        offered.Sort();
        Assert.Equal(new List<string> { "Action scene", "Dramatic moment", "News clip" }, offered);
        string picked = Play.Text(NewCard + "/Cards/Card2/Name");
        Play.Do("click " + NewCard + "/Cards/Card2", "frames 5");
        Assert.Null(Host.Find(NewCard + "/Cards/Card1"));
        // The three cards offered by id; only the one picked becomes owned.
        foreach (KeyValuePair<long, string> card in new Dictionary<long, string> { { 6, "Dramatic moment" }, { 9, "Action scene" }, { 12, "News clip" } })
        {
            Assert.Equal(card.Value == picked, CardsDAO.GetIfCardOwned(CardsDAO.InitializeCards().Find(c => c.Id == card.Key)) != null);
        }
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J29's rule of the editor: the clips and effects on the timeline are paid with the PC's render points, less the
    // resolution's cost; what they can't pay stays in the bin
    [Fact]
    public void TheEditorTakesOnlyWhatTheRenderPointsPay()
    {
        Play.NewGame("Gaming");
        VideoMaker video = RecordAndEdit("Effects");
        // The resolution's cost comes off the PC's 10 render points.
        Assert.Equal(10 - video.GetResolutionCost(1), video.data.Render_points);
        for (int id = 5; id >= 2; id--)
        {
            // Each effect goes to the timeline only if the points left pay it; otherwise it stays
            // in the bin.
            Play.Do("drag " + Editor + "/EffectsBin/Effect" + id + " " + Editor + "/Timeline");
        }
        DAO.Rows<DAO.Video_editor_effects> effects = new DAO.Rows<DAO.Video_editor_effects>();
        effects.FillData(null, null);
        long used = 0;
        foreach (ClipData clip in video.clips)
        {
            used += clip.cost;
        }
        foreach (DAO.Video_editor_effects effect in effects)
        {
            // Only the effects on the timeline count against the points.
            used += Host.Find(Editor + "/Timeline/Effects/Effect" + effect.Id) != null ? effect.Render_points : 0;
        }
        long resting = video.data.Render_points - used;
        Assert.True(resting >= 0);
        // At least one effect besides Effect1 must have been refused, or the rule below is never
        // tried.
        Assert.Contains(effects, e => e.Id > 1 && Host.Find(Editor + "/EffectsBin/Effect" + e.Id) != null);
        Assert.Equal(resting + "/" + video.data.Render_points, Play.Text(Editor + "/RenderPoints"));
        foreach (DAO.Video_editor_effects effect in effects)
        {
            if (Host.Find(Editor + "/EffectsBin/Effect" + effect.Id) != null)
            {
                // What stays in the bin costs more than is left, and shows as disabled.
                Assert.True(effect.Render_points > resting);
                Assert.NotNull(Host.Find(Editor + "/EffectsBin/Effect" + effect.Id + "/Disabled"));
            }
        }
    }

    // J29 and J30 on the music channel (bought, as only a test may mark it): a cover of the owned song with the owned
    // instrument, published and rewarded
    [Fact]
    public void AMusicVideoOfTheOwnedSongIsMadeAndRewarded()
    {
        Purchaser.instance.MarkBoughtForTest(Purchaser.kProductIDNonConsumableMusic);
        Play.NewGame("Music");
        int exceptions = PlayerLoop.exceptionCount;
        Play.Do("click Room/Computer", "frames 30");
        Play.Do("click " + MenuItem("Create a music video"), "frames 100");
        Assert.Equal("Noches de Neón", Play.Text(Songs + "/Selected/Name"));
        Assert.Equal("10,000", Play.Text(Songs + "/Selected/ViewsLeft"));
        Assert.NotNull(Host.Find(Songs + "/Instruments/Micro1"));
        // the tutorial's video was the first cover; it ends before this one begins
        Assert.Equal("Cover (1)", Play.Text(Songs + "/Types/Cover/Label"));
        Play.Do("click " + Songs + "/Close", "frames 30");
        // The tutorial's video must finish before the totals are read, so they change only by this
        // video.
        RunUntil(Engine.Get().videoMaker.Find(v => v.data.Title == "My first video"), VideoMaker.EState.Finish);
        long views = ChannelDAO.getChannel().Views, subscribers = ChannelDAO.getChannel().Subscribers;

        VideoMakerMusic video = (VideoMakerMusic)RecordAndEdit("My cover", false, "Create a music video", Songs, CreativityMusic);
        Assert.Equal(VideoMaker.VideoType.Cover, video.videoType);
        Assert.Equal("Noches de Neón", video.song.Name);
        Assert.Equal((long)InstrumentDAO.Instrument.Micro1, video.instrument.Id);
        // The licence's views left are read before Publish; the video's views come off them.
        long left = MusicSongsOwnedDAO.GetSongOwnedById((int)video.song.Id).Remaining_views;
        Play.Do("click " + Editor + "/Publish");
        // the channel's public changes its subscribers day by day; the video's come at its end
        RunUntil(video, VideoMaker.EState.Ended);
        // Re-read at the end, so the day-by-day changes up to now are left out of the video's
        // share.
        subscribers = ChannelDAO.getChannel().Subscribers;
        RunUntil(video, VideoMaker.EState.Finish);
        DAO.Channel channel = ChannelDAO.getChannel();
        Assert.True(video.data.Views > 0);
        Assert.Equal(views + video.data.Views, channel.Views);
        Assert.Equal(subscribers + video.data.Subscribers, channel.Subscribers);
        Assert.Equal(left - video.data.Views, MusicSongsOwnedDAO.GetSongOwnedById((int)video.song.Id).Remaining_views);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J62 on the music channel: with the talent Original song, the player's own menu composes a song of the genre and
    // name he gives; when he has composed it the screen shows it, it is his and rises in the trending before it
    // falls, and the collection records it as an original song
    [Fact]
    public void AComposedSongIsOwnedRisesAndIsRecordedAsAnOriginalSong()
    {
        Purchaser.instance.MarkBoughtForTest(Purchaser.kProductIDNonConsumableMusic);
        Play.NewGame("Music");
        int exceptions = PlayerLoop.exceptionCount;
        Engine.Get().talentController.rankUp((int)TalentTree.TalentType.OriginalSong, true);
        const string Composition = "UIController/Screens/UIComposition(Clone)";
        Play.Do("frames 60", "click Youtuber_Marc");
        Assert.Equal("Compose a song", Play.Text(Menu + "Item0/Label"));
        Play.Do("click " + Menu + "Item0", "frames 30", "type " + Composition + "/Compose/Name My Song", "click " + Composition + "/Compose/Compose", "frames 30");
        Assert.Null(Host.Find(Composition));
        Play.Until(() => Host.Find(Composition + "/Result/Accept") != null);
        Assert.Equal("My Song", Play.Text(Composition + "/Result/Name"));
        DAO.Music_song song = MusicLibraryDAO.GetOwnedSongs().Find(o => o.Name == "My Song");
        Assert.Equal(1, song.Composed);
        Play.Do("click " + Composition + "/Result/Accept", "frames 30");
        float day = Engine.Get().current_day;
        // More than three days, so the song's trending has time to rise.
        Play.Until(() => Engine.Get().current_day > day + 3);
        song = MusicLibraryDAO.GetSongForID(song.Id);
        Assert.True(song.Trending_current > song.Trending_start);

        // Popups that came meanwhile are answered before the PC is clicked.
        Play.AnswerPopups();
        Play.Do("click Room/Computer", "frames 30");
        Play.Do("click " + MenuItem("Create a music video"), "frames 100", "click " + Songs + "/Songs/My Song", "frames 10");
        // No original song recorded yet.
        Assert.Equal("Original song (0)", Play.Text(Songs + "/Types/OriginalSong/Label"));
        Play.Do("click " + Songs + "/Record", "frames 500");
        SetUp("My original", CreativityMusic);
        PlayCards();
        VideoMakerMusic video = (VideoMakerMusic)Engine.Get().GetCurrentWorkingVideo(Engine.Get().youtuber.GetID());
        Assert.Equal(VideoMaker.VideoType.OriginalSong, video.videoType);
        Assert.Equal(song.Id, video.song.Id);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J32 on the music channel: a cover that goes past its song's licence gets a strike; paying the fine renews the
    // licence
    [Fact]
    public void ACoverPastItsSongsLicenceIsStruckAndPayingRenewsTheLicence()
    {
        Purchaser.instance.MarkBoughtForTest(Purchaser.kProductIDNonConsumableMusic);
        Play.NewGame("Music");
        // the licence nearly used up, as earlier covers of the song leave it
        DAO.Music_song_owned owned = MusicSongsOwnedDAO.GetSongsOwned()[0];
        // Only 10 views left, so this cover goes past the licence.
        owned.Remaining_views = 10;
        owned.Save();
        VideoMakerMusic video = (VideoMakerMusic)RecordAndEdit("Past the licence", false, "Create a music video", Songs, CreativityMusic);
        Play.Do("click " + Editor + "/Publish");
        RunUntil(video, VideoMaker.EState.Ended);
        Play.Do("frames 2");
        Assert.Equal(1, video.data.Strike);
        Assert.Equal(video.data.Id, ChannelDAO.GetStrikedVideos(video.data.Id_channel)[0].Id);
        // The licence's views left stop at 0.
        Assert.Equal(0, MusicSongsOwnedDAO.GetSongOwnedById((int)video.song.Id).Remaining_views);
        Assert.Equal("This video has a strike", Play.Text(Box + "/Strike"));

        float money = Engine.Get().Money;
        int fine = NetworkDAO.CalcularMulta(video.data);
        BoxMenu("Solve");
        Assert.Equal("This video got a copyright strike for its song. Pay the fine to renew the song's licence, or ask your network to resolve it. A recent video can also be deleted.", Play.Text("UIController/Popups/PopupStrike/Info"));
        Play.Do("click UIController/Popups/PopupStrike/Pay", "frames 5");
        Assert.Equal(money - fine, Engine.Get().Money);
        Assert.Equal(3, video.data.Strike_fixed);
        // Paying renews the licence to 10000 views.
        Assert.Equal(10000, MusicSongsOwnedDAO.GetSongOwnedById((int)video.song.Id).Remaining_views);
    }

    // J29 and J30 on the cooking channel (bought, as only a test may mark it): a cooking tip of the owned recipe with
    // the owned utensils, published and rewarded
    [Fact]
    public void ACookingVideoOfTheOwnedRecipeIsMadeAndRewarded()
    {
        Purchaser.instance.MarkBoughtForTest(Purchaser.kProductIDNonConsumableCooking);
        Play.NewGame("Cooking");
        int exceptions = PlayerLoop.exceptionCount;
        Play.Do("click Room/Computer", "frames 30");
        Play.Do("click " + MenuItem("Create a cooking video"), "frames 100");
        Assert.Equal("Hamburguesa casera", Play.Text(Recipes + "/Selected/Name"));
        Assert.NotNull(Host.Find(Recipes + "/Utensils/Frying pan"));
        // the tutorial's video was the first tip; it ends before this one begins
        Assert.Equal("Cooking tip (1)", Play.Text(Recipes + "/Types/ConsejoCulinario/Label"));
        Play.Do("click " + Recipes + "/Close", "frames 30");
        RunUntil(Engine.Get().videoMaker.Find(v => v.data.Title == "My first video"), VideoMaker.EState.Finish);
        long views = ChannelDAO.getChannel().Views, subscribers = ChannelDAO.getChannel().Subscribers;

        // The gaming set-up screen serves cooking too; only the menu item and the collection
        // change.
        VideoMakerCocina video = (VideoMakerCocina)RecordAndEdit("My tip", false, "Create a cooking video", Recipes);
        Assert.Equal(VideoMaker.VideoType.ConsejoCulinario, video.videoType);
        Assert.Equal("Hamburguesa casera", video.receta.Name);
        Assert.NotNull(video.utensilio1);
        Play.Do("click " + Editor + "/Publish");
        RunUntil(video, VideoMaker.EState.Finish);
        DAO.Channel channel = ChannelDAO.getChannel();
        Assert.True(video.data.Views > 0);
        Assert.Equal(views + video.data.Views, channel.Views);
        Assert.Equal(subscribers + video.data.Subscribers, channel.Subscribers);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }
}
