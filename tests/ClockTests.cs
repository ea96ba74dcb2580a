using UnityEngine;
using Xunit;

// J09: the game clock, its speeds and pauses, its hourly, daily and weekly updates, the HUD clock and the TimeWait
// screen while the player is out.
public class ClockTests
{
    const string Rec = "UIController/HUD/UIGame/Rec";

    static float DayAfter(string command)
    {
        // Returns the part of a day that passed while the command ran.
        float day = Engine.Get().current_day;
        Play.Do(command);
        return Engine.Get().current_day - day;
    }

    // J09: at speed 1 a day is 120 s; the speed button and the keys 1, 2 and Space go fast (three times), pause and back.
    [Fact]
    public void DaysPassAtTheChosenSpeedAndStopWhenPaused()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;

        string clock = Play.Text(Rec + "/Time");
        float normal = DayAfter("frames 600");
        // A sixth of a day is 20 s at 120 s a day, so 600 frames run about 20 s of game time.
        Assert.InRange(normal, 0.16f, 0.17f);
        Assert.NotEqual(clock, Play.Text(Rec + "/Time"));
        Assert.Matches("^[0-9]+ h$", Play.Text(Rec + "/Time"));
        Assert.Equal("Jan 1, 2000", Play.Text(Rec + "/Date"));

        Play.Do("click " + Rec + "/Speed");
        Assert.Equal(3f, Engine.Get().SpeedFactor);
        Assert.NotNull(Host.Find(Rec + "/Speed/SpeedFast"));
        Assert.Null(Host.Find(Rec + "/Speed/SpeedNormal"));
        // The fast speed is three times the normal pace, with a 3% margin for frame timing.
        Assert.InRange(DayAfter("frames 600"), normal * 2.9f, normal * 3.1f);

        Play.Do("click " + Rec + "/Speed");
        Assert.Equal(0f, Engine.Get().SpeedFactor);
        Assert.NotNull(Host.Find(Rec + "/Speed/SpeedPaused"));
        clock = Play.Text(Rec + "/Time");
        Assert.Equal(0f, DayAfter("frames 600"));
        Assert.Equal(clock, Play.Text(Rec + "/Time"));

        Play.Do("click " + Rec + "/Speed");
        Assert.Equal(1f, Engine.Get().SpeedFactor);
        Play.Do("key Alpha2");
        Assert.Equal(3f, Engine.Get().SpeedFactor);
        // Space pauses, so not a moment passes in 300 frames.
        Play.Do("key Space");
        Assert.Equal(0f, DayAfter("frames 300"));
        Play.Do("key Space");
        Assert.Equal(1f, Engine.Get().SpeedFactor);
        // Alpha1 brings the fast speed back to normal.
        Play.Do("key Alpha2", "key Alpha1");
        Assert.InRange(DayAfter("frames 600"), normal * 0.95f, normal * 1.05f);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J09: a week at the fast speed runs the hourly (the saved clock), daily (the date, the exam's countdown) and weekly
    // updates.
    [Fact]
    public void AWeekPassesWithItsHourlyDailyAndWeeklyUpdates()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        Assert.Contains("Exam/Content/Progress: 30 days", Play.Ui());

        // At three times 0.167 of a day per 600 frames, 8500 frames come to about 7.08 days, just
        // past the first week's turn.
        Play.Do("key Alpha2", "frames 8500");

        Engine engine = Engine.Get();
        Assert.Equal(7, (int)engine.current_day);
        Assert.Equal("Jan 8, 2000", Play.Text(Rec + "/Date"));
        Assert.Contains("Exam/Content/Progress: 22 days", Play.Ui());
        // The saved clock may lag the live one by at most 0.02 of a day.
        Assert.InRange(engine.savegameData.Current_date, engine.current_day - 0.02f, engine.current_day);
        Assert.Equal(1, engine.last_week);
        Assert.Equal(1L, engine.savegameData.Last_week);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J09: going out to work shows the TimeWait screen, where the speed can't be changed, until the player is back.
    [Fact]
    public void GoingOutShowsTheTimeWaitScreenUntilThePlayerIsBack()
    {
        Play.NewGame();
        // the reward of the school mission that the tutorial's study completed flies from the player to the HUD first
        Play.Do("frames 60");
        int exceptions = PlayerLoop.exceptionCount;

        // The job the work screen (UIWorkBox.ButtonAcceptJob) would queue at the door
        DAO.Jobs_datas jobs = new DAO.Jobs_datas();
        // Only paid jobs are read, and only the first of them.
        jobs.FillData(w => w.Is_work == 1, null, 1);
        OrderQueue order = new OrderQueue(EOrderActions.OA_Job, Game.instance.player[0], Game.instance.tObjects.Find(o => o is TDoor));
        order.jobData = new OrderQueue.JobData();
        order.jobData.work = jobs[0];
        // The job's length in days, so 8 hours is 0.333 of a day.
        order.jobData.remaining = jobs[0].Hours / 24f;
        Game.instance.player[0].EnqueueAction(order);
        Play.Do("frames 120");

        Assert.Contains("UIController/Screens/UITime(Clone)/Text: Out of the house", Play.Ui());
        Assert.True(UIController.instance.IsScreenActive(UIController.EPopup.TimeWait));
        // The speed keys are ignored while the player is out, and the speed stays at 1.
        Play.Do("key Alpha2");
        Assert.Equal(1f, Engine.Get().SpeedFactor);

        Play.Do("frames 600");
        Assert.False(UIController.instance.IsScreenActive(UIController.EPopup.TimeWait));
        // The game starts with 100, so the whole pay has been added once he is back.
        Assert.Equal(100f + jobs[0].Money, Engine.Get().Money);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }
}
