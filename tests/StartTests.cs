using System;
using System.IO;
using UnityEngine;
using Xunit;

// J01 and J02: from the splash screen to the main menu, and a new game from the main menu to the house.
public class StartTests
{
    public StartTests()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "yl-start-" + Guid.NewGuid().ToString("N"));
        Host.Start();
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
        Assert.False(Application.quitRequested);
        Assert.Contains("MainMenu/Confirmation/Accept [Button]", Host.PrintUI());
        Host.Execute("frames 40");
        Host.Execute("click MainMenu/Confirmation/Accept");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ANewGameGoesThroughTheIntroAndTheCharacterCreation()
    {
        Assert.Equal("", Host.Execute("click MainMenu/Main/New"));
        Assert.True(Host.RunUntilScene("characterCreation", 3000));

        Host.Execute("click CharacterCreation/Music");
        Assert.Contains("CharacterCreation/Message: This channel is locked", Host.PrintUI());
        Host.Execute("click CharacterCreation/Create");
        Assert.Contains("CharacterCreation/Message: Write a name", Host.PrintUI());

        Host.Execute("type CharacterCreation/YoutuberName Marc");
        Host.Execute("type CharacterCreation/ChannelName Marc Plays");
        Host.Execute("click CharacterCreation/Create");

        Assert.Equal("Marc", Game.createdYoutuber.name);
        Assert.Equal("Marc Plays", Game.newChannelName);
        Assert.Equal(ChannelDAO.ChannelType.Gaming, Engine.InitialChannelType);
    }
}
