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
}
