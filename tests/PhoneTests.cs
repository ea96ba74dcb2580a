using DAO;
using UnityEngine;
using Xunit;

// J37 to J39: the phone (HUD's phone button): its wall, friends and agenda.
public class PhoneTests
{
    const string Phone = "UIController/Screens/UIMobile(Clone)/";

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
        int exceptions = PlayerLoop.exceptionCount;
        Play.Do("click UIController/HUD/UIGame/Mobile/buttonMobile", "frames 30", "click " + Phone + "Apps/Wall", "frames 7000");
        Social_networks fans = Posts(YoutubersEnums.Socialmedia_Type.fan);
        Assert.NotEmpty(fans);

        Play.Do("click " + Phone + "WallScreen/All/Fans", "frames 10");
        Assert.Equal("Fans", Play.Text(Phone + "WallScreen/All/Filter"));
        Assert.Equal(fans[fans.Count - 1].Message, Play.Text(Phone + "WallScreen/All/List/UIMobileWallBox(Clone)/message"));
        Play.Do("click " + Phone + "WallScreen/All/Influencers", "frames 10");
        Assert.Contains(Phone + "WallScreen/All/List/UIMobileWallBox(Clone)/message: social_influencer_", Play.Ui());

        float publication = ChannelDAO.getChannel().PublicationDesire;
        Play.Do("click " + Phone + "WallScreen/All/Post", "frames 10");
        string post = Play.Text(Phone + "WallScreen/Publish/Text");
        Play.Do("click " + Phone + "WallScreen/Publish/Publish", "frames 10");
        Assert.Null(Host.Find(Phone + "WallScreen"));
        Assert.Equal(EPlayerStates.PS_Tweet, Game.instance.player[0].currentStateEnum);
        Play.Do("frames 300");

        Social_networks own = Posts(YoutubersEnums.Socialmedia_Type.own);
        Assert.Single(own);
        Assert.Equal(post, own[0].Message);
        Assert.True(ChannelDAO.getChannel().PublicationDesire > publication);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // The info of the n-th friend of the phone's friends list (the new game's first two are acquaintances, the
    // next two friends)
    static YoutuberController OpenFriend(int n)
    {
        Play.Do("frames 100", "click UIController/HUD/UIGame/Mobile/buttonMobile", "frames 30", "click " + Phone + "Apps/Friends", "frames 30",
            "click " + Phone + "FriendsScreen/List/Content/UIMobileFriendBox(Clone)[" + n + "]/Info", "frames 10");
        return YoutuberDAO.GetYoutuberController(Engine.Get().socialNetworkDAO.friendList[n].youtuber.GetID());
    }

    // J38: a friend's profile on the phone shows the relation and skills; invited home, the friend comes.
    [Fact]
    public void AFriendsProfileShowsRelationAndSkillsAndInvitedHomeTheFriendComes()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        YoutuberController friend = OpenFriend(2);

        Assert.Equal(friend.name, Play.Text(Phone + "FriendsScreen/Info/Name"));
        Assert.Equal("Friend", Play.Text(Phone + "FriendsScreen/Info/Relation"));
        Assert.Equal(((int)friend.acting).ToString(), Play.Text(Phone + "FriendsScreen/Info/Skills/Acting/Label"));
        Assert.NotNull(Host.Find(Phone + "FriendsScreen/Info/Chat"));

        Play.Do("click " + Phone + "FriendsScreen/Info/Invite", "frames 30");
        Assert.Equal("_ok_coming", Play.Text("UIController/Popups/PopupBi/textTitle"));
        Play.Do("frames 300");
        Assert.Contains(Game.instance.friends, p => p.youtuberID == friend.GetID());
        Assert.NotNull(Host.Find("Youtuber_" + friend.name));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J38: chatting sends the player to the PC to chat with the friend.
    [Fact]
    public void ChattingWithAFriendSendsThePlayerToChatAtThePC()
    {
        Play.NewGame();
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
        Assert.Equal("Someone", Play.Text(Phone + "FriendsScreen/Info/Relation"));

        Play.Do("click " + Phone + "FriendsScreen/Info/Invite", "frames 300");
        Assert.Equal(someone.name, Play.Text("UIController/Popups/PopupBi/textTitle"));
        Assert.Equal("_text_rechazo_mejorar_relacion", Play.Text("UIController/Popups/PopupBi/textDes"));
        Assert.Empty(Game.instance.friends);
        Assert.Null(Host.Find("Youtuber_" + someone.name));
    }
}
