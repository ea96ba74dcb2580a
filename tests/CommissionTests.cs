using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// J46: a friend's commission (StoryMakeVideoGaming through StoryFactory): his visit, his popup and the brief
// (UIMissionHover); accepted, a matching video published pays it; past the deadline it fails; declined, it goes.
public class CommissionTests
{
    /// <summary>
    /// Every popup is reached under this root; its Title, Description, OK and Cancel children are
    /// read or clicked by appending the child's name.
    /// </summary>
    const string Popup = "UIController/Popups/PopupBi/";
    const string Brief = "UIController/Screens/UIInfoMission(Clone)/";
    const string Boxes = "UIController/HUD/UIGame/Missions/Boxes/";
    const string Journal = "UIController/Screens/UIMissions(Clone)/";

    // What the people who drop in on their own ask (a chat, a party), and the titles of a night out's invitation (the
    // cinema, the disco) and of a console presentation's
    static readonly string[] Proactive = { "Hi! Can I come over to your place?", "Hi! Do you want to chat for a while?" };
    static readonly string[] Invitations = { "Cinema plan", "Night at the disco", "Console presentation invitation" };

    // What the friend says of his commission, done or past its deadline
    static readonly string[] Good =
    {
        "Thanks for the video, Marc! Here is your reward.",
        "Great video, Marc! Just what I asked for. Here is your reward.",
        "Marc, the video turned out really well. Thank you! Here is your reward.",
        "You made it in time, Marc. Thanks a lot! Here is your reward.",
        "I loved the video, Marc! Here is your reward."
    };
    internal static readonly string[] Bad =
    {
        "Marc, you didn't make the video I asked for in time. I'm disappointed.",
        "Time's up, Marc, and my video never came out.",
        "Marc, I was counting on that video and you didn't make it.",
        "You forgot my video, Marc. Next time I'll ask someone else.",
        "Marc, the deadline for my video has passed. What a shame."
    };

    // Runs the game (limit times 30 frames) until a popup with that title asks, answering the others as a player does:
    // no to the people who drop in on their own (a chat, a party), to a night out (the cinema, the disco) and to the
    // other invitations' briefs, OK to the rest
    // (Mom's weekly look, the story's news, the old me's tips)
    internal static bool AwaitPopup(string title, int limit = 40)
    {
        // Each round answers at most one popup and then runs 30 frames, so the default limit of 40
        // waits up to 1200 frames.
        for (int i = 0; i < limit; i++)
        {
            string shown = Play.Text(Popup + "Title");
            // A null title never matches, so AwaitPopup(null, n) only answers popups for n rounds
            // and always returns false.
            if (title != null && shown == title)
            {
                return true;
            }
            if (shown != null)
            {
                string asked = Play.Text(Popup + "Description");
                // A drop-in visitor is recognised by how his request begins and an invitation by
                // its title; everything else gets OK.
                bool no = Array.Exists(Proactive, p => asked.StartsWith(p)) || Array.IndexOf(Invitations, shown) >= 0;
                Play.Do("click " + Popup + (no ? "Cancel" : "OK"));
            }
            // The rival's popup has only an OK button, so it is dismissed whenever it shows.
            if (Host.Find("UIController/Popups/PopupRival/Content/OK") != null)
            {
                Play.Do("click UIController/Popups/PopupRival/Content/OK");
            }
            // A brief that opens behind another invitation is declined so that it cannot block the
            // next popup.
            if (Host.Find(Brief + "Decline") != null)
            {
                Play.Do("click " + Brief + "Decline");
            }
            Play.PastTheTutorial();
            Play.Do("frames 30");
        }
        return false;
    }

    // From a new game whose story is past its first commission (the house's first steps done), the days run fast until
    // a friend comes with one of his own; the player talks to each visitor, says no to the other invitations (a night
    // out), and the friend's popup asks. The commissions' clock is a static of the game, set afresh as a new start of
    // the host sets it (the tests share one process).
    internal static void AwaitCommission()
    {
        // nextStory is static, so a game started earlier in the same process could leave it set;
        // zero lets the next commission come without waiting.
        typeof(StoryMakeVideoGaming).GetField("nextStory", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0f);
        // These first-house steps are completed in story order, so the story counts as past its
        // own first commission.
        foreach (NarrativaGaming.EPaso paso in new[] { NarrativaGaming.EPaso.Casa1_Inicio, NarrativaGaming.EPaso.Casa1_Trabajar, NarrativaGaming.EPaso.Casa1_FinTutorial, NarrativaGaming.EPaso.Casa1_ConsigueSubs, NarrativaGaming.EPaso.Casa1_Encargo, NarrativaGaming.EPaso.Casa1_EncargoFin })
        {
            Engine.Get().narrativa.CompletarPaso((int)paso);
        }
        AwaitFriendsCommission();
    }

    // The days run fast until a friend comes with a commission of his own, talked to as AwaitCommission says
    internal static void AwaitFriendsCommission()
    {
        // The friend has 20 game days to come, and 3000 rounds cap the wait even if the days
        // stall.
        float until = Engine.Get().current_day + 20;
        for (int n = 0; n < 3000 && Engine.Get().current_day < until; n++)
        {
            PlayerStateManager friend = Visitor();
            if (friend == null)
            {
                // With no friend in the house, Alpha2 keeps the days running fast.
                Play.Do("key Alpha2");
                AwaitPopup(null, 1);
                continue;
            }
            // A friend is in, so Alpha1 is pressed before clicking him and talking.
            Play.Do("key Alpha1");
            AwaitPopup(null, 1);
            // Play.Do returns an empty string when the click found its target.
            Assert.Equal("", Play.Do("click Youtuber_" + friend.youtuber.name, "frames 2"));
            Assert.Equal("Talk", Play.Text("UIController/Extra/CircularMenu/Items/Item0/Label"));
            Play.Do("click UIController/Extra/CircularMenu/Items/Item0");
            // This waits up to 20 × 30 = 600 frames for the friend's popup.
            for (int i = 0; i < 20 && Play.Text(Popup + "Title") == null; i++)
            {
                Play.PastTheTutorial();
                Play.Do("frames 30");
            }
            if (Play.Text(Popup + "Title") == "A friend's order")
            {
                // its buttons answer once the popup is in
                Play.Do("frames 40");
                return;
            }
            // This visitor had something other than a commission, so the popup is cancelled and
            // the search goes on.
            Play.Do("click " + Popup + "Cancel", "frames 10");
        }
        Assert.Fail("no friend came with a commission");
    }

    // A game comes by delivery: the box appears with its notification, and the player opens it
    internal static void Deliver(long game)
    {
        // Each of the 60 rounds runs two popup rounds of 30 frames, which gives the box up to 3600
        // frames to arrive.
        for (int i = 0; i < 60 && Engine.Get().deliverySystem.currentItem == null; i++)
        {
            AwaitPopup(null, 2);
        }
        Assert.Equal(game, Engine.Get().deliverySystem.currentItem.referenceDataGame);
        // a long name is cut short in the notification
        string name = GamingGameLibraryDAO.GetGameForID(game).Name;
        // Only the first 16 characters of the name are matched; a 20-letter name is matched on its
        // first 16. Regex.Escape keeps punctuation in a name from acting as pattern syntax.
        Assert.Matches("Title: " + System.Text.RegularExpressions.Regex.Escape(name.Substring(0, Math.Min(16, name.Length))) + ".* delivered", Play.Ui());
        Play.Do("click Box/Gift", "click UIController/Extra/CircularMenu/Items/Item0", "frames 200");
        Assert.Null(Host.Find("Box/anim_box"));
        Assert.Equal(StoreDAO.PuchaseState.Purchased, GamingGamesOwnedDAO.isGameOwned((int)game));
    }

    // The friends' commissions offered and not taken yet
    static int Offers()
    {
        // Type 1 is a friend's commission, and Started 0 means it has not been accepted.
        return DAO.Database.Select<DAO.Story>(s => s.Id_savegame == Engine.GetSavegame() && s.Type == 1 && s.Started == 0).Count;
    }

    // The friend who came to talk of a commission of his own, not yet heard
    static PlayerStateManager Visitor()
    {
        // _once marks a visitor already talked to. Anyone on his way out is skipped, because he
        // can no longer be talked to.
        return Game.instance.friends.Find(f => f.GetComponent<AI_Talk>() != null && !f.GetComponent<AI_Talk>().isNarrativa && !f.GetComponent<AI_Talk>()._once
            && f.currentAction != EPlayerActions.PA_ExitHouse && f.currentStateEnum != EPlayerStates.PS_ExitHouse);
    }

    // J46
    [Fact]
    public void AnAcceptedCommissionIsPaidByAMatchingVideo()
    {
        Play.Seed(13);
        Play.NewGame("Gaming");
        // The count is taken after the new game has started, so only exceptions raised from here
        // on fail the test.
        int exceptions = PlayerLoop.exceptionCount;
        Play.Do("frames 60");
        AwaitCommission();
        Play.Do("click " + Popup + "OK", "frames 30");
        Assert.Equal("A friend's order", Play.Text(Brief + "Title"));
        Assert.Equal("Marc, a friend asks you for a Gameplay video of Dark Legends for Desktop PC.", Play.Text(Brief + "Description"));
        Play.Do("click " + Brief + "Accept", "frames 30");
        Assert.Null(Host.Find(Brief));
        // Only the accepted commission is active, so it is at index 0.
        DAO.Story story = Engine.Get().storyFactory.activeStories[0].data;
        Assert.Equal(1, story.Started);
        DAO.Gaming_game game = GamingGameLibraryDAO.GetGameForID(story.Param1);
        Assert.Equal(VideoMaker.VideoType.Gameplay, (VideoMaker.VideoType)story.Param2);
        Assert.Equal("Order: Gameplay", Play.Text(Boxes + "Story1/Content/Description"));
        // The deadline shown is seven days.
        Assert.Equal("7 days", Play.Text(Boxes + "Story1/Content/Progress"));
        Assert.True(AwaitPopup("Game on its way"));
        Play.Do("click " + Popup + "OK", "frames 30");
        Play.Do("click " + Boxes + "Story1/Content/Button", "frames 30");
        Assert.Equal("A friend's order", Play.Text(Journal + "Info/Name"));
        Assert.Equal("Marc, a friend asks you for a Gameplay video of Dark Legends for Desktop PC.", Play.Text(Journal + "Info/Description"));
        // The reward is shown truncated to whole dollars, and the same truncated amount is
        // credited below.
        Assert.Equal("+$" + (int)story.Money, Play.Text(Journal + "Info/Rewards/Money/Text"));
        Play.Do("click " + Journal + "Close", "frames 30");

        // the friend's game comes by delivery, and the video of it is made and published
        Deliver(game.Id);
        float money = Engine.Get().Money;
        // Recording and publishing run only after the delivery, because the video needs the game
        // the player now owns.
        VideoMaker video = VideoTests.RecordAndEdit("For my friend", game: game.Name);
        Assert.Equal(game.Id, ((VideoMakerGaming)video).game.Id);
        Play.Do("click Room/Computer/Monitor/uiScaler/UICreateVideo(Clone)/Publish", "frames 2");
        VideoTests.RunUntil(video, VideoMaker.EState.Published);
        Assert.True(AwaitPopup("A friend's order"));
        Assert.Contains(Play.Text(Popup + "Description"), Good);
        float exp = Engine.Get().youtuber.data.Main_exp;
        Play.Do("click " + Popup + "OK", "frames 30");
        // Money rises by (int)story.Money, while experience below rises by the untruncated
        // story.Experience.
        Assert.Equal(money + (int)story.Money, Engine.Get().Money);
        Assert.Equal(exp + story.Experience, Engine.Get().youtuber.data.Main_exp);
        Assert.Equal(1, DAO.Database.Select<DAO.Story>(s => s.Id == story.Id)[0].Complete);
        // the mission banner, filled with the commission's brief and not played, stays hidden
        Assert.Null(Host.Find("UIController/Extra/MissionComplete/Follower"));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J46: a commission declined in its brief goes; the next one, accepted, fails once its deadline has passed: the
    // friend says so and counts the failure
    [Fact]
    public void ADeclinedCommissionGoesAndAnAcceptedOneFailsPastItsDeadline()
    {
        Play.Seed(14);
        Play.NewGame("Gaming");
        int exceptions = PlayerLoop.exceptionCount;
        Play.Do("frames 60");
        AwaitCommission();
        // This is counted before the decline, so the decline must remove exactly one offer.
        int offers = Offers();
        Play.Do("click " + Popup + "OK", "frames 30");
        Play.Do("click " + Brief + "Decline", "frames 30");
        Assert.Null(Host.Find(Brief));
        Assert.Equal(offers - 1, Offers());
        Assert.Empty(Engine.Get().storyFactory.activeStories);

        // AwaitCommission resets the static clock again, so a second friend can come right after
        // the first offer.
        AwaitCommission();
        Play.Do("click " + Popup + "OK", "frames 30", "click " + Brief + "Accept", "frames 30");
        DAO.Story offered = Engine.Get().storyFactory.activeStories[0].data;
        DAO.Friend_data friend = FriendData.GetByYoutuber((int)offered.Id_youtuber);
        long failed = friend.Orders_failed;
        // The days run fast from here, and the 600 rounds (18000 frames) give the seven-day
        // deadline time to pass.
        Play.Do("key Alpha2");
        Assert.True(AwaitPopup("A friend's order", 600));
        Assert.Contains(Play.Text(Popup + "Description"), Bad);
        Assert.True(Engine.Get().current_day > offered.Finish_date);
        // A failed commission adds 60 to Orders_failed, not 1.
        Assert.Equal(failed + 60, FriendData.GetByYoutuber((int)offered.Id_youtuber).Orders_failed);
        // Once failed, the story is no longer started in the save, not only gone from the active
        // list.
        Assert.Empty(DAO.Database.Select<DAO.Story>(s => s.Id_savegame == Engine.GetSavegame() && s.Started == 1));
        Assert.Empty(Engine.Get().storyFactory.activeStories);
        // the mission banner, filled for the failure and not played, stays hidden
        Assert.Null(Host.Find("UIController/Extra/MissionComplete/Follower"));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }
}
