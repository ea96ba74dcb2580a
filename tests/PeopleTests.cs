using System.Collections.Generic;
using UnityEngine;
using Xunit;

// J24: clicking a person opens what the relation allows, and a talk moves the relation bar and level.
// J25: flirt, gift, date, going steady, proposal and break-up move the relation as FriendData's rules say.
public class PeopleTests
{
    const string Menu = "UIController/Extra/CircularMenu/Items/";
    const string Box = "UIController/Extra/RelationBox/Content/";

    // A friend comes home as the phone's invite brings him (UIMobileFriendBoxInfo.OnButtonInvitePressed's call)
    static PlayerStateManager Invite(DAO.Friend_data friend)
    {
        DAO.Youtuber youtuber = YoutuberDAO.GetYoutuber(friend.Youtuber);
        Game.instance.StartCoroutine(Game.instance.SpawnPlayer(youtuber, typeof(AI_IntruderPlay), -1, -1));
        Play.Do("frames 200");
        return Game.instance.GetPlayerInSceneWithId((int)friend.Youtuber);
    }

    // The circular menu's items: label to path
    static Dictionary<string, string> MenuItems()
    {
        Dictionary<string, string> items = new Dictionary<string, string>();
        for (int i = 0; Host.Find(Menu + "Item" + i) != null; i++)
        {
            items[Play.Text(Menu + "Item" + i + "/Label")] = Menu + "Item" + i;
        }
        return items;
    }

    // The menu item of a talk subject that suits the visitor as much as adequation
    static string Subject(Dictionary<string, string> items, int adequation)
    {
        foreach (KeyValuePair<PlayerTalkState.ETalkSubject, int> subject in TalkInteraction.subjectValues)
        {
            string label = LocaleManager.getLiteral("_talk_about_" + subject.Key);
            if (subject.Value == adequation && items.ContainsKey(label))
            {
                return items[label];
            }
        }
        return null;
    }

    // J24
    [Fact]
    public void AFriendOffersWhatTheRelationAllowsAndASuitableTalkFillsTheBar()
    {
        Play.NewGame();
        Random.InitState(24);
        int exceptions = PlayerLoop.exceptionCount;
        DAO.Friend_data friend = FriendData.FindFriends(FriendData.EFriendRelation.Friend)[0];
        friend.Level = 30;
        string name = FriendData.GetName(friend);
        Assert.NotNull(Invite(friend));

        Assert.Equal("", Play.Do("click Youtuber_" + name));
        Dictionary<string, string> items = MenuItems();
        Assert.Contains("Give a gift", items.Keys);
        Assert.Contains("Hug", items.Keys);
        Assert.Contains("View profile", items.Keys);
        Assert.DoesNotContain("Flirt", items.Keys);
        Assert.DoesNotContain("Ask for a date", items.Keys);
        Assert.DoesNotContain("Offer a contract", items.Keys);
        string suitable = Subject(items, 1);
        Assert.NotNull(suitable);

        Play.Do("click " + suitable, "frames 30");
        Assert.Equal(EPlayerStates.PS_Talk, Game.instance.player[0].currentStateEnum);
        Assert.Equal(name, Play.Text(Box + "Name"));
        Assert.Equal("45%", Play.Text(Box + "Percent"));
        Assert.Equal(45f, friend.Level);
        Assert.Equal((long)FriendData.EFriendRelation.Friend, friend.Relation);
        Play.Do("frames 150");
        Assert.Equal(EPlayerStates.PS_Idle, Game.instance.player[0].currentStateEnum);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J24: an unsuitable subject fails and lowers the bar; an acquaintance whose bar fills becomes a friend
    [Fact]
    public void AnUnsuitableTalkLowersTheBarAndAFullBarMakesAnAcquaintanceAFriend()
    {
        Play.NewGame();
        Random.InitState(7);
        DAO.Friend_data friend = FriendData.FindFriends(FriendData.EFriendRelation.Someone)[0];
        YoutuberDAO.GetYoutuber(friend.Youtuber).Is_professional = 0;
        friend.Level = 20;
        string name = FriendData.GetName(friend);
        Assert.NotNull(Invite(friend));

        Play.Do("click Youtuber_" + name);
        string unsuitable = Subject(MenuItems(), -1);
        Assert.NotNull(unsuitable);
        Play.Do("click " + unsuitable, "frames 180");
        Assert.Equal(17.5f, friend.Level);
        Assert.Equal((long)FriendData.EFriendRelation.Someone, friend.Relation);

        friend.Level = 45;
        Play.Do("click Youtuber_" + name);
        Play.Do("click " + Subject(MenuItems(), 0), "frames 30");
        Assert.Equal((long)FriendData.EFriendRelation.Friend, friend.Relation);
        Assert.Equal(10f, friend.Level);
        Assert.Equal("10%", Play.Text(Box + "Percent"));
    }
}
