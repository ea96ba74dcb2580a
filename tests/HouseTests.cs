using UnityEngine;
using Xunit;

// The life in the house: sleep (J15), eat (J16), the wardrobe (J17), the PC (J18), deliveries (J19), the ghost PC of
// house 3 (J20), work (J21), study and Mom (J22) and the devices (J23).
public class HouseTests
{
    /// <summary>
    /// Tutorial panel root, for its popups and tooltip.
    /// </summary>
    const string Tutorial = "UIController/Tutorial/UITutorial/";
    // J15: the bed's Rest walks the player to the bed, his energy refills and he gets up
    [Fact]
    public void RestingInTheBedRefillsTheEnergyAndThePlayerGetsUp()
    {
        // The test only needs the count unchanged from here on.
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        PlayerStateManager player = Game.instance.player[0];
        Engine.Get().youtuber.energy = 30f;

        Play.Do("click Room/Bed");
        Assert.Equal("Bed", Play.Text("UIController/Extra/CircularMenu/CenterLabel"));
        Play.Do("click UIController/Extra/CircularMenu/Items/Item0", "frames 20");
        Assert.Equal(EPlayerStates.PS_Walk, player.currentStateEnum);
        Play.Do("frames 100");
        Assert.Equal(EPlayerStates.PS_BedUse, player.currentStateEnum);
        Assert.Equal(YoutuberController.YoutuberAction.Resting, Engine.Get().youtuber.action);
        // Within 0.1 of the bed means the walk ended at the bed, not just near it.
        Assert.True(Vector3.Distance(GameObject.Find("Room/Bed").transform.position, player.transform.position) < 0.1f);
        Play.Do("frames 200");

        // Energy climbs from 30 to above 95 within these 200 frames.
        Assert.True(Engine.Get().youtuber.energy > 95f);
        Assert.Equal(EPlayerStates.PS_Idle, player.currentStateEnum);
        Assert.Equal(EOrderActions.OA_None, player.currentOrder);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J16: the fridge of a house of his own opens the food screen; eating a food takes one from the fridge and
    // raises hunger and energy
    [Fact]
    public void EatingFromTheFridgeTakesTheFoodAndRaisesHungerAndEnergy()
    {
        Play.NewGame();
        // House 1, a house of the player's own, where the fridge opens the food screen; in the
        // first house it does not.
        MoveToHouse(1);
        int exceptions = PlayerLoop.exceptionCount;
        YoutuberController youtuber = Engine.Get().youtuber;
        youtuber.hunger = 30f;
        youtuber.energy = 50f;
        FoodDAO.AddPurchaseFood(FoodDAO.GetFood(FoodData.TYPE.PIZZA), 2);

        Play.Do("click Room/Fridge", "click UIController/Extra/CircularMenu/Items/Item0", "frames 30");
        string food = "UIController/Screens/UIFood(Clone)/Content/Item(Clone)";
        // The first row is always the water; the pizza is on row #2.
        Assert.Equal("Water", Play.Text(food + "/Title"));
        Assert.Equal("Unlimited", Play.Text(food + "/Num"));
        Assert.Equal("Pizza", Play.Text(food + "#2/Title"));
        Assert.Equal("2/10", Play.Text(food + "#2/Num"));
        // Eating the pizza from hunger 30 adds 45, so about 75; the range below leaves room for
        // the hunger lost while eating.
        Assert.Equal("+45", Play.Text(food + "#2/AddHungerText"));
        Play.Do("click " + food + "#2/Eat", "frames 200");

        Assert.Null(Host.Find("UIController/Screens/UIFood(Clone)"));
        Assert.InRange(youtuber.hunger, 73f, 76f);
        Assert.InRange(youtuber.energy, 53f, 56f);
        // Two pizzas were bought, one is eaten.
        Assert.Equal(1, FoodDAO.getNumOwned((int)FoodData.TYPE.PIZZA));
        Assert.Equal(EPlayerStates.PS_Idle, Game.instance.player[0].currentStateEnum);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J16: with no food of the shop's left, the fridge's screen lists only the water, which never runs out
    [Fact]
    public void AnEmptyFridgeOffersOnlyWater()
    {
        Play.NewGame();
        MoveToHouse(1);
        foreach (DAO.Food_owned owned in FoodDAO.GetOwneds())
        {
            // Zero and save every owned food, so only the water is left to list.
            owned.Quantity = 0;
            owned.Save();
        }

        Play.Do("click Room/Fridge", "click UIController/Extra/CircularMenu/Items/Item0", "frames 30");

        string food = "UIController/Screens/UIFood(Clone)/Content/Item(Clone)";
        Assert.Equal("Water", Play.Text(food + "/Title"));
        // No second row: the empty foods are not listed at all.
        Assert.Null(Host.Find(food + "#2"));
        Play.Do("click UIController/Screens/UIFood(Clone)/Close", "frames 30");
        Assert.Null(Host.Find("UIController/Screens/UIFood(Clone)"));
        Assert.Equal(EPlayerStates.PS_Idle, Game.instance.player[0].currentStateEnum);
    }

    // J16: in Mom's house the fridge is hers: the player eats his fill there, with no food screen and nothing taken
    [Fact]
    public void InMomsHouseThePlayerEatsHisFillWithoutTheFoodScreen()
    {
        // The new game starts in Mom's house.
        Play.NewGame();
        YoutuberController youtuber = Engine.Get().youtuber;
        youtuber.hunger = 30f;

        Play.Do("click Room/Fridge", "click UIController/Extra/CircularMenu/Items/Item0", "frames 150");

        Assert.Null(Host.Find("UIController/Screens/UIFood(Clone)"));
        // Hunger goes from 30 to full with no screen and no food spent.
        Assert.True(youtuber.hunger > 99f);
        Assert.Equal(EOrderActions.OA_None, Game.instance.player[0].currentOrder);
    }

    // J16: the second house's tutorial, as its popups ask: the fridge's menu eats the sandwich, then buys food, which
    // opens the food shop on the monitor; closing the shop ends the food's steps
    [Fact]
    public void TheSecondHousesTutorialEatsAndBuysFoodFromTheFridge()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        Engine.Get().narrativa.ChangeYoutuberHouse(1);
        // RunUntilScene gives up after 5000 and returns false.
        Assert.True(Host.RunUntilScene("habitacio_marc_house1", 5000));
        // the house's welcome, then the tutorial's two popups
        for (int i = 0, popups = 2; i < 300 && popups > 0; i++)
        {
            Play.Do("frames 10");
            if (Host.Find("UIController/Popups/PopupRival/Content/OK") != null)
            {
                Play.Do("click UIController/Popups/PopupRival/Content/OK");
            }
            if (Host.Find(Tutorial + "Popup/OK") != null)
            {
                Play.Do("click " + Tutorial + "Popup/OK");
                popups--;
            }
        }
        // Row #2 is the sandwich the tutorial asks to eat.
        Play.Do("click Room/Fridge", "click " + Menu + "Items/Item0", "frames 60",
                "click UIController/Screens/UIFood(Clone)/Content/Item(Clone)#2/Eat", "frames 200");
        Assert.Equal("When your fridge is empty, buy more food in the shop.", Play.Text(Tutorial + "Tooltip/Text"));

        Play.Do("click Room/Fridge");
        // After the meal the fridge's menu has Buy food as its second item.
        Assert.Equal("Buy food", Play.Text(Menu + "Items/Item1/Label"));
        Play.Do("click " + Menu + "Items/Item1", "frames 200");
        Assert.Equal(EPlayerStates.PS_ComputerUse, Game.instance.player[0].currentStateEnum);
        Assert.NotNull(Host.Find("Room/Computer/Monitor/uiScaler/UIMonitorShop(Clone)/UISuperFood(Clone)/Items/Sandwich"));
        Play.Do("click Room/Computer/Monitor/uiScaler/UIMonitorShop(Clone)/Close", "frames 100");
        Assert.Equal("You can take courses to improve your skills. Study them at the bookshelf.", Play.Text(Tutorial + "Popup/Text"));
        Play.Do("click " + Tutorial + "Popup/OK", "frames 15");
        // Closing the shop ends the post-tutorial of the second house; its last popup points to
        // the bookshelf.
        Assert.False(Engine.Get().tutorial.istutorialActive);
        Assert.True(Engine.Get().tutorial.IsPostTutorialfinished(TutorialManager.PostTutorial.Casa2Inicio));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J17: the mirror opens the wardrobe; the outfit chosen is worn at once and saved on Accept
    [Fact]
    public void TheOutfitChosenInTheWardrobeIsWornAndSavedOnAccept()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        YoutuberController youtuber = Engine.Get().youtuber;
        // The top worn at the start, for the checks that it stays disabled and comes back.
        long worn = youtuber.avatar.GetPiece(CustomizerDAO.ClothType.torso).Id_cloth;
        string bought = OpenTheWardrobeWithANewTop(youtuber);

        Assert.Equal("TOPS", Play.Text(Closet + "/SectionTitle"));
        // The top already worn has its button disabled.
        Assert.Contains(Closet + "/Scroll/Content/Cloth_" + worn + "/Button [Button, disabled]", Play.Ui());
        Play.Do("click " + Closet + "/Scroll/Content/Cloth_" + bought + "/Button", "frames 10");
        // The chosen top is on the avatar at once, before Accept.
        Assert.Equal(long.Parse(bought), youtuber.avatar.GetPiece(CustomizerDAO.ClothType.torso).Id_cloth);
        Play.Do("click " + Closet + "/Accept", "frames 30");

        Assert.Null(Host.Find(Closet));
        // After Accept the stored pieces hold the new top too.
        Assert.Equal(long.Parse(bought), SavedTop(youtuber));
        Assert.Equal(EPlayerStates.PS_Idle, Game.instance.player[0].currentStateEnum);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J17: closing the wardrobe puts the old outfit back on, and nothing is saved
    [Fact]
    public void ClosingTheWardrobePutsTheOldOutfitBackOn()
    {
        Play.NewGame();
        YoutuberController youtuber = Engine.Get().youtuber;
        long worn = youtuber.avatar.GetPiece(CustomizerDAO.ClothType.torso).Id_cloth;
        string bought = OpenTheWardrobeWithANewTop(youtuber);

        Play.Do("click " + Closet + "/Scroll/Content/Cloth_" + bought + "/Button", "frames 10", "click " + Closet + "/Close", "frames 30");

        Assert.Null(Host.Find(Closet));
        Assert.Equal(worn, youtuber.avatar.GetPiece(CustomizerDAO.ClothType.torso).Id_cloth);
        // The stored top is still the old one: choosing without Accept saves nothing.
        Assert.Equal(worn, SavedTop(youtuber));
    }

    const string Closet = "UIController/Screens/UICloset(Clone)";

    // The player owns one more top (as the shop or a delivery would give it), and opens the wardrobe at its tops
    static string OpenTheWardrobeWithANewTop(YoutuberController youtuber)
    {
        // The extra top depends on the avatar's sex; the id also names its Cloth_ entry in the
        // wardrobe.
        string bought = youtuber.avatar.sex == AvatarData.ESex.Male ? "2001" : "2003";
        ClothDAO.AddPurchaseCloth(int.Parse(bought));
        Play.Do("click Room/Closet");
        Assert.Equal("Mirror", Play.Text("UIController/Extra/CircularMenu/CenterLabel"));
        Play.Do("click UIController/Extra/CircularMenu/Items/Item0", "frames 60");
        // The wardrobe opens at the hats; the Torso section switches it to tops.
        Assert.Equal("HATS", Play.Text(Closet + "/SectionTitle"));
        Play.Do("click " + Closet + "/Sections/Torso", "frames 10");
        return bought;
    }

    static long SavedTop(YoutuberController youtuber)
    {
        // Reads the stored avatar pieces, not the avatar, so a top worn but not saved differs from
        // this.
        return AvataDataDAO.GetAvatarPieces((int)youtuber.data.Id).Find(p => p.Enum_type == (int)CustomizerDAO.ClothType.torso).Id_cloth;
    }

    // J18: the PC's menu offers the shop, the PC's info, the upgrades and a new video; the upgrades sit the player at
    // the PC and ask the monitor for the web shop (the shop screen itself is J40's)
    [Fact]
    public void ThePCsMenuSitsThePlayerAtThePCWithTheShopOnTheMonitor()
    {
        Play.NewGame();
        PlayerStateManager player = Game.instance.player[0];
        TMonitor monitor = GameObject.Find("Room/Computer/Monitor").GetComponent<TMonitor>();

        Play.Do("click Room/Computer");
        Assert.Equal("PC 1", Play.Text(Menu + "CenterLabel"));
        Assert.Equal("Shop", Play.Text(Menu + "Items/Item0/Label"));
        Assert.Equal("Info", Play.Text(Menu + "Items/Item1/Label"));
        Assert.Equal("Upgrade", Play.Text(Menu + "Items/Item2/Label"));
        Assert.Equal("Create a gaming video", Play.Text(Menu + "Items/Item3/Label"));
        // Item2 is Upgrade.
        Play.Do("click " + Menu + "Items/Item2", "frames 60");

        Assert.Equal(EPlayerStates.PS_ComputerUse, player.currentStateEnum);
        Assert.Equal(EOrderActions.OA_Shop, player.currentOrder);
        Assert.True(UIController.instance.openStore);
        Assert.True(monitor.ui.activeSelf);
        // The camera moves to the monitor's camera for the shop.
        Assert.Equal(monitor.worldCam, Game.instance.cameras.ActiveCamera);
    }

    // J18: a worn PC smokes, signs itself broken and says so; its info shows the lifetime left; the technician
    // repairs it for its price
    [Fact]
    public void AWornPCSmokesAndTheTechnicianRepairsItForItsPrice()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        TComputer pc = GameObject.Find("Room/Computer").GetComponent<TComputer>();
        // Item1 is Info; a new PC has its full lifetime.
        Play.Do("click Room/Computer", "click " + Menu + "Items/Item1", "frames 10");
        Assert.Equal("Basic PC", Play.Text(InfoPc + "/Parts/Case"));
        Assert.Equal("Basic monitor", Play.Text(InfoPc + "/Parts/Monitor"));
        Assert.Equal("100%", Play.Text(InfoPc + "/Stats/Lifetime"));
        Play.Do("click " + InfoPc + "/Close", "frames 10");

        // A lifetime of 15 is low enough for the smoke, the broken sign and the repair message.
        WearOut(pc, 15f);
        Assert.True(pc.smoke3.isPlaying);
        Assert.True(pc.GetComponentInChildren<TComputer_AlertSign>().animatorBroken.gameObject.activeInHierarchy);
        Assert.Contains("Computers that need a repair: 1.", Play.Ui());
        Play.Do("click Room/Computer", "click " + Menu + "Items/Item1", "frames 10");
        Assert.Equal("15%", Play.Text(InfoPc + "/Stats/Lifetime"));
        Play.Do("click " + InfoPc + "/Close", "frames 10", "click Room/Computer");
        // With the PC worn, the fourth item becomes the repair, priced at 40.
        Assert.Equal("Repair ($40)", Play.Text(Menu + "Items/Item3/Label"));
        Play.Do("click " + Menu + "Items/Item3", "frames 400");

        // Starting money 100 less the 40 repair is 60.
        Assert.Equal(60f, Engine.Get().Money);
        // A repair brings the lifetime back to 90, not 100, and counts one repair.
        Assert.Equal(90f, pc.GetRemainingLifetime());
        Assert.Equal(1f, pc.GetNumReparations());
        Assert.False(pc.IsShowingSmoke());
        // The technician has left once the work is done.
        Assert.Null(Game.instance.friends.Find(f => f != null && f.isTechnician));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J18: with the three PC courses the player repairs it himself, for nothing
    [Fact]
    public void WithThePCCoursesThePlayerRepairsItHimselfForNothing()
    {
        Play.NewGame();
        TComputer pc = GameObject.Find("Room/Computer").GetComponent<TComputer>();
        // 1000 pays for the three courses.
        Engine.Get().AddMoney(1000f);
        foreach (Courses.CourseType course in new[] { Courses.CourseType.TechPc_bas, Courses.CourseType.TechPc_med, Courses.CourseType.TechPc_adv })
        {
            Assert.True(Engine.Get().courses.BuyCourse(course));
            DAO.Course_state state = Engine.Get().courses.GetActualCourseState(Engine.Get().youtuber.GetID());
            // Marking each course done and saving it counts it as finished without studying.
            state.Done = 1;
            state.Save();
        }
        // Money taken after the courses, so only the repair's cost would show.
        float money = Engine.Get().Money;
        WearOut(pc, 15f);

        Play.Do("click Room/Computer");
        // With the courses the repair has no price.
        Assert.Equal("Repair", Play.Text(Menu + "Items/Item3/Label"));
        Play.Do("click " + Menu + "Items/Item3", "frames 300");

        Assert.Equal(money, Engine.Get().Money);
        Assert.Equal(90f, pc.GetRemainingLifetime());
        Assert.Equal(EPlayerStates.PS_Idle, Game.instance.player[0].currentStateEnum);
    }

    // J18: a PC repaired before can be replaced by a new one for its price; without the money to repair, repairing
    // can't be chosen
    [Fact]
    public void ARepairedPCIsReplacedForItsPriceAndNoRepairWithoutMoney()
    {
        Play.NewGame();
        TComputer pc = GameObject.Find("Room/Computer").GetComponent<TComputer>();
        // One repair beforehand is what makes Replace appear.
        pc.Repair();
        WearOut(pc, 15f);
        // 100 less 70 leaves 30, less than either the 40 repair or the 300 replacement, so both
        // are disabled.
        Engine.Get().SpendMoney(70f);

        Play.Do("click Room/Computer");
        Assert.Equal("Replace ($300)", Play.Text(Menu + "Items/Item3/Label"));
        Assert.Contains(Menu + "Items/Item3 [Button, disabled]", Play.Ui());
        Assert.Equal("Repair ($40)", Play.Text(Menu + "Items/Item4/Label"));
        Assert.Contains(Menu + "Items/Item4 [Button, disabled]", Play.Ui());
        Play.Do("click " + Menu + "Close");
        // 30 plus 370 is 400; the replacement at 300 leaves 100.
        Engine.Get().AddMoney(370f);
        Play.Do("click Room/Computer", "click " + Menu + "Items/Item3", "frames 30");

        Assert.Equal(100f, Engine.Get().Money);
        Assert.Equal(100f, pc.GetRemainingLifetime());
        // A new PC starts over: full lifetime and no repairs.
        Assert.Equal(0f, pc.GetNumReparations());
        Assert.False(pc.IsShowingSmoke());
    }

    // J18: a chat with a friend (from the phone) sits the player at the PC until the relation goes up
    [Fact]
    public void AChatWithAFriendHappensAtThePC()
    {
        Play.NewGame();
        PlayerStateManager player = Game.instance.player[0];
        // A friend still Unknown, so the chat's raise of the relation to Someone can be seen.
        DAO.Friend_data friend = FriendData.GetAll().Find(f => f.Relation == (long)FriendData.EFriendRelation.Unknown);

        Engine.Get().npc.PerformAction(player, null, FriendData.EFriendActions.Chat, null, friend);
        Play.Do("frames 60");
        Assert.Equal(EPlayerStates.PS_ComputerUse, player.currentStateEnum);
        Assert.Equal(YoutuberController.YoutuberAction.ChatingFriend, Engine.Get().youtuber.action);
        Play.Do("frames 500");

        Assert.Equal(EPlayerStates.PS_Idle, player.currentStateEnum);
        Assert.Equal((long)FriendData.EFriendRelation.Someone, friend.Relation);
    }

    const string Menu = "UIController/Extra/CircularMenu/";
    const string InfoPc = "UIController/Screens/UIInfoPc(Clone)";

    // Videos made on it wear the PC down to the lifetime left; the short tutorial on repairs is passed
    static void WearOut(TComputer pc, float lifetime)
    {
        // Five rounds of 20 frames let the PC react to its lifetime; a tutorial on repairs that
        // opens in between is skipped, since it would hold the player.
        pc.SetRemainingLifetime(lifetime);
        for (int i = 0; i < 5; i++)
        {
            Play.Do("frames 20");
            if (Engine.Get().tutorial.istutorialActive)
            {
                Engine.Get().tutorial.SkipTutorial();
            }
        }
    }

    // J19: a PC part bought comes in a box on its delivery day; opening it puts the part in the PC
    [Fact]
    public void ABoughtPCPartComesInABoxThatOpensIntoThePC()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        Engine.Get().AddMoney(300f);
        // Item 41 is the Full HD monitor; 300 pays for it.
        Engine.Get().PurchaseTech(DAO.DAOExcel.Technology_item.getByid(41), 0);
        // No box before the delivery day.
        Assert.Null(Host.Find("Box/anim_box"));

        WaitForTheBox();
        Assert.NotNull(Host.Find("Box/anim_box"));
        Assert.Contains("Full HD monitor delivered", Play.Ui());
        Play.Do("click Box/Gift");
        Assert.Equal("Open", Play.Text(Menu + "Items/Item0/Label"));
        Play.Do("click " + Menu + "Items/Item0", "frames 60");
        Assert.Equal(EPlayerStates.PS_BoxOpen, Game.instance.player[0].currentStateEnum);
        Assert.NotNull(Host.Find("Box/Item"));
        Play.Do("frames 100");

        Assert.Null(Host.Find("Box/anim_box"));
        // The monitor owned is now item 41, and the PC's info shows it.
        Assert.Equal(41, TechnologyDAO.GetItemTypeOwned(0, TechonolgyItem.TYPE.MONITOR).Id);
        Play.Do("click Room/Computer", "click " + Menu + "Items/Item1", "frames 10");
        Assert.Equal("Full HD monitor", Play.Text(InfoPc + "/Parts/Monitor"));
        Assert.Equal(EPlayerStates.PS_Idle, Game.instance.player[0].currentStateEnum);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J19: a console, an instrument, a kitchen utensil and a decoration become the player's when their box is opened
    [Fact]
    public void EachKindOfDeliveryIsThePlayersOnceItsBoxIsOpened()
    {
        Play.NewGame();
        Engine engine = Engine.Get();
        // 2000 covers the four purchases.
        engine.AddMoney(2000f);

        engine.purchaseConsole(GamingPlatformDAO.GamingPlatform.ConsoleB1G2, 0);
        // Bought but not yet delivered: the console is not owned until its box is opened.
        Assert.NotEqual(StoreDAO.PuchaseState.Purchased, GamingPlatformDAO.isGamingPlatformOwned(3));
        OpenTheBox();
        Assert.Equal(StoreDAO.PuchaseState.Purchased, GamingPlatformDAO.isGamingPlatformOwned(3));

        engine.purchaseInstrument(DAO.DAOExcel.Instrument_data.getByid(2));
        OpenTheBox();
        Assert.Equal(StoreDAO.PuchaseState.Purchased, InstrumentDAO.IsInstrumentOwnedState(2));

        engine.purchaseUtensilio(DAO.DAOExcel.Cocina_utensilio_data.getByid(3), 50f);
        OpenTheBox();
        Assert.Equal(StoreDAO.PuchaseState.Purchased, UtensilioDAO.IsUtensilioOwnedState(3));

        engine.PurchaseDecoration(DAO.DAOExcel.Decoration_item.getByid(2));
        OpenTheBox();
        Assert.Equal((long)StoreDAO.PuchaseState.Purchased, DecorationDAO.GetOwned().Find(d => d.Id_decoration == 2).Purchasestate);
        // All four deliveries are done, none left pending.
        Assert.Empty(DeliveryDataDAO.GetNotDelivered());
    }

    // J19: the box of a game offers an unboxing video once the talent is learned, and choosing it starts the video
    [Fact]
    public void TheBoxOfAGameStartsAnUnboxingVideo()
    {
        Play.NewGame();
        // The talent must be learned for the box to offer the unboxing.
        Assert.True(Engine.Get().talentController.rankUp((int)TalentTree.TalentType.Unboxing, true));
        DAO.Gaming_game game = GamingGameLibraryDAO.GetActiveNotOwnedGamesForOwnedConsoles()[0];
        // The company's present arrives as a delivery box, like a purchase.
        Engine.Get().CompanyGamePresent(game);

        WaitForTheBox();
        Play.Do("click Box/Gift");
        Assert.Equal("Unboxing", Play.Text(Menu + "Items/Item1/Label"));
        // Item1 is Unboxing; Item0 opens the box as usual.
        Play.Do("click " + Menu + "Items/Item1", "frames 10");

        VideoMaker video = Engine.Get().GetMyYoutuberWorkingVideo();
        Assert.Equal(VideoMaker.VideoType.Game_Unboxing, video.videoType);
        Assert.Equal(game.Id, ((VideoMakerGaming)video).game.Id);
    }

    internal static void WaitForTheBox()
    {
        // Up to 40 rounds of 30 frames, then the assertion fails the test if no box came.
        for (int i = 0; i < 40 && !Engine.Get().deliverySystem.isShowing; i++)
        {
            Play.Do("frames 30");
        }
        Assert.True(Engine.Get().deliverySystem.isShowing);
    }

    static void OpenTheBox()
    {
        WaitForTheBox();
        // Item0 opens the box; it must be gone after 200 frames.
        Play.Do("click Box/Gift", "click " + Menu + "Items/Item0", "frames 200");
        Assert.False(Engine.Get().deliverySystem.isShowing);
    }

    // J20: in the third house the second PC zone has a ghost PC; clicked and confirmed, it becomes a basic PC for its
    // price
    [Fact]
    public void TheGhostPCOfTheThirdHouseBecomesABasicPCForItsPrice()
    {
        Play.NewGame();
        // House 2 is the third house, the one with a second PC zone.
        MoveToHouse(2);
        int exceptions = PlayerLoop.exceptionCount;
        // 100 plus 300 is 400; the basic PC at 300 leaves 100.
        Engine.Get().AddMoney(300f);
        TComputer pc = GameObject.Find("Room/Computer2").GetComponent<TComputer>();
        Assert.False(pc.IsComplete());

        Play.Do("click Room/GhostPC");
        Assert.Equal("PC 2", Play.Text(Menu + "CenterLabel"));
        Assert.Equal("Basic PC ($300)", Play.Text(Menu + "Items/Item0/Label"));
        Play.Do("click " + Menu + "Items/Item0", "frames 30");

        Assert.Null(Host.Find("Room/GhostPC"));
        Assert.True(pc.IsComplete());
        Assert.NotNull(Host.Find("Room/Computer2/Monitor"));
        Assert.Equal(100f, Engine.Get().Money);
        // The new PC adds a second group.
        Assert.Equal(2, TechnologyDAO.GetNumIdGroups());
        Play.Do("click Room/Computer2");
        // Once complete, the second PC has the normal menu.
        Assert.Equal("Shop", Play.Text(Menu + "Items/Item0/Label"));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J20: without the price of the basic PC the ghost can't be bought
    [Fact]
    public void TheGhostPCCantBeBoughtWithoutItsPrice()
    {
        Play.NewGame();
        MoveToHouse(2);

        Play.Do("click Room/GhostPC");
        // The starting 100 is short of the 300, so the item is disabled and the click below must
        // change nothing.
        Assert.Contains(Menu + "Items/Item0 [Button, disabled]", Play.Ui());
        Play.Do("click " + Menu + "Items/Item0", "frames 30");

        Assert.NotNull(Host.Find("Room/GhostPC"));
        Assert.False(GameObject.Find("Room/Computer2").GetComponent<TComputer>().IsComplete());
        Assert.Equal(100f, Engine.Get().Money);
    }

    // J21: the door offers the day's three jobs; the one taken sends the player out, time passes, and he comes
    // back paid, tired and hungry
    [Fact]
    public void AJobTakenAtTheDoorSendsThePlayerOutAndHeComesBackPaidTiredAndHungry()
    {
        Play.NewGame();
        // the reward of the school mission that the tutorial's study completed flies from the player to the HUD first
        Play.Do("frames 60");
        int exceptions = PlayerLoop.exceptionCount;
        YoutuberController youtuber = Engine.Get().youtuber;
        float day = Engine.Get().current_day;

        Play.Do("click Room/Door");
        Assert.Equal("Work", Play.Text("UIController/Extra/CircularMenu/Items/Item0/Label"));
        Play.Do("click UIController/Extra/CircularMenu/Items/Item0", "frames 10");
        string job = "UIController/Screens/UIWork(Clone)/Jobs/Job(Clone)";
        Assert.Equal("Pizza delivery", Play.Text(job + "/Name"));
        // The three jobs come in this order, with no fourth.
        Assert.Equal("Supermarket cashier", Play.Text(job + "#3/Name"));
        Assert.Null(Host.Find(job + "#4"));
        Assert.Equal("Waiter", Play.Text(job + "#2/Name"));
        Assert.Equal("$60", Play.Text(job + "#2/Reward"));
        // Waiter pays 60 for 6 hours, so money goes from 100 to 160 and the clock moves a quarter
        // day or a little more.
        Assert.Equal("6 hours", Play.Text(job + "#2/Time"));
        Play.Do("click " + job + "#2/Accept", "frames 60");

        Assert.Null(Host.Find("UIController/Screens/UIWork(Clone)"));
        // The player is hidden while out at work.
        Assert.False(Game.instance.player[0].gameObject.activeSelf);
        Assert.Equal(YoutuberController.YoutuberAction.DoingJob, youtuber.action);
        // the wait's screen (TimeWait) comes with the clock's branch (J09)
        if (Resources.Load<GameObject>("New_GUI/UITime/UITime") == null)
        {
            return;
        }
        Play.Do("frames 400");

        Assert.True(Game.instance.player[0].gameObject.activeSelf);
        Assert.Equal(EPlayerStates.PS_Idle, Game.instance.player[0].currentStateEnum);
        Assert.Equal(160f, Engine.Get().Money);
        // 6 hours is 0.25 of a day; the upper bound 0.5 leaves room for the return.
        Assert.InRange(Engine.Get().current_day - day, 0.25f, 0.5f);
        Assert.True(youtuber.energy < 75f);
        Assert.True(youtuber.hunger < 85f);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J21: a job that takes more energy than the player has left can't be taken
    [Fact]
    public void AJobTooTiringForThePlayerCantBeTaken()
    {
        Play.NewGame();
        // With 25 of energy the first job is still open but the second is disabled, and clicking
        // it must send no one out.
        Engine.Get().youtuber.energy = 25f;

        Play.Do("click Room/Door", "click UIController/Extra/CircularMenu/Items/Item0", "frames 10");

        string ui = Play.Ui();
        Assert.Contains("UIWork(Clone)/Jobs/Job(Clone)/Accept [Button]", ui);
        Assert.Contains("UIWork(Clone)/Jobs/Job(Clone)#2/Accept [Button, disabled]", ui);
        Play.Do("click UIController/Screens/UIWork(Clone)/Jobs/Job(Clone)#2/Accept", "frames 30");
        Assert.True(Game.instance.player[0].gameObject.activeSelf);
        Assert.Equal(EOrderActions.OA_None, Game.instance.player[0].currentOrder);
    }

    // J22: a course bought is studied at the shelf, its progress shows over the player, and it ends with the result
    // screen that hands over its skills
    [Fact]
    public void ACourseStudiedAtTheShelfEndsWithItsResult()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        YoutuberController youtuber = Engine.Get().youtuber;
        // 100 plus 100 is 200; the course at 150 leaves 50.
        Engine.Get().AddMoney(100f);
        Assert.True(Engine.Get().courses.BuyCourse(Courses.CourseType.Guion));
        Assert.Equal(50f, Engine.Get().Money);

        Play.Do("click Room/Shelves");
        // Item2 offers the course once one is bought.
        Assert.Equal("Take the course", Play.Text(Menu + "Items/Item2/Label"));
        Play.Do("click " + Menu + "Items/Item2", "frames 60", "click UIController/HUD/UIGame/Rec/Speed", "frames 300");
        Assert.Equal(YoutuberController.YoutuberAction.Coursing, youtuber.action);
        Assert.Equal("Scriptwriting", Play.Text("UIController/Extra/CourseStatus/Canvas/Name"));
        // Any progress from 1% to 99%, so the course has started and not finished.
        Assert.Matches("^[1-9][0-9]?%$", Play.Text("UIController/Extra/CourseStatus/Canvas/Progress"));
        // At most 40 rounds of 100 frames for the result screen.
        for (int i = 0; i < 40 && Host.Find(CourseResult) == null; i++)
        {
            Play.Do("frames 100");
        }

        Assert.Equal("Scriptwriting", Play.Text(CourseResult + "/Course"));
        Assert.Equal("+5", Play.Text(CourseResult + "/Skills/Script"));
        // Scriptwriting gives only the script skill; no other rows.
        Assert.Null(Host.Find(CourseResult + "/Skills/Audio"));
        float script = youtuber.scripting;
        Play.Do("click " + CourseResult + "/Accept", "frames 30");
        // The skill is added on Accept, not when the screen opens.
        Assert.Equal(script + 5, youtuber.scripting);
        Assert.DoesNotContain("CourseStatus", Play.Ui());
        Assert.True(Engine.Get().courses.HasCourse(Courses.CourseType.Guion, youtuber.GetID()));
        Assert.Equal(EPlayerStates.PS_Idle, Game.instance.player[0].currentStateEnum);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J22, J26: a collaborator sent to a course: the courses screen lists each course with its price and length, Buy
    // pays it if the money is enough; he studies it at the shelf, its progress shows over him, and its result hands him
    // its skills
    [Fact]
    public void ACollaboratorSentToACourseStudiesItAndGetsItsResult()
    {
        // A fixed seed makes the hired collaborator the same on every run.
        Play.Seed(221);
        Play.NewGame();
        CollaboratorTests.MoveToTheSecondHouse();
        int exceptions = PlayerLoop.exceptionCount;
        PlayerStateManager collaborator = CollaboratorTests.Hire();
        DAO.Friend_data friend = FriendData.GetByYoutuber(collaborator.youtuberID);
        Engine.Get().AddMoney(200f);
        float money = Engine.Get().Money;

        Assert.True(PeopleTests.Choose(friend, "Send to a course"));
        const string Course = "UIController/Screens/UICourse(Clone)/Courses/Guion/";
        Assert.Equal("Scriptwriting", Play.Text(Course + "Name"));
        Assert.Equal("$150", Play.Text(Course + "Price"));
        Assert.Equal("2 days", Play.Text(Course + "Length"));
        // the full course costs more than the money: its Buy leaves it to the purchase, which pays nothing and says so
        Assert.Contains("UIController/Screens/UICourse(Clone)/Courses/Completo/Buy [Button]\n", Play.Ui());
        Play.Do("click UIController/Screens/UICourse(Clone)/Courses/Completo/Buy", "frames 30");
        // The refused purchase leaves the money untouched.
        Assert.Equal(money, Engine.Get().Money);
        Assert.False(Engine.Get().courses.HasCourse(Courses.CourseType.Completo, collaborator.youtuberID));
        Assert.Equal("You don't have enough money.", Play.Text("UIController/Popups/GlobalAlert/Title"));
        Play.Do("click UIController/Popups/GlobalAlert/Accept", "frames 10");
        Play.Do("click " + Course + "Buy", "frames 30");
        Assert.Null(Host.Find("UIController/Screens/UICourse(Clone)"));
        // Guion is bought for its 150.
        Assert.Equal(money - 150f, Engine.Get().Money);

        Play.Do("click UIController/HUD/UIGame/Rec/Speed");
        Play.Until(() => !string.IsNullOrEmpty(Play.Text("UIController/Extra/CourseStatus/Canvas/Name")));
        Assert.Equal(YoutuberController.YoutuberAction.Coursing, collaborator.youtuber.action);
        Assert.Equal(EOrderActions.OA_Course, collaborator.currentOrderQueue.order);
        Assert.Equal(EPlayerStates.PS_Study, collaborator.currentStateEnum);
        Assert.Equal("Scriptwriting", Play.Text("UIController/Extra/CourseStatus/Canvas/Name"));
        // The course is over once its result waits to be seen.
        Play.Until(() => Engine.Get().courses.GetIsCoursePending(collaborator.youtuberID));
        float script = collaborator.youtuber.scripting;
        Assert.True(PeopleTests.Choose(friend, "See the course results"));
        Assert.Equal("+5", Play.Text(CourseResult + "/Skills/Script"));
        Play.Do("click " + CourseResult + "/Accept", "frames 30");
        Assert.Equal(script + 5, collaborator.youtuber.scripting);
        Assert.True(Engine.Get().courses.HasCourse(Courses.CourseType.Guion, collaborator.youtuberID));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J22: on the exam's day the door takes the player to it; he comes back with its mark, and Mom praises a good one
    // and gives him money
    [Fact]
    public void TheExamGivesItsMarkAndMomPraisesAGoodOne()
    {
        Play.NewGame();
        DAO.Exam exam = ExamDAO.GetNext();
        // Seven study sessions this month; the mark expected is 6 to 8.
        exam.Times_study_month = 7;
        // The exam is 0.05 of a day from now, so the door offers it after these frames.
        exam.Day = Engine.Get().current_day + 0.05f;
        Play.Do("frames 100");

        Play.Do("click Room/Door");
        Assert.Equal("Go to the exam", Play.Text(Menu + "Items/Item2/Label"));
        Play.Do("click " + Menu + "Items/Item2", "frames 60");
        Assert.False(Game.instance.player[0].gameObject.activeSelf);
        Assert.Equal(YoutuberController.YoutuberAction.Exam, Engine.Get().youtuber.action);
        // the wait's screen (TimeWait) comes with the clock's branch (J09)
        if (Resources.Load<GameObject>("New_GUI/UITime/UITime") == null)
        {
            return;
        }
        for (int i = 0; i < 20 && Host.Find("UIController/Popups/PopupMark") == null; i++)
        {
            Play.Do("frames 30");
        }

        string mark = Play.Text("UIController/Popups/PopupMark/labelMarkNum");
        Assert.InRange(int.Parse(mark), 6, 8);
        Play.Do("frames 30", "click UIController/Popups/PopupMark/OK", "frames 200");
        Assert.Null(Host.Find("UIController/Popups/PopupMark"));
        Assert.Equal(EPlayerStates.PS_Idle, Game.instance.player[0].currentStateEnum);
        Assert.Equal(LocaleManager.getLiteral("_exam_consec_mark_" + mark, "mark", mark), Play.Text("UIController/Popups/PopupBi/Description"));
        // From the starting 100, Mom gives 25 for a mark up to 7 and 50 above.
        Assert.Equal(int.Parse(mark) <= 7 ? 125f : 150f, Engine.Get().Money);
    }

    // J22: a missed exam is a 0; Mom scolds and takes the monitor away, and brings it back when the punishment ends
    [Fact]
    public void AfterAMissedExamMomTakesTheMonitorAwayAndBringsItBack()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        // An exam whose day is more than a day gone counts as missed.
        ExamDAO.GetNext().Day = Engine.Get().current_day - 1.1f;
        for (int i = 0; i < 100 && Host.Find("UIController/Popups/PopupMark") == null; i++)
        {
            Play.Do("frames 1");
        }

        Assert.Equal("Failed", Play.Text("UIController/Popups/PopupMark/labelMarktext"));
        Assert.Equal("0", Play.Text("UIController/Popups/PopupMark/labelMarkNum"));
        bool scolded = false;
        // Mom comes in a few frames later; up to 300 frames for her to start scolding.
        for (int i = 0; i < 300 && !scolded; i++)
        {
            Play.Do("frames 1");
            scolded = Game.instance.momReference != null && Game.instance.momReference.currentStateEnum == EPlayerStates.PS_Bronca;
        }
        Assert.True(scolded);
        Play.Do("frames 300", "click UIController/Popups/PopupMark/OK", "frames 10");

        Assert.Null(Host.Find("UIController/Popups/PopupMark"));
        Assert.Null(Game.instance.momReference);
        // The monitor is taken away with Mom and its punishment is active.
        Assert.Null(Host.Find("Room/Computer/Monitor"));
        Assert.NotNull(TechnologyDAO.GetTechHasMom());
        Assert.True(CastigDAO.GetIsCastigActive(CastigDAO.idCastigMonitorActive));
        Play.Do("click UIController/HUD/UIGame/Rec/Speed");
        // At game speed, up to 80 rounds of 50 frames for the punishment to end and the monitor to
        // be back.
        for (int i = 0; i < 80 && Host.Find("Room/Computer/Monitor") == null; i++)
        {
            Play.Do("frames 50");
        }

        Assert.NotNull(Host.Find("Room/Computer/Monitor"));
        Assert.Null(TechnologyDAO.GetTechHasMom());
        Assert.False(CastigDAO.GetIsCastigActive(CastigDAO.idCastigMonitorActive));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J22: Mom's weekly visit scolds a player who studied little
    [Fact]
    public void MomScoldsAPlayerWhoStudiedLittleThatWeek()
    {
        Play.NewGame();
        // Two hours of study count as little for the week.
        AI_Mom.numHoursStudy = 2f;
        Engine.Get().unexpectedIntruders.MakeMomAppearence(AI_Mom.WhatToDo.MONITORING);
        Play.Do("frames 20");

        Assert.Equal(EPlayerStates.PS_Bronca, Game.instance.player[0].currentStateEnum);
        Assert.Equal(EPlayerStates.PS_Bronca, Game.instance.momReference.currentStateEnum);
        Play.Do("frames 100");
        // The scolding line is any of the three bad monitoring texts.
        Assert.Contains(Play.Text("UIController/Popups/PopupBi/Description"), new[] { LocaleManager.getLiteral("des_mom_monitoring_bad_0"),
            LocaleManager.getLiteral("des_mom_monitoring_bad_1"), LocaleManager.getLiteral("des_mom_monitoring_bad_2") });
        Play.Do("frames 100");
        Assert.Null(Game.instance.momReference);
        Assert.Equal(EPlayerStates.PS_Idle, Game.instance.player[0].currentStateEnum);
    }

    // J22: Mom comes in to clean the house with her scourer, then leaves
    [Fact]
    public void MomCleansTheHouseAndLeaves()
    {
        Play.NewGame();
        Game.instance.AppearMomClean();
        bool cleaned = false;
        for (int i = 0; i < 600 && !cleaned; i++)
        {
            Play.Do("frames 1");
            PlayerStateManager mom = Game.instance.momReference;
            // Cleaning is seen only when Mom is in the cleaning state on a cleanable object with
            // her scourer shown.
            cleaned = mom != null && mom.currentStateEnum == EPlayerStates.PS_Clean && mom.currentObject is TCleanable && mom.estropajo.activeSelf;
        }
        Assert.True(cleaned);
        // She must leave within 100 rounds of 50 frames.
        for (int i = 0; i < 100 && Game.instance.momReference != null; i++)
        {
            Play.Do("frames 50");
        }
        Assert.Null(Game.instance.momReference);
    }

    const string CourseResult = "UIController/Screens/UIResultadoCurso(Clone)";

    // J23: the tablet and the handheld console are sold in the consoles store and come home in their box; recording a
    // game of the device, the player goes to it, plays its animation and records (the cards game is J29's)
    [Theory]
    [InlineData("Tablet", 8, EPlayerStates.PS_UseTablet)]
    [InlineData("Handheld", 10, EPlayerStates.PS_UsePortable)]
    public void ADeviceBoughtInTheConsolesStoreIsWhereItsGamesAreRecorded(string device, int platform, EPlayerStates state)
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        PlayerStateManager player = Game.instance.player[0];
        Engine.Get().AddMoney(300f);
        const string Shop = "Room/Computer/Monitor/uiScaler/UIMonitorShop(Clone)/";
        Play.Do("frames 100", "click Room/Computer", "click " + Menu + "Items/Item0", "frames 200", "click " + Shop + "Main/Consoles/Open", "frames 5");
        // The store lists each console under its full name.
        string item = Shop + "UIAllConsoles(Clone)/Items/" + GamingGameLibraryDAO.getConsoleFullName(GamingPlatformDAO.GetPlatformById(platform).Name);
        Play.Do("click " + item, "frames 5", "click " + Shop + "UIAllConsoles(Clone)/Buy", "frames 10", "click " + Shop + "Close", "frames 30");
        // 100 plus 300 is 400; the device at 200 leaves 200.
        Assert.Equal(200f, Engine.Get().Money);
        // The device stays hidden in the room until its box is opened.
        Assert.False(GameObject.Find("Room").transform.Find(device).gameObject.activeSelf);
        OpenTheBox();
        Assert.True(GameObject.Find("Room").transform.Find(device).gameObject.activeSelf);

        // a game of the device on the collection's shelf
        DAO.Gaming_games games = new DAO.Gaming_games();
        // A game of this platform already launched, so it can be recorded.
        games.FillData(g => g.Id_platform == platform && g.Id_savegame == Engine.GetSavegame() && g.Launch_date <= Engine.Get().current_day);
        GamingGamesOwnedDAO.setGameOwnedState((int)games[0].Id, StoreDAO.PuchaseState.Purchased);
        Play.Do("click Room/Collection", "click " + Menu + "Items/Item0", "frames 100", "click " + VideoTests.Games + "/Games/" + games[0].Name, "frames 10",
                "click " + VideoTests.Games + "/Record", "frames 500");
        VideoTests.SetUp("At the " + device);

        Assert.Equal(state, player.currentStateEnum);
        // The player stands within 0.2 of the device and is using it.
        Assert.True(Vector3.Distance(GameObject.Find("Room/" + device).transform.position, player.transform.position) < 0.2f);
        Assert.True(GameObject.Find("Room/" + device).GetComponent<TObject>().isBeingUsed);
        Assert.Equal(YoutuberController.YoutuberAction.Recording, Engine.Get().youtuber.action);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J23: a music video recorded with his guitar sends the player to the guitar, which he plays as he records; the
    // cards game over, he leaves it for the PC
    [Fact]
    public void AMusicVideoRecordedWithTheGuitarIsPlayedAtTheGuitar()
    {
        // The music purchase is bought only for this block; disposing it undoes the purchase.
        using (Premium.Bought(Purchaser.kProductIDNonConsumableMusic))
        {
            Play.NewGame("Music");
            int exceptions = PlayerLoop.exceptionCount;
            PlayerStateManager player = Game.instance.player[0];
            Engine.Get().AddMoney(300f);
            Engine.Get().purchaseInstrument(InstrumentDAO.GetInstrument((long)InstrumentDAO.Instrument.GuitarAcoustic1));
            OpenTheBox();
            const string Songs = "UIController/Screens/UIMusicCollection(Clone)";
            Play.Do("click Room/Collection", "click " + Menu + "Items/Item0", "frames 100", "click " + Songs + "/Instruments/GuitarAcoustic1", "frames 10",
                "click " + Songs + "/Record", "frames 500");
            VideoTests.SetUp("With the guitar", "UIController/Screens/UICreativityMusic(Clone)");

            TGenericInstrument guitar = GameObject.Find("Room/Guitar").GetComponent<TGenericInstrument>();
            Assert.Equal(EPlayerStates.PS_GuitarUse, player.currentStateEnum);
            Assert.True(guitar.isBeingUsed);
            Assert.Equal("play_guitar", player.root_animator_player.GetCurrentStateName(0));
            Assert.Equal(YoutuberController.YoutuberAction.Recording, Engine.Get().youtuber.action);
            VideoTests.PlayCards();
            // The cards game over, he leaves the guitar for the PC and the video goes on to
            // editing.
            Assert.Equal(EPlayerStates.PS_ComputerUse, player.currentStateEnum);
            Assert.False(guitar.isBeingUsed);
            Assert.Equal(VideoMaker.EState.Editing, Engine.Get().GetCurrentWorkingVideo(Engine.Get().youtuber.GetID()).status);
            Assert.Equal(exceptions, PlayerLoop.exceptionCount);
        }
    }

    // J63: the HUD's box shows the player's orders; a queued one is cancelled from its box, and the video that the PC
    // screen's Upgrade paused for the shop is resumed from its own
    [Fact]
    public void TheHUDShowsTheOrdersCancelsOneAndResumesAPausedVideo()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        PlayerStateManager player = Game.instance.player[0];
        const string Actions = "UIController/HUD/UIGame/Actions/Content/";
        // Rest is under way and the second order waits in the queue as OA_Eat; only a queued order
        // is cancelled here.
        Play.Do("click Room/Bed", "click " + Menu + "Items/Item0", "frames 2", "click Room/Door", "click " + Menu + "Items/Item1", "frames 2");
        Assert.NotNull(Host.Find(Actions + "OA_Rest"));
        Play.Do("click " + Actions + "OA_Eat/Cancel", "frames 30");
        Assert.Null(Host.Find(Actions + "OA_Eat"));
        Assert.False(player.is_action_in_queue(EOrderActions.OA_Eat));
        // Wait for the rest to finish so the queue is empty before the video.
        Play.Until(() => player.actionQueue.Count == 0);

        const string Creativity = "UIController/Screens/UICreativity(Clone)";
        // Upgrade from the creativity screen and then from the PC's info pauses the video and
        // opens the shop; closing the shop leaves no order running.
        Play.Do("click Room/Collection", "click " + Menu + "Items/Item0", "frames 100", "click " + VideoTests.Games + "/Record", "frames 500",
                "click " + Creativity + "/Upgrade", "frames 30", "click " + InfoPc + "/Upgrade", "frames 200",
                "click Room/Computer/Monitor/uiScaler/UIMonitorShop(Clone)/Close", "frames 200");
        Assert.Equal(EOrderActions.OA_None, player.currentOrder);
        // Resume returns to OA_CreateVideo and its creativity screen, and the box now offers
        // Pause.
        Play.Do("click " + Actions + "OA_CreateVideo/Resume", "frames 300");
        Assert.Equal(EOrderActions.OA_CreateVideo, player.currentOrder);
        Assert.NotNull(Host.Find(Creativity + "/Next"));
        Assert.NotNull(Host.Find(Actions + "OA_CreateVideo/Pause"));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // The player moves to the house (0 the first one) as the story moves him, and the house's welcome is passed
    static void MoveToHouse(int house)
    {
        Engine.Get().narrativa.ChangeYoutuberHouse(house);
        Assert.True(Host.RunUntilScene("habitacio_marc_house" + house, 5000));
        // 20 rounds of 30 frames close the rival's welcome popup and skip any tutorial, so the
        // house is left idle.
        for (int i = 0; i < 20; i++)
        {
            if (UIController.instance.popRival.gameObject.activeSelf)
            {
                UIController.instance.popRival.OnButtonClose();
            }
            if (Engine.Get().tutorial.istutorialActive)
            {
                Engine.Get().tutorial.SkipTutorial();
            }
            Play.Do("frames 30");
        }
    }
}
