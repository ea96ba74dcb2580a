using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DAO;
using UnityEngine;
using Xunit;

// J37 to J39: the phone (HUD's phone button): its wall, friends and agenda.
public class PhoneTests
{
    /// <summary>
    /// The phone screen is instantiated as a clone under the screens, so every phone path starts
    /// here.
    /// </summary>
    const string Phone = "UIController/Screens/UIMobile(Clone)/";

    /// <summary>
    /// Reads this savegame's saved posts of one type from storage at the time of the call, so only
    /// posts already saved count.
    /// </summary>
    static Social_networks Posts(YoutubersEnums.Socialmedia_Type type)
    {
        Social_networks posts = new Social_networks();
        posts.FillData(p => p.Id_savegame == Engine.GetSavegame() && p.Type == (long)type);
        return posts;
    }

    // J37: the wall needs a better phone than the first one; with it the day's posts arrive and show by filter, and
    // publishing a post saves it and raises the channel's publication morale.
    [Fact]
    public void TheWallShowsTheDaysPostsByFilterAndPublishingAPostSavesIt()
    {
        Play.NewGame();
        Play.Do("frames 100", "click UIController/HUD/UIGame/Mobile/buttonMobile", "frames 30");
        Assert.Contains(Phone + "Apps/Wall [Button, disabled]", Play.Ui());
        Play.Do("click " + Phone + "Back", "frames 30");

        // the Blackberry, as a delivery of the shop leaves it
        TechnologyDAO.AddPurchaseTech(TechnologyDAO.GetMobile(TechnologyDAO.EMobiles.Blackberry), 0, true);
        // Counted before the phone is opened, so the final check covers only exceptions raised by
        // the steps that follow.
        int exceptions = PlayerLoop.exceptionCount;
        // The 7000 frames let the day run long enough for posts to arrive on the wall.
        Play.Do("click UIController/HUD/UIGame/Mobile/buttonMobile", "frames 30", "click " + Phone + "Apps/Wall", "frames 7000");
        Social_networks fans = Posts(YoutubersEnums.Socialmedia_Type.fan);
        Assert.NotEmpty(fans);

        Play.Do("click " + Phone + "WallScreen/All/Fans", "frames 10");
        Assert.Equal("Fans", Play.Text(Phone + "WallScreen/All/Filter"));
        // The box without a #n suffix is the first box, and it must show the last fan post saved.
        Assert.Equal(fans[fans.Count - 1].Message, Play.Text(Phone + "WallScreen/All/List/UIMobileWallBox(Clone)/message"));
        Play.Do("click " + Phone + "WallScreen/All/Influencers", "frames 10");
        // Influencer texts come with their placeholders filled, so they are matched as a pattern
        // against the whole printout.
        Assert.Matches(Regex.Escape(Phone + "WallScreen/All/List/UIMobileWallBox(Clone)/message: ") + InfluencerPost(), Play.Ui());

        // Read before publishing, so the later comparison measures only this publication.
        float publication = ChannelDAO.getChannel().PublicationDesire;
        Play.Do("click " + Phone + "WallScreen/All/Post", "frames 10");
        string post = Play.Text(Phone + "WallScreen/Publish/Text");
        Play.Do("click " + Phone + "WallScreen/Publish/Publish", "frames 10");
        Assert.Null(Host.Find(Phone + "WallScreen"));
        Assert.Equal(EPlayerStates.PS_Tweet, Game.instance.player[0].currentStateEnum);
        // Gives the tweet time to finish and save its post.
        Play.Do("frames 300");

        Social_networks own = Posts(YoutubersEnums.Socialmedia_Type.own);
        // A new game has no posts of its own, so the one just published must be the only one.
        Assert.Single(own);
        Assert.Equal(post, own[0].Message);
        Assert.True(ChannelDAO.getChannel().PublicationDesire > publication);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // An influencer's post: the text of one of the social_influencer_ keys, its placeholder ([game], [song], [recipe])
    // filled with any name, as a pattern
    static string InfluencerPost()
    {
        List<string> posts = new List<string>();
        foreach (string channel in new[] { "gaming", "music", "cooking" })
        {
            // A key that comes back unchanged ends that channel's series. Numbering starts at 1,
            // and any key after a gap is never read.
            for (int i = 1; LocaleManager.getLiteral("social_influencer_trending_" + channel + "_" + i) != "social_influencer_trending_" + channel + "_" + i; i++)
            {
                // Each placeholder becomes ".+" and the literal parts are escaped, so "Try
                // [recipe]!" gives "Try\ .+!".
                string[] parts = Regex.Split(LocaleManager.getLiteral("social_influencer_trending_" + channel + "_" + i), "\\[\\w+\\]");
                posts.Add(string.Join(".+", Array.ConvertAll(parts, Regex.Escape)));
            }
        }
        // All the texts become alternatives of one group. With no keys found, the group is empty
        // and matches any message.
        return "(" + string.Join("|", posts) + ")";
    }

    // The info of the n-th friend of the phone's friends list (the new game's first two are acquaintances, the
    // next two friends)
    static YoutuberController OpenFriend(int n)
    {
        // The first box has no suffix and the n-th (from 0) takes #n+1, so n = 2 clicks
        // "...(Clone)#3".
        Play.Do("frames 100", "click UIController/HUD/UIGame/Mobile/buttonMobile", "frames 30", "click " + Phone + "Apps/Friends", "frames 30",
            "click " + Phone + "FriendsScreen/List/Content/UIMobileFriendBox(Clone)" + (n > 0 ? "#" + (n + 1) : "") + "/Info", "frames 10");
        // The list's order on screen must match friendList, or the controller returned is not the
        // one whose info was opened.
        return YoutuberDAO.GetYoutuberController(Engine.Get().socialNetworkDAO.friendList[n].youtuber.GetID());
    }

    // J38: a friend's profile on the phone shows the relation and skills; invited home, the friend comes.
    [Fact]
    public void AFriendsProfileShowsRelationAndSkillsAndInvitedHomeTheFriendComes()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        // Index 2 is the first friend, because the first two entries are acquaintances.
        YoutuberController friend = OpenFriend(2);

        Assert.Equal(friend.name, Play.Text(Phone + "FriendsScreen/Info/Name"));
        Assert.Equal("Friend", Play.Text(Phone + "FriendsScreen/Info/Relation"));
        // The skill is shown as a whole number, truncated.
        Assert.Equal(((int)friend.acting).ToString(), Play.Text(Phone + "FriendsScreen/Info/Skills/Acting/Label"));
        Assert.NotNull(Host.Find(Phone + "FriendsScreen/Info/Chat"));

        Play.Do("click " + Phone + "FriendsScreen/Info/Invite", "frames 30");
        Assert.Equal("On my way!", Play.Text("UIController/Popups/PopupBi/Title"));
        // Gives the friend time to arrive in the house.
        Play.Do("frames 300");
        Assert.Contains(Game.instance.friends, p => p.youtuberID == friend.GetID());
        // A youtuber in the house is found by the name "Youtuber_" plus his name.
        Assert.NotNull(Host.Find("Youtuber_" + friend.name));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J38: chatting sends the player to the PC to chat with the friend.
    [Fact]
    public void ChattingWithAFriendSendsThePlayerToChatAtThePC()
    {
        Play.NewGame();
        // Index 0 is an acquaintance, so chat is offered below the friend relation too.
        YoutuberController friend = OpenFriend(0);
        Play.Do("click " + Phone + "FriendsScreen/Info/Chat", "frames 100");

        Assert.Null(Host.Find(Phone + "FriendsScreen"));
        PlayerStateManager player = Game.instance.player[0];
        Assert.Equal(EOrderActions.OA_ChatWithFriend, player.currentOrder);
        Assert.Equal(EPlayerStates.PS_ComputerUse, player.currentStateEnum);
        Assert.Equal(friend.GetID(), Engine.Get().youtuber.GetFriendChat().Youtuber);
    }

    // J38: an acquaintance turns the invitation down with a popup, and does not come.
    [Fact]
    public void AnAcquaintanceRefusesTheInvitationWithAPopup()
    {
        Play.NewGame();
        YoutuberController someone = OpenFriend(0);
        Assert.Equal("Acquaintance", Play.Text(Phone + "FriendsScreen/Info/Relation"));

        // The 300 frames give the time a guest would need to arrive, so the absence checked below
        // means a refusal.
        Play.Do("click " + Phone + "FriendsScreen/Info/Invite", "frames 300");
        Assert.Equal(someone.name, Play.Text("UIController/Popups/PopupBi/Title"));
        Assert.Equal("Sorry, not now. We need to get on better first.", Play.Text("UIController/Popups/PopupBi/Description"));
        Assert.DoesNotContain(Game.instance.friends, p => p.youtuberID == someone.GetID());
        Assert.Null(Host.Find("Youtuber_" + someone.name));
    }

    // J39: the agenda lists the cinema and disco nights; paying one and inviting a friend to it are saved, and its
    // reminder comes two days before even with an unpaid event listed earlier.
    [Fact]
    public void TheAgendaPaysAnEventInvitesAFriendAndRemindsOfIt()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        // The 3500 frames let the agenda fill with the coming nights before it is opened.
        Play.Do("frames 100", "click UIController/HUD/UIGame/Mobile/buttonMobile", "frames 3500", "click " + Phone + "Apps/Agenda", "frames 30");
        string list = Phone + "AgendaScreen/List/Content/UIMobileAgendaBoxList(Clone)";
        // The test needs at least two entries.
        Assert.NotNull(Host.Find(list + "#2"));

        // the second entry, the later one
        Play.Do("click " + list + "#2", "frames 10");
        // The second box matches index 1 of GetNextTen, whose Extra_data holds the event's id as
        // text.
        DAO.Event evento = Engine.Get().events.GetEvent(int.Parse(Engine.Get().agendaDAO.GetNextTen(Engine.Get().current_day)[1].Extra_data));
        Assert.Equal(LocaleManager.getLiteral(evento.Name), Play.Text(Phone + "AgendaScreen/Info/Message"));
        Play.Do("click " + Phone + "AgendaScreen/Info/Details/Pay", "frames 10");
        // The new game starts with 100 of money.
        Assert.Equal(100f - evento.Cost, Engine.Get().Money);
        // Read back from storage, so the payment is checked as saved, not just shown.
        Assert.Equal(1, DAOExcel.Event.getByid(evento.Id).Payed);

        Play.Do("click " + Phone + "AgendaScreen/Info/Details/Friends/Friend1", "frames 30");
        Play.Do("click " + Phone + "EventFriends/List/UIMobileFriendBox(Clone)/Invite", "frames 10");
        // Friends_ids are joined by '_', and the first slot is the invited friend, so "10_x_x"
        // gives "10".
        string invited = DAOExcel.Event.getByid(evento.Id).Friends_ids.Split('_')[0];
        // The invited friend must reach the event's minimum relation.
        Assert.Contains((long)int.Parse(invited), FriendData.FindEqualOrBetterThan((FriendData.EFriendRelation)DAOExcel.Event_data.getByid(evento.Id_event).Min_relation).ConvertAll(f => f.Youtuber));

        // Three Backs leave the info, the agenda and the phone, so the phone is closed when the
        // wait begins.
        Play.Do("click " + Phone + "Back", "frames 5", "click " + Phone + "Back", "frames 5", "click " + Phone + "Back", "frames 5");
        Assert.Null(Host.Find(Phone + "Back"));
        // the player answers the popups that come meanwhile (a mini story, the first video's CPM), and other
        // notifications may stand above the reminder (the level the tutorial's video gave)
        Regex reminder = new Regex("/Notification/Content/Box\\(Clone\\)(#\\d+)?/Description: " + Regex.Escape(LocaleManager.getLiteral(evento.Name)));
        Play.Until(() => reminder.IsMatch(Play.Ui()), 25000);
        // The reminder may only come within daysAdvise days of the event.
        Assert.True(evento.Day - Engine.Get().current_day <= AgendaDAO.daysAdvise);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J39: in the music channel's first-house story (its first commission done, its concert not yet played), the agenda
    // still pays a cinema or disco night
    [Fact]
    public void DuringTheFirstHouseStoryTheAgendaPaysACinemaOrDiscoNight()
    {
        using (Premium.Bought(Purchaser.kProductIDNonConsumableMusic))
        {
            Play.NewGame("Music");
            // Marks the first commission done, which puts the game in the first-house story before
            // its concert.
            Engine.Get().narrativa.CompletarPaso((int)NarrativaMusic.EPaso.Casa1_EncargoFin);
            Play.Do("frames 100", "click UIController/HUD/UIGame/Mobile/buttonMobile", "frames 3500", "click " + Phone + "Apps/Agenda", "frames 30");
            // the second entry, the disco night
            Play.Do("click " + Phone + "AgendaScreen/List/Content/UIMobileAgendaBoxList(Clone)#2", "frames 10");
            DAO.Event evento = Engine.Get().events.GetEvent(int.Parse(Engine.Get().agendaDAO.GetNextTen(Engine.Get().current_day)[1].Extra_data));
            Play.Do("click " + Phone + "AgendaScreen/Info/Details/Pay", "frames 10");
            Assert.Equal(100f - evento.Cost, Engine.Get().Money);
            Assert.Equal(1, DAOExcel.Event.getByid(evento.Id).Payed);
            // Once paid, the status reads "Attend".
            Assert.Equal("Attend", Play.Text(Phone + "AgendaScreen/Info/Status"));
        }
    }

    // J39: the agenda promotes the player's own concert (music channel) for its price.
    [Fact]
    public void TheAgendaPromotesTheConcertThePlayerOrganised()
    {
        using (Premium.Bought(Purchaser.kProductIDNonConsumableMusic))
        {
            Play.NewGame("Music");
            // the concert organised on the concert screen, as it saves it
            DAO.Event concert = new DAO.Event();
            concert.Id_savegame = Engine.GetSavegame();
            concert.Id_event = 26;
            // Set a week ahead so it is among the coming entries.
            concert.Day = (int)Engine.Get().current_day + 7;
            concert.Name = "Garage live";
            concert.Cost = 10;
            concert.Payed = 1;
            concert.Is_game = 1;
            concert.Friends_ids = "10_x_x";
            // Param1 keeps the organised concert's id, which GetConcertById reads below.
            concert.Param1 = ConcertDAO.OrganizeConcert(concert, 1, 1, 1, false);
            concert.Save();
            // The row's extra data carries the event's Id as text, the way the agenda reads it
            // back.
            Engine.Get().agendaDAO.InsertNewRow(concert.Day, (int)Engine.Get().current_day, concert.Name, YoutubersEnums.AgendaDAORowType.evento, concert.Id.ToString());

            Play.Do("frames 100", "click UIController/HUD/UIGame/Mobile/buttonMobile", "frames 30", "click " + Phone + "Apps/Agenda", "frames 30",
                "click " + Phone + "AgendaScreen/List/Content/UIMobileAgendaBoxList(Clone)", "frames 10");
            Assert.Equal("Garage live", Play.Text(Phone + "AgendaScreen/Info/Message"));
            Assert.Equal("Promote: $50", Play.Text(Phone + "AgendaScreen/Info/Concert/Promote/Text"));

            Play.Do("click " + Phone + "AgendaScreen/Info/Concert/Promote", "frames 10");
            // 100 of starting money less the $50 shown.
            Assert.Equal(50f, Engine.Get().Money);
            Assert.Equal(1, ConcertDAO.GetConcertById(concert.Param1).Marketing_type);
            // Once promoted, the button is disabled.
            Assert.Contains(Phone + "AgendaScreen/Info/Concert/Promote [Button, disabled]", Play.Ui());
        }
    }

    // The phone's notifications app lists the history of the notifications that were shown.
    [Fact]
    public void ThePhoneListsTheNotificationsShown()
    {
        Play.NewGame();
        // a product arrived, as the delivery system notifies it
        UINotification.Data data = new UINotification.Data(UINotification.EType.NEW_PRODUCT_ARRIVE);
        data.title = "Your order arrived";
        data.des = "A phone";
        data.waitTime = 10;
        data.callback = box => box.HideNotification(2);
        UIController.instance.uiNotificationsManager.EnqueueNotification(data);
        Play.Do("frames 30");
        Assert.Equal("A phone", Play.Text("UIController/Notifications/NotificationsManager/Notification/Content/Box(Clone)/Description"));
        // Gives the notification time to hide itself before its absence is checked.
        Play.Do("frames 400");
        Assert.Null(Host.Find("UIController/Notifications/NotificationsManager/Notification/Content/Box(Clone)"));
        // a popup that came meanwhile (a mini story) is answered first
        Play.Until(() => !UIController.instance.IsTherePopupVisible());

        Play.Do("click UIController/HUD/UIGame/Mobile/buttonMobile", "frames 30", "click " + Phone + "Apps/Notifications", "frames 30");
        Assert.Equal("Your order arrived", Play.Text(Phone + "NotificationsScreen/List/UIMobileNotificationBox(Clone)/title"));
    }
}
