using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// J47: the network's board (UIEncargos, UIEncargosBox): the network's pending commissions and events, OK accepts
// one; a commission assigned to a free collaborator (UIAssignEncargo, UIAssignEncargoCollaboratorButton) is his to
// record once its game's box is opened, and paid once the player publishes his video and it has the commission's views.
public class BoardTests
{
    const string Profile = "UIController/Screens/UIMyInfo(Clone)/";
    const string Board = "UIController/Screens/UIEncargos(Clone)/";
    const string MiniStory = "UIController/Popups/PopupMiniHistoria/";

    // The days run fast until the network offers a commission (its notification); the board's key shows it
    static DAO.Story AwaitNetworkCommission()
    {
        // Zeroes StoryMakeVideoGaming's private static nextStory by reflection. If that field is
        // renamed, GetField returns null and this line throws.
        typeof(StoryMakeVideoGaming).GetField("nextStory", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0f);
        Play.Do("key Alpha2");
        float until = Engine.Get().current_day + 20;
        // The loop is bounded three ways: 3000 waits, 20 game days, or the first pending network
        // story. If no commission comes, the test fails at Assert.Single below instead of hanging.
        for (int i = 0; i < 3000 && Engine.Get().current_day < until && Pending().Count == 0; i++)
        {
            CommissionTests.AwaitPopup(null, 1);
        }
        // Alpha1 takes the days off the fast pace set by Alpha2 before the board is checked.
        Play.Do("key Alpha1");
        CommissionTests.AwaitPopup(null, 2);
        // a mini story's question that came meanwhile gets an OK, as the player answers it before he goes on
        if (Host.Find(MiniStory + "Question/OK") != null)
        {
            Play.Do("frames 40", "click " + MiniStory + "Question/OK", "frames 5", "click " + MiniStory + "Answer/Exit", "frames 5");
        }
        // Exactly one pending network story is expected, so that [0] is the one just offered.
        Assert.Single(Pending());
        return Pending()[0];
    }

    static List<DAO.Story> Pending()
    {
        // Only network stories (Network > 0) of this savegame that are not yet accepted (Started
        // == 0). Once accepted, a story drops out, so the second wait only sees a new offer.
        return DAO.Database.Select<DAO.Story>(s => s.Id_savegame == Engine.GetSavegame() && s.Network > 0 && s.Started == 0);
    }

    // J47: in the second house, with a collaborator hired, the story past its first commission, a company met at an
    // event (what opens the board) and the channel in a network that gives commissions (Estrella Talent, joined as
    // the network screen does from the fourth house)
    [Fact]
    public void TheBoardListsTheNetworksCommissionsOKAcceptsOneAndACollaboratorRecordsAnotherThatIsPaid()
    {
        // Fixed seed, so each run makes the same random draws as the texts asserted below expect.
        Play.Seed(19);
        Play.NewGame("Gaming");
        CollaboratorTests.MoveToTheSecondHouse();
        // Counted before the test's steps, so the last assert shows that the frame loop threw
        // nothing during them.
        int exceptions = PlayerLoop.exceptionCount;
        // a friend who can be hired, other than the story's own friend, whom the story sends on its errands (the second
        // house's presentation) and who leaves after them
        DAO.Friend_data collaborator = FriendData.GetAll().Find(f => f.Youtuber != Narrativa.GetYoutuberController().GetID()
            && ChannelDAO.getYoutuberChannel((int)f.Youtuber) == null && YoutuberDAO.GetYoutuberController(f.Youtuber).mainLevel <= Engine.Get().youtuber.mainLevel);
        collaborator.Relation = (long)FriendData.EFriendRelation.Friend;
        collaborator.Level = 60;
        Assert.True(PeopleTests.Choose(collaborator, "Offer a contract"));
        Play.Do("click " + Profile + "Profile/Contract/Manage", "frames 10", "click " + Profile + "ContractPopup/NewRenew", "frames 200");
        Assert.Equal((long)FriendData.EFriendRelation.Colaborator, collaborator.Relation);
        foreach (NarrativaGaming.EPaso paso in new[] { NarrativaGaming.EPaso.Casa1_Inicio, NarrativaGaming.EPaso.Casa1_Trabajar, NarrativaGaming.EPaso.Casa1_FinTutorial, NarrativaGaming.EPaso.Casa1_ConsigueSubs, NarrativaGaming.EPaso.Casa1_Encargo, NarrativaGaming.EPaso.Casa1_EncargoFin })
        {
            Engine.Get().narrativa.CompletarPaso((int)paso);
        }
        CompanyDAO.UnlockCompany(1);
        NetworkDAO.JoinNetwork(Engine.Get().youtuber.GetID(), ChannelDAO.getChannel().Id, 3);

        DAO.Story offer = AwaitNetworkCommission();
        // The offer comes from the network joined above, id 3.
        Assert.Equal(3, offer.Network);
        Assert.Contains("/Title: Order from your network", Play.Ui());
        Play.Do("key N", "frames 30");
        // The board opens on its events tab, which is empty for this network. The commission is on
        // the orders tab.
        Assert.Equal("No events", Play.Text(Board + "Active/Events/Empty"));
        Play.Do("click " + Board + "Tabs/Orders", "frames 10");
        Assert.Equal("Order from your network", Play.Text(Board + "Active/Orders/List/Box(Clone)/Title"));
        // Selecting the box fills the Info panel, whose description and money are checked next.
        Play.Do("click " + Board + "Active/Orders/List/Box(Clone)", "frames 2");
        Assert.Equal("Your network asks you for a Gameplay video of Dark Legends for Nokia Mobile with at least 1,000 views.", Play.Text(Board + "Active/Info/Content/Description"));
        // The money is shown as its whole part: 250.7 shows as "+$250".
        Assert.Equal("+$" + (int)offer.Money, Play.Text(Board + "Active/Info/Content/Money/Text"));
        Play.Do("click " + Board + "Active/OK", "frames 30");
        Assert.Null(Host.Find(Board));
        // Read again from the database rather than from offer, to see the Started that OK wrote.
        Assert.Equal(1, DAO.Database.Select<DAO.Story>(s => s.Id == offer.Id)[0].Started);
        Assert.Single(Engine.Get().storyFactory.activeStories);
        Assert.True(CommissionTests.AwaitPopup("Order"));
        Play.Do("click UIController/Popups/PopupBi/OK", "frames 30");
        Assert.Equal("Order: Gameplay", Play.Text("UIController/HUD/UIGame/Missions/Boxes/Story1/Content/Description"));
        // Param1 is the commission's game id (see GetGameForID below).
        CommissionTests.Deliver(offer.Param1);

        DAO.Story second = AwaitNetworkCommission();
        // its game is a phone's, the Nokia's: the player buys the phone in the PC's technology store and opens its box
        Assert.Equal((long)GamingPlatformDAO.GamingPlatform.MobileNokia, GamingGameLibraryDAO.GetGameForID(second.Param1).Id_platform);
        const string Store = "Room/Computer/Monitor/uiScaler/UIMonitorShop(Clone)/";
        Play.Do("click Room/Computer", "click UIController/Extra/CircularMenu/Items/Item0", "frames 200", "click " + Store + "Main/Technology/Open", "frames 5",
            "click " + Store + "UINewejj(Clone)/Items/Nokia phone", "frames 5", "click " + Store + "UINewejj(Clone)/Buy", "frames 10", "click " + Store + "Close", "frames 30");
        HouseTests.WaitForTheBox();
        Play.Do("click Box/Gift", "click UIController/Extra/CircularMenu/Items/Item0");
        Play.Until(() => TechnologyDAO.IsMobileOwned(TechnologyDAO.EMobiles.Nokia), 3000);
        // This time the board is opened from the HUD's options bar instead of the N key.
        Play.Do("click UIController/HUD/UIGame/OptionsBar/Bussiness", "frames 30", "click " + Board + "Tabs/Orders", "frames 10",
            "click " + Board + "Active/Orders/List/Box(Clone)", "frames 2", "click " + Board + "Active/Orders/List/Box(Clone)/Assign", "frames 10");
        // The hired collaborator is the only one, so he fills the first slot.
        Assert.Equal(FriendData.GetName(collaborator), Play.Text("UIController/Popups/AssignEncargo/Collaborator1/Filled/Name"));
        Play.Do("click UIController/Popups/AssignEncargo/Collaborator1/Button", "frames 30");
        Assert.Null(Host.Find("UIController/Popups/AssignEncargo"));
        second = DAO.Database.Select<DAO.Story>(s => s.Id == second.Id)[0];
        Assert.Equal(1, second.Started);
        Assert.Equal(collaborator.Youtuber, second.Id_colaborator);

        // the game comes in a box that the player opens, and the collaborator records the commission's video
        CommissionTests.Deliver(second.Param1);
        VideoMaker video = null;
        // video is set inside the condition so that it can be used after the wait.
        Play.Until(() => (video = Engine.Get().GetCurrentWorkingVideo((int)collaborator.Youtuber)) != null && video.status == VideoMaker.EState.Recording, 6000);
        // The channel is a gaming one, so the video is expected to be a VideoMakerGaming; the cast
        // throws otherwise.
        Assert.Equal(second.Param1, ((VideoMakerGaming)video).game.Id);
        Assert.Equal(VideoMaker.VideoType.Gameplay, video.videoType);

        // his video waits for the player, who publishes it from the collaborator's button on the HUD; online, it reaches
        // the commission's views before the deadline, and the network pays its money and experience
        Play.Until(() => video.status == VideoMaker.EState.Pending);
        Play.Do("click UIController/HUD/UIGame/UserInfo/Collaborators/" + FriendData.GetName(collaborator) + "/Button", "frames 30",
            "click UIController/Screens/UIResultadoVideo(Clone)/Publish", "frames 30");
        Assert.True(CommissionTests.AwaitPopup("Order from your network", 300));
        Assert.Equal("Your video reached the views your network asked for. Here is your reward.", Play.Text("UIController/Popups/PopupBi/Description"));
        Assert.True(video.data.Views >= second.Min_views);
        // Read before OK, since the reward is checked as the difference across that click.
        float money = Engine.Get().Money;
        float exp = Engine.Get().youtuber.data.Main_exp;
        Play.Do("frames 30", "click UIController/Popups/PopupBi/OK", "frames 30");
        // As on the board, only the whole part of Money is paid: 250.7 adds 250.
        Assert.Equal(money + (int)second.Money, Engine.Get().Money);
        Assert.Equal(exp + second.Experience, Engine.Get().youtuber.data.Main_exp);
        Assert.Equal(1, DAO.Database.Select<DAO.Story>(s => s.Id == second.Id)[0].Complete);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J47: a music channel in a network that gives events (Gamma Media), the story up to the second house's own concert
    // (what opens the public concerts) and a company met: OK on the board accepts the network's public concert, whose
    // event goes to the agenda
    [Fact]
    public void OKOnTheBoardAcceptsTheNetworksPublicConcertIntoTheAgenda()
    {
        // Dispose on Bought's result runs at the end of the block, even when an assert fails.
        using (Premium.Bought(Purchaser.kProductIDNonConsumableMusic))
        {
            Play.NewGame("Music");
            int exceptions = PlayerLoop.exceptionCount;
            foreach (NarrativaMusic.EPaso paso in new[] { NarrativaMusic.EPaso.Casa1_Inicio, NarrativaMusic.EPaso.Casa1_Trabajar, NarrativaMusic.EPaso.Casa1_FinTutorial, NarrativaMusic.EPaso.Casa1_ConsigueSubs, NarrativaMusic.EPaso.Casa1_Encargo, NarrativaMusic.EPaso.Casa1_EncargoFin, NarrativaMusic.EPaso.Casa2_CrearConcierto })
            {
                Engine.Get().narrativa.CompletarPaso((int)paso);
            }
            CompanyDAO.UnlockCompany(1);
            NetworkDAO.JoinNetwork(Engine.Get().youtuber.GetID(), ChannelDAO.getChannel().Id, 2);

            DAO.Story offer = AwaitNetworkCommission();
            // The notification and any other popups are answered before the board is opened.
            Play.AnswerPopups();
            Play.Do("key N", "frames 30");
            // This network's offer is on the events tab, the one the board shows first.
            Assert.Equal("Concert for your network", Play.Text(Board + "Active/Events/List/Box(Clone)/Title"));
            Play.Do("click " + Board + "Active/Events/List/Box(Clone)", "frames 2", "click " + Board + "Active/OK", "frames 30");
            Assert.Null(Host.Find(Board));
            // The story is read again after OK, and its Param3 is taken as the concert event's id.
            // That event's Param1 must match the offer's Param2.
            DAO.Event concert = EventDAO.GetEvent(DAO.Database.Select<DAO.Story>(s => s.Id == offer.Id)[0].Param3);
            Assert.Equal(offer.Param2, concert.Param1);
            DAO.Agendas agenda = new DAO.Agendas();
            agenda.FillData(a => a.Extra_data == concert.Id.ToString() && a.Type == (long)YoutubersEnums.AgendaDAORowType.evento);
            // Exactly one agenda row of type evento for this event; a second one would fail here.
            Assert.Single(agenda);
            Assert.Equal(exceptions, PlayerLoop.exceptionCount);
        }
    }
}
