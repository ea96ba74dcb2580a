using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J53: the tutorial of a new game (TutorialManager, its states, UITutorial), and the short tutorials the game asks for
// later.
public class TutorialTests
{
    const string Tutorial = "UIController/Tutorial/UITutorial/";
    const string Menu = "UIController/Extra/CircularMenu/Items/";

    // Runs frames until the tutorial's popup shows; its text
    static string Popup()
    {
        // At most 3000 frames, one at a time, so a popup that never shows fails on its text below
        // rather than holding the test forever.
        for (int i = 0; i < 3000 && Host.Find(Tutorial + "Popup/OK") == null; i++)
        {
            Play.Do("frames 1");
        }
        return Play.Text(Tutorial + "Popup/Text");
    }

    static void OK()
    {
        // The 15 frames let the popup close before the next step looks for the next popup or the
        // tooltip.
        Play.Do("click " + Tutorial + "Popup/OK", "frames 15");
    }

    static bool Checked(int objective)
    {
        // An objective's Check exists only once the objective is done, so its absence means the
        // task is still open.
        return Host.Find(Tutorial + "Tooltip/Objective" + objective + "/Check") != null;
    }

    // J53: the welcome and how to move, a walk; the first video from the collection's shelf to its publication, its
    // tasks checked as they are done; the study out of the house. Each state is saved as completed, and the story
    // takes its next step.
    [Fact]
    public void ANewGamesTutorialIsCompletedAsThePlayerDoesWhatEachStepAsks()
    {
        Play.NewGame("Gaming", true);
        // Counted after the new game, so the last assertion fails only on exceptions raised by the
        // test's own steps.
        int exceptions = PlayerLoop.exceptionCount;

        Assert.Equal("Welcome! Your life as a youtuber starts here, in your mother's house.", Popup());
        OK();
        Assert.Equal("Click the floor to walk around the house.", Popup());
        OK();
        Assert.Equal("Moving around", Play.Text(Tutorial + "Tooltip/Title"));
        Assert.Equal("Click the floor to walk", Play.Text(Tutorial + "Tooltip/Objective1"));
        Assert.False(Checked(1));
        Play.Do("click Room/Floor", "frames 2");
        Assert.True(Checked(1));

        Assert.Equal("Time to record your first video! Go to your collection and choose a game.", Popup());
        OK();
        Assert.Equal("Choose what to record and press Record", Play.Text(Tutorial + "Tooltip/Objective1"));
        // a task left undone brings its reminder
        Play.Do("frames 400");
        Assert.Equal("Click your collection and choose what to record.", Play.Text(Tutorial + "Hint/Text"));

        // the collection can't be closed before its video is chosen; the first set-up asks for the camera and the
        // microphone
        Play.Do("click Room/Collection", "click " + Menu + "Item0", "frames 100", "click " + VideoTests.Games + "/Close", "frames 10");
        Assert.NotNull(Host.Find(VideoTests.Games));
        // The collection stays open until Record is pressed; 500 frames let the set-up screen come
        // up.
        Play.Do("click " + VideoTests.Games + "/Record", "frames 500");
        Assert.True(Checked(1));
        Assert.Equal("Choose the options of the video and press Start recording.", Play.Text(Tutorial + "Hint/Text"));
        string creativity = "UIController/Screens/UICreativity(Clone)";
        Assert.Equal("CHOOSE THE RESOLUTION AND THE MICROPHONE SETTINGS", Play.Text(creativity + "/Alert"));
        // Next stays disabled until the resolution and both microphone dropdowns are chosen, which
        // SetUp does before pressing it.
        Assert.False(Host.Find(creativity + "/Next").GetComponent<Selectable>().IsInteractable());
        VideoTests.SetUp("My first video");

        Assert.Equal("Record your gameplay: play cards from your hand to record clips. Each card spends light bulbs.", Popup());
        OK();
        VideoTests.PlayCards();
        Assert.True(Checked(1));
        Assert.False(Checked(2));
        // Only the first clip on the timeline checks the second objective; the second clip
        // finishes the edit and brings the next popup.
        Play.Do("drag " + VideoTests.Editor + "/Bin/Clip0 " + VideoTests.Editor + "/Timeline");
        Assert.True(Checked(2));
        Play.Do("drag " + VideoTests.Editor + "/Bin/Clip1 " + VideoTests.Editor + "/Timeline");

        Assert.Equal("Your gameplay video is edited. Publish it so your fans can watch it.", Popup());
        OK();
        Play.Do("click " + VideoTests.Editor + "/Publish");
        Assert.True(Engine.Get().tutorial.IsCompleted<TutorialStateVideo>());
        // The tutorial's video is the first in the youtuber's list, and Publish leaves it
        // rendering.
        Assert.Equal(VideoMaker.EState.Rendering, Engine.Get().videoMaker[0].status);

        // the study: only the study out is on the shelves' menu
        Assert.Equal("You still go to school: study to pass your exams.", Popup());
        OK();
        Play.Do("click Room/Shelves");
        Assert.NotNull(Host.Find(Menu + "Item0"));
        Assert.Null(Host.Find(Menu + "Item1"));
        Play.Do("click " + Menu + "Item0", "frames 60");
        // While he is out studying the player's object is inactive; it is active again by the time
        // the return popup shows.
        Assert.False(Game.instance.player[0].gameObject.activeSelf);
        Assert.Equal("You're back from school. Keep studying to pass your exams.", Popup());
        Assert.True(Game.instance.player[0].gameObject.activeSelf);
        OK();

        Assert.False(Engine.Get().tutorial.istutorialActive);
        Assert.Null(Host.Find(Tutorial + "Tooltip"));
        // Each state is saved as "1" under "tutorial_" followed by its class name, so renaming a
        // state class changes its saved key.
        foreach (string state in new[] { "TutorialStateMove", "TutorialStateVideo", "TutorialStateEstudiar" })
        {
            Assert.Equal("1", Engine.Get().narrativa.GetNarrativaInfo("tutorial_" + state).Value_field);
        }
        Assert.True(Engine.Get().narrativa.IsPasoCompleted((int)NarrativaGaming.EPaso.Casa1_FinTutorial));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J53: a need running low asks for its short tutorial once; doing what it asks (resting in the bed) ends it.
    [Fact]
    public void TheSleepTutorialComesOnceWhenEnergyRunsLowAndEndsInTheBed()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;

        // Energy at 15 is low enough to ask for the sleep tutorial without playing the day down.
        Engine.Get().youtuber.energy = 15f;
        Assert.Equal("You're tired: go to bed to get your energy back.", Popup());
        OK();
        Assert.Equal("Click your bed and choose Sleep", Play.Text(Tutorial + "Tooltip/Objective1"));
        Play.Do("click Room/Bed", "click " + Menu + "Item0", "frames 2");
        Assert.True(Checked(1));
        // The sleep runs its course in these frames, and the tutorial ends with it.
        Play.Do("frames 200");

        Assert.False(Engine.Get().tutorial.istutorialActive);
        Assert.True(Engine.Get().tutorial.IsPostTutorialfinished(TutorialManager.PostTutorial.Dormir));
        Play.Do("frames 300");
        // Energy lowered again after the tutorial finished: with it marked finished, no second
        // popup comes and no tutorial starts.
        Engine.Get().youtuber.energy = 15f;
        Play.Do("frames 60");
        Assert.False(Engine.Get().tutorial.istutorialActive);
        Assert.Null(Host.Find(Tutorial + "Popup"));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J53/J15: in a music game the sleep tutorial comes as the player goes to record a song; the bed's Rest waits behind
    // the song, which he records at the PC and publishes, and then he sleeps, which ends the tutorial
    [Fact]
    public void TheSleepTutorialDuringAMusicVideoEndsInTheBedOnceTheSongIsPublished()
    {
        // The whole test, the new Music game included, runs inside the using block.
        using (Premium.Bought(Purchaser.kProductIDNonConsumableMusic))
        {
            Play.NewGame("Music");
            int exceptions = PlayerLoop.exceptionCount;
            const string Editor = VideoTests.Editor;
            Play.Do("click Room/Collection", "click " + Menu + "Item0", "frames 100", "click UIController/Screens/UIMusicCollection(Clone)/Record");
            // Taken before the tutorial interrupts, so the title check below follows the same
            // video through set-up and publication.
            VideoMaker song = Engine.Get().GetCurrentWorkingVideo(Engine.Get().youtuber.GetID());
            Engine.Get().youtuber.energy = 15f;
            Assert.Equal("You're tired: go to bed to get your energy back.", Popup());
            OK();
            // The bed's first item is clicked at once, but the Rest waits behind the song; the
            // objective is checked all the same.
            Play.Do("click Room/Bed", "click " + Menu + "Item0", "frames 500");
            Assert.True(Checked(1));

            VideoTests.SetUp("Song", "UIController/Screens/UICreativityMusic(Clone)");
            VideoTests.PlayCards();
            Play.Do("drag " + Editor + "/Bin/Clip0 " + Editor + "/Timeline", "drag " + Editor + "/Bin/Clip1 " + Editor + "/Timeline",
                    "click " + Editor + "/Publish", "frames 500");
            Assert.Equal("Song", song.data.Title);
            Assert.True(song.status >= VideoMaker.EState.Rendering);
            Assert.False(Engine.Get().tutorial.istutorialActive);
            Assert.True(Engine.Get().tutorial.IsPostTutorialfinished(TutorialManager.PostTutorial.Dormir));
            // He slept only after the song was published, and that sleep brings his energy back
            // above 95.
            Assert.True(Engine.Get().youtuber.energy > 95f);
            Assert.Equal(exceptions, PlayerLoop.exceptionCount);
        }
    }
}
