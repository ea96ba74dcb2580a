using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J54: going to an event (the party's orders, Game.OnPlayerExitDoor, the event scenes and their Place, the photocall,
// the countdown of UITopEventCounter). J49: the invitations to events (StoryEventPresentation ...). J50: a friend's
// outing (StoryEventCinemaParty).
public class EventTests
{
    const string Closet = "UIController/Screens/UICloset(Clone)";
    const string Counter = "UIController/HUD/UIGame/TopEvents";
    const string Popup = "UIController/Popups/PopupBi";

    public EventTests()
    {
        UnityEngine.Random.InitState(54);
    }

    static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    static bool In(string scene)
    {
        return Scene() == scene && Game.instanceLight != null && !Game.instance.loading && Game.instance.player != null
            && Game.instance.player.Length > 0 && Game.instance.player[0] != null;
    }

    static bool Says(string key)
    {
        string text = Play.Text(Popup + "/Description");
        return text != null && text.StartsWith(key);
    }

    // The time of the event has come: the player dresses for it at the wardrobe and goes out
    static void DressAndGo()
    {
        Play.Until(() => Host.Find(Closet + "/Party") != null || Host.Find(Closet + "/Accept") != null);
        Play.Do("frames 30", "click " + Closet + (Host.Find(Closet + "/Party") != null ? "/Party" : "/Accept"), "frames 10");
    }

    // J54: a night at the cinema with a friend (its paid event in the agenda, as the friend's accepted outing leaves
    // it): the player dresses, walks the photocall among its youtubers to the cinema's door, sits with his friend
    // among the audience while the countdown runs, and the end of the film brings him home, the event attended.
    [Fact]
    public void AtTheCinemaThePlayerGoesThroughThePhotocallSitsWithHisFriendAndComesHomeAtTheEnd()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        DAO.Friend_data friend = FriendData.GetRandomGoodFriend();
        DAO.Event cinema = Engine.Get().storyFactory.CreateReferenceEvent(EventDAO.EType.Cine, Engine.Get().current_day, friend.Youtuber + "_X_X", 0);

        DressAndGo();
        Play.Until(() => In("Photocall"));
        Assert.IsType<Photocall>(Game.instance.place);
        Assert.True(Game.instance.friends.Count > 3);
        Assert.Equal(EOrderActions.OA_PhotocallExit, Game.instance.player[0].currentOrder);

        Play.Until(() => In("cinema"));
        Assert.IsType<Cine>(Game.instance.place);
        Assert.Contains(Game.instance.friends, p => p.youtuberID == friend.Youtuber);
        Assert.True(Game.instance.friends.Count > 3);
        Play.Do("frames 60");
        string left = Play.Text(Counter + "/TimeLeft");
        Assert.Matches("^\\d\\d:\\d\\d$", left);
        Play.Do("frames 100");
        Assert.NotEqual(left, Play.Text(Counter + "/TimeLeft"));
        Assert.Equal(1L, DAO.DAOExcel.Event.getByid(cinema.Id).Assisted);

        Play.Until(() => Says("_event_finished_homo_message"));
        Play.Do("frames 40", "click " + Popup + "/OK");
        Play.Until(() => In("habitacio_marc_house0"));
        Assert.Null(Host.Find(Counter));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J54: at the disco the friends who came and the dancers fill the place; the player leaves early with the
    // counter's Leave, which asks first, and he is home before the night is over.
    [Fact]
    public void AtTheDiscoThePlayerCanLeaveEarly()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        DAO.Friend_data friend = FriendData.GetRandomGoodFriend();
        Engine.Get().storyFactory.CreateReferenceEvent(EventDAO.EType.Disco, Engine.Get().current_day, friend.Youtuber + "_X_X", 0);

        DressAndGo();
        Play.Until(() => In("discoteca"));
        Assert.IsType<Discoteca>(Game.instance.place);
        Assert.Contains(Game.instance.friends, p => p.youtuberID == friend.Youtuber);
        Assert.True(Game.instance.friends.Count > 3);
        Play.Do("frames 60");
        float remaining = Engine.Get().youtuber.partyRemainingTime;
        Assert.True(remaining > 0f);

        Play.Do("click " + Counter + "/Leave", "frames 40");
        Assert.Equal("_dismiss_party", Play.Text("UIController/Popups/GlobalAlert/Title"));
        Play.Do("click UIController/Popups/GlobalAlert/Cancel", "frames 5");
        Assert.Equal("discoteca", Scene());
        Play.Do("click " + Counter + "/Leave", "frames 40", "click UIController/Popups/GlobalAlert/Accept");
        Play.Until(() => Says("_event_finished_homo_message"));
        Play.Do("frames 40", "click " + Popup + "/OK");
        Play.Until(() => In("habitacio_marc_house0"));
        Assert.True(Engine.Get().youtuber.partyRemainingTime > 0f);
        Assert.False(Game.instance.isPartyOutside);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }
}
