using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// J03 and J04: saving from the pause menu and at the end of the month, the saving indicator, the Load screen,
// Continue, Load, Delete and the corrupt-save popup.
public class SaveTests
{
    const string Pause = "UIController/Screens/UIOptions(Clone)";
    const string Slot = "MainMenu/Load/Slots/Contents/Slot(Clone)1";

    static string[] SlotFiles()
    {
        // Only .yls files are slots. An autosave is a .yls too, named with the _auto_ prefix.
        return Directory.GetFiles(Path.Combine(Application.persistentDataPath, "saves"), "*.yls");
    }

    static string Friends()
    {
        // Friends are sorted by youtuber so two reads compare equal whatever order they come in.
        return string.Join(";", FriendData.FindFriends().OrderBy(f => f.Youtuber).Select(f => f.Youtuber + ":" + f.Relation));
    }

    // The game's own calls for what other jobs make: a published video on the channel
    static void PublishVideo(string title)
    {
        VideoMaker video = new VideoMakerGaming(VideoMaker.VideoType.Gameplay, (int)ChannelDAO.getChannel().Id, Engine.Get().youtuber.GetID());
        // The video is tied to this savegame so it is written and loaded with it.
        video.data.Id_savegame = Engine.GetSavegame();
        video.data.Title = title;
        video.data.Status = (long)VideoMaker.EState.Published;
        video.data.Publish_date = Engine.Get().current_day;
        video.data.Save();
    }

    internal static void SaveFromThePauseMenu()
    {
        Play.Do("key Escape", "frames 5");
        // If the pause menu did not open, the message lists what was in the way.
        Assert.True(UIController.instance.IsPauseActive(), Play.Ui() + " popup " + UIController.instance.IsTherePopupVisible() + " screen " + UIController.instance.IsThereScreenVisible() + " box " + UIController.instance.uiGame.IsBoxOptionsOpen() + " loading " + Game.instance.loading + " " + (UIController.instance.activePopup != null ? UIController.instance.activePopup.name : "-"));
        Play.Do("click " + Pause + "/Main/Save", "frames 30");
    }

    // J03, J04: a game saved in the pause menu, in the second house, comes back through Continue after leaving
    // without saving: money, day, house, level, experience, videos and friends are the saved ones.
    [Fact]
    public void AGameSavedInThePauseMenuComesBackThroughContinue()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        Engine.Get().narrativa.ChangeYoutuberHouse(1);
        Assert.True(Host.RunUntilScene("habitacio_marc_house1", 5000));
        // The new house brings a rival popup and a tutorial popup that must be closed first.
        Play.Do("frames 120", "click UIController/Popups/PopupRival/Content/OK", "frames 30", "click UIController/Tutorial/UITutorial/Popup/OK", "frames 5");
        // The game starts with 100, so 100 + 250 = 350 is the amount that must come back.
        Engine.Get().AddMoney(250);
        PublishVideo("My first gameplay");
        Play.Do("key Alpha2", "frames 1500");
        // Level 2's experience plus 10 reaches level 2 with 10 to spare.
        Engine.Get().youtuber.AddMainExp(YoutuberController.getExperienciePerLevel(2) + 10);
        Play.AnswerPopups();
        float day = Engine.Get().current_day, exp = Engine.Get().youtuber.data.Main_exp;
        Assert.Equal(2, Engine.Get().youtuber.mainLevel);
        string friends = Friends();
        Assert.NotEqual("", friends);

        SaveFromThePauseMenu();
        Assert.False(UIController.instance.IsPauseActive());
        Assert.Single(SlotFiles());

        // Money added after the save must be lost when leaving without saving.
        Engine.Get().AddMoney(1000);
        Play.Do("frames 1500", "key Escape", "frames 5", "click " + Pause + "/Main/Exit", "frames 5");
        // In the exit confirmation, Cancel is the choice that exits without saving.
        Assert.Contains(Pause + "/ExitConfirm/Cancel/Text: EXIT WITHOUT SAVING", Play.Ui());
        Play.Do("click " + Pause + "/ExitConfirm/Cancel");
        Assert.True(Host.RunUntilScene(Host.MainMenu, 3000));
        Assert.Single(SlotFiles());

        Play.Do("click MainMenu/Main/Continue");
        Assert.True(Host.RunUntilScene("habitacio_marc_house1", 5000));
        Assert.Equal(2, Engine.Get().youtuber.mainLevel);
        Assert.Equal(exp, Engine.Get().youtuber.data.Main_exp);
        Play.Do("frames 60");
        // Money and the HUD are read only after 60 frames.
        Assert.Equal(350f, Engine.Get().Money);
        Assert.Equal(1, Engine.Get().current_house);
        Assert.InRange(Engine.Get().current_day, day, day + 0.05f);
        Assert.Equal("My first gameplay", ChannelDAO.GetLastVideos(ChannelDAO.getChannel().Id, 5)[0].Title);
        Assert.Equal(friends, Friends());
        Assert.Equal("$350", Play.Text("UIController/HUD/UIGame/UserInfo/Money"));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J03: the tutorial's video, online when the game is saved, carries on after Continue: its box is on the HUD, its
    // views grow, it ends and its views reach the channel.
    [Fact]
    public void AVideoOnlineWhenSavedCarriesOnAfterContinue()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        VideoMaker first = Engine.Get().videoMaker.Find(v => v.data.Title == "My first video");
        // online a while: its row, saved as it goes, says so
        Play.Until(() => first.data.Status == (long)VideoMaker.EState.Published && first.data.Views > 0 && !UIController.instance.IsTherePopupVisible());
        SaveFromThePauseMenu();
        Play.Do("frames 60", "key Escape", "frames 5", "click " + Pause + "/Main/Exit", "frames 5", "click " + Pause + "/ExitConfirm/Cancel");
        Assert.True(Host.RunUntilScene(Host.MainMenu, 3000));

        Play.Do("click MainMenu/Main/Continue");
        Assert.True(Host.RunUntilScene("habitacio_marc_house0", 5000));
        VideoMaker video = Engine.Get().videoMaker.Find(v => v.data.Title == "My first video");
        Assert.Equal(VideoMaker.EState.Published, video.status);
        Assert.NotNull(Host.Find("UIController/HUD/UIGame/Videos/Content/Box(Clone)/Views"));
        long views = video.data.Views, channel = ChannelDAO.getChannel().Views;
        Play.Do("key Alpha2");
        Play.Until(() => video.status == VideoMaker.EState.Finish);
        Assert.True(video.data.Views > views);
        // The channel gets the video's views only when the video ends.
        Assert.Equal(channel + video.data.Views, ChannelDAO.getChannel().Views);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J03: a video saved while uploading comes back after Continue with its box on the HUD, and goes online
    [Fact]
    public void AVideoSavedWhileUploadingGoesOnlineAfterContinue()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        // The tutorial video has to end before another can be recorded.
        VideoTests.RunUntil(Engine.Get().videoMaker.Find(v => v.data.Title == "My first video"), VideoMaker.EState.Finish);
        VideoMaker video = VideoTests.RecordAndEdit("Uploaded");
        Play.Do("click " + VideoTests.Editor + "/Publish", "frames 2");
        VideoTests.RunUntil(video, VideoMaker.EState.Uploading);
        Play.AnswerPopups();
        SaveFromThePauseMenu();
        Play.Do("frames 60", "key Escape", "frames 5", "click " + Pause + "/Main/Exit", "frames 5", "click " + Pause + "/ExitConfirm/Cancel");
        Assert.True(Host.RunUntilScene(Host.MainMenu, 3000));

        Play.Do("click MainMenu/Main/Continue");
        Assert.True(Host.RunUntilScene("habitacio_marc_house0", 5000));
        video = Engine.Get().videoMaker.Find(v => v.data.Title == "Uploaded");
        Assert.Equal(VideoMaker.EState.Uploading, video.status);
        Assert.NotNull(Host.Find("UIController/HUD/UIGame/Videos/Content/Box(Clone)/Uploading"));
        VideoTests.RunUntil(video, VideoMaker.EState.Published);
        Play.Do("frames 600");
        Assert.True(video.data.Views > 0);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J04: Save in the pause menu writes the slot with the saving indicator shown; at the end of the month the game
    // saves itself in the slot's autosave.
    [Fact]
    public void ThePauseMenuAndTheEndOfTheMonthSaveTheGameWithTheIndicatorShown()
    {
        Play.NewGame();
        SaveFromThePauseMenu();
        Assert.Equal("Saving...", Play.Text("SavingWarning/Icon/Text"));
        Play.Do("frames 60");
        Assert.Contains("Content/Box(Clone)/Title: Game saved.", Play.Ui());
        string file = Assert.Single(SlotFiles());
        // The slot's first line is tab-separated and starts with the alias and the channel.
        Assert.StartsWith("Marc\tMarc Plays\t0\t1\t", File.ReadAllLines(file)[0]);
        Play.Do("frames 120");
        Assert.Null(Play.Text("SavingWarning/Icon/Text"));

        // the last hours of January go by
        Engine.Get().current_day = 30.9f;
        Play.Do("key Alpha2");
        // The autosave sits beside its slot, under the slot's name with the _auto_ prefix.
        string auto = Path.Combine(Path.GetDirectoryName(file), "_auto_" + Path.GetFileName(file));
        for (int i = 0; i < 600 && !File.Exists(auto); i++)
        {
            Play.Do("frames 1");
        }
        Assert.True(File.Exists(auto));
        Assert.Equal("Saving...", Play.Text("SavingWarning/Icon/Text"));
        // Loading the autosave fills the tables read below, so its money must equal the game's and
        // its date must be just past 31.
        SaveGameDataManager.Instance.LoadSlot(Path.GetFileNameWithoutExtension(auto), ok => Assert.True(ok));
        DAO.Savegames saved = new DAO.Savegames();
        saved.GetAll();
        Assert.Equal(Engine.Get().Money, saved[0].Money);
        Assert.InRange(saved[0].Current_date, 31f, 31.1f);
    }

    // J03: the Load screen shows the slot with its channel, alias, level and date and loads it; Delete asks first,
    // then removes the slot, and the main menu has nothing left to continue.
    [Fact]
    public void TheLoadScreenShowsTheSlotLoadsItAndDeletesIt()
    {
        Play.NewGame();
        Engine.Get().AddMoney(50);
        // Accept in the exit confirmation saves before leaving: 100 + 50 = 150 after loading.
        Play.Do("key Escape", "frames 5", "click " + Pause + "/Main/Exit", "frames 5", "click " + Pause + "/ExitConfirm/Accept");
        Assert.True(Host.RunUntilScene(Host.MainMenu, 3000));
        string file = Assert.Single(SlotFiles());

        Play.Do("click MainMenu/Main/Load", "frames 30");
        string ui = Play.Ui();
        Assert.Contains(Slot + "/Channel: Marc Plays", ui);
        Assert.Contains(Slot + "/Alias: Marc", ui);
        Assert.Contains(Slot + "/Level: Level 1", ui);
        // The date is the file's last write time, in the general short format.
        Assert.Contains(Slot + "/Date: " + File.GetLastWriteTime(file).ToString("g"), ui);
        Assert.Contains(Slot + "/LoadButton/Text: Load", ui);
        Play.Do("click " + Slot + "/LoadButton");
        Assert.True(Host.RunUntilScene("habitacio_marc_house0", 5000));
        Assert.Equal(150f, Engine.Get().Money);

        Play.Do("frames 60", "key Escape", "frames 5", "click " + Pause + "/Main/Exit", "frames 5", "click " + Pause + "/ExitConfirm/Cancel");
        Assert.True(Host.RunUntilScene(Host.MainMenu, 3000));
        Play.Do("click MainMenu/Main/Load", "frames 30", "click " + Slot + "/DeleteButton", "frames 40");
        Assert.Equal("Delete this saved game?", Play.Text("MainMenu/Confirmation/Title"));
        Play.Do("click MainMenu/Confirmation/Cancel", "frames 30");
        Assert.Single(SlotFiles());
        Play.Do("click " + Slot + "/DeleteButton", "frames 40", "click MainMenu/Confirmation/Accept", "frames 30");
        Assert.Empty(SlotFiles());
        Play.Do("click MainMenu/Load/Back", "frames 30");
        ui = Play.Ui();
        // With no slot left, both Continue and Load are disabled.
        Assert.Contains("MainMenu/Main/Continue [Button, disabled]", ui);
        Assert.Contains("MainMenu/Main/Load [Button, disabled]", ui);
    }

    // J03: a slot and its autosave are listed each with its own Delete: the slot deleted, its autosave stays listed,
    // also when the Load screen is opened again, and loads the game it saved at the end of the month
    [Fact]
    public void ASlotDeletedLeavesItsAutosaveListedAndLoading()
    {
        Play.NewGame();
        SaveFromThePauseMenu();
        Play.Do("frames 60");
        Engine.Get().current_day = 30.9f;
        Play.Do("key Alpha2");
        // Two files means the slot and its autosave.
        Play.Until(() => SlotFiles().Length == 2, 6000);
        Play.Do("frames 60");
        Play.AnswerPopups();
        // This is the money at the autosave. The 50 added next goes only into the slot saved on
        // exit.
        float money = Engine.Get().Money;
        Engine.Get().AddMoney(50);
        Play.Do("key Escape", "frames 5", "click " + Pause + "/Main/Exit", "frames 5", "click " + Pause + "/ExitConfirm/Accept");
        Assert.True(Host.RunUntilScene(Host.MainMenu, 3000));

        // The autosave is listed second, after its slot.
        const string Auto = "MainMenu/Load/Slots/Contents/Slot(Clone)2";
        Play.Do("click MainMenu/Main/Load", "frames 30");
        Assert.Equal("Marc", Play.Text(Slot + "/Alias"));
        Assert.Equal("Marc (autosave)", Play.Text(Auto + "/Alias"));
        Play.Do("click " + Slot + "/DeleteButton", "frames 40", "click MainMenu/Confirmation/Accept", "frames 30");
        Assert.StartsWith("_auto_", Path.GetFileName(Assert.Single(SlotFiles())));
        Play.Do("click MainMenu/Load/Back", "frames 30", "click MainMenu/Main/Load", "frames 30");
        Assert.DoesNotContain(Slot + "/", Play.Ui());
        Assert.Equal("Marc (autosave)", Play.Text(Auto + "/Alias"));
        Play.Do("click " + Auto + "/LoadButton");
        Assert.True(Host.RunUntilScene("habitacio_marc_house0", 5000));
        Assert.Equal(money, Engine.Get().Money);
        Assert.InRange(Engine.Get().current_day, 31f, 31.5f);
    }

    // J03: a slot that can't be read shows the corrupt-save popup, from Continue and from the Load screen
    [Fact]
    public void ASaveThatCantBeReadShowsTheCorruptSavePopup()
    {
        Play.NewGame();
        SaveFromThePauseMenu();
        Play.Do("frames 30", "key Escape", "frames 5", "click " + Pause + "/Main/Exit", "frames 5", "click " + Pause + "/ExitConfirm/Cancel");
        Assert.True(Host.RunUntilScene(Host.MainMenu, 3000));
        // its tables damaged under the slot's line (the channel, alias and level the Load screen shows)
        string file = Assert.Single(SlotFiles());
        // The first line is kept so the Load screen still lists the slot. The rest is replaced by
        // text that is no saved game.
        File.WriteAllText(file, File.ReadAllLines(file)[0] + "\nPK\u0003\u0004 not a saved game");

        Play.Do("click MainMenu/Main/Load", "frames 30", "click " + Slot + "/LoadButton", "frames 30");
        Assert.Equal("This saved game is damaged and can't be loaded.", Play.Text("MainMenu/Popup/Message"));
        Assert.Equal(Host.MainMenu, Play.Do("scene").Trim());
        Play.Do("click MainMenu/Popup/OK", "click MainMenu/Load/Back", "frames 30");

        Play.Do("click MainMenu/Main/Continue", "frames 30");
        Assert.Equal("This saved game is damaged and can't be loaded.", Play.Text("MainMenu/Popup/Message"));
        // Once the corrupt-save popup has been shown, Continue is disabled.
        Assert.Contains("MainMenu/Main/Continue [Button, disabled]", Play.Ui());
        Assert.Equal(Host.MainMenu, Play.Do("click MainMenu/Popup/OK", "scene").Trim());
        Assert.Null(Play.Text("MainMenu/Popup/Message"));
        // and New, after the popup, still opens the character creation
        Play.Do("click MainMenu/Main/New");
        Assert.True(Host.RunUntilScene("characterCreation", 3000));
    }

    // J03: a youtuber named "#Marc", saved in the pause menu, comes back through Continue with his name, in his house
    [Fact]
    public void AYoutuberNamedWithAHashComesBackThroughContinue()
    {
        Play.NewGame(name: "#Marc");
        SaveFromThePauseMenu();
        Play.Do("frames 30", "key Escape", "frames 5", "click " + Pause + "/Main/Exit", "frames 5", "click " + Pause + "/ExitConfirm/Cancel");
        Assert.True(Host.RunUntilScene(Host.MainMenu, 3000));

        Play.Do("click MainMenu/Main/Continue", "frames 30");
        Assert.Null(Play.Text("MainMenu/Popup/Message"));
        Assert.True(Host.RunUntilScene("habitacio_marc_house0", 5000));
        Assert.Equal("#Marc", Engine.Get().youtuber.data.Name);
    }
}
