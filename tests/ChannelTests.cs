using UnityEngine;
using Xunit;

// J34 to J36: the channel screen (HUD's Channel button) with its info, videos, stats and ranking tabs, the networks tab
// and the companies tab.
public class ChannelTests
{
    /// <summary>
    /// Paths follow the screen's hierarchy. Among same-named siblings the first has no suffix and
    /// the n-th, counted from one, takes "#n".
    /// </summary>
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
        // The video starts at the editing stage with no recording, and NextStep moves it on from
        // there.
        video.status = VideoMaker.EState.Editing;
        video.NextStep();
        video.finishPublish(Engine.Get().current_day);
        // The rendering and upload get at most 100 rounds of 100 frames, 10,000 frames in all, to
        // reach the comments stage. The assertion below catches a video that never gets there.
        for (int i = 0; i < 100 && video.status != VideoMaker.EState.Comments; i++)
        {
            Play.Do("frames 100");
        }
        // The comments are read here, and the 1500 frames that follow put the video on air.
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
        // Counted after the setup, so only exceptions thrown while the screen is in use fail the
        // test.
        int exceptions = PlayerLoop.exceptionCount;

        // the screen opens on the tab last seen
        Play.Do("click UIController/HUD/UIGame/OptionsBar/Channel", "frames 20", "click " + Screen + "Tabs/Info", "frames 10");

        Assert.Equal("0", Play.Text(Screen + "Info/subs"));
        Assert.Equal("$0", Play.Text(Screen + "Info/money"));
        // The player's channel is the last of the ranking, so its rank number equals the ranking's
        // size and the channel above it is the one before last.
        Assert.Equal("Marc Plays", Play.Text(Screen + "Info/rankingChannel2"));
        Assert.Equal(ChannelDAO.getRankingChannels().Count.ToString(), Play.Text(Screen + "Info/rankingNumber2"));
        Assert.Equal(ChannelDAO.getRankingChannels()[ChannelDAO.getRankingChannels().Count - 2].Name, Play.Text(Screen + "Info/rankingChannel1"));
        // the best video is the tutorial's
        Assert.Equal("My first video", Play.Text(Screen + "Info/best_video_title"));
        Assert.Equal("Gameplay", Play.Text(Screen + "Info/best_video_type"));

        Play.Do("click " + Screen + "Tabs/Videos", "frames 10");
        Assert.Equal("First steps", Play.Text(Screen + "Videos/Scroll/Content/UIBoxVideo(Clone)/videoName"));

        Play.Do("click " + Screen + "Tabs/Stats", "frames 10");
        Assert.Equal("First steps", Play.Text(Screen + "Stats/Graphic/UIGraphicBar(Clone)#2/videoTitle"));

        // The ranking list gets 120 frames to fill, one box per ranked channel.
        Play.Do("click " + Screen + "Tabs/Ranking", "frames 120");
        Transform ranking = Host.Find(Screen + "Ranking/List").transform;
        Assert.Equal(ChannelDAO.getRankingChannels().Count, ranking.childCount);
        Assert.Equal("# 1", ranking.GetChild(0).Find("number").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Marc Plays", ranking.GetChild(ranking.childCount - 1).Find("nombreCanal").GetComponent<UnityEngine.UI.Text>().text);

        // following on the social network the first of the ranking not followed yet (J37's follows)
        int followers = Engine.Get().socialNetworkDAO.friendList.Count;
        // Index 0 maps to the box with no suffix and index k to "#k+1", so index 2 is "#3".
        int first = ChannelDAO.getRankingChannels().FindIndex(c => !Engine.Get().socialNetworkDAO.IsFollower((int)c.Id_youtuber));
        Play.Do("click " + Screen + "Ranking/List/UIBoxRanking(Clone)" + (first > 0 ? "#" + (first + 1) : "") + "/Follow", "frames 10");
        Assert.Equal(followers + 1, Engine.Get().socialNetworkDAO.friendList.Count);
        Assert.True(Engine.Get().socialNetworkDAO.IsFollower((int)ChannelDAO.getRankingChannels()[first].Id_youtuber));

        Play.Do("click " + Screen + "Close", "frames 10");
        // Closing removes the screen, so none of its tabs can still be found.
        Assert.Null(Host.Find(Screen + "Info"));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // The fourth house, where the networks open, and a channel with subscribers and money, through the game's own
    // calls (the move of the story, a video's reward, the money added)
    static void FourthHouseWithSubscribers(long subscribers, int money)
    {
        Engine.Get().narrativa.ChangeYoutuberHouse(3);
        Assert.True(Host.RunUntilScene("habitacio_marc_house3", 3000));
        Play.Do("frames 300");
        ChannelDAO.IncreaseChannelSubscribers(ChannelDAO.getChannel(), subscribers);
        Engine.Get().AddMoney(money);
    }

    static DAO.Network_users Memberships()
    {
        DAO.Network_users users = new DAO.Network_users();
        users.FillData(u => u.Id_savegame == Engine.GetSavegame() && u.Id_channel == ChannelDAO.getChannel().Id);
        return users;
    }

    // J35: joining a network saves the membership and shows its monthly goals; leaving it charges its fee.
    [Fact]
    public void JoiningANetworkShowsItsGoalsAndLeavingItChargesTheFee()
    {
        Play.NewGame();
        // 6000 subscribers are enough for the second network, and 2000 in money leaves room for
        // its fee.
        FourthHouseWithSubscribers(6000, 2000);
        int exceptions = PlayerLoop.exceptionCount;
        Play.Do("click UIController/HUD/UIGame/OptionsBar/Channel", "frames 20", "click " + Screen + "Tabs/Network", "frames 60");
        // Five networks are offered in the fourth house.
        Assert.Equal(5, Host.Find(Screen + "Network/List/Networks").transform.childCount);

        string gamma = Screen + "Network/List/Networks/UIBoxNetwork(Clone)#2/";
        Assert.Equal("Gamma Media", Play.Text(gamma + "title"));
        Play.Do("click " + gamma + "ButtonFalta1", "frames 30");
        Assert.Single(Memberships());
        // The membership is stored under the network's id, which is 2 for the second box.
        Assert.Equal(2, Memberships()[0].Id_network);
        Assert.Equal("Gamma Media", Play.Text(Screen + "Network/title"));
        Assert.Equal("0 / 20K", Play.Text(Screen + "Network/cond_views_num"));
        Assert.Equal("0 / 1", Play.Text(Screen + "Network/cond_events/cond_events_num"));
        // its goals only: no subscribers' or commissions' goal
        Assert.Null(Host.Find(Screen + "Network/cond_subs/cond_subs_num"));
        Assert.Null(Host.Find(Screen + "Network/cond_encargos/cond_encargos_num"));
        Assert.Equal("Marc Plays", Play.Text(Screen + "Network/Panel/Members/UIBoxMember(Clone)/channelName"));

        Play.Do("click " + Screen + "Network/Abandon", "frames 40", "click UIController/Popups/GlobalAlert/Accept", "frames 30");
        // The game starts with 100 and 2000 were added, so leaving costs 1000: 2100 - 1000 = 1100.
        Assert.Equal(1100f, Engine.Get().Money);
        // Leaving keeps the membership row and marks it banned rather than deleting it.
        Assert.Equal(1, Memberships()[0].Banned);
        Assert.StartsWith("Banned for", Play.Text(gamma + "banned_text"));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J35: the networks wait for the fourth house; a network asks for its subscribers; a member who misses the
    // monthly goals is banned at the turn of the second month.
    [Fact]
    public void NetworksOpenInTheFourthHouseForEnoughSubscribersAndBanWhoMissesTheGoals()
    {
        Play.NewGame();
        Play.Do("click UIController/HUD/UIGame/OptionsBar/Channel", "frames 20", "click " + Screen + "Tabs/Info", "frames 10");
        Assert.Equal("You can join a network when you live in the Loft.", Play.Text(Screen + "Info/no_network_message"));
        Play.Do("click " + Screen + "Tabs/Network", "frames 30");
        Assert.NotNull(Host.Find(Screen + "Network/panelNoNetworksUnlocked"));
        Assert.Null(Host.Find(Screen + "Network/List"));
        Play.Do("click " + Screen + "Close", "frames 10");

        // 2000 subscribers fall short of the second network but are enough for the first, so only
        // the first join is saved.
        FourthHouseWithSubscribers(2000, 5000);
        Play.Do("click UIController/HUD/UIGame/OptionsBar/Channel", "frames 20", "click " + Screen + "Tabs/Network", "frames 60");
        Play.Do("click " + Screen + "Network/List/Networks/UIBoxNetwork(Clone)#2/ButtonFalta1", "frames 30");
        Assert.Empty(Memberships());
        Play.Do("click " + Screen + "Network/List/Networks/UIBoxNetwork(Clone)/ButtonFalta0", "frames 30", "click " + Screen + "Close", "frames 30");
        Assert.Single(Memberships());

        // the clock is put on to the eve of each month's turn, the popups of the while answered
        foreach (float monthTurn in new[] { 31f, 60f })
        {
            // Each pass starts 0.05 of a day before the turn and runs until 0.1 of a day past it.
            // The 20 rounds of 100 frames bound the wait.
            Engine.Get().current_day = monthTurn - 0.05f;
            for (int i = 0; i < 20 && Engine.Get().current_day < monthTurn + 0.1f; i++)
            {
                Play.Do("frames 100");
                if (Host.Find("UIController/Popups/PopupBi/OK") != null)
                {
                    Play.Do("frames 30", "click UIController/Popups/PopupBi/OK");
                }
            }
        }
        // None of the first network's goals was met, so the membership is banned by the second
        // turn.
        Assert.Equal(1, Memberships()[0].Banned);
    }

    // J36: the companies tab shows the known companies' rank and affinity; a company at the third rank sends its
    // present (a game on its way home), one below it none, and the unknown ones can't be chosen.
    [Fact]
    public void TheCompaniesTabShowsRankAndAffinityAndCollectsThePresent()
    {
        Play.NewGame();
        // the companies met at events, as the event's place does it
        CompanyDAO.UnlockCompany(3);
        CompanyDAO.UnlockCompany(6);
        // Ten events at company 3 give 100 affinity and rank 3, and one at company 6 gives 10 and
        // rank 0, so each event is worth 10.
        for (int i = 0; i < 10; i++)
        {
            CompanyDAO.SetCompanyAction(CompanyDAO.CompanyAction.AssistToEvent, 3);
        }
        CompanyDAO.SetCompanyAction(CompanyDAO.CompanyAction.AssistToEvent, 6);
        int exceptions = PlayerLoop.exceptionCount;

        Play.Do("frames 100", "click UIController/HUD/UIGame/OptionsBar/Channel", "frames 20", "click " + Screen + "Tabs/Companies", "frames 30");
        string list = Screen + "Companies/List/UICompanyItem(Clone)";
        // The first item, an unknown company, is listed but can't be picked.
        Assert.Contains(list + " [Button, disabled]", Play.Ui());
        Assert.Equal("Unknown", Play.Text(list + "/companyRank"));
        Assert.Equal("Rank: 3", Play.Text(list + "#3/companyRank"));
        Assert.Equal("Rank: 0", Play.Text(list + "#6/companyRank"));

        Play.Do("click " + list + "#6", "frames 10");
        // Both known companies show 149 as the next rank's threshold.
        Assert.Equal("10/149", Play.Text(Screen + "Companies/Profile/NextRank"));
        Assert.Contains(Screen + "Companies/Profile/Collect [Button, disabled]", Play.Ui());

        Play.Do("click " + list + "#3", "frames 10");
        Assert.Equal("100/149", Play.Text(Screen + "Companies/Profile/NextRank"));
        // The slider holds the same ratio, 100 / 149 ≈ 0.671, checked to three decimals.
        Assert.Equal(100f / 149f, Host.Find(Screen + "Companies/Profile/Affinity").GetComponent<UnityEngine.UI.Slider>().value, 3);
        // Collecting marks the present as collected and disables the button, so it can't be taken
        // twice.
        Play.Do("click " + Screen + "Companies/Profile/Collect", "frames 10");
        Assert.Equal(1, CompanyDAO.getUnlockedCompanyById(3).Present_collected);
        Assert.Contains(Screen + "Companies/Profile/Collect [Button, disabled]", Play.Ui());
        DAO.Agenda present = Engine.Get().agendaDAO.GetNextTen(Engine.Get().current_day).Find(a => a.Literal == "agenda_present_delivery");
        Assert.NotNull(present);
        // The game's id follows the first five characters of the agenda entry's extra data. The
        // game is still delivering, not yet owned.
        Assert.Equal(StoreDAO.PuchaseState.Delivering, GamingGamesOwnedDAO.isGameOwned(long.Parse(present.Extra_data.Substring(5))));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }
}
