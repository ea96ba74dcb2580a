using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J24: clicking a person opens what the relation allows, and a talk moves the relation bar and level.
// J25: flirt, gift, date, going steady, proposal and break-up move the relation as FriendData's rules say.
public class PeopleTests
{
    const string Menu = "UIController/Extra/CircularMenu/Items/";
    const string Box = "UIController/Extra/RelationBox/Content/";

    // A friend comes home as the phone's invite brings him (UIMobileFriendBoxInfo.OnButtonInvitePressed's call),
    // once the one who came before has gone
    internal static PlayerStateManager Invite(DAO.Friend_data friend)
    {
        // Waits up to 100 x 30 frames while the visitor who came before is still leaving.
        PlayerStateManager visitor = Game.instance.GetPlayerInSceneWithId((int)friend.Youtuber);
        for (int i = 0; i < 100 && visitor != null && visitor.currentAction == EPlayerActions.PA_ExitHouse; i++)
        {
            Play.Do("frames 30");
            visitor = Game.instance.GetPlayerInSceneWithId((int)friend.Youtuber);
        }
        // With nobody in the scene, the friend is spawned and given 200 frames to arrive.
        if (visitor == null)
        {
            DAO.Youtuber youtuber = YoutuberDAO.GetYoutuber(friend.Youtuber);
            Game.instance.StartCoroutine(Game.instance.SpawnPlayer(youtuber, typeof(AI_IntruderPlay), -1, -1));
            Play.Do("frames 200");
        }
        // Can still be null, so callers that need him assert it.
        return Game.instance.GetPlayerInSceneWithId((int)friend.Youtuber);
    }

    // Clicks the visitor and the item of his menu with that label; false if the menu has no such item
    internal static bool Choose(DAO.Friend_data friend, string label)
    {
        Invite(friend);
        Play.Do("click Youtuber_" + FriendData.GetName(friend));
        Dictionary<string, string> items = MenuItems();
        if (!items.ContainsKey(label))
        {
            // Closes the menu, so the next click does not land on it.
            Play.Do("click UIController/Extra/CircularMenu/Close");
            return false;
        }
        // Gives the chosen action 180 frames to play out and change the relation.
        Play.Do("click " + items[label], "frames 180");
        return true;
    }

    // The circular menu's items: label to path
    static Dictionary<string, string> MenuItems()
    {
        Dictionary<string, string> items = new Dictionary<string, string>();
        for (int i = 0; Host.Find(Menu + "Item" + i) != null; i++)
        {
            // If two items share a label, the later one wins.
            items[Play.Text(Menu + "Item" + i + "/Label")] = Menu + "Item" + i;
        }
        return items;
    }

    // The menu item of a talk subject that suits the visitor as much as adequation
    static string Subject(Dictionary<string, string> items, int adequation)
    {
        // Returns the first subject, in subjectValues' order, with that value that the menu also
        // offers. Returns null if there is none.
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
        Play.Seed(241);
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        DAO.Friend_data friend = FriendData.FindFriends(FriendData.EFriendRelation.Friend)[0];
        friend.Level = 30;
        string name = FriendData.GetName(friend);
        Assert.NotNull(Invite(friend));

        // A click on the visitor prints nothing.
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

        // A suitable subject raises the level from 30 to 45, which is +15, and the relation stays
        // Friend.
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
        Play.Seed(242);
        Play.NewGame();
        DAO.Friend_data friend = FriendData.FindFriends(FriendData.EFriendRelation.Someone)[0];
        YoutuberDAO.GetYoutuber(friend.Youtuber).Is_professional = 0;
        friend.Level = 20;
        string name = FriendData.GetName(friend);
        Assert.NotNull(Invite(friend));

        Play.Do("click Youtuber_" + name);
        string unsuitable = Subject(MenuItems(), -1);
        Assert.NotNull(unsuitable);
        // An unsuitable subject lowers the level from 20 to 17.5.
        Play.Do("click " + unsuitable, "frames 180");
        Assert.Equal(17.5f, friend.Level);
        Assert.Equal((long)FriendData.EFriendRelation.Someone, friend.Relation);

        friend.Level = 45;
        Play.Do("click Youtuber_" + name);
        // A neutral subject at 45 makes the acquaintance a friend, and the new relation's bar
        // starts at 10.
        Play.Do("click " + Subject(MenuItems(), 0), "frames 30");
        Assert.Equal((long)FriendData.EFriendRelation.Friend, friend.Relation);
        Assert.Equal(10f, friend.Level);
        Assert.Equal("10%", Play.Text(Box + "Percent"));
    }

    // J24: now and then a good friend proposes something himself; the popup's No turns him down and costs him relation
    [Fact]
    public void AFriendsProposalTurnedDownCostsHimRelation()
    {
        Play.NewGame();
        const string Popup = "UIController/Popups/PopupBi/";
        Play.Do("key Alpha2");
        // Text can be null before the popup shows, hence the empty fallback.
        Play.Until(() => Array.Exists(new[] { "Hi! Do you want to chat", "Hi! Can I come over" }, asked => (Play.Text(Popup + "Description") ?? "").StartsWith(asked)));
        // The popup's title is the friend's name.
        DAO.Friend_data friend = FriendData.FindFriends().Find(f => FriendData.GetName(f) == Play.Text(Popup + "Title"));
        float level = friend.Level;
        Assert.Equal("NO", Play.Text(Popup + "Cancel/Label"));
        Play.Do("frames 40", "click " + Popup + "Cancel", "frames 10");
        Assert.True(FriendData.GetByYoutuber((int)friend.Youtuber).Level < level);
    }

    // J24: the story's friend who comes to talk (AI_Talk): his menu has only the talk, which runs the story's part
    [Fact]
    public void TheStorysFriendComesToTalkAndTheTalkRunsTheStory()
    {
        Play.Seed(243);
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        YoutuberController amigo = Narrativa.GetYoutuberController();
        bool told = false;
        Engine.Get().narrativa.StartFriendComeHome(99, () => told = true);
        Play.Do("frames 200");
        PlayerStateManager visitor = Game.instance.GetPlayerInSceneWithId(amigo.GetID());
        Assert.NotNull(visitor.GetComponent<AI_Talk>());
        DAO.Friend_data friend = FriendData.GetByYoutuber(amigo.GetID());
        float level = friend.Level;

        Play.Do("click Youtuber_" + amigo.name);
        Assert.Equal(new[] { "Talk" }, MenuItems().Keys);
        Play.Do("click " + MenuItems()["Talk"], "frames 240");
        Assert.True(told);
        Assert.True(friend.Level > level);
        Assert.NotNull(Game.instance.GetPlayerInSceneWithId(amigo.GetID()));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J25
    [Fact]
    public void FlirtGiftDateGoingSteadyAndBreakingUpMoveTheRelation()
    {
        Play.Seed(244);
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        DAO.Friend_data friend = FriendData.FindFriends(FriendData.EFriendRelation.Friend)[0];
        friend.Level = 75;

        // A gift raises the level from 75 to 85 and costs money. At 85 no date is offered yet.
        Assert.True(Choose(friend, "Give a gift"));
        Assert.Equal(98f, Engine.Get().Money);
        Assert.Equal(85f, friend.Level);
        Assert.False(Choose(friend, "Ask for a date"));
        // A flirt as a friend adds 10, taking the level to 95.
        Assert.True(Choose(friend, "Flirt"));
        Assert.Equal(95f, friend.Level);
        Assert.Equal((long)FriendData.EFriendRelation.Friend, friend.Relation);

        // The date makes the relation More_than_friends and resets the bar to 20. A flirt then
        // adds 20, taking it to 40.
        Assert.True(Choose(friend, "Ask for a date"));
        Assert.Equal((long)FriendData.EFriendRelation.More_than_friends, friend.Relation);
        Assert.Equal(20f, friend.Level);
        Assert.True(Choose(friend, "Flirt"));
        Assert.Equal(40f, friend.Level);

        // Going steady at 192 makes the relation Dating, and the bar reads 40 after.
        friend.Level = 192;
        Assert.True(Choose(friend, "Ask to go steady"));
        Assert.Equal((long)FriendData.EFriendRelation.Dating, friend.Relation);
        Assert.Equal(40f, friend.Level);
        // The proposal is not offered in the first house.
        Assert.False(Choose(friend, "Propose"));

        // Breaking up moves the relation one step back, to More_than_friends.
        Assert.True(Choose(friend, "Break up"));
        Assert.Equal((long)FriendData.EFriendRelation.More_than_friends, friend.Relation);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J25: a refused date leaves the relation; a gift needs its money
    [Fact]
    public void ARefusedDateLeavesTheRelationAndAGiftNeedsMoney()
    {
        Play.Seed(245);
        Play.NewGame();
        DAO.Friend_data friend = FriendData.FindFriends(FriendData.EFriendRelation.Friend)[0];
        friend.Level = 91;
        // The refused date changes neither the relation nor the level of 91.
        Assert.True(Choose(friend, "Ask for a date"));
        Assert.Equal((long)FriendData.EFriendRelation.Friend, friend.Relation);
        Assert.Equal(91f, friend.Level);

        Engine.Get().SpendMoney(99);
        Invite(friend);
        Play.Do("click Youtuber_" + FriendData.GetName(friend));
        // After spending 99 of the money, the gift item is shown but disabled.
        Assert.Contains(MenuItems()["Give a gift"] + " [Button, disabled]", Play.Ui());
        Play.Do("click UIController/Extra/CircularMenu/Close");
    }

    // J25: a partner past friendship is invited home from the phone; the proposal (from the second house on), refused
    // short of the full bar, gets engaged at it and sets the wedding ten days on, where the player goes dressed for it
    // with the partner and comes home married
    [Fact]
    public void APartnerInvitedHomeFromThePhoneIsProposedToAndMarriedAtTheWedding()
    {
        Play.Seed(246);
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        DAO.Friend_data friend = FriendData.FindFriends(FriendData.EFriendRelation.Friend)[0];
        CollaboratorTests.MoveToTheSecondHouse();
        friend.Relation = (long)FriendData.EFriendRelation.Dating;
        friend.Level = 400;

        const string Phone = "UIController/Screens/UIMobile(Clone)/";
        int n = Engine.Get().socialNetworkDAO.friendList.FindIndex(f => f.youtuber.GetID() == friend.Youtuber);
        Play.Do("frames 100", "click UIController/HUD/UIGame/Mobile/buttonMobile", "frames 30", "click " + Phone + "Apps/Friends", "frames 30",
            "click " + Phone + "FriendsScreen/List/Content/UIMobileFriendBox(Clone)" + (n > 0 ? "#" + (n + 1) : "") + "/Info", "frames 10");
        Assert.Equal("Dating", Play.Text(Phone + "FriendsScreen/Info/Relation"));
        Play.Do("click " + Phone + "FriendsScreen/Info/Invite", "frames 30");
        Assert.Equal("On my way!", Play.Text("UIController/Popups/PopupBi/Title"));
        Play.Do("click UIController/Popups/PopupBi/OK", "frames 300");
        Assert.NotNull(Game.instance.GetPlayerInSceneWithId((int)friend.Youtuber));

        // short of the full bar the partner says no, and they stay dating
        friend.Level = 390;
        PlayerStateManager partner = Invite(friend);
        Play.Do("click Youtuber_" + FriendData.GetName(friend));
        Play.Do("click " + MenuItems()["Propose"], "frames 30");
        Assert.Equal("97%", Play.Text(Box + "Percent"));
        Assert.Equal("ask_engage_no_passive", partner.root_animator_player.GetCurrentStateName(0));
        Play.Do("frames 150");
        Assert.Equal((long)FriendData.EFriendRelation.Dating, friend.Relation);
        friend.Level = 400;
        Assert.True(Choose(friend, "Propose"));
        Assert.Equal((long)FriendData.EFriendRelation.Engaged, friend.Relation);
        // The wedding is the event whose Friends_ids is the partner's id followed by "_x". It
        // falls 10 days after today's whole day.
        DAO.Event wedding = Engine.Get().events.Find(e => e.Friends_ids == friend.Youtuber + "_x");
        Assert.NotNull(wedding);
        Assert.Equal(Mathf.FloorToInt(Engine.Get().current_day) + 10, wedding.Day);

        // the wedding's day: dressed for it, the player goes; the partner is at the wedding, and home they are married
        Engine.Get().current_day = wedding.Day;
        Play.Until(() => Host.Find("UIController/Screens/UICloset(Clone)/Party") != null);
        Play.Do("frames 30", "click UIController/Screens/UICloset(Clone)/Party", "frames 10");
        Play.Until(() => Game.instanceLight != null && Game.instance.place is Wedding);
        Play.Do("frames 60");
        Assert.NotNull(Game.instance.GetPlayerInSceneWithId((int)friend.Youtuber));
        // Waits for the second house to be loaded again before the relation is read.
        Play.Until(() => SceneManager.GetActiveScene().name == "habitacio_marc_house1" && Game.instanceLight != null && !Game.instance.loading);
        Play.Do("frames 100");
        Assert.Equal((long)FriendData.EFriendRelation.Married, friend.Relation);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }
}
