using System;
using UnityEngine;
using Xunit;

// J11: the month's rent and salaries, charged at the month's turn with a notification; the expenses screen that lists
// and adds them; a month that can't be paid is counted.
public class ExpensesTests
{
    const string Screen = "UIController/Screens/UIInfoGastos(Clone)";
    const string Notifications = "UIController/Notifications/NotificationsManager/Notification/Content";

    // The second house, with rent, as the main story moves the player there (with the money that the move asks for)
    static void MoveToTheSecondHouse(float money)
    {
        Play.NewGame();
        // The money goes in before the move, since moving to the house asks for it.
        Engine.Get().AddMoney(money);
        Engine.Get().narrativa.ChangeYoutuberHouse(1);
        Assert.True(Host.RunUntilScene("habitacio_marc_house1", 5000));
        Play.PastTheTutorial();
    }

    // J11: the expenses screen lists the rent and adds up the month; at February's turn the rent is charged, shown
    // beside the money for its moment, and the notification that says so opens the screen.
    [Fact]
    public void AtTheMonthsTurnTheRentIsChargedAndTheNotificationOpensTheExpenses()
    {
        MoveToTheSecondHouse(HouseData.moneyReq[1]);
        int exceptions = PlayerLoop.exceptionCount;
        Assert.Equal(600f, Engine.Get().Money);

        Play.Do("click UIController/HUD/UIGame/OptionsBar/Money", "frames 10");
        string ui = Play.Ui();
        Assert.Contains(Screen + "/HouseName: Shared flat", ui);
        Assert.Contains(Screen + "/HousePrice: $150", ui);
        Assert.Contains(Screen + "/SalaryTotals: $0", ui);
        Assert.Contains(Screen + "/TotalExpenses: $150", ui);
        // The expenses screen pauses the game, and closing it must resume the game.
        Assert.True(Engine.Get().game_paused);
        Play.Do("click " + Screen + "/Close", "frames 10");
        Assert.False(UIController.instance.IsScreenActive(UIController.EPopup.WeeklyExpenses));
        Assert.False(Engine.Get().game_paused);
        Play.PastTheTutorial();

        // the month goes by fast, its popups answered as they come (a mini-story's answer brings or costs money), to
        // its last hours; frame by frame, the turn charges the rent from the money it finds
        Play.Do("key Alpha2");
        // The long wait allows for the month's popups at full speed.
        Play.Until(() => Engine.Get().current_day >= 30.8f, 60000);
        float money = 0f;
        // Money is recorded before each single frame, so when last_month reaches 2 it holds what
        // the turn found. For example, 620 found leaves 470. The loop stops after 3000 frames.
        for (int i = 0; i < 3000 && Engine.Get().last_month < 2; i++)
        {
            money = Engine.Get().Money;
            Play.Do("frames 1");
        }
        // and beside it the charge's effect text, gone once its animation has played
        const string Effect = "UIController/HUD/UIGame/UserInfo/Money/EffectText(Clone)";
        // The effect text is read on the turn's frame. The following 60 frames let its animation
        // end and remove it.
        Assert.Equal(LocaleManager.formatMoney(-150f), Play.Text(Effect + "/Number"));
        Play.Do("frames 60");
        Assert.Null(Host.Find(Effect));
        Assert.Equal("Feb 1, 2000", Play.Text("UIController/HUD/UIGame/Rec/Date"));
        Assert.Equal(money - 150f, Engine.Get().Money);
        Assert.Equal(0L, Engine.Get().savegameData.Unpayed);
        Assert.Equal("$" + (money - 150f), Play.Text("UIController/HUD/UIGame/UserInfo/Money"));

        Play.AnswerPopups();
        // The notification is found by its title line. The path before "/Title: " leads to its
        // Button.
        string title = Array.Find(Play.Ui().Split('\n'), line => line.EndsWith("/Title: Expenses paid"));
        Assert.NotNull(title);
        Play.Do("click " + title.Substring(0, title.IndexOf("/Title: ")) + "/Button", "frames 10");
        Assert.Contains(Screen + "/TotalExpenses: $150", Play.Ui());
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J11: a month whose expenses are more than the money is still charged, counted as unpaid, and the rival warns; a
    // paid month clears the count.
    [Fact]
    public void AMonthThatCantBePaidIsCountedAndAPaidOneClearsIt()
    {
        MoveToTheSecondHouse(0f);
        Engine engine = Engine.Get();
        Assert.Equal(150f, engine.weeklyexpenses.GetMonthlyExpenses());

        // UpdateMonth is called directly, without the clock. No money was added, so the rent is
        // charged anyway and counted as unpaid.
        float charged = engine.weeklyexpenses.UpdateMonth(1, engine.current_house);
        Assert.Equal(150f, charged);
        Assert.Equal(1L, engine.savegameData.Unpayed);
        Assert.True(UIController.instance.IsPopupQueued(UIGenericPopup.EType.RIVAL));
        Play.Do("frames 60");
        Assert.NotNull(Host.Find("UIController/HUD/UIGame/UserInfo/expensesAlert"));

        // 200 covers the 150 rent, so this month is paid and the count goes back to 0.
        engine.AddMoney(200f);
        engine.weeklyexpenses.UpdateMonth(2, engine.current_house);
        Assert.Equal(0L, engine.savegameData.Unpayed);
    }
}
