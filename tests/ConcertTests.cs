using System;
using System.Collections.Generic;
using System.Reflection;
using DAO;
using UnityEngine;
using Xunit;

// J59: a concert organised at the door of a music channel, and played in the concert hall. The channel is bought by
// the test's own call, as the billing stand-in never sells it, and forgotten again when the test ends.
public class ConcertTests : IDisposable
{
    const string Organiser = "UIController/Screens/UIConcert(Clone)";
    const string Closet = "UIController/Screens/UICloset(Clone)";

    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts a new Music game with the
    /// channel marked bought.
    /// </summary>
    public ConcertTests()
    {
        Purchaser.instance.MarkBoughtForTest(Purchaser.kProductIDNonConsumableMusic);
        Play.NewGame("Music");
    }

    /// <summary>
    /// The private set of bought products is cleared so that later tests see the channel unbought
    /// again.
    /// </summary>
    public void Dispose()
    {
        ((HashSet<string>)typeof(Purchaser).GetField("bought", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Purchaser.instance)).Clear();
    }

    // The organiser's first step: the small hall, the style and song the youtuber owns, two weeks, $15 a ticket
    static void ChooseHallAndSong()
    {
        // The first owned style and that style's first owned song are the ones every concert test
        // uses.
        string style = MusicLibraryDAO.getGenreName(MusicLibraryDAO.GetGeneresOwned()[0]);
        string song = MusicLibraryDAO.GetOwnedSongs(0, -1, (int)MusicLibraryDAO.GetGeneresOwned()[0])[0].Name;
        // "In 2 weeks" places the concert on day 14 and "$15" sets the ticket price that the
        // result checks later.
        Play.Do("click Room/Door", "click UIController/Extra/CircularMenu/Items/Item2", "frames 30",
                "click " + Organiser + "/Step1/Genre", "click " + Organiser + "/Step1/Genre/Dropdown List/Item 1: " + style,
                "click " + Organiser + "/Step1/Song", "click " + Organiser + "/Step1/Song/Dropdown List/Item 1: " + song,
                "click " + Organiser + "/Step1/Date", "click " + Organiser + "/Step1/Date/Dropdown List/Item 2: In 2 weeks",
                "click " + Organiser + "/Step1/Price", "click " + Organiser + "/Step1/Price/Dropdown List/Item 3: $15");
    }

    // The second and third steps: the youtuber sings with his microphone, and the concert gets its name
    static void ChooseMusiciansAndName()
    {
        // Step 2's Next stays disabled until a musician has an instrument, so the microphone is
        // chosen first.
        Play.Do("click " + Organiser + "/Step1/Next",
                "click " + Organiser + "/Step2/Musician1/Instrument",
                "click " + Organiser + "/Step2/Musician1/Instruments/List/" + InstrumentDAO.Instrument.Micro1,
                "click " + Organiser + "/Step2/Next",
                "type " + Organiser + "/Step3/Name Live in the garage",
                "click " + Organiser + "/Step3/Create", "frames 30");
    }

    // J59: organising a concert (hall, style and song, date, ticket price, musician and instrument, name) pays the hall
    // and saves the event, its concert and its agenda rows
    [Fact]
    public void AConcertIsOrganisedPaidAndSaved()
    {
        int exceptions = PlayerLoop.exceptionCount;
        Play.Do("click Room/Door");
        Assert.Equal("Concert", Play.Text("UIController/Extra/CircularMenu/Items/Item2/Label"));
        ChooseHallAndSong();
        Assert.Equal("Small hall", Play.Text(Organiser + "/Step1/Hall/Title"));
        Assert.Equal("$100", Play.Text(Organiser + "/Step1/Hall/Rent"));
        Assert.Equal("150", Play.Text(Organiser + "/Step1/Hall/Capacity"));
        Assert.Contains(Organiser + "/Step1/Types/Type2 [Toggle, disabled]", Play.Ui());
        Assert.Equal("In 2 weeks", Play.Text(Organiser + "/Step1/Date/Label"));
        Assert.Contains(Organiser + "/Step1/Next [Button]", Play.Ui());

        Play.Do("click " + Organiser + "/Step1/Next");
        Assert.Equal("Marc", Play.Text(Organiser + "/Step2/Musician1/Musician/Name"));
        Assert.Contains(Organiser + "/Step2/Next [Button, disabled]", Play.Ui());
        ChooseMusiciansAndName();

        Assert.Null(Host.Find(Organiser));
        // The new game's money is exactly the $100 rent, so paying it leaves 0.
        Assert.Equal(0f, Engine.Get().Money);
        Event concert = EventDAO.GetEventByDay(14);
        Assert.Equal("Live in the garage", concert.Name);
        Assert.Equal(26, concert.Id_event);
        Assert.Equal(15f, concert.Cost);
        Concert_data data = ConcertDAO.GetConcertData(concert);
        Assert.Equal(MusicLibraryDAO.GetOwnedSongs(0, -1, (int)MusicLibraryDAO.GetGeneresOwned()[0])[0].Id, data.Song);
        // Players holds five slots joined by "_", with x in each empty slot; only the youtuber
        // plays here.
        Assert.Equal(Engine.Get().youtuber.GetID() + "_x_x_x_x", data.Players);
        Assert.Equal((int)InstrumentDAO.Instrument.Micro1 + "_x_x_x_x", data.Instruments);
        Agendas agenda = new Agendas();
        agenda.FillData(a => a.Id_savegame == Engine.GetSavegame() && (a.Literal == "Live in the garage" || a.Extra_data == "Noconcierto"));
        Assert.Contains(agenda, a => a.Day == 14 && a.Extra_data == concert.Id.ToString());
        Assert.Contains(agenda, a => a.Literal == "You can organise a new concert");
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // Without the money for the hall the concert is refused: an alert, no event, the money untouched
    [Fact]
    public void AConcertThePlayerCantPayForIsRefused()
    {
        // $100 - $50 leaves $50, which is below the $100 rent.
        Engine.Get().SpendMoney(50);
        ChooseHallAndSong();
        ChooseMusiciansAndName();

        Assert.Equal("You don't have enough money to rent the hall", Play.Text("UIController/Popups/GlobalAlert/Title"));
        Assert.Null(Host.Find(Organiser));
        Assert.Equal(50f, Engine.Get().Money);
        Assert.Null(EventDAO.GetEventByDay(14));
    }

    // J59: in the concert hall the band plays the concert's song: each press in time with its ball scores, a press out
    // of time misses; the public cheers as well as it goes; the score is kept in the concert
    [Fact]
    public void PlayingTheConcertScoresEachPressAndMovesTheCrowd()
    {
        ChooseHallAndSong();
        ChooseMusiciansAndName();
        // on the day (Events.letsParty, as the agenda calls it), the youtuber dresses at the wardrobe and leaves by the
        // door for his concert
        Event concert = EventDAO.GetEventByDay(14);
        // Calling letsParty directly starts the concert day without running the 14 days.
        Engine.Get().events.letsParty(concert);
        Play.Until(() => Host.Find(Closet + "/Party") != null);
        Play.Do("frames 30", "click " + Closet + "/Party");
        for (int i = 0; i < 100 && (MiniJuego.instance == null || !MiniJuego.instance.juegoIniciado); i++)
        {
            Play.Do("frames 30");
        }
        Assert.Equal("Sala_Conciertos_00\n", Play.Do("scene"));
        // The count is taken after the hall has loaded, so only exceptions during play fail the
        // test.
        int exceptions = PlayerLoop.exceptionCount;
        MiniJuego game = MiniJuego.instance;
        FieldInfo songTime = typeof(MiniJuego).GetField("tiempo", BindingFlags.NonPublic | BindingFlags.Instance);
        // direccion runs from 1 to 5 and indexes this array directly, so slot 0 stays empty.
        string[] buttons = { "", "Right", "Left", "Up", "Down", "Fire" };
        List<PlayerStateManager> crowd = new List<PlayerStateManager>(UnityEngine.Object.FindObjectsOfType<PlayerStateManager>()).FindAll(p => p.currentState is PlayerConcertPublicState);
        Assert.NotEmpty(crowd);

        // a press before its ball comes is a miss that leaves the ball
        int balls = game.bolas.Count;
        // The first ball is still on its way, so pressing its own button counts as a miss and the
        // ball stays.
        Play.Do("click MiniGame/" + buttons[game.bolas[0].direccion]);
        Assert.Equal(1, game.fallos);
        Assert.Equal(balls, game.bolas.Count);

        // Plays the short balls as they come, each pressed in time on its own button or on another, until the whole
        // public cheers as asked; false if the song ended first
        float score = 0;
        bool PlayUntil(bool inTune, Concierto.EConcertQuality cheer)
        {
            // Play stops only when every member of the crowd shows the asked cheer, or when the
            // song ends.
            while (game.juegoIniciado && !crowd.TrueForAll(p => p.root_animator_player.GetInteger("ConcertLike") == (int)cheer))
            {
                MiniJuego.Bola ball = game.bolas.Count > 0 ? game.bolas[0] : null;
                // A press counts as in time within 0.05 s of the ball. Long balls are skipped
                // because they need holding rather than a click.
                if (ball == null || ball.EsLarga || Math.Abs((float)songTime.GetValue(game) - ball.tiempo) >= 0.05f)
                {
                    Play.Do("frames 1");
                    continue;
                }
                int hits = game.aciertos;
                // direccion % 5 + 1 always names a different button: 1→2, 4→5, 5→1.
                Play.Do("click MiniGame/" + buttons[inTune ? ball.direccion : ball.direccion % 5 + 1]);
                Assert.Equal(inTune ? hits + 1 : hits, game.aciertos);
                Assert.True(inTune ? game.puntuacion > score : game.puntuacion == score);
                score = game.puntuacion;
            }
            return game.juegoIniciado;
        }

        Assert.True(PlayUntil(true, Concierto.EConcertQuality.Good));
        // After cheering the crowd up, wrong presses must bring it down to Bad before the song
        // ends.
        Assert.True(PlayUntil(false, Concierto.EConcertQuality.Bad));
        // The song's remainder gets up to 40 × 60 = 2400 frames.
        for (int i = 0; i < 40 && game.juegoIniciado; i++)
        {
            Play.Do("frames 60");
        }
        Assert.False(game.juegoIniciado);
        Concert_data data = ConcertDAO.GetConcertData(concert);
        Assert.Equal(score, data.Score);
        Assert.True(data.Score > 0f);
        // The wrong presses at the end keep the mark at Malo or below, even though the score is
        // above zero.
        Assert.True(ConcertDAO.getConcertMark(data) <= ConcertDAO.ConcertMark.Malo);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    const string Popup = "UIController/Popups/PopupBi";

    // On the concert's day the youtuber dresses at the wardrobe and leaves by the door for the hall, where the mini game
    // starts
    static void GoToTheConcert(DAO.Event concert)
    {
        // The clock is set 0.02 of a day before the concert, so the day's own trigger sends the
        // youtuber to the wardrobe.
        Engine.Get().current_day = concert.Day - 0.02f;
        Play.Until(() => Host.Find(Closet + "/Party") != null);
        Play.Do("frames 30", "click " + Closet + "/Party");
        Play.Until(() => MiniJuego.instance != null && MiniJuego.instance.juegoIniciado);
    }

    // J59: the song played to its end, the concert's result comes: its score, saved, and the tickets sold to the
    // channel's fans pay the youtuber; then the event is over and he is back home
    [Fact]
    public void TheConcertPlayedToItsEndShowsItsResultPaysTheTicketsAndGoesHome()
    {
        // With 3000 subscribers, the channel has enough fans to buy tickets.
        ChannelDAO.IncreaseChannelSubscribers(ChannelDAO.getChannel(), 3000);
        ChooseHallAndSong();
        ChooseMusiciansAndName();
        Event concert = EventDAO.GetEventByDay(14);
        GoToTheConcert(concert);
        int exceptions = PlayerLoop.exceptionCount;
        float money = Engine.Get().Money;

        Play.Until(() => Play.Text(Popup + "/Title") == "The concert is over");
        // Nothing was pressed, so the saved score is 0.
        Assert.Equal(0f, ConcertDAO.GetConcertData(concert).Score);
        System.Text.RegularExpressions.Match result = System.Text.RegularExpressions.Regex.Match(Play.Text(Popup + "/Description"),
            "^Your score: 0 of 1,000\\. (\\d+) tickets sold: \\$([\\d,]+) for you\\.$");
        Assert.True(result.Success);
        Assert.True(int.Parse(result.Groups[1].Value) > 0);
        // Takings are tickets × $15; for example, 150 tickets show "$2,250", and the comma is
        // stripped before parsing.
        Assert.Equal(15 * int.Parse(result.Groups[1].Value), int.Parse(result.Groups[2].Value.Replace(",", "")));
        Assert.Equal(money + 15 * int.Parse(result.Groups[1].Value), Engine.Get().Money);
        Play.Do("frames 40", "click " + Popup + "/OK");
        Play.Until(() => Play.Text(Popup + "/Description") == "The event is over: time to go home.");
        Play.Do("frames 40", "click " + Popup + "/OK");
        Play.Until(() => Play.Do("scene") == "habitacio_marc_house0\n" && !Game.instance.loading);
        Assert.Equal(1L, EventDAO.GetEvent(concert.Id).Assisted);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J59: a concert organised with its recording (the talent Concert live learned) pays the recording too; played in
    // time, back home the channel has its video of the song live, made automatically with the interest the concert gave
    // it, and the youtuber publishes it from his own menu: online, it is seen
    [Fact]
    public void ARecordedConcertGivesTheChannelItsVideo()
    {
        Engine.Get().talentController.rankUp((int)TalentTree.TalentType.ConcertLive, true);
        // $100 start + $200 covers the $100 hall and the $200 recording, which leaves 0 after both
        // are paid.
        Engine.Get().AddMoney(200);
        ChooseHallAndSong();
        Assert.Equal("Record it live ($200)", Play.Text(Organiser + "/Step1/Record/Text"));
        Play.Do("click " + Organiser + "/Step1/Record");
        ChooseMusiciansAndName();
        Assert.Equal(0f, Engine.Get().Money);
        Event concert = EventDAO.GetEventByDay(14);
        GoToTheConcert(concert);
        int exceptions = PlayerLoop.exceptionCount;
        MiniJuego game = MiniJuego.instance;
        FieldInfo songTime = typeof(MiniJuego).GetField("tiempo", BindingFlags.NonPublic | BindingFlags.Instance);
        string[] buttons = { "", "Right", "Left", "Up", "Down", "Fire" };
        while (game.juegoIniciado)
        {
            MiniJuego.Bola ball = game.bolas.Count > 0 ? game.bolas[0] : null;
            bool inTime = ball != null && !ball.EsLarga && Math.Abs((float)songTime.GetValue(game) - ball.tiempo) < 0.05f;
            Play.Do(inTime ? "click MiniGame/" + buttons[ball.direccion] : "frames 1");
        }
        Play.Until(() => Play.Text(Popup + "/Title") == "The concert is over");
        Play.Do("frames 40", "click " + Popup + "/OK");
        Play.Until(() => Play.Text(Popup + "/Description") == "The event is over: time to go home.");
        Play.Do("frames 40", "click " + Popup + "/OK");
        Play.Until(() => Play.Do("scene") == "habitacio_marc_house0\n" && !Game.instance.loading);

        Concert_data data = ConcertDAO.GetConcertData(concert);
        Assert.True(data.Score > 0f);
        VideoMakerMusic video = (VideoMakerMusic)Engine.Get().videoMaker.Find(v => v.videoType == VideoMaker.VideoType.Concert);
        Assert.Equal(VideoMaker.EState.Pending, video.status);
        Assert.Equal(data.Song, video.song.Id);
        // The video's trending value is the score divided by ten, compared to three decimals; a
        // score of 640 gives 64.
        Assert.Equal(data.Score / 10f, video.data.Trending_video_type, 3);
        VideoTests.PublishFromTheYoutubersMenu(video);
        // The published video gets 600 frames to collect views.
        Play.Do("frames 600");
        Assert.True(video.data.Views > 0);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J59: the medium and the big hall, open to a youtuber among the first fifty, have their stage too
    [Theory]
    [InlineData(1, "Sala_Conciertos_01")]
    [InlineData(2, "Sala_Conciertos_02")]
    public void AConcertInALargerHallIsPlayedOnItsStage(int hall, string scene)
    {
        // 100000 subscribers put the youtuber among the first fifty, and the $2000 covers the
        // larger hall's rent.
        ChannelDAO.IncreaseChannelSubscribers(ChannelDAO.getChannel(), 100000);
        Engine.Get().AddMoney(2000);
        Play.Do("click Room/Door", "click UIController/Extra/CircularMenu/Items/Item2", "frames 30");
        // Each Next press moves to the following hall, so index 1 is the medium hall and index 2
        // is the big hall.
        for (int i = 0; i < hall; i++)
        {
            Play.Do("click " + Organiser + "/Step1/Hall/Next");
        }
        Assert.Equal(hall == 1 ? "Medium hall" : "Big hall", Play.Text(Organiser + "/Step1/Hall/Title"));
        Play.Do("click " + Organiser + "/Step1/Genre", "click " + Organiser + "/Step1/Genre/Dropdown List/Item 1: " + MusicLibraryDAO.getGenreName(MusicLibraryDAO.GetGeneresOwned()[0]),
                "click " + Organiser + "/Step1/Song", "click " + Organiser + "/Step1/Song/Dropdown List/Item 1: " + MusicLibraryDAO.GetOwnedSongs(0, -1, (int)MusicLibraryDAO.GetGeneresOwned()[0])[0].Name,
                "click " + Organiser + "/Step1/Date", "click " + Organiser + "/Step1/Date/Dropdown List/Item 1: In 1 weeks",
                "click " + Organiser + "/Step1/Price", "click " + Organiser + "/Step1/Price/Dropdown List/Item 3: $15");
        ChooseMusiciansAndName();

        // "In 1 weeks" placed this concert on day 7.
        GoToTheConcert(EventDAO.GetEventByDay(7));
        Assert.Equal(scene + "\n", Play.Do("scene"));
        Assert.NotEmpty(new List<PlayerStateManager>(UnityEngine.Object.FindObjectsOfType<PlayerStateManager>()).FindAll(p => p.currentState is PlayerConcertPublicState));
    }

    // J49, J59: a youtuber's invitation to open his concert (the first commission over, the talent Opening act learned
    // on the talents screen, a month on): accepted in its brief, the organiser opens over it with the concert set; the
    // song and the musicians chosen, on its day the opening act is played in the small hall and ends as the player's
    // own concert does; back home the story is complete (its experience kept back by the first house's level cap)
    [Fact]
    public void AnOpeningActAcceptedIsSetUpPlayedAndRewarded()
    {
        Engine.Get().narrativa.CompletarPaso((int)NarrativaMusic.EPaso.Casa1_EncargoFin);
        // One point past level 13's experience.
        Engine.Get().youtuber.AddMainExp(YoutuberController.getExperienciePerLevel(13) + 1);
        // The talents button is clicked only after every queued popup has closed and the bar's
        // alerts are refreshed.
        Play.Until(() => !UIController.instance.IsTherePopupVisible() && UIController.instance.queuePopups.Count == 0);
        UIController.instance.uiGame.UpdateBoxOptionsAlerts();
        Play.Do("click UIController/HUD/UIGame/OptionsBar/Talents", "frames 30", "click UIController/Screens/UITalents(Clone)/ActivesMusic/Telonero/Learn", "frames 10");
        Play.PastTheTutorial();
        Play.Do("click UIController/Screens/UITalents(Clone)/Close", "frames 30");
        // Day 37.5 is a month on, when the invitation can come.
        Engine.Get().current_day = 37.5f;
        Play.Do("key Alpha2");
        Play.Until(() => Play.Text(Popup + "/Title") == "Opening act");
        int exceptions = PlayerLoop.exceptionCount;
        Play.Do("frames 40", "click " + Popup + "/OK", "frames 10", "click UIController/Screens/UIInfoMission(Clone)/Accept", "frames 10");
        Assert.Null(Host.Find("UIController/Screens/UIInfoMission(Clone)"));
        Assert.Equal("Small hall", Play.Text(Organiser + "/Step1/Hall/Title"));
        // The opening act fixes the date, so its dropdown is disabled.
        Assert.Contains(Organiser + "/Step1/Date [Dropdown, disabled]", Play.Ui());

        Play.Do("click " + Organiser + "/Step1/Genre", "click " + Organiser + "/Step1/Genre/Dropdown List/Item 1: " + MusicLibraryDAO.getGenreName(MusicLibraryDAO.GetGeneresOwned()[0]),
                "click " + Organiser + "/Step1/Song", "click " + Organiser + "/Step1/Song/Dropdown List/Item 1: " + MusicLibraryDAO.GetOwnedSongs(0, -1, (int)MusicLibraryDAO.GetGeneresOwned()[0])[0].Name,
                "click " + Organiser + "/Step1/Next",
                "click " + Organiser + "/Step2/Musician1/Instrument",
                "click " + Organiser + "/Step2/Musician1/Instruments/List/" + InstrumentDAO.Instrument.Micro1,
                "click " + Organiser + "/Step2/Next", "click " + Organiser + "/Step3/Create", "frames 30");
        Story story = Engine.Get().storyFactory.activeStories.Find(st => st is StoryEventConcert);
        // The story's Param3 holds the id of the opening act's event.
        Event act = EventDAO.GetEvent(story.data.Param3);
        Assert.Equal(Engine.Get().youtuber.GetID() + "_x_x_x_x", ConcertDAO.GetConcertData(act).Players);

        GoToTheConcert(act);
        Assert.Equal("Sala_Conciertos_00\n", Play.Do("scene"));
        Play.Until(() => Play.Text(Popup + "/Title") == "The concert is over");
        // An opening act's result shows only the score, with no ticket line.
        Assert.Equal("Your score: 0 of 1,000.", Play.Text(Popup + "/Description"));
        Play.Do("frames 40", "click " + Popup + "/OK");
        Play.Until(() => Play.Text(Popup + "/Description") == "The event is over: time to go home.");
        Play.Do("frames 40", "click " + Popup + "/OK");
        Play.Until(() => Play.Do("scene") == "habitacio_marc_house0\n" && !Game.instance.loading);
        string organiser = YoutuberDAO.GetYoutuber(ConcertDAO.GetConcertData(act).Id_organizer).Name;
        Play.Until(() => Play.Text(Popup + "/Description") == "Marc, you opened " + organiser + "'s concert and gained experience.");
        Play.Do("frames 40", "click " + Popup + "/OK", "frames 10");
        Assert.DoesNotContain(Engine.Get().storyFactory.activeStories, st => st is StoryEventConcert);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }
}
