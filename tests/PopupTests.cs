using System.Collections.Generic;
using UnityEngine;
using Xunit;

// J14: the circular action menu on a clicked house object or person, whose options queue the player's orders; the
// popup queue, which shows the game's popups one at a time and hands back their OK or Cancel.
public class PopupTests
{
    const string Menu = "UIController/Extra/CircularMenu";
    const string Popup = "UIController/Popups/PopupBi";

    // J14: the bed's menu: its option queues the order to rest there; closing the menu queues nothing.
    [Fact]
    public void AHouseObjectsMenuQueuesTheChosenOrder()
    {
        // The count is taken after the new game starts, so only exceptions thrown during the test
        // itself fail it.
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        PlayerStateManager player = Game.instance.player[0];

        Play.Do("click Room/Bed");
        Assert.True(UISpawner.IsMenuOpen());
        Assert.NotNull(Play.Text(Menu + "/Items/Item0/Label"));
        Play.Do("click " + Menu + "/Close");
        Assert.False(UISpawner.IsMenuOpen());
        // Closing the menu must leave the queue untouched, not just hide the menu.
        Assert.Empty(player.actionQueue);

        // The five frames let the queued order become the player's current order.
        Play.Do("click Room/Bed", "click " + Menu + "/Items/Item0", "frames 5");
        Assert.False(UISpawner.IsMenuOpen());
        Assert.Equal(EOrderActions.OA_Rest, player.currentOrder);
        Assert.True(player.currentOrderQueue.targetObject is TBed);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J14: a friend who came home (as a friend's accepted proposal brings him) is clicked: his menu's option queues the
    // player's action with him.
    [Fact]
    public void APersonsMenuQueuesTheActionWithHim()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        PlayerStateManager player = Game.instance.player[0];
        // The friend is brought home through the same call a friend's accepted party proposal
        // makes. The thirty frames let him arrive before he is looked up.
        Engine.Get().npc.PerformAction(player, null, FriendData.EFriendActions.InviteParty, null, FriendData.GetRandomGoodFriend());
        Play.Do("frames 30");
        Assert.Single(Game.instance.friends);
        PlayerStateManager friend = Game.instance.friends[0];

        // The friend's object is found under his name.
        Play.Do("click " + friend.name);
        Assert.True(UISpawner.IsMenuOpen());
        Play.Do("click " + Menu + "/Items/Item0", "frames 5");
        Assert.Equal(friend, player.currentOrderQueue.targetPlayer);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J14: three popups from the game's callers (a story's question with OK and Cancel, twice, and a notice without
    // Cancel) come one at a time; each answer goes back to its caller.
    [Fact]
    public void ThePopupQueueShowsOneAtATimeAndHandsBackTheAnswers()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        List<string> answers = new List<string>();
        // All three are queued in the same frame. Only the first is shown, and the other two wait
        // in queuePopups.
        UIController.instance.ShowGenericPopupBi("First", "Shall we?", null, ok => answers.Add("first " + ok));
        UIController.instance.ShowGenericPopupBi("Second", "Again?", null, ok => answers.Add("second " + ok));
        UIController.instance.ShowGenericPopupHomo("Third", "Just so you know", null, ok => answers.Add("third " + ok));
        Play.Do("frames 30");

        Assert.Equal("First", Play.Text(Popup + "/Title"));
        Assert.Equal("Shall we?", Play.Text(Popup + "/Description"));
        // The OK label reads "OK!", not the caller's text.
        Assert.Equal("OK!", Play.Text(Popup + "/OK/Label"));
        Assert.NotNull(Host.Find(Popup + "/Cancel"));
        // These are the second and third popups, still waiting while the first is shown.
        Assert.Equal(2, UIController.instance.queuePopups.Count);

        Play.Do("click " + Popup + "/OK", "frames 30");
        // The answer reaches its caller when the button is clicked, before the next popup replaces
        // the first.
        Assert.Equal(new[] { "first True" }, answers);
        Assert.Equal("Second", Play.Text(Popup + "/Title"));
        Play.Do("click " + Popup + "/Cancel", "frames 30");
        Assert.Equal(new[] { "first True", "second False" }, answers);

        Assert.Equal("Third", Play.Text(Popup + "/Title"));
        // The notice from ShowGenericPopupHomo has no Cancel button at all.
        Assert.Null(Host.Find(Popup + "/Cancel"));
        Play.Do("click " + Popup + "/OK", "frames 30");
        Assert.Equal(new[] { "first True", "second False", "third True" }, answers);
        Assert.False(UIController.instance.IsTherePopupVisible());
        Assert.Empty(UIController.instance.queuePopups);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }
}
