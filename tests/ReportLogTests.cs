using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// J61: the crash and hang report of UIReportLog, posted to the address of the setting ReportsUrl, on this machine.
public class ReportLogTests
{
    const string Pause = "UIController/Screens/UIOptions(Clone)";
    const string GameOver = "UIController/Popups/PopupRival/Content";

    static int FreePort()
    {
        // Port 0 lets the system pick a free port. The probe is stopped so the receiver can bind
        // that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    // J61: a game over whose checkpoint save can no longer be read leaves the loading screen up; after a minute the
    // hang is reported with the last logs (those before the session's first exception), the save that was loaded and
    // a screenshot.
    [Fact]
    public void AHangIsReportedWithTheLogsTheSaveAndAScreenshot()
    {
        using (ReportReceiver receiver = new ReportReceiver(FreePort()))
        {
            Play.NewGame();
            PlayerPrefs.SetString("ReportsUrl", receiver.Url);
            // The game is saved, then left without saving, and continued, so lastSlotDataLoaded
            // holds the saved slot.
            Play.Do("key Escape", "frames 5", "click " + Pause + "/Main/Save", "frames 30",
                    "key Escape", "frames 5", "click " + Pause + "/Main/Exit", "frames 5", "click " + Pause + "/ExitConfirm/Cancel");
            Assert.True(Host.RunUntilScene(Host.MainMenu, 3000));
            Play.Do("click MainMenu/Main/Continue");
            Assert.True(Host.RunUntilScene("habitacio_marc_house0", 5000));
            string saved = SaveGameDataManagerInterface.lastSlotDataLoaded;

            // Unpaid bills near the day's end bring the game over within the 300 frames.
            Engine.Get().savegameData.Unpayed = 2;
            Engine.Get().current_day = 1.9f;
            Play.Do("frames 300");
            Assert.Equal("Game over", Play.Text(GameOver + "/Header/Title"));
            // Every slot is damaged so the checkpoint save can't be read back.
            foreach (string slot in Directory.GetFiles(Path.Combine(Application.persistentDataPath, "saves")))
            {
                File.WriteAllText(slot, "damaged");
            }
            Play.Do("frames 40", "click " + GameOver + "/OK");
            Assert.True(Host.RunUntilScene("checkpoint_loader", 3000));
            Play.Do("frames 1800");
            Assert.True(UILoading.instance.IsShowing());

            ReportReceiver.Post report = null;
            // The loop polls for up to 600 frames, sleeping between them so the receiver's thread
            // can take the post.
            for (int i = 0; i < 600 && report == null; i++)
            {
                Play.Do("frames 1");
                Thread.Sleep(5);
                report = receiver.Posts.Find(p => p.Text("reason") == "Timeout");
            }
            Assert.NotNull(report);
            // Each log line starts with its log type.
            Assert.Matches("^(Log|Warning|Error|Exception) ", report.Text("logs"));
            Assert.Equal(Encoding.ASCII.GetBytes(saved), report.fields["file"]);
            Assert.Equal("logs.txt", report.fileNames["logs"]);
            // These are the first four bytes of a PNG signature.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, new ArraySegment<byte>(report.fields["screen"], 0, 4));
        }
    }
}
