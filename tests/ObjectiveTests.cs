using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// J44: the life objectives of the youtuber's personality (LifeObjectivesDAO): their actions count, a reached tier
// shows the banner, and its box on the HUD claims the reward and moves on to the next tier.
public class ObjectiveTests
{
    /// <summary>
    /// Ends with a slash, because the child paths are appended to it.
    /// </summary>
    const string Box = "UIController/HUD/UIGame/Missions/Boxes/LifeObjective/";

    // A new gaming game whose youtuber was given a personality in the character creation
    internal static void NewGameAs(string personality)
    {
        Play.MainMenu();
        Play.Do("click MainMenu/Main/New");
        Assert.True(Host.RunUntilScene("characterCreation", 3000));
        Play.Do("type CharacterCreation/YoutuberName Marc", "type CharacterCreation/ChannelName Marc Plays",
                "click CharacterCreation/Personality/" + personality, "click CharacterCreation/Create");
        Assert.True(Host.RunUntilScene("habitacio_marc_house0", 5000));
        Play.Do("frames 120");
        Play.PastTheTutorial();
    }

    static List<DAO.Life_objective_count> Counts()
    {
        // Rows of this savegame only. The tests read them by position, with [0] as the first tier
        // and [1] as the next.
        return DAO.Database.Select<DAO.Life_objective_count>(o => o.Id_savegame == Engine.GetSavegame());
    }

    // A friend who likes the player well enough is asked for a date, from his menu
    static DAO.Friend_data AskForADate()
    {
        DAO.Friend_data friend = FriendData.FindFriends(FriendData.EFriendRelation.Friend)[0];
        // At 95 the J25 test's date is accepted. At 91 another seed's date is refused.
        friend.Level = 95;
        PeopleTests.Invite(friend);
        Play.Do("click Youtuber_" + FriendData.GetName(friend), "frames 2");
        // Walks the menu items until one is missing. If none reads "Ask for a date", nothing is
        // clicked, and the caller's relation check shows it.
        for (int i = 0; Host.Find("UIController/Extra/CircularMenu/Items/Item" + i) != null; i++)
        {
            if (Play.Text("UIController/Extra/CircularMenu/Items/Item" + i + "/Label") == "Ask for a date")
            {
                Play.Do("click UIController/Extra/CircularMenu/Items/Item" + i);
                break;
            }
        }
        return friend;
    }

    // J44: a romantic youtuber (his personality chosen in the character creation): his date counts; the tier reached shows its reward on the tracker's box, which claims it
    [Fact]
    public void AnObjectivesActionCompletesItsTierAndTheTrackerClaimsItsReward()
    {
        // A fixed seed, so the friend chosen and the outcome of the date repeat from run to run.
        Play.Seed(9);
        NewGameAs("Romantico");
        int exceptions = PlayerLoop.exceptionCount;
        Play.Do("frames 60");
        Assert.Equal(YoutuberDAO.Perks.Romantico, Engine.Get().youtuber.perks);
        Assert.Equal("Ask for dates", Play.Text(Box + "Content/Description"));
        Assert.Equal("0 / 1", Play.Text(Box + "Content/Progress"));

        DAO.Friend_data friend = AskForADate();
        // Waits up to 20 x 10 = 200 frames for the date to count.
        for (int i = 0; i < 20 && Counts()[0].Progress < 1; i++)
        {
            Play.Do("frames 10");
        }
        Assert.Equal((long)FriendData.EFriendRelation.More_than_friends, friend.Relation);
        // The tier has been reached but not yet claimed: Complete stays 0 and no points are given
        // until the box claims it.
        Assert.Equal(0, Counts()[0].Complete);
        Play.Do("frames 60");
        Assert.Equal("1", Play.Text(Box + "Reward/Personality/Text"));
        Assert.Equal(0, Engine.Get().Personality_Points);
        Assert.Equal("ASK FOR DATES / Mission completed!", MissionTests.AwaitBanner(200));

        // The claim marks tier 0 complete, adds the row of tier 1 and gives exactly 1 personality
        // point.
        Play.Do("frames 150");
        List<DAO.Life_objective_count> counts = Counts();
        Assert.Equal(1, counts[0].Complete);
        Assert.Equal(1, counts[1].Tier);
        Assert.Equal(1, Engine.Get().Personality_Points);
        Play.Do("frames 90");
        Assert.Equal("1 / 2", Play.Text(Box + "Content/Progress"));
        // A further 600 frames must bring no second claim and no new row.
        Play.Do("frames 600");
        Assert.Equal(1, Engine.Get().Personality_Points);
        Assert.Equal(2, Counts().Count);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J44: a youtuber who loves money: two videos end together, one of them earning $300; the tiers it passes ($50,
    // $100, $250) are each claimed once, in turn, and the tracker goes on to the next one with the money kept
    [Fact]
    public void AVideosMoneyPastSeveralTiersHasEachClaimedOnce()
    {
        Play.Seed(13);
        NewGameAs("Ricachon");
        Engine.Get().narrativa.ShowCPMScreen();
        int exceptions = PlayerLoop.exceptionCount;
        VideoMaker rich = VideoTests.RecordAndEdit("Rich");
        Play.Do("click " + VideoTests.Editor + "/Publish", "frames 2");
        // The second video is published while the first is still in Comments, so both end close
        // together.
        VideoTests.RunUntil(rich, VideoMaker.EState.Comments);
        VideoMaker other = VideoTests.RecordAndEdit("Other");
        Play.Do("click " + VideoTests.Editor + "/Publish", "frames 2");
        VideoTests.RunUntil(rich, VideoMaker.EState.Ended);
        // what the video earned, as a bigger channel's does
        rich.data.Money = 300;
        // The money is set after the first video ended and before the second finishes, so the
        // tiers are checked with $300 in.
        VideoTests.RunUntil(other, VideoMaker.EState.Finish);
        Play.Do("frames 900");

        Assert.Equal("$300 / $500", Play.Text(Box + "Content/Progress"));
        // $300 passes the $50, $100 and $250 tiers, which are rows 0 to 2, each complete once.
        // Tier 3 ($500) is open and keeps the $300.
        Assert.Equal(new[] { "0:1", "1:1", "2:1", "3:0" }, Counts().ConvertAll(o => o.Tier + ":" + o.Complete));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J44: the action of another personality's objective counts for nothing: a date of a youtuber who loves money
    [Fact]
    public void AnotherPersonalitysActionCountsForNothing()
    {
        Play.Seed(13);
        NewGameAs("Ricachon");
        Play.Do("frames 60");
        Assert.Equal(YoutuberDAO.Perks.Ricachon, Engine.Get().youtuber.perks);
        DAO.Friend_data friend = AskForADate();
        // No banner may come within the wait, even though the date itself succeeds below.
        Assert.Null(MissionTests.AwaitBanner(400));

        Assert.Equal((long)FriendData.EFriendRelation.More_than_friends, friend.Relation);
        List<DAO.Life_objective_count> counts = Counts();
        Assert.Single(counts);
        // The only row is this personality's own objective, still at 0.
        Assert.Equal(DAO.DAOExcel.Mission_life_data.getByType(LifeObjectivesDAO.OBJ_LOADED).Id, counts[0].Id_objetivo);
        Assert.Equal(0f, counts[0].Progress);
        Assert.Equal("$0 / $50", Play.Text(Box + "Content/Progress"));
        Assert.Equal(0, Engine.Get().Personality_Points);
    }
}
