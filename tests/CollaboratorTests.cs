using System.Collections.Generic;
using UnityEngine;
using Xunit;

// J26: a friend hired from the second house on, with a contract's length and salary; renew, holiday and fire; the
// weekly mood; the collaborator's own work, and leaving to eat or sleep.
public class CollaboratorTests
{
    const string Profile = "UIController/Screens/UIMyInfo(Clone)/";
    const string Contract = Profile + "ContractPopup/";

    // The story lets the player move (its step Casa1_Cambiar) and he has the money: from the profile's inventory the
    // house screen moves him to the second house, whose tutorial is stepped around as Play.NewGame does
    public static void MoveToTheSecondHouse()
    {
        Engine.Get().narrativa.CompletarPaso((int)NarrativaGaming.EPaso.Casa1_Cambiar);
        Engine.Get().AddMoney(500);
        Play.Do("click UIController/HUD/UIGame/OptionsBar/Profile", "frames 30",
            "click " + Profile + "Profile/Inventory/House", "frames 30",
            "click UIController/Screens/UIInfoHouse(Clone)/Move", "frames 40",
            "click UIController/Popups/GlobalAlert/Accept");
        Assert.True(Host.RunUntilScene("habitacio_marc_house1", 3000));
        Play.Do("frames 300");
        for (int i = 0; i < 10 && Engine.Get().tutorial.istutorialActive; i++)
        {
            Engine.Get().tutorial.SkipTutorial();
            Play.Do("frames 10");
        }
    }

    // A friend who can be hired: a friend of the player's level with no channel of another kind
    public static DAO.Friend_data Candidate()
    {
        foreach (DAO.Friend_data friend in FriendData.GetAll())
        {
            DAO.Channel channel = ChannelDAO.getYoutuberChannel((int)friend.Youtuber);
            if (YoutuberDAO.GetYoutuberController(friend.Youtuber).mainLevel <= Engine.Get().youtuber.mainLevel && (channel == null || channel.Type == (long)Engine.GetChannelType()))
            {
                friend.Relation = (long)FriendData.EFriendRelation.Friend;
                friend.Level = 60;
                return friend;
            }
        }
        return null;
    }

    // J26
    [Fact]
    public void AFriendHiredInTheSecondHouseWorksAndLeavesToEat()
    {
        Play.NewGame();
        MoveToTheSecondHouse();
        int exceptions = PlayerLoop.exceptionCount;
        DAO.Friend_data friend = Candidate();
        string name = FriendData.GetName(friend);

        Assert.True(PeopleTests.Choose(friend, "Offer a contract"));
        Assert.Equal("Friend", Play.Text(Profile + "Profile/Relation/Type"));
        Assert.Equal("60 / 100", Play.Text(Profile + "Profile/Relation/Value"));
        Assert.Equal("$150 per week", Play.Text(Profile + "Profile/Contract/Salary"));
        Play.Do("click " + Profile + "Profile/Contract/Manage", "frames 10");
        Assert.Equal(name, Play.Text(Contract + "Name"));
        Assert.Equal("4 months", Play.Text(Contract + "Months"));
        float day = Engine.Get().current_day;
        Play.Do("click " + Contract + "NewRenew", "frames 200");

        Assert.Equal((long)FriendData.EFriendRelation.Colaborator, friend.Relation);
        DAO.Collaborator_contract contract = Engine.Get().collaborators.GetContract(friend.Youtuber);
        Assert.Equal(150f, contract.Salary);
        Assert.Equal(Mathf.Floor(day + 4 * 31) + 0.95f, contract.End_date, 1);
        Assert.NotNull(Host.Find("UIController/HUD/UIGame/UserInfo/Collaborators/" + name + "/Button"));
        PlayerStateManager collaborator = Game.instance.GetPlayerInSceneWithId((int)friend.Youtuber);
        Assert.True(collaborator.isCollaborator);

        Assert.True(Until(() => collaborator.currentStateEnum == EPlayerStates.PS_ComputerUse, 1200));

        // hungry, he goes out to eat and comes back
        collaborator.youtuber.hunger = 10;
        Assert.True(Until(() => collaborator.currentStateEnum == EPlayerStates.PS_ExitHouse, 3000));
        Assert.Equal(AI_Colaborator.ECanDO.Eat, collaborator.GetComponent<AI_Colaborator>().informativeLastCanDo);
        Assert.True(Until(() => collaborator.currentStateEnum == EPlayerStates.PS_EnterHouse, 600));

        // tired, he goes home to sleep and stays away while he rests
        Assert.True(Until(() => collaborator.currentStateEnum == EPlayerStates.PS_ComputerUse, 1200));
        collaborator.youtuber.energy = 10;
        Assert.True(Until(() => !collaborator.gameObject.activeSelf, 3000));
        Assert.Equal(AI_Colaborator.ECanDO.Sleep, collaborator.GetComponent<AI_Colaborator>().informativeLastCanDo);
        Assert.Equal(YoutuberController.YoutuberAction.Resting, collaborator.youtuber.action);
        Play.Do("frames 300");
        Assert.False(collaborator.gameObject.activeSelf);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // Runs frames until the condition holds, at most limit of them
    public static bool Until(System.Func<bool> condition, int limit)
    {
        for (int i = 0; i < limit; i++)
        {
            if (condition())
            {
                return true;
            }
            Play.Do("frames 1");
        }
        return condition();
    }
}
