using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// J43: the weekly missions (Missions, MissionDAO): two drawn for the house and the channel, moved by the actions they
// count, claimed at the milestone with the banner, experience and personality points, and dropped unfinished at the
// week's end.
// J45: the HUD's tracker (UIHUDMissions, UIHUDMissionsBox) and the journal (UIMissions, UIMissionsBox).
public class MissionTests
{
    const string Boxes = "UIController/HUD/UIGame/Missions/Boxes/";
    const string Journal = "UIController/Screens/UIMissions(Clone)/";
    const string Banner = "UIController/Extra/MissionComplete/Follower/";

    static List<DAO.Mission> Saved()
    {
        // Only the current savegame's missions count.
        return DAO.Database.Select<DAO.Mission>(m => m.Id_savegame == Engine.GetSavegame());
    }

    static string Objective(DAO.Mission mission)
    {
        return MissionDAO.GetMissionData(mission.Id_mission).Objective;
    }

    // Runs the game frame by frame until the mission banner shows, the frame its animation plays it: its name and
    // title (null if it doesn't show within the frames)
    internal static string AwaitBanner(int frames)
    {
        // The game advances one frame at a time, so no frame in which the banner shows is passed
        // over.
        for (int i = 0; i < frames && Play.Text(Banner + "Name") == null; i++)
        {
            Play.Do("frames 1");
        }
        // The result reads, for example, "UPLOAD GAMEPLAYS / Mission completed!".
        return Play.Text(Banner + "Name") == null ? null : Play.Text(Banner + "Name") + " / " + Play.Text(Banner + "Complete");
    }

    // The house's books offer the high school, which the player goes to through the door and comes back from
    internal static void GoToSchool()
    {
        Play.Do("click Room/Shelves", "frames 10");
        Assert.Equal("Go to school", Play.Text("UIController/Extra/CircularMenu/Items/Item0/Label"));
        Play.Do("click UIController/Extra/CircularMenu/Items/Item0");
        // The wait is at most 40 rounds of 30 frames for the player to be idle again, then 60
        // more.
        for (int i = 0; i < 40 && Game.instance.player[0].currentStateEnum != EPlayerStates.PS_Idle; i++)
        {
            Play.Do("frames 30");
        }
        Play.Do("frames 60");
    }

    // J43 (the new game's tutorial sends the player to school, which claims the school mission where one is drawn; this
    // seed draws a purchase and two gameplay videos, the first of which is the tutorial's own)
    [Fact]
    public void TheWeeksMissionsMoveWithTheirActionsPayAtTheMilestoneAndGoAtTheWeeksEnd()
    {
        Play.Seed(10);
        Play.NewGame("Gaming");
        int exceptions = PlayerLoop.exceptionCount;
        Play.Do("frames 60");
        Assert.Equal("Buy games", Play.Text(Boxes + "Mission1/Content/Description"));
        Assert.Equal("0 / 1", Play.Text(Boxes + "Mission1/Content/Progress"));
        Assert.Equal("Upload gameplays", Play.Text(Boxes + "Mission2/Content/Description"));
        Assert.Equal("0 / 2", Play.Text(Boxes + "Mission2/Content/Progress"));
        // Exactly two missions are drawn for the week.
        List<DAO.Mission> drawn = Saved();
        Assert.Equal(2, drawn.Count);
        float exp = Engine.Get().youtuber.data.Main_exp;
        long points = Engine.Get().Personality_Points;

        // the tutorial's video goes online meanwhile; the player's next one reaches the milestone
        VideoMaker video = VideoTests.RecordAndEdit("To the milestone");
        // The tutorial's video has already counted, so this one is the second and reaches the
        // milestone on publishing.
        Assert.Equal("1 / 2", Play.Text(Boxes + "Mission2/Content/Progress"));
        Play.Do("click Room/Computer/Monitor/uiScaler/UICreateVideo(Clone)/Publish", "frames 2");
        // 20000 frames is only an upper bound for the upload to finish.
        Assert.Equal("UPLOAD GAMEPLAYS / Mission completed!", AwaitBanner(20000));
        Assert.Equal(VideoMaker.EState.Published, video.status);
        Play.Do("frames 60");
        // The claim pays 60 experience and 6 personality points.
        Assert.Equal(exp + 60, Engine.Get().youtuber.data.Main_exp);
        Assert.Equal(points + 6, Engine.Get().Personality_Points);
        DAO.Mission gameplay = Saved().Find(m => Objective(m) == MissionDAO.MIS_UPLOAD_GAMEPLAY);
        Assert.Equal(2, gameplay.Progress);
        Assert.Equal(1, gameplay.Claimed);
        Play.Do("frames 400");
        // The claimed box leaves the tracker once it has shown its completion.
        Assert.Null(Host.Find(Boxes + "Mission2"));

        // the videos' views bring experience of their own over the week: the missions' reward is the points
        Play.Do("key Alpha2", "frames 8500", "key Alpha1", "frames 600");
        Assert.True(Engine.Get().current_day >= 7);
        // the unfinished one went without a reward; two new ones were drawn
        Assert.Equal(3, Saved().Count);
        List<DAO.Mission> week2 = Saved().FindAll(m => m.Claimed == 0);
        Assert.Equal(2, week2.Count);
        Assert.All(week2, m => Assert.Equal(0, m.Progress));
        Assert.NotEqual(Objective(week2[0]), Objective(week2[1]));
        Assert.Equal(LocaleManager.getLiteral(Objective(week2[0]) + "_title"), Play.Text(Boxes + "Mission1/Content/Description"));
        Assert.Equal(LocaleManager.getLiteral(Objective(week2[1]) + "_title"), Play.Text(Boxes + "Mission2/Content/Description"));
        // The points are unchanged because no mission was claimed in the new week; the views only
        // add experience.
        Assert.Equal(points + 6, Engine.Get().Personality_Points);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J43: an action short of the milestone moves the mission's progress on the tracker and pays nothing yet: here the
    // first video, made in the tutorial, as it goes online
    [Fact]
    public void AnActionShortOfTheMilestoneMovesTheTrackerAndPaysNothingYet()
    {
        Play.Seed(5);
        Play.NewGame("Gaming");
        int exceptions = PlayerLoop.exceptionCount;
        Play.Do("frames 60");
        Assert.Equal("Upload gameplays", Play.Text(Boxes + "Mission1/Content/Description"));
        Assert.Equal("0 / 2", Play.Text(Boxes + "Mission1/Content/Progress"));

        // The tutorial leaves exactly one video, still taking comments.
        VideoMaker video = Assert.Single(Engine.Get().videoMaker);
        Assert.Equal(VideoMaker.EState.Comments, video.status);
        VideoTests.RunUntil(video, VideoMaker.EState.Published);
        // No banner shows within 60 frames: progress 1 of 2 pays nothing yet.
        Assert.Null(AwaitBanner(60));
        Assert.Equal("1 / 2", Play.Text(Boxes + "Mission1/Content/Progress"));
        DAO.Mission mission = Saved().Find(m => Objective(m) == MissionDAO.MIS_UPLOAD_GAMEPLAY);
        Assert.Equal(1, mission.Progress);
        Assert.Equal(0, mission.Completed);
        Assert.Equal(0, mission.Claimed);
        Assert.Equal(0, Engine.Get().Personality_Points);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J45: the tracker shows the missions, the perk's objective and the exam with their progress or time left; a box
    // opens the journal on its line; the journal's tabs list the current and the completed ones with their details
    // and rewards; the Missions option and the J key open it.
    [Fact]
    public void TheTrackerOpensTheJournalOnItsLineAndTheJournalListsCurrentAndCompleted()
    {
        Play.Seed(13);
        ObjectiveTests.NewGameAs("Ricachon");
        int exceptions = PlayerLoop.exceptionCount;
        Play.Do("frames 60");
        Assert.Equal("Wealthy goal", Play.Text(Boxes + "LifeObjective/Content/Description"));
        Assert.Equal("$0 / $50", Play.Text(Boxes + "LifeObjective/Content/Progress"));
        Assert.Equal("30 days", Play.Text(Boxes + "Exam/Content/Progress"));
        GoToSchool();
        Play.Do("frames 400");
        Play.PastTheTutorial();
        CommissionTests.AwaitPopup(null, 1);

        Play.Do("click " + Boxes + "Mission2/Content/Button", "frames 30");
        Assert.Equal("Upload gameplays", Play.Text(Journal + "Info/Name"));
        Assert.Equal("Record gameplays and publish them on your channel.", Play.Text(Journal + "Info/Description"));
        Assert.Equal("0 / 1", Play.Text(Journal + "Info/Middle/ProgressText"));
        // This mission has no money reward, so its text is absent.
        Assert.Null(Play.Text(Journal + "Info/Rewards/Money/Text"));
        Assert.Equal("3", Play.Text(Journal + "Info/Rewards/Personality/Text"));
        string ui = Play.Ui();
        // The journal's boxes share a name and are told apart in the dump by their #n suffix.
        Assert.Contains(Journal + "Current/UIMissionsBox(Clone)#2/Text: Upload gameplays", ui);
        Assert.Contains(Journal + "Current/UIMissionsBox(Clone)#3/Text: Wealthy goal", ui);
        // The school mission, already completed, is not among the current ones.
        Assert.DoesNotContain("Go to school", ui);

        Play.Do("click " + Journal + "Current/UIMissionsBox(Clone)#3", "frames 2");
        Assert.Equal("Wealthy goal", Play.Text(Journal + "Info/Name"));
        Assert.Equal("$0 / $50", Play.Text(Journal + "Info/Middle/ProgressText"));

        Play.Do("click " + Journal + "Tabs/Completed", "frames 10");
        // The Completed tab replaces the Current list rather than adding to it.
        Assert.Null(Host.Find(Journal + "Current"));
        Assert.Equal("Go to school", Play.Text(Journal + "Completed/List/UIMissionsBox(Clone)/Text"));
        Play.Do("click " + Journal + "Completed/List/UIMissionsBox(Clone)", "frames 2");
        Assert.Equal("Go to school", Play.Text(Journal + "Info/Name"));
        Assert.Equal("1 / 1", Play.Text(Journal + "Info/Middle/ProgressText"));

        Play.Do("click " + Journal + "Close", "frames 30");
        Assert.Null(Host.Find(Journal));
        Play.Do("key J", "frames 30");
        Assert.NotNull(Host.Find(Journal + "Info/Name"));
        Play.Do("key Escape", "frames 30");
        Assert.Null(Host.Find(Journal));
        Play.Do("click UIController/HUD/UIGame/OptionsBar/Missions", "frames 30");
        Assert.NotNull(Host.Find(Journal + "Info/Name"));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }
}
