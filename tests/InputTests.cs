using UnityEngine;
using Xunit;

// J08: the keys of InputEventManager to the game's events, and the cursor's shape. The screens that the HUD keys open
// belong to their own jobs: here a key is followed up to its screen being shown.
public class InputTests
{
    const string Rec = "UIController/HUD/UIGame/Rec";

    // J08: 2, 1 and Space set the speed; Esc closes the HUD's option box before it opens and closes the pause menu; P,
    // T, L, C and K open the profile, talents, album, channel and expenses screens.
    [Fact]
    public void KeysSetTheSpeedCancelPauseAndAskForTheirScreens()
    {
        Play.NewGame();
        // The count is taken after the new game, so only failures during these steps are compared
        // at the end.
        int exceptions = PlayerLoop.exceptionCount;
        Play.Do("key Alpha2");
        // Alpha2 gives a speed factor of 3, and the fast icon is shown for it.
        Assert.Equal(3f, Engine.Get().SpeedFactor);
        Assert.NotNull(Host.Find(Rec + "/Speed/SpeedFast"));
        Play.Do("key Alpha1");
        Assert.Equal(1f, Engine.Get().SpeedFactor);
        Play.Do("key Space");
        Assert.Equal(0f, Engine.Get().SpeedFactor);
        Assert.NotNull(Host.Find(Rec + "/Speed/SpeedPaused"));
        // Only one speed icon is shown at a time: while paused, the normal one is gone.
        Assert.Null(Host.Find(Rec + "/Speed/SpeedNormal"));
        // The second Space returns to 1 here, the speed set before the pause; the test never
        // pauses from 3.
        Play.Do("key Space");
        Assert.Equal(1f, Engine.Get().SpeedFactor);

        Play.Do("click UIController/HUD/UIGame/Menu", "frames 5");
        Assert.NotNull(Host.Find("UIController/HUD/UIGame/BoxOptions"));
        // The first Escape only closes the option box; the pause menu must stay shut until the
        // next Escape.
        Play.Do("key Escape", "frames 5");
        Assert.Null(Host.Find("UIController/HUD/UIGame/BoxOptions"));
        Assert.False(UIController.instance.IsPauseActive());
        Play.Do("key Escape", "frames 5");
        Assert.True(UIController.instance.IsPauseActive());
        Play.Do("key Escape", "frames 5");
        Assert.False(UIController.instance.IsPauseActive());
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);

        // the HUD keys, the talents' from level 3: P, T, L, C and K open their screens
        while (Engine.Get().youtuber.mainLevel < 3)
        {
            // Experience goes in steps of 100, each followed by UpdateMainLevel, until level 3,
            // since the talents' key works from there.
            Engine.Get().youtuber.data.Main_exp += 100;
            Engine.Get().youtuber.UpdateMainLevel();
        }
        const string Screens = "UIController/Screens/";
        Opens("P", UIController.EPopup.Stats, Screens + "UIMyInfo(Clone)", "Profile/Channel/Name", "Gaming");
        Opens("T", UIController.EPopup.Talents, Screens + "UITalents(Clone)", "Title", "Gaming talents");
        // The count and the total share one label, with rich-text markup around the total.
        Opens("L", UIController.EPopup.CardsAlbum, Screens + "UIAlbum(Clone)", "Count", "8<size=28>/20</size>");
        Opens("C", UIController.EPopup.Channel, Screens + "UIChannel(Clone)", "Info/subs", "0");
        Opens("K", UIController.EPopup.WeeklyExpenses, Screens + "UIInfoGastos(Clone)", "TotalExpenses", "$0");
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // With the popups that came meanwhile answered (the level-up's, a mini-story's), the key opens the screen (its
    // tutorial stepped around), which shows the text; its Close closes it
    static void Opens(string key, UIController.EPopup screen, string path, string label, string text)
    {
        // The key is pressed only once no popup is shown or queued, so the level-ups raised above
        // are answered first.
        Play.Until(() => !UIController.instance.IsTherePopupOrQueue());
        Play.Do("key " + key, "frames 30");
        Play.PastTheTutorial();
        Assert.True(UIController.instance.IsScreenActive(screen), key);
        Assert.Equal(text, Play.Text(path + "/" + label));
        Play.Do("click " + path + "/Close", "frames 30");
        Assert.False(UIController.instance.IsScreenActive(screen), key);
    }

    // J08: over the HUD the cursor is the hand on what can be clicked and the arrow on what can't; over the room it
    // turns while the camera turns (E held) and zooms while it zooms (Z held).
    [Fact]
    public void TheCursorFollowsWhatIsUnderItAndTheCamera()
    {
        Play.NewGame();
        Play.Do("hover UIController/HUD/UIGame/OptionsBar/Profile", "frames 2");
        Assert.Equal(GameCursor.CursorType.CLICK, GameCursor.instance.getCurrentCursor());
        Play.Do("hover UIController/HUD/UIGame/OptionsBar/Talents", "frames 2");
        Assert.Equal(GameCursor.CursorType.NORMAL, GameCursor.instance.getCurrentCursor());

        // A hover with no path leaves the HUD, so the pointer is over the room for the camera's
        // cursors.
        Play.Do("hover", "frames 2");
        Input.Press(KeyCode.E);
        Play.Do("frames 2");
        Assert.Equal(GameCursor.CursorType.ROTATE, GameCursor.instance.getCurrentCursor());
        // E is released before Z is pressed, so the zoom cursor is checked on its own.
        Input.Release(KeyCode.E);
        Input.Press(KeyCode.Z);
        Play.Do("frames 2");
        Assert.Equal(GameCursor.CursorType.ZOOM, GameCursor.instance.getCurrentCursor());
        Input.Release(KeyCode.Z);
        Play.Do("frames 2");
    }
}
