using UnityEngine;
using Xunit;

// J06: the pause menu. Its Exit to the main menu, with and without saving, runs in SaveTests.
public class PauseTests
{
    const string Pause = "UIController/Screens/UIOptions(Clone)";

    // J06: the HUD's pause button opens the menu and time stops; Controls shows the panel of the input in use and Esc
    // closes it; its Options apply and keep a volume (J05); Resume goes on; Esc opens and closes the menu too.
    [Fact]
    public void ThePauseMenuStopsTimeShowsTheControlsAndResumes()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        Play.Do("frames 60");
        float day = Engine.Get().current_day;

        // After 300 paused frames the day has not moved.
        Play.Do("click UIController/HUD/UIGame/Rec/Pause", "frames 300");
        Assert.True(UIController.instance.IsPauseActive());
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(day, Engine.Get().current_day);
        Assert.Equal("Paused", Play.Text("UIController/HUD/UIGame/Rec/Time"));

        Play.Do("click " + Pause + "/Main/Controls", "frames 5");
        Assert.StartsWith("Mouse: click to act", Play.Text(Pause + "/Controls/PC/Text"));
        // Only the panel of the input in use is built. With the mouse, the Xbox panel is absent.
        Assert.Null(Host.Find(Pause + "/Controls/Xbox"));
        // Esc closes only the controls panel, and the pause stays on.
        Play.Do("key Escape", "frames 5");
        Assert.Null(Host.Find(Pause + "/Controls"));
        Assert.True(UIController.instance.IsPauseActive());

        Play.Do("click " + Pause + "/Main/Options", "frames 5", "slide " + Pause + "/Options/General/Music 0.3");
        Assert.Equal(0.3f, SoundManager.instance.musicSource.volume);
        Play.Do("click " + Pause + "/Options/Back", "frames 5");
        Assert.Null(Host.Find(Pause + "/Options"));

        Play.Do("click " + Pause + "/Main/Continue", "frames 300");
        // The volume set from the pause menu is saved under AUDIO_MUSIC.
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("AUDIO_MUSIC"));
        Assert.False(UIController.instance.IsPauseActive());
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Engine.Get().current_day > day);

        // the popups that came as time went on (a mini-story after the tutorial's study) answered first
        Play.Until(() => !UIController.instance.IsTherePopupOrQueue());
        // With no popup left, Esc toggles the pause on and then off.
        Play.Do("key Escape", "frames 5");
        Assert.True(UIController.instance.IsPauseActive());
        Play.Do("key Escape", "frames 5");
        Assert.False(UIController.instance.IsPauseActive());
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }
}
