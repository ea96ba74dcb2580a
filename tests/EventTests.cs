using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J54: going to an event (the party's orders, Game.OnPlayerExitDoor, the event scenes and their Place, the photocall,
// the countdown of UITopEventCounter). J49: the invitations to events (StoryEventPresentation ...). J50: a friend's
// outing (StoryEventCinemaParty).
public class EventTests
{
    const string Closet = "UIController/Screens/UICloset(Clone)";
    const string Counter = "UIController/HUD/UIGame/TopEvents";
    const string Popup = "UIController/Popups/PopupBi";

    public EventTests()
    {
        // xUnit builds a new instance for every test, so each test starts from this seed and the
        // random draws it relies on (the friend, the guests, the invitations) repeat from run to
        // run.
        Play.Seed(54);
    }

    static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    internal static bool In(string scene)
    {
        // The scene's name changes before its Game is ready, so this also waits until loading is
        // over and the first player exists. Otherwise the asserts on Game.instance.place and
        // friends that follow would read a half-built scene.
        return Scene() == scene && Game.instanceLight != null && !Game.instance.loading && Game.instance.player != null
            && Game.instance.player.Length > 0 && Game.instance.player[0] != null;
    }

    static bool Says(string start)
    {
        // Text is null while the popup isn't shown, so this is false until it opens.
        string text = Play.Text(Popup + "/Description");
        return text != null && text.StartsWith(start);
    }

    // The time of the event has come: the player dresses for it at the wardrobe and goes out
    internal static void DressAndGo()
    {
        // The wardrobe offers either Party or Accept for the event, so this waits for whichever
        // appears.
        Play.Until(() => Host.Find(Closet + "/Party") != null || Host.Find(Closet + "/Accept") != null);
        // The 30 frames let the wardrobe settle before the click. The button is looked up again at
        // click time, so it is the one still shown.
        Play.Do("frames 30", "click " + Closet + (Host.Find(Closet + "/Party") != null ? "/Party" : "/Accept"), "frames 10");
    }

    // J54: a night at the cinema with a friend (its paid event in the agenda, as the friend's accepted outing leaves
    // it): the player dresses, walks the photocall among its youtubers to the cinema's door, sits with his friend
    // among the audience while the countdown runs, and the end of the film brings him home, the event attended.
    [Fact]
    public void AtTheCinemaThePlayerGoesThroughThePhotocallSitsWithHisFriendAndComesHomeAtTheEnd()
    {
        Play.NewGame();
        // Each test compares against this count at the end, so an exception logged anywhere during
        // the outing fails the test.
        int exceptions = PlayerLoop.exceptionCount;
        DAO.Friend_data friend = FriendData.GetRandomGoodFriend();
        // The event is set for the current day so that the wardrobe offers it at once. Its friends
        // string starts with the friend's id, which is how the friend ends up in the place.
        DAO.Event cinema = Engine.Get().storyFactory.CreateReferenceEvent(EventDAO.EType.Cine, Engine.Get().current_day, friend.Youtuber + "_X_X", 0);

        DressAndGo();
        // the photocall's guests come in before the player sets off for the door
        Play.Until(() => In("Photocall") && Game.instance.player[0].currentOrder == EOrderActions.OA_PhotocallExit);
        Assert.IsType<Photocall>(Game.instance.place);
        Assert.True(Game.instance.friends.Count > 3);

        Play.Until(() => In("cinema"));
        Assert.IsType<Cine>(Game.instance.place);
        Assert.Contains(Game.instance.friends, p => p.youtuberID == friend.Youtuber);
        Assert.True(Game.instance.friends.Count > 3);
        // After 60 frames the counter shows mm:ss. 100 frames later it must differ, which shows
        // the countdown is running and not merely drawn.
        Play.Do("frames 60");
        string left = Play.Text(Counter + "/TimeLeft");
        Assert.Matches("^\\d\\d:\\d\\d$", left);
        Play.Do("frames 100");
        Assert.NotEqual(left, Play.Text(Counter + "/TimeLeft"));
        // The event is marked attended while the player is still seated, before the film ends.
        Assert.Equal(1L, DAO.DAOExcel.Event.getByid(cinema.Id).Assisted);

        Play.Until(() => Says("The event is over: time to go home."));
        Play.Do("frames 40", "click " + Popup + "/OK");
        Play.Until(() => In("habitacio_marc_house0"));
        // The counter belongs to the event, so it must be gone at home.
        Assert.Null(Host.Find(Counter));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J54: at the disco the friends who came and the dancers fill the place; the player leaves early with the
    // counter's Leave, which asks first, and he is home before the night is over.
    [Fact]
    public void AtTheDiscoThePlayerCanLeaveEarly()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        DAO.Friend_data friend = FriendData.GetRandomGoodFriend();
        Engine.Get().storyFactory.CreateReferenceEvent(EventDAO.EType.Disco, Engine.Get().current_day, friend.Youtuber + "_X_X", 0);

        DressAndGo();
        Play.Until(() => In("discoteca"));
        Assert.IsType<Discoteca>(Game.instance.place);
        Assert.Contains(Game.instance.friends, p => p.youtuberID == friend.Youtuber);
        Assert.True(Game.instance.friends.Count > 3);
        Play.Do("frames 60");
        // Time left is read inside the disco, so that the check at home can show he left before it
        // ran out.
        float remaining = Engine.Get().youtuber.partyRemainingTime;
        Assert.True(remaining > 0f);

        Play.Do("click " + Counter + "/Leave", "frames 40");
        Assert.Equal("Leave the event now?", Play.Text("UIController/Popups/GlobalAlert/Title"));
        // Cancel must leave the player in the disco. Only Accept ends the event.
        Play.Do("click UIController/Popups/GlobalAlert/Cancel", "frames 5");
        Assert.Equal("discoteca", Scene());
        Play.Do("click " + Counter + "/Leave", "frames 40", "click UIController/Popups/GlobalAlert/Accept");
        Play.Until(() => Says("The event is over: time to go home."));
        Play.Do("frames 40", "click " + Popup + "/OK");
        Play.Until(() => In("habitacio_marc_house0"));
        // Time is still left at home, so the way out was the early Leave and not the end of the
        // night.
        Assert.True(Engine.Get().youtuber.partyRemainingTime > 0f);
        Assert.False(Game.instance.isPartyOutside);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J54/J52: a mini story drawn while the player waits for the night out, held back by the wardrobe, asks as he leaves
    // it; the house goes with it, its interface before the game it reads, and nothing fails on the way to the disco.
    [Fact]
    public void AMiniStoryAskingAsThePlayerLeavesGoesWithTheHouse()
    {
        // This seed replaces the constructor's. The test relies on a mini story being drawn under
        // it while the player waits.
        Play.Seed(1);
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        DAO.Friend_data friend = FriendData.GetRandomGoodFriend();
        // The event is set 0.3 of a day ahead, so the clock has to run at full speed (Alpha2)
        // before the wardrobe calls. During that wait the mini story is drawn.
        Engine.Get().storyFactory.CreateReferenceEvent(EventDAO.EType.Disco, Engine.Get().current_day + 0.3f, friend.Youtuber + "_X_X", 0);
        Play.Do("key Alpha2");

        DressAndGo();
        // The mini story's question is open as the player leaves the wardrobe, yet the scene
        // change to the disco must still go through.
        Assert.NotNull(Host.Find("UIController/Popups/PopupMiniHistoria/Question"));
        Assert.True(Host.RunUntilScene("discoteca", 3000));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // The story of the gaming channel up to where the companies invite the player to their presentations (J51's steps:
    // the first commission over and the BlackBerry's presentation), and a month later, when the next invitation is due
    // (the clock moved on, as GameOverTests moves it)
    static void UpToThePresentationsInvitation()
    {
        Play.NewGame("Gaming");
        Engine.Get().narrativa.CompletarPaso((int)NarrativaGaming.EPaso.Casa1_EncargoFin);
        Engine.Get().narrativa.CompletarPaso((int)NarrativaGaming.EPaso.Casa2_EventoblackBerryFin);
        Engine.Get().current_day = 37.9f;
        Play.Do("key Alpha2");
        Play.Until(() => Play.Text(Popup + "/Title") == "Game presentation");
        // The exact text also pins the company and game that this seed draws. Later tests wait on
        // the same names.
        Assert.Equal("Hi, Marc! Nokia invites you to the presentation of the game Super Legends. Do you accept?", Play.Text(Popup + "/Description"));
        Play.Do("frames 40", "click " + Popup + "/OK", "frames 10");
    }

    static DAO.Event Presentation()
    {
        // Returns the first event whose data type is a presentation, or null when none is left.
        // The missed test relies on that null.
        return Engine.Get().events.Find(e => DAO.DAOExcel.Event_data.getByid(e.Id_event).Type == (long)EventDAO.EType.Presentacion);
    }

    // J49: a company's invitation to the presentation of its game: accepted in its brief, the event and its agenda row
    // are added; on the day the player goes (the act, then the photocall of the guests) and back home the story gives
    // its experience.
    [Fact]
    public void AnInvitationToAPresentationAcceptedAndAttendedGivesItsReward()
    {
        UpToThePresentationsInvitation();
        int exceptions = PlayerLoop.exceptionCount;
        string brief = "UIController/Screens/UIInfoMission(Clone)";
        Assert.Equal("Game presentation", Play.Text(brief + "/Title"));
        Play.Do("click " + brief + "/Accept", "frames 10");
        Assert.Null(Host.Find(brief));

        DAO.Event presentation = Presentation();
        Assert.NotNull(presentation);
        // Accepting pays for the event at once. Calling it off sets Payed back to 0.
        Assert.Equal(1L, presentation.Payed);
        Assert.True(presentation.Day > Engine.Get().current_day);
        DAO.Agendas agenda = new DAO.Agendas();
        // The presentation's agenda row is keyed by the event's id as text, with the release_game
        // type.
        agenda.FillData(a => a.Extra_data == presentation.Id.ToString() && a.Type == (long)YoutubersEnums.AgendaDAORowType.release_game);
        Assert.Single(agenda);
        Story story = Engine.Get().storyFactory.activeStories.Find(st => st is StoryEventPresentation);
        Assert.NotNull(story);

        // Setting the clock 0.02 of a day before the event makes the wardrobe call almost at once.
        Engine.Get().current_day = presentation.Day - 0.02f;
        DressAndGo();
        Play.Until(() => In("sala_actes"));
        Assert.IsType<Actes>(Game.instance.place);
        Assert.True(Game.instance.friends.Count > 3);
        Play.Until(() => Says("The event is over: time to go home."));
        Play.Do("frames 40", "click " + Popup + "/OK");
        Play.Until(() => In("Photocall Eventos"));
        // Experience is read on the way home, before the story's closing popup. The reward must
        // then add exactly the story's Experience.
        float xp = Engine.Get().youtuber.data.Main_exp;
        Play.Until(() => In("habitacio_marc_house0"));
        Play.Until(() => Says("Marc, you went to the presentation of Super Legends and gained experience."));
        Play.Do("frames 40", "click " + Popup + "/OK", "frames 10");
        Assert.Equal(xp + story.data.Experience, Engine.Get().youtuber.data.Main_exp);
        Assert.DoesNotContain(Engine.Get().storyFactory.activeStories, st => st is StoryEventPresentation);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J49: an accepted presentation the player never went to (its day passed) fails: the company says so and the
    // story is over without reward.
    [Fact]
    public void AnAcceptedPresentationMissedFails()
    {
        UpToThePresentationsInvitation();
        Play.Do("click UIController/Screens/UIInfoMission(Clone)/Accept", "frames 10");
        Story story = Engine.Get().storyFactory.activeStories.Find(st => st is StoryEventPresentation);
        float xp = Engine.Get().youtuber.data.Main_exp;

        // Going 3.6 days past the story's finish date leaves the event well behind, so the story
        // closes as missed.
        Engine.Get().current_day = story.data.Finish_date + 3.6f;
        Play.Until(() => !Engine.Get().storyFactory.activeStories.Contains(story));
        // A missed story still ends as complete, but shows no MissionComplete follower and gives
        // no experience.
        Assert.Equal(1L, story.data.Complete);
        Assert.Null(Host.Find("UIController/Extra/MissionComplete/Follower"));
        Assert.Null(Presentation());
        // Param3 holds the id of the story's event.
        Assert.Equal(0L, DAO.DAOExcel.Event.getByid(story.data.Param3).Assisted);
        Assert.Equal(xp, Engine.Get().youtuber.data.Main_exp);
    }

    // J49: an accepted presentation called off on its day at the wardrobe (its confirmation answered once) is not
    // attended: the company says it was missed and the story is over without reward.
    [Fact]
    public void AnAcceptedPresentationCalledOffFails()
    {
        UpToThePresentationsInvitation();
        Play.Do("click UIController/Screens/UIInfoMission(Clone)/Accept", "frames 10");
        Story story = Engine.Get().storyFactory.activeStories.Find(st => st is StoryEventPresentation);
        DAO.Event presentation = Presentation();
        float xp = Engine.Get().youtuber.data.Main_exp;

        Engine.Get().current_day = presentation.Day - 0.02f;
        // Calling off is only offered once the event's day comes and the wardrobe shows
        // CancelParty.
        Play.Until(() => Host.Find(Closet + "/CancelParty") != null);
        Play.Do("frames 30", "click " + Closet + "/CancelParty", "frames 40");
        Assert.Equal("Cancel going to the event?", Play.Text("UIController/Popups/GlobalAlert/Title"));
        Play.Do("click UIController/Popups/GlobalAlert/Accept", "frames 40");
        // The confirmation is answered once and closes. No second alert is left over it.
        Assert.Null(Host.Find("UIController/Popups/GlobalAlert"));
        Assert.Equal(0L, DAO.DAOExcel.Event.getByid(presentation.Id).Payed);

        Engine.Get().current_day = story.data.Finish_date + 3.6f;
        Play.Until(() => Says("You didn't go to the presentation."));
        Assert.Equal(0L, DAO.DAOExcel.Event.getByid(presentation.Id).Assisted);
        Assert.DoesNotContain(Engine.Get().storyFactory.activeStories, st => st is StoryEventPresentation);
        Assert.Equal(xp, Engine.Get().youtuber.data.Main_exp);
    }

    // J49: on the gaming channel past the same step, the week before a console is announced (the clock moved on) its
    // maker invites the player to the presentation; accepted, attended on the day of the announcement, and rewarded.
    [Fact]
    public void AnInvitationToAConsolePresentationIsOfferedAndAttended()
    {
        Play.NewGame("Gaming");
        Engine.Get().narrativa.CompletarPaso((int)NarrativaGaming.EPaso.Casa1_EncargoFin);
        Engine.Get().narrativa.CompletarPaso((int)NarrativaGaming.EPaso.Casa2_EventoblackBerryFin);
        Play.Do("frames 60");
        // On this clock the console maker's invitation comes once time runs at full speed.
        Engine.Get().current_day = 12.9f;
        Play.Do("key Alpha2");
        Play.Until(() => Play.Text(Popup + "/Title") == "Console presentation invitation");
        int exceptions = PlayerLoop.exceptionCount;
        Play.Do("frames 40", "click " + Popup + "/OK", "frames 10", "click UIController/Screens/UIInfoMission(Clone)/Accept", "frames 10");
        Story story = Engine.Get().storyFactory.activeStories.Find(st => st is StoryEventConsolePresentation);
        DAO.Event presentation = DAO.DAOExcel.Event.getByid(story.data.Param3);
        // The console presentation falls on day 20, compared to one decimal place.
        Assert.Equal(20f, presentation.Day, 1);

        Engine.Get().current_day = presentation.Day - 0.02f;
        DressAndGo();
        Play.Until(() => In("sala_actes"));
        Play.Until(() => Says("The event is over: time to go home."));
        Play.Do("frames 40", "click " + Popup + "/OK");
        Play.Until(() => In("Photocall Eventos"));
        Play.Until(() => In("habitacio_marc_house0"));
        Play.Until(() => Says("Marc, you went to the Nexo console presentation and gained experience."));
        // The reward is added when OK is clicked, so experience is read with the popup still open.
        Play.Do("frames 40");
        float xp = Engine.Get().youtuber.data.Main_exp;
        Play.Do("click " + Popup + "/OK", "frames 10");
        Assert.Equal(xp + story.data.Experience, Engine.Get().youtuber.data.Main_exp);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    static long Asking()
    {
        // The outing's chosen friend is a private static of StoryEventCinemaParty, read by
        // reflection. -1 stands for no friend chosen yet.
        DAO.Friend_data friend = (DAO.Friend_data)typeof(StoryEventCinemaParty).GetField("friend", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        return friend != null ? friend.Youtuber : -1;
    }

    // Once the story lets friends ask (the first commission over, J51), the day a friend comes to propose an outing (the
    // clock moved on to the day the game chose): he comes home and, talked to, asks
    static PlayerStateManager AFriendComesToAsk()
    {
        Play.NewGame("Gaming");
        Engine.Get().narrativa.CompletarPaso((int)NarrativaGaming.EPaso.Casa1_EncargoFin);
        // dayNextStory stays at or below 0 until the story schedules the visit. The clock is then
        // set 0.05 of a day before it.
        Play.Until(() => (float)typeof(StoryEventCinemaParty).GetField("dayNextStory", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) > 0f);
        Engine.Get().current_day = (float)typeof(StoryEventCinemaParty).GetField("dayNextStory", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) - 0.05f;
        // the friend the outing's story chose (a commission's friend may come to talk meanwhile too)
        Play.Until(() => Game.instance.friends.Exists(f => f.youtuberID == Asking() && f.GetComponent<AI_Talk>() != null && f.currentStateEnum != EPlayerStates.PS_EnterHouse));
        PlayerStateManager visitor = Game.instance.friends.Find(f => f.youtuberID == Asking());
        Play.Do("click " + visitor.name);
        Assert.Equal("Talk", Play.Text("UIController/Extra/CircularMenu/Items/Item0/Label"));
        Play.Do("click UIController/Extra/CircularMenu/Items/Item0");
        // The game draws the cinema or the disco, so either question is accepted.
        Play.Until(() => Says("Marc, do you want to go to the cinema with me today?") || Says("Marc, do you want to go to the disco with me today?"));
        return visitor;
    }

    // J50: a friend's invitation to the cinema or the disco, accepted: the outing's event (paid, with him) and its
    // agenda row are added, and the player goes out with him.
    [Fact]
    public void AFriendsOutingAcceptedAddsTheEventAndThePlayerGoesWithHim()
    {
        PlayerStateManager visitor = AFriendComesToAsk();
        int exceptions = PlayerLoop.exceptionCount;
        // The kind of outing is read from the question before OK closes it. It picks the event
        // type and the scene to expect.
        bool cinema = Says("Marc, do you want to go to the cinema with me today?");
        Play.Do("frames 40", "click " + Popup + "/OK", "frames 10");

        DAO.Event outing = Engine.Get().events.Find(e => DAO.DAOExcel.Event_data.getByid(e.Id_event).Type == (long)(cinema ? EventDAO.EType.Cine : EventDAO.EType.Disco));
        Assert.NotNull(outing);
        Assert.Equal(1L, outing.Payed);
        Assert.StartsWith(visitor.youtuberID + "_", outing.Friends_ids);
        Story story = Engine.Get().storyFactory.activeStories.Find(st => st is StoryEventCinemaParty);
        DAO.Agendas agenda = new DAO.Agendas();
        // Unlike the presentation, this agenda row is keyed by the story's id and has the mision
        // type.
        agenda.FillData(a => a.Extra_data == story.data.Id.ToString() && a.Type == (long)YoutubersEnums.AgendaDAORowType.mision);
        Assert.Single(agenda);

        DressAndGo();
        // The cinema is reached through the photocall, while the disco opens directly.
        Play.Until(() => In(cinema ? "Photocall" : "discoteca"));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J50: turned down, the friend's outing adds nothing and the friendship loses a fifth of its next level.
    [Fact]
    public void AFriendsOutingDeclinedLowersTheFriendship()
    {
        PlayerStateManager visitor = AFriendComesToAsk();
        DAO.Friend_data friend = FriendData.GetByYoutuber(visitor.youtuberID);
        float level = friend.Level;
        // The loss is a fifth of the next level. With a next level of 50 the friendship drops by
        // 10.
        float drop = FriendData.GetNextLevel(friend) * 0.2f;
        int events = Engine.Get().events.Count;
        Play.Do("frames 40", "click " + Popup + "/Cancel", "frames 10");

        // Compared to three decimal places because the level is a float.
        Assert.Equal(level - drop, FriendData.GetByYoutuber(visitor.youtuberID).Level, 3);
        Assert.Equal(events, Engine.Get().events.Count);
        Assert.DoesNotContain(Engine.Get().storyFactory.activeStories, st => st is StoryEventCinemaParty);
    }

    // J49: on the music channel (bought by the test), a record company's invitation to play a song of its label before
    // the public: accepted in its brief, its concert in a week and the agenda row are added.
    [Fact]
    public void AnInvitationToAPublicConcertAcceptedAddsTheConcert()
    {
        // The purchase opens the music channel. The finally block clears the Purchaser singleton
        // so the mark does not carry into other tests.
        Purchaser.instance.MarkBoughtForTest(Purchaser.kProductIDNonConsumableMusic);
        try
        {
            Play.NewGame("Music");
            Engine.Get().narrativa.CompletarPaso((int)NarrativaMusic.EPaso.Casa1_EncargoFin);
            Engine.Get().narrativa.CompletarPaso((int)NarrativaMusic.EPaso.Casa2_CrearConcierto);
            Engine.Get().current_day = 37.9f;
            Play.Do("key Alpha2");
            Play.Until(() => Play.Text(Popup + "/Title") == "Concert invitation");
            Play.Do("frames 40", "click " + Popup + "/OK", "frames 10", "click UIController/Screens/UIInfoMission(Clone)/Accept", "frames 10");

            Story story = Engine.Get().storyFactory.activeStories.Find(st => st is StoryEventConcertPublico);
            Assert.NotNull(story);
            DAO.Event concert = DAO.DAOExcel.Event.getByid(story.data.Param3);
            // "In a week" allows a little under seven days, since the clock has moved on while the
            // popups were answered.
            Assert.True(concert.Day > Engine.Get().current_day + 6.9f);
            Assert.Contains((EventDAO.EType)DAO.DAOExcel.Event_data.getByid(concert.Id_event).Type, new[] { EventDAO.EType.Concierto1, EventDAO.EType.Concierto2 });
            DAO.Agendas agenda = new DAO.Agendas();
            // The concert's agenda row is keyed by the concert event's id, with the evento type.
            agenda.FillData(a => a.Extra_data == concert.Id.ToString() && a.Type == (long)YoutubersEnums.AgendaDAORowType.evento);
            Assert.Single(agenda);
        }
        finally
        {
            typeof(Purchaser).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }

    // J49: on the cooking channel (bought by the test) past the step that opens the invitations, with the talent Guest
    // chef learned on the talents screen, a month on a chef invites the player to a challenge: accepted in its brief,
    // the challenge's organiser opens over it with the invitation's challenge.
    [Fact]
    public void AGuestChefChallengeAcceptedOpensItsOrganiser()
    {
        Purchaser.instance.MarkBoughtForTest(Purchaser.kProductIDNonConsumableCooking);
        try
        {
            Play.NewGame("Cooking");
            Engine.Get().narrativa.CompletarPaso((int)NarrativaCocina.EPaso.Casa1_EncargoFin);
            Engine.Get().narrativa.CompletarPaso((int)NarrativaCocina.EPaso.Casa2_CrearRestaurante);
            // The added experience is one point more than getExperienciePerLevel(13) returns. It
            // raises its own popups, which are waited out next.
            Engine.Get().youtuber.AddMainExp(YoutuberController.getExperienciePerLevel(13) + 1);
            // The options bar is clicked only after every popup is shown and dequeued, so no popup
            // is left covering it.
            Play.Until(() => !UIController.instance.IsTherePopupVisible() && UIController.instance.queuePopups.Count == 0);
            // The option alerts are refreshed before Talents is clicked.
            UIController.instance.uiGame.UpdateBoxOptionsAlerts();
            Play.Do("click UIController/HUD/UIGame/OptionsBar/Talents", "frames 30", "click UIController/Screens/UITalents(Clone)/ActivesCooking/ChefInvitado/Learn", "frames 10");
            // Learning the talent starts a tutorial, which has to be passed before the screen can
            // be closed.
            Play.PastTheTutorial();
            Play.Do("click UIController/Screens/UITalents(Clone)/Close", "frames 30");
            Engine.Get().current_day = 37.5f;
            Play.Do("key Alpha2");
            Play.Until(() => Play.Text(Popup + "/Title") == "Guest chef");
            Play.Do("frames 40", "click " + Popup + "/OK", "frames 10", "click UIController/Screens/UIInfoMission(Clone)/Accept", "frames 10");

            Story story = Engine.Get().storyFactory.activeStories.Find(st => st is StoryEventDesafioCocina);
            Assert.NotNull(story);
            Assert.Null(Host.Find("UIController/Screens/UIInfoMission(Clone)"));
            // The organiser's date is disabled because the invitation already fixes the
            // challenge's date.
            Assert.Contains("UIController/Screens/UIDesafioCocina(Clone)/Step1/Date [Dropdown, disabled]", Play.Ui());
        }
        finally
        {
            typeof(Purchaser).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }
}
