using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

// J05: the options of the main menu.
public class OptionsTests
{
    const string Options = "MainMenu/Options";

    // The host started again as its own process on the same folder of saves and settings: what it prints
    static string RestartHost(params string[] commands)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"");
        // Points the child at this run's folder, so it reads the settings and saves written above.
        start.Environment["UNITY_PERSISTENT_DATA_PATH"] = Application.persistentDataPath;
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        start.RedirectStandardError = true;
        using (Process host = Process.Start(start))
        {
            // Standard error is drained and dropped. A full error pipe could block the child while
            // this side waits on standard output.
            host.ErrorDataReceived += (sender, e) => { };
            host.BeginErrorReadLine();
            // A quit is sent after the commands and the input closed, so the child ends and
            // ReadToEnd returns.
            host.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
            host.StandardInput.Close();
            // Standard output is read to its end before WaitForExit, because waiting first could
            // block on a full output pipe.
            string printed = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            return printed;
        }
    }

    // J05: volumes, cursor speed, resolution, quality and full screen apply at once and are kept; the language
    // reloads the game from the splash; a restart of the host starts with all of them.
    [Fact]
    public void TheOptionsApplyAtOnceAndAreKeptAcrossARestart()
    {
        // The language flag is reset even when an assertion fails.
        try
        {
            ChangeTheOptionsAndRestart();
        }
        finally
        {
            // the next test starts in a folder of its own, whose settings say nothing of the language
            LocaleManager.localLanguageLoaded = false;
        }
    }

    static void ChangeTheOptionsAndRestart()
    {
        Play.MainMenu();
        int exceptions = PlayerLoop.exceptionCount;
        Play.Do("click MainMenu/Main/Options", "frames 30",
                "slide " + Options + "/General/Volume 0.7",
                "slide " + Options + "/General/Music 0.4",
                "slide " + Options + "/General/Effects 0.2",
                "slide " + Options + "/General/CursorSpeed 2",
                "slide " + Options + "/PC/Quality 1",
                "click " + Options + "/PC/Fullscreen",
                "click " + Options + "/PC/Resolution",
                "click " + Options + "/PC/Resolution/Dropdown List/Item 1: 1280x720");
        Assert.Equal(0.7f, AudioListener.volume);
        Assert.Equal(0.4f, SoundManager.instance.musicSource.volume);
        Assert.Equal(0.2f, SoundManager.instance.effectsSource.volume);
        // A cursor speed of 2 on the slider gives a velocity of 100. The settings file keeps the
        // slider's 2.
        Assert.Equal(100f, UIBoxCursorPad.vel);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(1280, Screen.width);
        Assert.Equal(720, Screen.height);
        // The full screen click turns it off, which is stored as FULLSCREEN 0.
        Assert.False(Screen.fullScreen);
        Assert.Contains(Options + "/PC/Input/Gamepad [Toggle, disabled]", Play.Ui());

        Play.Do("click " + Options + "/Back", "frames 30", "click MainMenu/Main/Options", "frames 30",
                "click " + Options + "/General/Language",
                "click " + Options + "/General/Language/Dropdown List/Item 1: Español", "frames 40");
        // Changing the language reloads from the splash screen, and the test then waits for the
        // main menu.
        Assert.Equal("splashscreen", Play.Do("scene").Trim());
        Assert.True(Host.RunUntilScene(Host.MainMenu, 3000));
        Assert.Equal("Español", LocaleManager.getLiteral("Language_name"));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);

        // A new process proves the options come from the saved settings, not from this process's
        // memory.
        string printed = RestartHost("click MainMenu/Main/Options", "frames 30", "ui");
        Assert.Contains(Options + "/General/Language/Label: Español", printed);
        Assert.Contains(Options + "/PC/Resolution/Label: 1280x720", printed);
        // The settings file holds one key, a tab and its value per entry.
        string prefs = File.ReadAllText(PlayerPrefs.FilePath);
        Assert.Contains("AUDIO_GENERAL\t0.7", prefs);
        Assert.Contains("AUDIO_MUSIC\t0.4", prefs);
        Assert.Contains("AUDIO_EFFECTS\t0.2", prefs);
        Assert.Contains("CURSOR_VELOCITY\t2", prefs);
        Assert.Contains("GRAPHICS_QUALITY\t1", prefs);
        Assert.Contains("FULLSCREEN\t0", prefs);
    }
}
