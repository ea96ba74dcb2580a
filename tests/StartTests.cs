/*
 * Start-up tests that drive the game through Host, from the main menu into a new game. Each test
 * gets a new, empty temporary data folder, so it starts with no save. The constructor starts the
 * host and waits for the main menu before any test runs.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// J01 and J02: from the splash screen to the main menu, and a new game from the main menu to the house.
public class StartTests
{
    public StartTests()
    {
        // A new folder per test instance means no save from another run exists, which is why
        // Continue and Load are expected to be disabled.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "yl-start-" + Guid.NewGuid().ToString("N"));
        Host.Start();
        // The constructor, and so the test, fails if the main menu isn't reached within the 3000
        // limit.
        Assert.True(Host.RunUntilScene(Host.MainMenu, 3000));
    }

    [Fact]
    public void TheMainMenuOffersNoContinueWithoutASaveAndAsksBeforeQuitting()
    {
        string ui = Host.PrintUI();

        Assert.Contains("MainMenu/Version: v" + Application.version, ui);
        Assert.Contains("MainMenu/Main/Continue [Button, disabled]", ui);
        Assert.Contains("MainMenu/Main/Load [Button, disabled]", ui);
        Assert.Contains("MainMenu/Main/New [Button]", ui);

        Host.Execute("click MainMenu/Main/Youtube");
        Assert.StartsWith("https://www.youtube.com/", Application.lastOpenedURL);

        Host.Execute("click MainMenu/Main/Quit");
        // The first click only opens the confirmation; only its Accept sets quitRequested.
        Assert.False(Application.quitRequested);
        Assert.Contains("MainMenu/Confirmation/Accept [Button]", Host.PrintUI());
        Host.Execute("frames 40");
        Host.Execute("click MainMenu/Confirmation/Accept");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ANewGameGoesThroughTheIntroAndTheCharacterCreationToTheFirstHouse()
    {
        // Recorded first so that the last assert shows no exception was counted during the whole
        // new game.
        int exceptions = PlayerLoop.exceptionCount;
        Assert.Equal("", Host.Execute("click MainMenu/Main/New"));
        Assert.True(Host.RunUntilScene("characterCreation", 3000));

        Host.Execute("click CharacterCreation/Music");
        // The Music channel is locked here, so the channel type stays Gaming, as checked below.
        Assert.Contains("CharacterCreation/Message: This channel is locked", Host.PrintUI());
        Host.Execute("click CharacterCreation/Create");
        // Create with an empty name is refused with a message and no scene change.
        Assert.Contains("CharacterCreation/Message: Write a name", Host.PrintUI());

        Host.Execute("type CharacterCreation/YoutuberName Marc");
        Host.Execute("type CharacterCreation/ChannelName Marc Plays");
        Host.Execute("click CharacterCreation/Create");

        Assert.True(Host.RunUntilScene("habitacio_marc_house0", 5000));
        Host.Execute("frames 600");

        Assert.Equal("Marc", Engine.Get().youtuber.name);
        Assert.Equal("Marc Plays", ChannelDAO.getChannel().Name);
        Assert.Equal(ChannelDAO.ChannelType.Gaming, Engine.GetChannelType());
        Assert.NotNull(Game.instance.player[0]);
        Assert.Equal(100f, Engine.Get().Money);
        string ui = Host.PrintUI();
        Assert.Contains("UIController/HUD/UIGame/UserInfo/Money: $100", ui);
        Assert.Contains("UIController/HUD/UIGame/Rec/Date: Jan 1, 2000", ui);
        // The clock text is read, then read again after 600 frames; a different text shows that
        // game time runs in the house.
        string clock = Host.Find("UIController/HUD/UIGame/Rec/Time").GetComponent<UnityEngine.UI.Text>().text;
        Host.Execute("frames 600");
        Assert.NotEqual(clock, Host.Find("UIController/HUD/UIGame/Rec/Time").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }
}
