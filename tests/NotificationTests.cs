using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// J13: the HUD's notifications: at most 5 on screen and the rest queued, a click runs the caller's callback, and the
// history that the phone shows keeps the last 20.
public class NotificationTests
{
    /// <summary>
    /// The HUD's notification boxes are children of this path, the newest first.
    /// </summary>
    const string Content = "UIController/Notifications/NotificationsManager/Notification/Content";

    // Notifications as the game's callers make them: a title, a text, and a callback that hides the box when clicked
    static void Enqueue(int count, float waitTime, List<string> clicked)
    {
        for (int i = 0; i < count; i++)
        {
            UINotification.Data data = new UINotification.Data(UINotification.EType.NEWS);
            data.title = "Note " + i;
            data.des = "News " + i;
            data.waitTime = waitTime;
            data.sprite = UIController.instance.uiNotificationsManager.notification.alert_icons[(int)data.type];
            data.color = UINotification.eventcolor.blue;
            // The callback hides its box after 2 seconds, so a click takes the box off screen only
            // after that delay.
            data.callback = box =>
            {
                clicked.Add(box.data.title);
                box.HideNotification(2f);
            };
            UIController.instance.uiNotificationsManager.EnqueueNotification(data);
        }
    }

    static List<string> Shown()
    {
        List<string> titles = new List<string>();
        foreach (string line in Play.Ui().Split('\n'))
        {
            // Picks the UI dump's lines for the boxes' titles, in screen order. The 8 is the
            // length of "/Title: ", so the title alone is kept.
            if (line.StartsWith(Content) && line.Contains("/Title: "))
            {
                titles.Add(line.Substring(line.IndexOf("/Title: ") + 8));
            }
        }
        return titles;
    }

    // J13: six notifications: five on screen (the newest on top), the sixth waits; a click on one runs its callback,
    // which hides it, and the sixth takes its place; the hidden one goes to the history. A click while a popup is up
    // does nothing.
    [Fact]
    public void FiveNotificationsShowAtOnceAndAClickRunsItsCallback()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        List<string> clicked = new List<string>();
        // A wait time of 0 keeps the boxes on screen. That is unlike the 1f in the history test,
        // where they hide by themselves.
        Enqueue(6, 0f, clicked);
        Play.Do("frames 30");

        // Five boxes are shown with the newest on top, and Note 5 waits in the queue.
        Assert.Equal(new[] { "Note 4", "Note 3", "Note 2", "Note 1", "Note 0" }, Shown());
        Assert.True(UIController.instance.uiNotificationsManager.isQueued(UINotification.EType.NEWS));

        UIController.instance.ShowGenericPopupHomoForced("Hello", "A popup", null);
        // With a popup up, the click on the second box does nothing.
        Play.Do("frames 30", "click " + Content + "/Box(Clone)#2/Button");
        Assert.Empty(clicked);
        Play.Do("click UIController/Popups/PopupBi/OK", "frames 10");

        // The second box from the top is Note 3. After its 2 second hide, Note 5 comes in on top
        // and the queue is empty.
        Play.Do("click " + Content + "/Box(Clone)#2/Button", "frames 90");
        Assert.Equal(new[] { "Note 3" }, clicked);
        Assert.Equal(new[] { "Note 5", "Note 4", "Note 2", "Note 1", "Note 0" }, Shown());
        Assert.False(UIController.instance.uiNotificationsManager.isQueued(UINotification.EType.NEWS));
        Assert.Contains(DAO.DAOExcel.Notificaciones.fill(), n => n.Title == "Note 3" && n.Des == "News 3");
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J13: notifications that hide by themselves after their time go to the history, which keeps the last 20.
    [Fact]
    public void TheHistoryKeepsTheLastTwenty()
    {
        Play.NewGame();
        // Twenty-five notes that hide after 1 second each go to the history. It keeps 20 of them:
        // 25 - 20 = 5, so Note 5 is the oldest kept and Note 24 the newest.
        Enqueue(25, 1f, new List<string>());
        Play.Do("frames 900");

        Assert.Empty(Shown());
        List<DAO.Notificaciones> history = DAO.DAOExcel.Notificaciones.fill();
        Assert.Equal(20, history.Count);
        Assert.Equal("Note 5", history[0].Title);
        Assert.Equal("Note 24", history[19].Title);
    }
}
