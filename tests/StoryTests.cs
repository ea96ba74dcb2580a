using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J51: the main story of the channel (Narrativa and its definition for the channel's type).
public class StoryTests : IDisposable
{
    public StoryTests()
    {
        // A fixed seed makes the random draws of the story repeat from run to run.
        Play.Seed(51);
    }

    // The store forgets what a test marked bought
    public void Dispose()
    {
        // Drops the whole Purchaser instance with every product marked bought.
        // TheMusicStoryBringsAMusicCommission relies on this, since it marks outside a using.
        typeof(Purchaser).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    const string Popup = "UIController/Popups/PopupBi";
    const string Phone = "UIController/Screens/UIMobile(Clone)/";
    const string List = Phone + "AgendaScreen/List/Content/UIMobileAgendaBoxList(Clone)";
    const string Closet = "UIController/Screens/UICloset(Clone)";

    static bool Paso(NarrativaGaming.EPaso paso)
    {
        // Also used with the music story's steps, whose numbers match the gaming ones.
        return Engine.Get().narrativa.IsPasoCompleted((int)paso);
    }

    static bool Says(string start)
    {
        string text = Play.Text(Popup + "/Description");
        // Text is null while no PopupBi is shown, so Says is then false.
        return text != null && text.StartsWith(start);
    }

    // J51: after the tutorial the first subscribers open the video earnings (the CPM popup); days later the friend
    // of the story comes home and, talked to, offers the first commission; once it is over (here, let lapse) he
    // comes back to say so and tells of the fair, which goes to the agenda; the commissions open. The fair is paid in
    // the agenda and attended on its day; back home the friend offers the flat, and the move to the second house opens.
    [Fact]
    public void TheGamingStoryGoesFromTheFirstSubscribersThroughTheFairToTheMove()
    {
        Play.NewGame("Gaming");
        int exceptions = PlayerLoop.exceptionCount;
        Narrativa story = Engine.Get().narrativa;
        Assert.True(Paso(NarrativaGaming.EPaso.Casa1_FinTutorial));
        Assert.False(story.CanReceiveMoneyFromvideos());
        Assert.False(story.CanAccessEncargos());

        Play.Do("key Alpha2");
        Play.Until(() => Host.Find("UIController/Popups/PopupCPM/Close") != null);
        // Subscribers above the requirement for the first commission.
        Assert.True(ChannelDAO.total_subscribers > DAO.DAOExcel.Game_balance_narrativa.RequisitoSubscriptores_PrimerEncargo.Value);
        Assert.True(Paso(NarrativaGaming.EPaso.Casa1_ConsigueSubs));
        Assert.True(story.CanReceiveMoneyFromvideos());
        Play.Do("frames 40", "click UIController/Popups/PopupCPM/Close", "frames 5");
        Assert.Null(Host.Find("UIController/Popups/PopupCPM/Close"));

        // the friend comes and waits to be talked to
        float subsDay = story.GetDateOfPaso((int)NarrativaGaming.EPaso.Casa1_ConsigueSubs);
        YoutuberController friend = Narrativa.GetYoutuberController();
        // The friend counts as arrived only once he is past entering the house.
        Play.Until(() => Game.instance.friends.Exists(f => f.youtuberID == friend.GetID() && f.currentStateEnum != EPlayerStates.PS_EnterHouse));
        // He comes only after the set waiting days from the subscribers step.
        Assert.True(Engine.Get().current_day > subsDay + DAO.DAOExcel.Game_balance_narrativa.Casa1_DiasEsperaEncargo.Value);
        Assert.False(Paso(NarrativaGaming.EPaso.Casa1_Encargo));
        PlayerStateManager visitor = Game.instance.friends.Find(f => f.youtuberID == friend.GetID());
        Play.Do("click " + visitor.name);
        Assert.Equal("Talk", Play.Text("UIController/Extra/CircularMenu/Items/Item0/Label"));
        Play.Do("click UIController/Extra/CircularMenu/Items/Item0");
        Play.Until(() => Says("Marc, could you make a video for me? The order has the details."));
        Play.Do("frames 40", "click " + Popup + "/OK", "frames 10");
        Assert.True(Paso(NarrativaGaming.EPaso.Casa1_Encargo));
        Story commission = Engine.Get().storyFactory.activeStories.Find(s => s is StoryMakeVideoGaming);
        Assert.NotNull(commission);

        // the commission lapses: the friend comes back, and once talked to tells of the fair
        Play.Until(() => Game.instance.friends.Exists(f => f.youtuberID == friend.GetID() && f.currentStateEnum != EPlayerStates.PS_EnterHouse) || Array.Exists(CommissionTests.Bad, Says));
        Assert.True(commission.IsFinished && !commission.IsSuccess);
        visitor = Game.instance.friends.Find(f => f.youtuberID == friend.GetID());
        if (visitor != null)
        {
            Play.Do("click " + visitor.name, "click UIController/Extra/CircularMenu/Items/Item0");
        }
        Play.Until(() => Says("Marc, you didn't make the video I asked for in time. I'm disappointed."));
        Play.Do("frames 40", "click " + Popup + "/OK", "frames 10");
        Assert.True(Paso(NarrativaGaming.EPaso.Casa1_EncargoFin));
        Assert.True(story.CanAccessEncargos());
        Play.Until(() => Says("There's an event coming up: Video game fair. Come with me! Entry costs $30."));
        Assert.True(Paso(NarrativaGaming.EPaso.Casa1_Congreso));
        DAO.Events fair = story.GetPastEvents(DAO.DAOExcel.Game_balance_narrativa.Casa1_FeriaId.Value);
        Assert.Single(fair);
        Assert.Equal(DAO.DAOExcel.Game_balance_narrativa.Casa1_CostFeria.Value, fair[0].Cost);
        // The fair's day is still ahead, so it can be paid before it is attended.
        Assert.True(fair[0].Day > Engine.Get().current_day);

        // the fair is in the agenda: paid there, and attended on its day from the wardrobe's Party
        Play.Do("frames 40", "click " + Popup + "/OK", "frames 10");
        // The phone is opened only once no popup and no tutorial is left.
        Play.Until(() => !UIController.instance.IsTherePopupVisible() && !Engine.Get().tutorial.istutorialActive);
        Play.Do("click UIController/HUD/UIGame/Mobile/buttonMobile", "frames 30", "click " + Phone + "Apps/Agenda", "frames 30", "click " + List, "frames 10");
        // The first row is opened above. Rows #2 to #9 are tried until the message is the fair's
        // name.
        for (int i = 2; i < 10 && Play.Text(Phone + "AgendaScreen/Info/Message") != LocaleManager.getLiteral(fair[0].Name); i++)
        {
            Play.Do("click " + Phone + "Back", "frames 5", "click " + List + "#" + i, "frames 10");
        }
        float money = Engine.Get().Money;
        Play.Do("click " + Phone + "AgendaScreen/Info/Details/Pay", "frames 10");
        Assert.Equal(money - fair[0].Cost, Engine.Get().Money);
        Assert.Equal(1L, DAO.DAOExcel.Event.getByid(fair[0].Id).Payed);
        // Three Backs close the phone so the wardrobe can be reached.
        Play.Do("click " + Phone + "Back", "frames 5", "click " + Phone + "Back", "frames 5", "click " + Phone + "Back", "frames 5");
        Play.Until(() => Host.Find(Closet + "/Party") != null);
        Play.Do("frames 30", "click " + Closet + "/Party", "frames 10");
        // Waiting for the place as well as the scene, so the event is set up before frames are
        // counted.
        Play.Until(() => SceneManager.GetActiveScene().name == "convenciones1" && Game.instance.place != null);
        Play.Do("frames 60");
        Assert.Equal(1L, DAO.DAOExcel.Event.getByid(fair[0].Id).Assisted);

        // back home the friend comes to tell of the fair and of a flat to share, and the move is open once it is paid for
        Play.Until(() => Game.instance.friends.Exists(f => f.youtuberID == friend.GetID() && f.currentStateEnum != EPlayerStates.PS_EnterHouse)
            && SceneManager.GetActiveScene().name == "habitacio_marc_house0");
        // The move costs $500 by the friend's message; the money is added so the step can be paid
        // for.
        Engine.Get().AddMoney(HouseData.moneyReq[1]);
        Play.Do("click " + Game.instance.friends.Find(f => f.youtuberID == friend.GetID()).name, "click UIController/Extra/CircularMenu/Items/Item0");
        Play.Until(() => Says("Thanks for coming to the fair with me, Marc!"));
        Play.Do("frames 40", "click " + Popup + "/OK", "frames 10");
        Play.Until(() => Says("Marc, it's time to leave your mother's house for a shared flat. You need $500 to move."));
        Play.Do("frames 40", "click " + Popup + "/OK", "frames 10");
        Assert.True(Paso(NarrativaGaming.EPaso.Casa1_CongresoFin));
        Assert.True(Paso(NarrativaGaming.EPaso.Casa1_Cambiar));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // The friend of the story is in, waiting to be talked to, the house loaded
    static bool FriendWaits()
    {
        long friend = Narrativa.GetYoutuberController().GetID();
        // After a scene load the friend may already be listed while the loading screen still
        // shows; the wait covers both.
        return Game.instance.friends.Exists(f => f.youtuberID == friend && f.currentStateEnum != EPlayerStates.PS_EnterHouse) && !UILoading.instance.IsShowing();
    }

    // Talked to, the friend of the story hands over the first commission (a video, or the music channel's: its step has
    // the same number) with his OK: saved as started, the only one of its kind
    static void TakeTheFirstCommission(string asks = "Marc, could you make a video for me? The order has the details.")
    {
        Play.Until(FriendWaits);
        long friend = Narrativa.GetYoutuberController().GetID();
        Play.Do("click " + Game.instance.friends.Find(f => f.youtuberID == friend).name, "click UIController/Extra/CircularMenu/Items/Item0");
        Play.Until(() => Says(asks));
        Play.Do("frames 40", "click " + Popup + "/OK", "frames 10");
        Assert.True(Paso(NarrativaGaming.EPaso.Casa1_Encargo));
        Story commission = Engine.Get().storyFactory.activeStories.Find(s => s is StoryMakeVideoGaming || s is StoryMakeVideoMusic);
        DAO.Storys rows = new DAO.Storys();
        // Only a row saved as started is read, and its finish date must still be ahead.
        rows.FillData(o => o.Id == commission.data.Id && o.Started == 1);
        Assert.True(rows[0].Finish_date > Engine.Get().current_day);
        // One row of this type per save: after Continue the saved commission is handed over, not a
        // second one.
        Assert.Single(DAO.Database.Select<DAO.Story>(o => o.Id_savegame == Engine.GetSavegame() && o.Type == commission.data.Type));
    }

    // The game saved before, continued after leaving without saving
    static void ExitAndContinue()
    {
        const string Pause = "UIController/Screens/UIOptions(Clone)";
        // Cancel in the exit confirmation leaves without saving, so Continue loads the save made
        // earlier.
        Play.Do("frames 60", "key Escape", "frames 5", "click " + Pause + "/Main/Exit", "frames 5", "click " + Pause + "/ExitConfirm/Cancel");
        Assert.True(Host.RunUntilScene(Host.MainMenu, 3000));
        Play.Do("click MainMenu/Main/Continue");
        Assert.True(Host.RunUntilScene("habitacio_marc_house0", 5000));
    }

    // J51 (J46, J50): the first commission, made when the friend comes, goes on after a night out (the scenes load
    // again) and after Continue of the game saved then: talked to, the friend hands it over either way; once it is
    // over, the friends' commissions open and a friend comes with his own.
    [Fact]
    public void TheFirstCommissionGoesOnAfterANightOutAndAfterContinue()
    {
        Play.NewGame("Gaming");
        int exceptions = PlayerLoop.exceptionCount;
        Play.Do("key Alpha2");
        Play.Until(() => Host.Find("UIController/Popups/PopupCPM/Close") != null);
        Play.Do("frames 40", "click UIController/Popups/PopupCPM/Close", "frames 5");
        Play.Until(FriendWaits);
        Assert.True(Engine.Get().narrativa.IsPasoStarted((int)NarrativaGaming.EPaso.Casa1_Encargo));

        // a night at the disco (its event in the agenda), left early
        DAO.Friend_data other = FriendData.GetRandomGoodFriend();
        // A disco event for today with a random good friend gives DressAndGo an event to go to.
        Engine.Get().storyFactory.CreateReferenceEvent(EventDAO.EType.Disco, Engine.Get().current_day, other.Youtuber + "_X_X", 0);
        EventTests.DressAndGo();
        Play.Until(() => EventTests.In("discoteca"));
        Play.Do("frames 60", "click UIController/HUD/UIGame/TopEvents/Leave", "frames 40", "click UIController/Popups/GlobalAlert/Accept");
        Play.Until(() => Says("The event is over: time to go home."));
        Play.Do("frames 40", "click " + Popup + "/OK");
        Play.Until(() => EventTests.In("habitacio_marc_house0") && FriendWaits());
        // Saved while the friend waits and before he is talked to, so after Continue he hands the
        // commission over again.
        SaveTests.SaveFromThePauseMenu();
        TakeTheFirstCommission();

        ExitAndContinue();
        TakeTheFirstCommission();

        // let lapse, it brings the friend back, whose news open the friends' commissions: a friend comes with his own
        Story commission = Engine.Get().storyFactory.activeStories.Find(s => s is StoryMakeVideoGaming);
        Play.Do("key Alpha2");
        // The lapse can bring the friend back or show the message directly; the if below talks to
        // him only in the first case.
        Play.Until(() => commission.IsFinished && (FriendWaits() || Says("Marc, you didn't make the video I asked for in time. I'm disappointed.")));
        if (!Says("Marc, you didn't make the video I asked for in time. I'm disappointed."))
        {
            Play.Do("click " + Game.instance.friends.Find(f => f.youtuberID == Narrativa.GetYoutuberController().GetID()).name, "click UIController/Extra/CircularMenu/Items/Item0");
        }
        Play.Until(() => Says("Marc, you didn't make the video I asked for in time. I'm disappointed."));
        Play.Do("frames 40", "click " + Popup + "/OK", "frames 10");
        Assert.True(Engine.Get().narrativa.CanAccessEncargos());
        CommissionTests.AwaitFriendsCommission();
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J51: the music channel's story: the tutorial's cover of the first song brings its first subscribers, which open
    // the earnings, and the friend comes with a music commission; after Continue of the game saved as he waited, he
    // hands over the one saved, not a second.
    [Fact]
    public void TheMusicStoryBringsAMusicCommission()
    {
        // Marked without a using; the class's Dispose forgets it.
        Purchaser.instance.MarkBoughtForTest(Purchaser.kProductIDNonConsumableMusic);
        Play.NewGame("Music");
        int exceptions = PlayerLoop.exceptionCount;
        Narrativa story = Engine.Get().narrativa;
        Assert.IsType<NarrativaMusic>(story.definition);
        Assert.True(story.IsPasoCompleted((int)NarrativaMusic.EPaso.Casa1_FinTutorial));

        Play.Do("key Alpha2");
        Play.Until(() => Host.Find("UIController/Popups/PopupCPM/Close") != null);
        Assert.True(story.IsPasoCompleted((int)NarrativaMusic.EPaso.Casa1_ConsigueSubs));
        Play.Do("frames 40", "click UIController/Popups/PopupCPM/Close", "frames 5");

        Play.Until(FriendWaits);
        SaveTests.SaveFromThePauseMenu();
        TakeTheFirstCommission("Marc, could you record a music video for me? The order has the details.");
        Assert.Contains(Engine.Get().storyFactory.activeStories, s => s is StoryMakeVideoMusic);
        ExitAndContinue();
        TakeTheFirstCommission("Marc, could you record a music video for me? The order has the details.");
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }
}
