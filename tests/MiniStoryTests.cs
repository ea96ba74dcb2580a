using System;
using UnityEngine;
using Xunit;

// J52: the mini stories (MiniHistorias, UIGenericPopupMiniHistoria, Mini_historia rows) and the rival's advice
// (UIGenericPopupRival).
public class MiniStoryTests
{
    const string Mini = "UIController/Popups/PopupMiniHistoria";
    const string Rival = "UIController/Popups/PopupRival/Content";

    public MiniStoryTests()
    {
        // A fixed seed, so each test's draws repeat from run to run.
        Play.Seed(52);
    }

    // J52: now and then a mini story asks its question; the answer chosen applies its side's effects (money, energy,
    // hunger, the channel's subscribers and status, a friend), which the answer panel lists; OK closes it.
    [Fact]
    public void AMiniStoryAsksAndItsAnswerAppliesItsEffects()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        // Speed 3 brings the mini story sooner.
        Play.Do("key Alpha2");
        Play.Until(() => Host.Find(Mini + "/Question/OK") != null);
        string title = Play.Text(Mini + "/Title");
        // The story is known only by its localized title; Find takes the first row whose title
        // matches.
        DAO.Mini_historia historia = DAO.Database.Select<DAO.Mini_historia>(null).Find(h => LocaleManager.getLiteral("mini_historia_" + h.Id + "_title") == title);
        Assert.NotNull(historia);
        string key = "mini_historia_" + historia.Id;
        Assert.Equal(Literal(key + "_pregunta", historia), Play.Text(Mini + "/Question/Text"));

        YoutuberController youtuber = Engine.Get().youtuber;
        float money = Engine.Get().Money;
        DAO.Channel channel = ChannelDAO.getChannel();
        float status = channel.Status;
        Play.Do("frames 40", "click " + Mini + "/Question/OK", "frames 5");
        Assert.Null(Host.Find(Mini + "/Question"));
        // The side chosen can't be set by the test, so it is read from the shown answer; anything
        // not positive must then be the negative text.
        bool positive = Play.Text(Mini + "/Answer/Text") == Literal(key + "_positivo", historia);
        Assert.Equal(Literal(key + (positive ? "_positivo" : "_negativo"), historia), Play.Text(Mini + "/Answer/Text"));

        long moneyChange = positive ? historia.Money_positivo : historia.Money_negativo;
        long statusChange = positive ? historia.Status_subscriptores_positivo : historia.Status_subscriptores_negativo;
        Assert.Equal(money + moneyChange, Engine.Get().Money);
        // Status stays within 0 to 100: 95 with +10 gives 100.
        Assert.Equal(Mathf.Clamp(status + statusChange, 0f, 100f), ChannelDAO.getChannel().Status);
        // The money row is checked only when money changes, with its arrow matching the sign.
        if (moneyChange != 0)
        {
            Assert.Equal(LocaleManager.formatMoneyShort(moneyChange), Play.Text(Mini + "/Answer/Change1/Value"));
            Assert.NotNull(Host.Find(Mini + "/Answer/Change1/" + (moneyChange > 0 ? "Up" : "Down")));
        }

        Play.Do("frames 5", "click " + Mini + "/Answer/Exit", "frames 5");
        Assert.Null(Host.Find(Mini));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // The text of a key of the mini story as its popup shows it, its placeholders ([player_name], [item_name]) filled
    static string Literal(string key, DAO.Mini_historia historia)
    {
        return Engine.Get().miniHistorias.ParsearTexto(LocaleManager.getLiteral(key), historia);
    }

    // J52: a mini story still asks when the player starts again (a new start, as a new process, takes the last game
    // down): its popup goes with the interface before the game it reports to, and nothing fails.
    [Fact]
    public void AMiniStoryStillAskingGoesWithTheGameAtANewStart()
    {
        Play.NewGame();
        Play.Do("key Alpha2");
        Play.Until(() => Host.Find(Mini + "/Question/OK") != null);
        // The count is taken once the story asks, so only a failure from the new start can change
        // it.
        int exceptions = PlayerLoop.exceptionCount;
        Host.Start();
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J52: the rival (the player's old self) gives his advice when the second level opens new things: his face, the
    // title and the advice; OK closes it.
    [Fact]
    public void TheRivalsAdviceShowsAndCloses()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        Play.Do("key Alpha2");
        // At most 4000 rounds, each answering whatever other popup is open and the tutorial, until
        // the rival's OK shows.
        for (int i = 0; i < 4000 && Host.Find(Rival + "/OK") == null; i++)
        {
            foreach (string ok in new[] { "UIController/Popups/PopupBi/OK", "UIController/Popups/PopupCPM/Close", Mini + "/Question/OK", Mini + "/Answer/Exit" })
            {
                if (Host.Find(ok) != null)
                {
                    // The 40 frames before each click give the popup time before it takes the
                    // click.
                    Play.Do("frames 40", "click " + ok);
                }
            }
            Play.PastTheTutorial();
            Play.Do("frames 10");
        }

        Assert.Equal(2, Engine.Get().youtuber.GetLevel());
        Assert.Equal("Level up!", Play.Text(Rival + "/Header/Title"));
        Assert.Equal("You've gone up a level! Gain experience to keep levelling up and unlock new things.", Play.Text(Rival + "/Description"));
        Assert.True(Host.Find(Rival + "/Person").GetComponent<UnityEngine.UI.RawImage>().enabled);
        Play.Do("frames 40", "click " + Rival + "/OK", "frames 5");
        Assert.Null(Host.Find(Rival));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }
}
