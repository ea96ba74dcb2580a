using System;
using System.IO;
using UnityEngine;
using Xunit;

// What the job tests share: the start as the host runs it, in a fresh folder of saves, and a new game played from the
// main menu up to the house, the way a player does it with the host's commands.
public static class Play
{
    /// <summary>
    /// Any start that is not seeded uses 1.
    /// </summary>
    static int seed = 1;

    // The draws of the next start: a test whose job rests on them seeds them; any other starts from the same seed, as
    // on every machine
    public static void Seed(int value)
    {
        seed = value;
    }

    public static void MainMenu()
    {
        // A fresh folder for each start, so no earlier test's saves are read.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "yl-play-" + Guid.NewGuid().ToString("N"));
        // what the game keeps in statics for the rest of its process, and a new process starts without: the channel
        // screen's last tab and section
        UIChannelScreen.current_tab = 0;
        UIChannelScreen.current_section = 0;
        // and the invitations' schedules
        Restart(typeof(StoryEventPresentation), "nextStoryTime", -1f);
        Restart(typeof(StoryEventDesafioCocina), "nextStoryTime", -1f);
        Restart(typeof(StoryEventConcert), "nextStoryTime", -1f);
        Restart(typeof(StoryEventConcertPublico), "nextStoryTime", -1f);
        Restart(typeof(StoryMakeVideoOutside), "nextStory", -1f);
        Restart(typeof(StoryMakeVideoCocina), "nextStory", 0f);
        Restart(typeof(StoryMakeVideoGaming), "nextStory", 0f);
        Restart(typeof(StoryMakeVideoMusic), "nextStory", 0f);
        Restart(typeof(StoryMakeVideoCocinaOutside), "nextStory", -1f);
        Restart(typeof(StoryEventCinemaParty), "dayNextStory", 0f);
        Restart(typeof(StoryEventConsolePresentation), "dayNextstory", 0f);
        Restart(typeof(StoryEventCinemaParty), "friend", null);
        Restart(typeof(StoryEventCinemaParty), "nextStory", null);
        Restart(typeof(StoryEventConsolePresentation), "nextStory", null);
        UnityEngine.Random.InitState(seed);
        // The seed serves only the next start; the one after returns to 1.
        seed = 1;
        Host.Start();
        Assert.True(Host.RunUntilScene(Host.MainMenu, 3000));
    }

    static void Restart(Type type, string field, object value)
    {
        type.GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, value);
    }

    // A new game of the channel (Gaming, Music or Cooking) in the first house, past the new game's tutorial as the
    // player goes through it, unless asked to stop at its start; the youtuber is Marc unless given another name.
    public static void NewGame(string channel = "Gaming", bool tutorial = false, string name = "Marc")
    {
        MainMenu();
        Do("click MainMenu/Main/New");
        Assert.True(Host.RunUntilScene("characterCreation", 3000));
        Do("type CharacterCreation/YoutuberName " + name,
           "type CharacterCreation/ChannelName Marc Plays",
           "click CharacterCreation/" + channel,
           "click CharacterCreation/Create");
        Assert.True(Host.RunUntilScene("habitacio_marc_house0", 5000));
        Do("frames 120");
        if (!tutorial)
        {
            ThroughTheTutorial(channel);
        }
    }

    const string Tutorial = "UIController/Tutorial/UITutorial/Popup/OK";

    // The new game's tutorial: its popups read, a walk across the room, the first video from the collection's shelf to
    // its publication, and the study out of the house
    static void ThroughTheTutorial(string channel)
    {
        ReadTutorial(2);
        Do("click Room/Floor", "frames 90");
        ReadTutorial(1);
        // Gaming uses the games collection that VideoTests defines.
        string collection = channel == "Music" ? "UIController/Screens/UIMusicCollection(Clone)"
            : channel == "Cooking" ? "UIController/Screens/UICookingCollection(Clone)" : VideoTests.Games;
        Do("click Room/Collection", "click UIController/Extra/CircularMenu/Items/Item0", "frames 100",
           "click " + collection + "/Record", "frames 500");
        VideoTests.SetUp("My first video", channel == "Music" ? "UIController/Screens/UICreativityMusic(Clone)" : "UIController/Screens/UICreativity(Clone)");
        ReadTutorial(1);
        VideoTests.PlayCards();
        Do("drag " + VideoTests.Editor + "/Bin/Clip0 " + VideoTests.Editor + "/Timeline",
           "drag " + VideoTests.Editor + "/Bin/Clip1 " + VideoTests.Editor + "/Timeline");
        ReadTutorial(1);
        Do("click " + VideoTests.Editor + "/Publish", "frames 30");
        ReadTutorial(1);
        Do("click Room/Shelves", "click UIController/Extra/CircularMenu/Items/Item0");
        ReadTutorial(1);
        Assert.False(Engine.Get().tutorial.istutorialActive);
        PlayerStateManager player = Game.instance.player[0];
        // Waits at most 600 frames for the player to end his order and empty his queue, so each
        // test starts with the player idle.
        for (int i = 0; i < 600 && (player.currentOrder != EOrderActions.OA_None || player.actionQueue.Count > 0); i++)
        {
            Do("frames 1");
        }
    }

    const string MiniStory = "UIController/Popups/PopupMiniHistoria";

    static void AnswerMiniStory()
    {
        if (Host.Find(MiniStory + "/Question/OK") != null)
        {
            // A mini story is answered with its question's OK and then the answer's Exit.
            Do("frames 40", "click " + MiniStory + "/Question/OK", "frames 5", "click " + MiniStory + "/Answer/Exit", "frames 5");
        }
    }

    // Closes the tutorial's next popups with their OK as they come
    static void ReadTutorial(int popups)
    {
        // At most 3000 frames. Missing a popup fails the test, so a tutorial that has changed
        // shows up here.
        for (int i = 0; i < 3000 && popups > 0; i++)
        {
            if (Host.Find(Tutorial) != null)
            {
                Do("click " + Tutorial);
                popups--;
            }
            Do("frames 1");
        }
        Assert.Equal(0, popups);
    }

    // A tutorial that starts in the house (the sleep or eat one when a need runs low, a new house's, a screen's) is
    // stepped around
    public static void PastTheTutorial()
    {
        // At most 10 skips with 10 frames each, for a tutorial that starts again after being
        // skipped.
        for (int i = 0; i < 10 && Engine.Get().tutorial.istutorialActive; i++)
        {
            Engine.Get().tutorial.SkipTutorial();
            Do("frames 10");
        }
    }

    // Popups that came meanwhile (a friend's proposal, the old me's tips as the rival's popup) are answered with OK, as
    // a player does before he goes on
    public static void AnswerPopups()
    {
        for (int i = 0; i < 10 && UIController.instance.IsTherePopupVisible(); i++)
        {
            Do("frames 30");
            if (UIController.instance.popRival.isVisible)
            {
                UIController.instance.popRival.OnButtonClose();
            }
            else if (UIController.instance.popBi.isVisible)
            {
                Do("click UIController/Popups/PopupBi/OK");
            }
            Do("frames 30");
        }
    }

    // Runs the game until done holds, answering with OK the popups that come meanwhile (friends' proposals, Mom's
    // visits, an exam's mark) and stepping around a need's tutorial, as the player would go on
    public static void Until(Func<bool> done, int limit = 40000)
    {
        string[] answers = { "UIController/Popups/PopupBi/OK", "UIController/Popups/PopupRival/Content/OK", "UIController/Popups/PopupCPM/Close" };
        // The counter adds 10 per round, so limit bounds the rounds (25000 gives at most 2500).
        // Rounds that answer a popup run more frames than they count.
        for (int frames = 0; frames < limit && !done(); frames += 10)
        {
            foreach (string ok in answers)
            {
                // the popup awaited is not answered
                if (Host.Find(ok) != null && !done())
                {
                    Do("frames 40", "click " + ok);
                }
            }
            AnswerMiniStory();
            if (Host.Find("UIController/Popups/PopupMark") != null)
            {
                Do("frames 40", "button Submit");
            }
            // No engine means no game is loaded yet, so there is no tutorial to skip.
            if (Engine.Get() != null)
            {
                PastTheTutorial();
            }
            Do("frames 10");
        }
        // Reaching the limit without done fails the test.
        Assert.True(done());
    }

    // Runs the host's commands one after another; what they print comes back
    public static string Do(params string[] commands)
    {
        string printed = "";
        foreach (string command in commands)
        {
            printed += Host.Execute(command);
        }
        return printed;
    }

    public static string Ui()
    {
        return Host.PrintUI();
    }

    // The text of the active Text at the path, or null
    public static string Text(string path)
    {
        GameObject go = Host.Find(path);
        // Null when the object is missing or has no Text component.
        UnityEngine.UI.Text text = go != null ? go.GetComponent<UnityEngine.UI.Text>() : null;
        return text != null ? text.text : null;
    }
}
