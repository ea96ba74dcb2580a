/*
 * Drives the collaborator feature through the game's UI and data calls: each test seeds the random
 * draw, starts a new game and moves to the second house before any hiring. Candidate picks a
 * friend who qualifies and adjusts his relation, Hire signs him without the popup, and
 * OpenContract reaches his contract popup from his menu, so tests check both the screens and the
 * saved contracts. Until advances the game frame by frame, and nearly every wait on the
 * collaborator's states, the clock or popups goes through it. The Profile and Contract path
 * prefixes are shared by all tests and only resolve while the profile screen is open.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// J26: a friend hired from the second house on, with a contract's length and salary; renew, holiday and fire; the
// weekly mood; the collaborator's own work, and leaving to eat or sleep.
public class CollaboratorTests
{
    /// <summary>
    /// Contract is built on Profile because the contract popup lives inside the profile screen's
    /// clone.
    /// </summary>
    const string Profile = "UIController/Screens/UIMyInfo(Clone)/";
    const string Contract = Profile + "ContractPopup/";

    // The story lets the player move (its step Casa1_Cambiar) and he has the money: from the profile's inventory the
    // house screen moves him to the second house, whose tutorial is stepped around as Play.NewGame does
    internal static void MoveToTheSecondHouse()
    {
        // Both conditions of the move: the story step unlocks it and the 500 pays the "Shared
        // flat" price of $500 on top of the starting 100. TheMoveWaitsForTheStoryAndNeedsItsPrice
        // shows the Move button staying disabled when either one is missing.
        Engine.Get().narrativa.CompletarPaso((int)NarrativaGaming.EPaso.Casa1_Cambiar);
        Engine.Get().AddMoney(500);
        Play.Do("click UIController/HUD/UIGame/OptionsBar/Profile", "frames 30",
            "click " + Profile + "Profile/Inventory/House", "frames 30",
            "click UIController/Screens/UIInfoHouse(Clone)/Move", "frames 40",
            "click UIController/Popups/GlobalAlert/Accept");
        // RunUntilScene gives the scene load up to 3000 frames; if the move never happens, the
        // test fails here instead of timing out later.
        Assert.True(Host.RunUntilScene("habitacio_marc_house1", 3000));
        // the story's welcome (and what else waits in the popups' queue) is read and closed
        const string Rival = "UIController/Popups/PopupRival/Content/";
        // The first popup is required, so its wait is asserted. The waits inside the loop ignore
        // their result, because the queue may hold fewer popups than the loop allows.
        Assert.True(Until(() => Host.Find(Rival + "OK") != null, 1200));
        // At most five popups are answered, stopping as soon as Casa2_Inicio is done, so a queue
        // that never empties cannot hang the test.
        for (int i = 0; i < 5 && !Engine.Get().narrativa.IsPasoCompleted((int)NarrativaGaming.EPaso.Casa2_Inicio); i++)
        {
            Until(() => Host.Find(Rival + "OK") != null, 300);
            Play.Do("frames 30", "click " + Rival + "OK", "frames 30");
        }
        Assert.True(Engine.Get().narrativa.IsPasoCompleted((int)NarrativaGaming.EPaso.Casa2_Inicio));
        // Up to ten skips with frames between them let the new house's tutorial wind down. The
        // loop gives up silently after ten, leaving any failure to later checks.
        for (int i = 0; i < 10 && Engine.Get().tutorial.istutorialActive; i++)
        {
            Engine.Get().tutorial.SkipTutorial();
            Play.Do("frames 10");
        }
    }

    // A friend who can be hired: a friend of the player's level with no channel of another kind
    internal static DAO.Friend_data Candidate()
    {
        // The scan goes in GetAll's order and takes the first friend who is not already a
        // collaborator, whose level is at most the player's, and whose channel is absent or of the
        // player's type. Because collaborators are excluded, calling it again after a hire yields
        // a different friend.
        foreach (DAO.Friend_data friend in FriendData.GetAll())
        {
            DAO.Channel channel = ChannelDAO.getYoutuberChannel((int)friend.Youtuber);
            if (friend.Relation != (long)FriendData.EFriendRelation.Colaborator && YoutuberDAO.GetYoutuberController(friend.Youtuber).mainLevel <= Engine.Get().youtuber.mainLevel &&
                (channel == null || channel.Type == (long)Engine.GetChannelType()))
            {
                // The match is changed before it is returned: relation Friend and level 60, which
                // is what the profile then shows as "60 / 100".
                friend.Relation = (long)FriendData.EFriendRelation.Friend;
                friend.Level = 60;
                return friend;
            }
        }
        // Reached only when no friend passes the checks.
        return null;
    }

    // J26
    [Fact]
    public void AFriendHiredInTheSecondHouseWorksAndLeavesToEat()
    {
        // The fixed seed makes the drawn channels and friends, and so the candidate, the same on
        // every run.
        Play.Seed(261);
        Play.NewGame();
        // the other youtubers' channels are drawn among the game's channel types, which the profile shows
        DAO.Channels channels = new DAO.Channels();
        channels.GetAll();
        // The check relies on the enum's numbering, with every drawn type lying between Gaming and
        // Tech.
        Assert.All(channels, c => Assert.InRange(c.Type, (long)ChannelDAO.ChannelType.Gaming, (long)ChannelDAO.ChannelType.Tech));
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
        // The day is read before signing because the end date is counted from it. For example, day
        // 2.3 gives floor(2.3 + 124) + 0.95 = 126.95, compared at one decimal.
        float day = Engine.Get().current_day;
        // The 200 frames give the hired friend time to appear in the scene, as the HUD button and
        // GetPlayerInSceneWithId checks below need.
        Play.Do("click " + Contract + "NewRenew", "frames 200");

        Assert.Equal((long)FriendData.EFriendRelation.Colaborator, friend.Relation);
        DAO.Collaborator_contract contract = Engine.Get().collaborators.GetContract(friend.Youtuber);
        Assert.Equal(150f, contract.Salary);
        Assert.Equal(Mathf.Floor(day + 4 * 31) + 0.95f, contract.End_date, 1);
        Assert.NotNull(Host.Find("UIController/HUD/UIGame/UserInfo/Collaborators/" + name + "/Button"));
        PlayerStateManager collaborator = Game.instance.GetPlayerInSceneWithId((int)friend.Youtuber);
        Assert.True(collaborator.isCollaborator);

        // J27: the profile's team: the collaborator chosen after the player shows his relation, mood and contract
        Play.Do("click UIController/HUD/UIGame/OptionsBar/Profile", "frames 30");
        // Index 2 is the collaborator's entry in the team list; a change in the list's order would
        // point this at someone else.
        Transform team = Host.Find(Profile + "Team/Content").transform;
        Assert.Equal(name, team.GetChild(2).Find("Name").GetComponent<UnityEngine.UI.Text>().text);
        // The click goes straight to the entry's object because cloned entries share one name and
        // can't be told apart by a path.
        UnityEngine.EventSystems.PointerInput.Click(team.GetChild(2).gameObject);
        Play.Do("frames 10");
        Assert.Equal("Collaborator", Play.Text(Profile + "Profile/Relation/Type"));
        Assert.Equal("Happy", Play.Text(Profile + "Profile/RelationCollaborator/MoodText"));
        Assert.Equal("$150 per week", Play.Text(Profile + "Profile/Contract/Salary"));
        Assert.Null(Host.Find(Profile + "Profile/Balance"));
        Play.Do("click " + Profile + "Close", "frames 30");

        // The test waits until he is at the PC, so the change of need below is the only reason for
        // the exit that follows.
        Assert.True(Until(() => collaborator.currentStateEnum == EPlayerStates.PS_ComputerUse, 1200));

        // hungry, he goes out to eat and comes back
        collaborator.youtuber.hunger = 10;
        // With hunger at 10 the AI sends him out, and informativeLastCanDo records Eat as the
        // reason.
        Assert.True(Until(() => collaborator.currentStateEnum == EPlayerStates.PS_ExitHouse, 3000));
        Assert.Equal(AI_Colaborator.ECanDO.Eat, collaborator.GetComponent<AI_Colaborator>().informativeLastCanDo);
        Assert.True(Until(() => collaborator.currentStateEnum == EPlayerStates.PS_EnterHouse, 600));

        // tired, he goes home to sleep and stays away while he rests
        Assert.True(Until(() => collaborator.currentStateEnum == EPlayerStates.PS_ComputerUse, 1200));
        // Low energy sends him home instead: he is deactivated rather than walking back in. The
        // later check after 300 frames shows he stays away while Resting.
        collaborator.youtuber.energy = 10;
        Assert.True(Until(() => !collaborator.gameObject.activeSelf, 3000));
        Assert.Equal(AI_Colaborator.ECanDO.Sleep, collaborator.GetComponent<AI_Colaborator>().informativeLastCanDo);
        Assert.Equal(YoutuberController.YoutuberAction.Resting, collaborator.youtuber.action);
        Play.Do("frames 300");
        Assert.False(collaborator.gameObject.activeSelf);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // A candidate hired as the contract popup does it when he is not at home (UIMyInfoColabPopup.OnButtonNuevoRenovar):
    // he comes to work
    internal static PlayerStateManager Hire()
    {
        // The contract is signed directly for 4 × 31 days, matching the popup's "4 months", at the
        // salary the game computes for his level. The 300 frames let him arrive; the returned
        // player is null if he is not in the scene yet.
        DAO.Friend_data friend = Candidate();
        YoutuberController youtuber = YoutuberDAO.GetYoutuberController(friend.Youtuber);
        Engine.Get().collaborators.NewContract(friend.Youtuber, 4 * 31f, Engine.Get().collaborators.CalculateSalaryLevel(youtuber));
        FriendData.IncreaseRelation(friend, false);
        Play.Do("frames 300");
        return Game.instance.GetPlayerInSceneWithId((int)friend.Youtuber);
    }

    // The collaborator's contract popup, from his profile ("View profile" on him)
    static void OpenContract(PlayerStateManager collaborator)
    {
        // Clicking his object opens the circular menu. Items named Item0, Item1, and so on are
        // scanned until one is missing, and the one labelled "View profile" is clicked.
        Play.Do("click Youtuber_" + collaborator.youtuber.name);
        for (int i = 0; Host.Find("UIController/Extra/CircularMenu/Items/Item" + i) != null; i++)
        {
            if (Play.Text("UIController/Extra/CircularMenu/Items/Item" + i + "/Label") == "View profile")
            {
                Play.Do("click UIController/Extra/CircularMenu/Items/Item" + i, "frames 30");
            }
        }
        Play.Do("click " + Profile + "Profile/Contract/Manage", "frames 10");
    }

    // Accepts the confirmation popup once it takes clicks
    static void Accept()
    {
        // The 10 frames after the click let the confirmed action take effect before the caller
        // checks it.
        Play.Do("frames 40", "click UIController/Popups/GlobalAlert/Accept", "frames 10");
    }

    // J26: renew, holiday (and back) and fire with its fee
    [Fact]
    public void TheContractIsRenewedTheCollaboratorTakesAHolidayAndIsFiredForAFee()
    {
        Play.Seed(262);
        Play.NewGame();
        MoveToTheSecondHouse();
        PlayerStateManager collaborator = Hire();
        long id = collaborator.youtuberID;
        DAO.Friend_data friend = FriendData.GetByYoutuber((int)id);
        Assert.Equal(60f, friend.Level);

        OpenContract(collaborator);
        // At renewal the popup offers different terms from the hire: $200 for 2 months instead of
        // $150 for 4.
        Assert.Equal("RENEW", Play.Text(Contract + "NewRenew/Text"));
        Assert.Equal("$200 per week", Play.Text(Contract + "Salary"));
        Assert.Equal("2 months", Play.Text(Contract + "Months"));
        Play.Do("click " + Contract + "NewRenew");
        Assert.StartsWith("Renew " + collaborator.youtuber.name, Play.Text("UIController/Popups/GlobalAlert/Title"));
        Accept();
        DAO.Collaborator_contract contract = Engine.Get().collaborators.GetContract(id);
        Assert.Equal(200f, contract.Salary);
        Assert.Equal(Mathf.Floor(Engine.Get().current_day + 2 * 31) + 0.95f, contract.End_date, 1);
        // A renewal adds a new contract row rather than editing the old one: two rows for this
        // youtuber, exactly one of them active.
        DAO.Collaborator_contracts all = new DAO.Collaborator_contracts();
        all.FillData(c => c.Youtuber == id);
        Assert.Equal(2, all.Count);
        Assert.Single(all, c => c.Active == 1);

        OpenContract(collaborator);
        Play.Do("click " + Contract + "Holiday");
        Accept();
        Assert.Equal(1, Engine.Get().collaborators.GetContract(id).Is_on_vacation);
        Assert.True(Until(() => !collaborator.gameObject.activeSelf, 600));
        // While he is on holiday, his HUD button stays present but disabled.
        Assert.Contains("UIController/HUD/UIGame/UserInfo/Collaborators/" + collaborator.youtuber.name + "/Button [Button, disabled]", Play.Ui());

        // the holiday ends with the day it was due: he comes back with more mood
        contract = Engine.Get().collaborators.GetContract(id);
        // The holiday is cut to end at the start of the next day, and it is saved so the game
        // reads the new date.
        contract.End_vacation = Mathf.Floor(Engine.Get().current_day) + 1;
        contract.Save();
        int day = Mathf.FloorToInt(Engine.Get().current_day);
        // One click on Speed goes from normal to fast, letting the day turn within the frame
        // limit.
        Play.Do("click UIController/HUD/UIGame/Rec/Speed");
        Assert.True(Until(() => Engine.Get().current_day >= day + 1, 3000));
        Assert.True(Until(() => Game.instance.GetPlayerInSceneWithId((int)id) != null && Game.instance.GetPlayerInSceneWithId((int)id).gameObject.activeSelf, 600));
        Assert.Equal(0, Engine.Get().collaborators.GetContract(id).Is_on_vacation);
        // He was at 60 before the holiday, so being above 70 shows the return raised his relation.
        Assert.True(friend.Level > 70f);
        // Two more clicks go from fast through paused back to normal speed.
        Play.Do("click UIController/HUD/UIGame/Rec/Speed", "click UIController/HUD/UIGame/Rec/Speed");

        collaborator = Game.instance.GetPlayerInSceneWithId((int)id);
        // The fee and the money are read before firing; the popup title must show the fee, and
        // afterward the money must have dropped by exactly that amount.
        float fee = Engine.Get().collaborators.GetMoneyFirecollaborator(collaborator.youtuber);
        float money = Engine.Get().Money;
        OpenContract(collaborator);
        Play.Do("click " + Contract + "Fire");
        Assert.Contains(LocaleManager.formatMoney(fee), Play.Text("UIController/Popups/GlobalAlert/Title"));
        Accept();
        // Firing completes over several frames, so the test waits before checking the relation,
        // the removed contract and his leaving the scene.
        Assert.True(Until(() => friend.Relation != (long)FriendData.EFriendRelation.Colaborator, 600));
        Assert.Equal((long)FriendData.EFriendRelation.Friend, friend.Relation);
        Assert.Equal(money - fee, Engine.Get().Money);
        Assert.Null(Engine.Get().collaborators.GetContract(id));
        Assert.False(Engine.Get().collaborators.IsCollaborator((int)id));
        Assert.True(Until(() => Game.instance.GetPlayerInSceneWithId((int)id) == null, 600));
    }

    // J26: a collaborator makes his own automatic video (a commission's, as AI_Colaborator.createAssignedStoryVideo
    // makes it): he records it at the PC and edits it, and it waits for the player to publish it
    [Fact]
    public void ACollaboratorRecordsAndEditsHisOwnVideo()
    {
        Play.Seed(263);
        Play.NewGame();
        MoveToTheSecondHouse();
        int exceptions = PlayerLoop.exceptionCount;
        PlayerStateManager collaborator = Hire();
        // Game 1 is marked as purchased because the gameplay video is built around it.
        DAO.Gaming_game game = DAO.DAOExcel.Gaming_game.getByid(1);
        GamingGamesOwnedDAO.AddPurchasedGame((int)game.Id, StoreDAO.PuchaseState.Purchased);
        // The video belongs to the player's channel but carries the collaborator's youtuber id.
        // Automatic set to 1 is how he picks it up by himself once it is in the videoMaker list.
        VideoMakerGaming video = new VideoMakerGaming(VideoMaker.VideoType.Gameplay, (int)ChannelDAO.getChannel().Id, collaborator.youtuberID, game);
        video.data.Automatic = 1;
        Game.instance.CreateBestVideoTechnology(video);
        Engine.Get().videoMaker.Add(video);

        Play.Do("click UIController/HUD/UIGame/Rec/Speed");
        // The expected order is recording while in PS_ComputerPlayAuto, then editing in
        // PS_ComputerUseAuto, then Pending, where it waits for the player.
        Assert.True(Until(() => collaborator.currentStateEnum == EPlayerStates.PS_ComputerPlayAuto, 1500));
        Assert.Equal(VideoMaker.EState.Recording, video.status);
        Assert.Equal(EOrderActions.OA_CreateVideo, collaborator.currentOrder);
        Assert.True(Until(() => collaborator.currentStateEnum == EPlayerStates.PS_ComputerUseAuto, 1500));
        Assert.Equal(VideoMaker.EState.Editing, video.status);
        Assert.True(Until(() => video.status == VideoMaker.EState.Pending, 1500));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J26: the mood falls a point a day, a week's well-liked videos raise it, and the profile shows it
    [Fact]
    public void TheMoodFallsEachDayAndTheWeeksLikedVideosRaiseIt()
    {
        Play.Seed(264);
        Play.NewGame();
        MoveToTheSecondHouse();
        PlayerStateManager collaborator = Hire();
        long id = collaborator.youtuberID;
        DAO.Friend_data friend = FriendData.GetByYoutuber((int)id);
        // A level of 40.5 sits just above the mood boundary: the asserts show Happy at 40.5 and
        // Demotivated at 39.5, after one daily fall of a point.
        friend.Level = 40.5f;
        DAO.Video video = new DAO.Video();
        video.Id_youtuber = id;
        video.Id_channel = ChannelDAO.getChannel().Id;
        video.Status = (long)VideoMaker.EState.Published;
        video.Publish_date = Engine.Get().current_day;
        video.Save();
        for (int i = 1; i <= 3; i++)
        {
            DAO.Video_comment comment = new DAO.Video_comment();
            // Comment ids are taken from the video's block, so with block size B, video 7 gets
            // 7B+1 to 7B+3. These are the three liked comments the week's raise counts.
            comment.Id = video.Id * VideoComments.COMMENT_ID_BLOCK + i;
            comment.Karma = 1;
            comment.Save();
        }
        Assert.Equal(Collaborators.Mood.Happy, Engine.Get().collaborators.GetCollaboratorMood(id));

        Play.Do("click UIController/HUD/UIGame/Rec/Speed");
        Assert.True(Until(() => Engine.Get().current_day >= 1f, 3000));
        Play.Do("frames 10");
        Assert.Equal(39.5f, friend.Level);
        Assert.Equal(Collaborators.Mood.Demotivated, Engine.Get().collaborators.GetCollaboratorMood(id));
        // Five more daily falls and the raise from the three liked comments give 39.5 − 5 + 3 =
        // 37.5.
        Assert.True(Until(() => Engine.Get().current_day >= 6f, 6 * 1300));
        Play.Do("frames 10");
        Assert.Equal(39.5f - 5 + 3, friend.Level);

        Play.Do("click UIController/HUD/UIGame/Rec/Speed", "click UIController/HUD/UIGame/Rec/Speed");
        OpenContract(Game.instance.GetPlayerInSceneWithId((int)id));
        Assert.Equal("Demotivated", Play.Text(Contract + "MoodText"));
        Assert.Equal("$250 per week", Play.Text(Contract + "Salary"));
        Assert.Equal("1 months", Play.Text(Contract + "Months"));
    }

    // J26: a youtuber of a higher level refuses the contract, and a house full of collaborators offers none
    [Fact]
    public void AHigherLevelYoutuberRefusesAndAFullHouseOffersNoContract()
    {
        Play.Seed(265);
        Play.NewGame();
        MoveToTheSecondHouse();
        DAO.Friend_data senior = Candidate();
        // The candidate was chosen at or below the player's level, so raising his level to 5 alone
        // triggers the refusal.
        YoutuberDAO.GetYoutuberController(senior.Youtuber).mainLevel = 5;
        Assert.True(PeopleTests.Choose(senior, "Offer a contract"));
        Play.Do("click " + Profile + "Profile/Contract/Manage", "frames 10");
        Assert.Equal(FriendData.GetName(senior) + " has a higher level than you and won't work for you.", Play.Text("UIController/Popups/GlobalAlert/Title"));
        // When he refuses, no contract popup opens, only the alert.
        Assert.Null(Host.Find(Contract));
        Accept();
        Assert.Equal((long)FriendData.EFriendRelation.Friend, senior.Relation);
        Assert.Null(Engine.Get().collaborators.GetContract(senior.Youtuber));
        Play.Do("click " + Profile + "Close", "frames 30");

        Hire();
        // After a single hire in this house no more are allowed, so the menu no longer offers a
        // contract to the next candidate.
        Assert.False(Engine.Get().collaborators.CanHireMorecollaborators());
        Assert.False(PeopleTests.Choose(Candidate(), "Offer a contract"));
    }

    // J26 ground: moving to the second house waits for the story and needs its price
    [Fact]
    public void TheMoveWaitsForTheStoryAndNeedsItsPrice()
    {
        Play.Seed(266);
        Play.NewGame();
        const string House = "UIController/Screens/UIInfoHouse(Clone)/";
        Play.Do("click UIController/HUD/UIGame/OptionsBar/Profile", "frames 30", "click " + Profile + "Profile/Inventory/House", "frames 30");
        Assert.Equal("Mom's house", Play.Text(House + "Current/Name"));
        Assert.Equal("Shared flat", Play.Text(House + "Next/Name"));
        Assert.Equal("$500", Play.Text(House + "Next/Price"));
        Assert.Equal("You can't move yet", Play.Text(House + "Next/Locked"));
        Assert.Contains(House + "Move [Button, disabled]", Play.Ui());
        Play.Do("click " + House + "Close", "frames 30");

        Engine.Get().narrativa.CompletarPaso((int)NarrativaGaming.EPaso.Casa1_Cambiar);
        Play.Do("click UIController/HUD/UIGame/OptionsBar/Profile", "frames 30", "click " + Profile + "Profile/Inventory/House", "frames 30");
        // Completing the step removes the lock text, but the button stays disabled because the 100
        // in hand is below the $500 price.
        Assert.Null(Host.Find(House + "Next/Locked"));
        Assert.Contains(House + "Move [Button, disabled]", Play.Ui());
        Assert.Equal(100f, Engine.Get().Money);
        Assert.Equal(0, Engine.Get().current_house);
    }

    // Runs frames until the condition holds, at most limit of them
    internal static bool Until(System.Func<bool> condition, int limit)
    {
        // The condition is checked before each frame and once more after the last one. With a
        // limit of 3, for example, it is checked after 0, 1, 2 and 3 frames, returning true at the
        // first check that holds.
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
