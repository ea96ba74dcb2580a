using System;
using System.IO;
using UnityEngine;
using Xunit;

// What the job tests share: the start as the host runs it, in a fresh folder of saves, and a new game played from the
// main menu up to the house, the way a player does it with the host's commands.
public static class Play
{
    public static void MainMenu()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "yl-play-" + Guid.NewGuid().ToString("N"));
        // what the game keeps in statics for the rest of its process, and a new process starts without: the channel
        // screen's last tab and section
        UIChannelScreen.current_tab = 0;
        UIChannelScreen.current_section = 0;
        Host.Start();
        Assert.True(Host.RunUntilScene(Host.MainMenu, 3000));
    }

    // A new game of the channel (Gaming, Music or Cooking) in the first house. The new game's tutorial is stepped
    // around unless asked for: each of its states is ended as its last step ends it.
    public static void NewGame(string channel = "Gaming", bool tutorial = false)
    {
        MainMenu();
        Do("click MainMenu/Main/New");
        Assert.True(Host.RunUntilScene("characterCreation", 3000));
        Do("type CharacterCreation/YoutuberName Marc",
           "type CharacterCreation/ChannelName Marc Plays",
           "click CharacterCreation/" + channel,
           "click CharacterCreation/Create");
        Assert.True(Host.RunUntilScene("habitacio_marc_house0", 5000));
        Do("frames 120");
        for (int i = 0; !tutorial && i < 10 && Engine.Get().tutorial.istutorialActive; i++)
        {
            Engine.Get().tutorial.SkipTutorial();
            Do("frames 10");
        }
    }

    // A tutorial that starts in the house (the sleep or eat one when a need runs low, a new house's, a screen's) is
    // stepped around as the new game's is
    public static void PastTheTutorial()
    {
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
        UnityEngine.UI.Text text = go != null ? go.GetComponent<UnityEngine.UI.Text>() : null;
        return text != null ? text.text : null;
    }
}
