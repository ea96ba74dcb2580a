using System.IO;
using UnityEngine;
using Xunit;

// J07: a game over (two unpaid months, three failed exams) goes through checkpoint_loader to the latest save, or to
// the main menu.
public class GameOverTests
{
    const string Pause = "UIController/Screens/UIOptions(Clone)";
    const string GameOver = "UIController/Popups/PopupRival/Content";

    static void SaveFromThePauseMenu()
    {
        // The save goes through the pause menu, as a player's would, and the pause menu must close
        // afterwards.
        Play.Do("key Escape", "frames 5", "click " + Pause + "/Main/Save", "frames 30");
        Assert.False(UIController.instance.IsPauseActive());
    }

    // The last hours of the day before the month (or the day) turns go by at full speed
    static void RunUntilDay(float day)
    {
        // Starting 0.1 of a day before the turn, 300 frames at full speed carry the clock past it.
        Engine.Get().current_day = day - 0.1f;
        Play.Do("key Alpha2", "frames 300");
    }

    // J07: in the second house, rent unpaid two months running ends the game; its checkpoint is the latest save, opened
    // with the debt forgiven.
    [Fact]
    public void TwoUnpaidMonthsEndTheGameAndTheCheckpointOpensTheLatestSave()
    {
        Play.NewGame();
        Engine.Get().narrativa.ChangeYoutuberHouse(1);
        Assert.True(Host.RunUntilScene("habitacio_marc_house1", 5000));
        // The 120 frames let the move's rival popup and tutorial appear, and both are dismissed
        // before the save.
        Play.Do("frames 120", "click " + GameOver + "/OK", "frames 30", "click UIController/Tutorial/UITutorial/Popup/OK", "frames 5");
        int exceptions = PlayerLoop.exceptionCount;
        // The save comes after the move and before any unpaid month, so it is where the checkpoint
        // returns.
        SaveFromThePauseMenu();

        RunUntilDay(31f);
        // One unpaid month is counted but does not end the game.
        Assert.Equal(1, Engine.Get().savegameData.Unpayed);
        Assert.Null(Play.Text(GameOver + "/Header/Title"));
        RunUntilDay(60f);
        Assert.Equal("Game over", Play.Text(GameOver + "/Header/Title"));
        Assert.Equal("You couldn't pay your expenses and had to go back home.", Play.Text(GameOver + "/Description"));
        Assert.True(Engine.Get().game_paused);

        Play.Do("frames 40", "click " + GameOver + "/OK");
        Assert.True(Host.RunUntilScene("checkpoint_loader", 3000));
        Assert.True(Host.RunUntilScene("habitacio_marc_house1", 5000));
        Play.Do("frames 120");
        Assert.Equal(0, Engine.Get().savegameData.Unpayed);
        Assert.Equal(100f, Engine.Get().Money);
        // The reloaded day is before the first turn, which shows the save came from before the
        // debt.
        Assert.True(Engine.Get().current_day < 31f);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // The third failed exam in a row ends the game too, and the checkpoint gives the exam another chance.
    [Fact]
    public void AThirdFailedExamEndsTheGame()
    {
        Play.NewGame();
        // The count is written to the save before the pause save, so the checkpoint holds two
        // failures.
        Engine.Get().savegameData.Failed_exams = 2;
        Engine.Get().savegameData.Save();
        SaveFromThePauseMenu();
        float exam = ExamDAO.GetNext().Day;

        // Two days past the exam's whole day. An exam at 14.5 runs the clock to 16.
        RunUntilDay((int)exam + 2);
        Assert.Equal(3, Engine.Get().savegameData.Failed_exams);
        Assert.Equal("You failed your exams and your parents made you quit your channel.", Play.Text(GameOver + "/Description"));

        Play.Do("frames 40", "click " + GameOver + "/OK");
        Assert.True(Host.RunUntilScene("checkpoint_loader", 3000));
        Assert.True(Host.RunUntilScene("habitacio_marc_house0", 5000));
        Play.Do("frames 120");
        Assert.Equal(2, Engine.Get().savegameData.Failed_exams);
        // The checkpoint restores two failures and the same exam day, which gives the exam another
        // chance.
        Assert.Equal(exam, ExamDAO.GetNext().Day);
    }

    // A checkpoint whose save already holds two unpaid months (saved while the game over waited for a recording to
    // end) goes to the main menu.
    [Fact]
    public void ACheckpointWhoseSaveIsInDebtGoesToTheMainMenu()
    {
        Play.NewGame();
        // The save is written already holding two unpaid months, so the checkpoint cannot open it
        // in a playable state.
        Engine.Get().savegameData.Unpayed = 2;
        Engine.Get().savegameData.Save();
        SaveFromThePauseMenu();

        RunUntilDay(2f);
        Assert.Equal("Game over", Play.Text(GameOver + "/Header/Title"));
        Play.Do("frames 40", "click " + GameOver + "/OK");
        Assert.True(Host.RunUntilScene("checkpoint_loader", 3000));
        Assert.True(Host.RunUntilScene(Host.MainMenu, 3000));
        Assert.Contains("MainMenu/Main/Continue [Button]", Play.Ui());
    }
}
