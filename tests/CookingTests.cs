using System;
using System.Collections.Generic;
using System.Reflection;
using DAO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J55, J56 and J57: the cooking channel's challenge, pantry, recipe creation and recipe book. The channel is bought
// by the test's own call, as the billing stand-in never sells it, and forgotten again when the test ends.
public class CookingTests : IDisposable
{
    /// <summary>
    /// Each path names the instantiated copy of its screen, which Unity calls after the prefab with
    /// "(Clone)" appended. A renamed prefab changes these paths.
    /// </summary>
    const string Book = "UIController/Screens/UIRecetario(Clone)";
    const string Pantry = "UIController/Screens/UIDespensa(Clone)";
    const string Creation = "UIController/Screens/UICrearReceta(Clone)/Create";
    const string Challenge = "UIController/Screens/UIDesafioCocina(Clone)";

    public CookingTests()
    {
        // The product is marked before NewGame, so the game it starts already finds the cooking
        // channel bought.
        Purchaser.instance.MarkBoughtForTest(Purchaser.kProductIDNonConsumableCooking);
        Play.NewGame("Cooking");
    }

    public void Dispose()
    {
        ((HashSet<string>)typeof(Purchaser).GetField("bought", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Purchaser.instance)).Clear();
    }

    // J57: the recipe book lists the recipes of a gastronomy with their stars and ingredients, or says there are none
    [Fact]
    public void TheRecipeBookListsTheRecipesOfAGastronomyOrSaysThereAreNone()
    {
        // Each test ends by requiring the same count, so any exception the player loop catches
        // during the test fails it.
        int exceptions = PlayerLoop.exceptionCount;
        Play.Do("click Room/Recipes");
        Assert.Equal("Recipe book", Play.Text("UIController/Extra/CircularMenu/Items/Item0/Label"));
        Play.Do("click UIController/Extra/CircularMenu/Items/Item0", "frames 30");

        Assert.Equal("All the recipes", Play.Text(Book + "/Filter"));
        Assert.Equal("Hamburguesa casera", Play.Text(Book + "/Recipes/Item(Clone)/Name"));
        Assert.True(Engine.Get().game_paused);

        Play.Do("click " + Book + "/Next", "frames 5");
        Assert.Equal("Meat lovers", Play.Text(Book + "/Filter"));
        UIRecetarioItem item = Host.Find(Book + "/Recipes/Item(Clone)").GetComponent<UIRecetarioItem>();
        // A lit star is a fully opaque one, so 3 stars means three images with alpha exactly 1.
        Assert.Equal(3, Array.FindAll(item.recetaRate, star => star.color.a == 1f).Length);
        // The recipe has two ingredients, in this order. The third and fourth ingredient places
        // stay hidden.
        Assert.Equal(new[] { "ingrediente_3", "ingrediente_1" }, new[] { item.ingredientIcon[0].sprite.name, item.ingredientIcon[1].sprite.name });
        Assert.False(item.ingredientActive[2].activeSelf);
        Assert.False(item.ingredientActive[3].activeSelf);

        Play.Do("click " + Book + "/Next", "frames 5");
        Assert.Equal("Veggies", Play.Text(Book + "/Filter"));
        Assert.Null(Host.Find(Book + "/Recipes/Item(Clone)"));
        Assert.Equal("You have no recipes of this gastronomy yet", Play.Text(Book + "/NoRecipes"));

        Play.Do("click " + Book + "/Next", "frames 5");
        // Without the course, the course message replaces the no-recipes text, and Play.Text
        // answers null for the latter.
        Assert.Equal("You need the course of this gastronomy", Play.Text(Book + "/Course"));
        Assert.Null(Play.Text(Book + "/NoRecipes"));

        Play.Do("click " + Book + "/Close", "frames 30");
        Assert.Null(Host.Find(Book));
        Assert.False(Engine.Get().game_paused);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    /// <summary>
    /// Each owned row is one unit, so the count equals the pantry amount: 6 rows of minced meat
    /// show as "6/6". It is 0 when none are left.
    /// </summary>
    static int Owned(long ingredient)
    {
        return IngredienteDAO.getOwnedIngredients().FindAll(o => o.Id_ingrediente == ingredient).Count;
    }

    // J56: the pantry lists the ingredients with their amounts and weights; one dragged onto the bin is recycled
    [Fact]
    public void ThePantryListsTheIngredientsAndRecyclesOne()
    {
        int exceptions = PlayerLoop.exceptionCount;
        Play.Do("click Room/ChefDesk");
        Assert.Equal("Pantry", Play.Text("UIController/Extra/CircularMenu/Items/Item0/Label"));
        Play.Do("click UIController/Extra/CircularMenu/Items/Item0", "frames 30");

        Assert.Equal("Minced meat", Play.Text(Pantry + "/Ingredients/Item(Clone)/Name"));
        Assert.Equal("6/6", Play.Text(Pantry + "/Ingredients/Item(Clone)/Quantity"));
        Image[] weight = Host.Find(Pantry + "/Ingredients/Item(Clone)").GetComponent<UIStoreOfFoodItem>().weightImages;
        Assert.Equal(2, Array.FindAll(weight, w => w.color == (Color)new Color32(0, 99, 116, 255)).Length);
        // Siblings share the name Item(Clone), so the second one is addressed with "#2".
        Assert.Contains(Pantry + "/Ingredients/Item(Clone)#2/Name: Lettuce", Play.Ui());
        Assert.Contains(Pantry + "/Ingredients/Item(Clone)#2/Quantity: 8/8", Play.Ui());

        Assert.Equal("", Play.Do("drag " + Pantry + "/Ingredients/Item(Clone)/Icon " + Pantry + "/Recycle", "frames 40"));
        Assert.Equal("Recycle these ingredients?", Play.Text("UIController/Popups/GlobalAlert/Title"));
        Play.Do("click UIController/Popups/GlobalAlert/Accept", "frames 5");

        // Recycling takes all 6 units of minced meat. The 8 lettuces are kept and become the first
        // item listed.
        Assert.Equal(0, Owned(1));
        Assert.Equal(8, Owned(3));
        Assert.Equal("Lettuce", Play.Text(Pantry + "/Ingredients/Item(Clone)/Name"));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J56: ingredients dragged from the pantry into the recipe's slots, one refused for being too heavy, make a new
    // recipe that goes into the recipe book and takes its ingredients from the pantry
    [Fact]
    public void ARecipeIsMadeFromDraggedIngredientsAndRefusesOneTooHeavy()
    {
        // a pantry slot of mangoes (weight 3), as the shop's delivery leaves it
        IngredienteDAO.PurchaseIngredient(4, 4);
        int exceptions = PlayerLoop.exceptionCount;
        Play.Do("click Room/Recipes");
        Assert.Equal("Create a recipe", Play.Text("UIController/Extra/CircularMenu/Items/Item1/Label"));
        Play.Do("click UIController/Extra/CircularMenu/Items/Item1", "frames 30");
        // The 4 mangoes bought above show as the third pantry slot.
        Assert.Equal("Mango", Play.Text(Creation + "/Pantry/Ingredient2/Name"));
        Assert.Equal("A recipe needs at least two ingredients", Play.Text(Creation + "/Alert"));

        Play.Do("drag " + Creation + "/Pantry/Ingredient2/Icon " + Creation + "/Slots/Slot0",
                "drag " + Creation + "/Pantry/Ingredient2/Icon " + Creation + "/Slots/Slot1");
        // Two mangoes of weight 3 each: 3 + 3 = 6 of the recipe's limit of 8.
        Assert.Equal("6/8", Play.Text(Creation + "/Weight"));
        Image[] mangoWeight = Host.Find(Creation + "/Pantry/Ingredient2").GetComponent<UIStoreOfFoodItem>().weightImages;
        // Mango's first weight image turns red once another mango would not fit: 6 + 3 = 9 > 8.
        Assert.Equal((Color)new Color32(210, 0, 0, 255), mangoWeight[0].color);

        Play.Do("drag " + Creation + "/Pantry/Ingredient2/Icon " + Creation + "/Slots/Slot2");
        // The third mango is refused, so the weight stays 6/8. The pantry shows 4 − 2 = 2 left,
        // and Slot2 stays empty.
        Assert.Equal("6/8", Play.Text(Creation + "/Weight"));
        Assert.Equal("2/4", Play.Text(Creation + "/Pantry/Ingredient2/Quantity"));
        Assert.False(Host.Find(Creation + "/Slots/Slot2").GetComponent<UISlotEndDragHandlerCrearReceta>().tengoItem);

        Play.Do("drag " + Creation + "/Pantry/Ingredient0/Icon " + Creation + "/Slots/Slot2");
        // Minced meat (weight 2) fits exactly: 6 + 2 = 8, so a recipe may reach the limit.
        Assert.Equal("8/8", Play.Text(Creation + "/Weight"));
        // With enough ingredients, the button still stays disabled until the recipe has a name.
        Assert.Contains(Creation + "/CreateRecipe [Button, disabled]", Play.Ui());
        Play.Do("type " + Creation + "/RecipeName Mango burger", "click " + Creation + "/CreateRecipe", "frames 5");

        Assert.Equal("Mango burger", Play.Text("UIController/Screens/UICrearReceta(Clone)/Result/Recipe/Name"));
        Cocina_receta recipe = CocinaLibraryDAO.GetUserRecetas().Find(r => r.Name == "Mango burger");
        // The fourth ingredient place holds 0 when the recipe has three ingredients.
        Assert.Equal(new long[] { 4, 4, 1, 0 }, new[] { recipe.Id_ingrediente1, recipe.Id_ingrediente2, recipe.Id_ingrediente3, recipe.Id_ingrediente4 });
        Assert.Equal((long)CocinaLibraryDAO.Gastronomia.Carnivoros, recipe.Id_gastronomia);
        // Creating the recipe takes its ingredients from the pantry: mangoes 4 − 2 = 2, minced
        // meat 6 − 1 = 5.
        Assert.Equal(2, Owned(4));
        Assert.Equal(5, Owned(1));
        Play.Do("click UIController/Screens/UICrearReceta(Clone)/Result/Accept", "frames 30");
        Assert.False(Engine.Get().game_paused);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    /// <summary>
    /// The path ends with a slash, so a store's name is appended straight after it.
    /// </summary>
    const string Monitor = "Room/Computer/Monitor/uiScaler/UIMonitorShop(Clone)/";

    // The chef desk's menu item opens its store on the PC's monitor once the player sits there
    static void OpenStore(string item, string store)
    {
        Play.Do("click Room/ChefDesk", "click UIController/Extra/CircularMenu/Items/" + item);
        // Clicking the menu item does not open the store at once. This polls, bounded by 3000,
        // until the store's item list exists.
        Play.Until(() => Host.Find(Monitor + store + "/Items") != null, 3000);
    }

    // J56: "Buy ingredients" sells a pantry slot of each ingredient of the player's level at its price; two bought go
    // to the pantry and make a recipe
    [Fact]
    public void TwoIngredientsBoughtAtTheChefDeskMakeARecipe()
    {
        // the level that opens the rare ingredients
        Engine.Get().youtuber.mainLevel = 5;
        int exceptions = PlayerLoop.exceptionCount;
        OpenStore("Item1", "UIMarketChef(Clone)");
        string store = Monitor + "UIMarketChef(Clone)/Items/";
        Assert.Equal("Egg x10 - $30", Play.Text(store + "Egg x10/Label"));
        Assert.Equal("Tomato x6 - $24", Play.Text(store + "Tomato x6/Label"));
        Assert.Null(Host.Find(store + "Mango x4"));

        Play.Do("click " + store + "Egg x10", "click " + store + "Tomato x6", "click " + Monitor + "UIMarketChef(Clone)/Buy", "frames 10");
        // From the 100 a new game holds: 100 − 30 − 24 = 46.
        Assert.Equal(46f, Engine.Get().Money);
        // Each purchase adds one row per unit: 10 eggs (id 2) and 6 tomatoes (id 5).
        Assert.Equal(10, Owned(2));
        Assert.Equal(6, Owned(5));
        Play.Do("click " + Monitor + "Close", "frames 30");

        Play.Do("click Room/Recipes", "click UIController/Extra/CircularMenu/Items/Item1", "frames 30");
        Assert.Equal("Egg", Play.Text(Creation + "/Pantry/Ingredient1/Name"));
        Assert.Equal("Tomato", Play.Text(Creation + "/Pantry/Ingredient3/Name"));
        Play.Do("drag " + Creation + "/Pantry/Ingredient1/Icon " + Creation + "/Slots/Slot0",
                "drag " + Creation + "/Pantry/Ingredient3/Icon " + Creation + "/Slots/Slot1",
                "type " + Creation + "/RecipeName Tomato omelette", "click " + Creation + "/CreateRecipe", "frames 5");

        Cocina_receta recipe = CocinaLibraryDAO.GetUserRecetas().Find(r => r.Name == "Tomato omelette");
        Assert.Equal(new long[] { 2, 5 }, new[] { recipe.Id_ingrediente1, recipe.Id_ingrediente2 });
        // The recipe used one egg and one tomato: 10 − 1 = 9 and 6 − 1 = 5.
        Assert.Equal(9, Owned(2));
        Assert.Equal(5, Owned(5));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J56: "Upgrade" sells the utensils next in their families; one beyond the money is refused, one bought comes home
    // in a box and is the player's once opened
    [Fact]
    public void AUtensilBoughtAtTheChefDeskComesHomeInABox()
    {
        int exceptions = PlayerLoop.exceptionCount;
        OpenStore("Item2", "UICookingGadgets(Clone)");
        string store = Monitor + "UICookingGadgets(Clone)/";
        string grill = "Grill";
        Assert.Equal(grill + " - $90", Play.Text(store + "Items/" + grill + "/Label"));
        Assert.Null(Host.Find(store + "Items/Frying pan"));

        string desk = "Chef desk";
        // The chef desk costs more than the 100 held, so the purchase is refused with an alert.
        Play.Do("click " + store + "Items/" + desk, "click " + store + "Buy", "frames 10");
        Assert.Equal("You don't have enough money.", Play.Text("UIController/Popups/GlobalAlert/Title"));
        Play.Do("frames 40", "click UIController/Popups/GlobalAlert/Accept", "frames 5");
        // The refused purchase leaves the money untouched.
        Assert.Equal(100f, Engine.Get().Money);

        Play.Do("click " + store + "Items/" + desk, "click " + store + "Items/" + grill, "click " + store + "Buy", "frames 10");
        // 100 − 90 for the grill = 10. The grill stays Delivering until its box is opened.
        Assert.Equal(10f, Engine.Get().Money);
        Assert.Equal(StoreDAO.PuchaseState.Delivering, UtensilioDAO.IsUtensilioOwnedState(2));
        Play.Do("click " + Monitor + "Close", "frames 30");

        // The delivery box only becomes clickable once the delivery system is showing it.
        Play.Until(() => Engine.Get().deliverySystem.isShowing, 3000);
        Play.Do("click Box/Gift", "click UIController/Extra/CircularMenu/Items/Item0", "frames 200");
        Assert.Equal(StoreDAO.PuchaseState.Purchased, UtensilioDAO.IsUtensilioOwnedState(2));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J55: a cooking challenge organised at the door (restaurant, date, dish, water, recording and cook) is paid and
    // saved as an event with its challenge data and its agenda rows
    [Fact]
    public void ACookingChallengeIsOrganisedPaidAndSavedWithItsAgendaRows()
    {
        // savings, as work pays them
        Engine.Get().AddMoney(500);
        int exceptions = PlayerLoop.exceptionCount;
        Play.Do("click Room/Door");
        Assert.Equal("Cooking challenge", Play.Text("UIController/Extra/CircularMenu/Items/Item2/Label"));
        Play.Do("click UIController/Extra/CircularMenu/Items/Item2", "frames 30");
        Assert.Equal("The Corner Diner", Play.Text(Challenge + "/Step1/Restaurant/Title"));
        Assert.Equal("$150", Play.Text(Challenge + "/Step1/Restaurant/Price"));
        // The second dish and Next stay disabled until a date and a first dish are chosen.
        Assert.Contains(Challenge + "/Step1/Dishes/Dish2 [Button, disabled]", Play.Ui());
        Assert.Contains(Challenge + "/Step1/Next [Button, disabled]", Play.Ui());

        Play.Do("click " + Challenge + "/Step1/Date", "click " + Challenge + "/Step1/Date/Dropdown List/Item 2: In 6 days");
        // The topic of the day follows the chosen date.
        Assert.Equal("MEAT LOVERS' DAY", Play.Text(Challenge + "/Step1/Topic/Text"));
        Play.Do("click " + Challenge + "/Step1/Dishes/Dish1", "click " + Challenge + "/Step1/DishBox1/Hamburguesa");
        Assert.Equal("Burger", Play.Text(Challenge + "/Step1/Dishes/Dish1/Name"));
        Assert.Equal("Easy", Play.Text(Challenge + "/Step1/Patience/Difficulty"));
        Play.Do("click " + Challenge + "/Step1/Water", "click " + Challenge + "/Step1/WaterBox/Water", "click " + Challenge + "/Step1/Record");
        // Choosing water raises the difficulty from Easy to Medium, stored below as Dificultad 1.
        Assert.Equal("Medium", Play.Text(Challenge + "/Step1/Patience/Difficulty"));
        Assert.Equal("Record a video ($200)", Play.Text(Challenge + "/Step1/Record/Text"));

        Play.Do("click " + Challenge + "/Step1/Next");
        Assert.Equal("Burger", Play.Text(Challenge + "/Step2/Cook1/DishName"));
        Assert.Equal("Marc", Play.Text(Challenge + "/Step2/Cook1/Cook/Name"));
        Play.Do("click " + Challenge + "/Step2/Create", "frames 30");

        Assert.Null(Host.Find(Challenge));
        // 600 less the restaurant ($150) and the recording ($200) leaves 250.
        Assert.Equal(250f, Engine.Get().Money);
        Event challenge = EventDAO.GetEventByDay(6);
        Assert.Equal(29, challenge.Id_event);
        Assert.Equal(1, challenge.Payed);
        Cocina_desafio_data data = DesafioDAO.GetDesafioData(challenge);
        // Places are joined with "_", and an empty place is "x". Platos holds the burger's dish
        // index 0 first.
        Assert.Equal(Engine.Get().youtuber.GetID() + "_x_x", data.Jugadores);
        Assert.Equal("0_x_x", data.Platos);
        Assert.Equal(new long[] { 1, 1, 1, -2 }, new[] { data.Grabar_video, data.Dificultad, data.Tema_del_dia, data.Paciencia_tipo });
        Agendas agenda = new Agendas();
        agenda.FillData(a => a.Id_savegame == Engine.GetSavegame() && (a.Type == (long)YoutubersEnums.AgendaDAORowType.evento || a.Extra_data == "Noconcierto"));
        // The agenda row points to the event by storing its Id as text in Extra_data.
        Assert.Contains(agenda, a => a.Day == 6 && a.Literal == "Cooking challenge at The Corner Diner" && a.Extra_data == challenge.Id.ToString());
        // The reminder's day is fractional, strictly between days 14 and 15.
        Assert.Contains(agenda, a => a.Literal == "You can organise a new cooking challenge" && a.Day > 14 && a.Day < 15);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    const string Closet = "UIController/Screens/UICloset(Clone)";
    const string Counter = "Restaurant/Counter/";

    // A challenge at the first restaurant with a burger and a steak, organised and paid for today (as UIDesafioCocina
    // leaves it), recorded or not; on its time the player dresses at the wardrobe, goes, and the service begins with its
    // first client
    internal static Event ToTheRestaurant(bool record = false)
    {
        // The challenge is organised and its players and dishes are set directly. The dishes 0 and
        // 1 are the burger and the steak that the counter shows.
        Cocina_desafio_data data = DesafioDAO.GetDesafioById(DesafioDAO.OrganizeDesafio(null, 0, record));
        DesafioDAO.UpdateDesafioData(data, new[] { Engine.Get().youtuber.GetID() }, new[] { 0, 1 }, false);
        // The event is dated today and marked paid, so the wardrobe offers to go to it at once.
        Event challenge = Engine.Get().storyFactory.CreateReferenceEvent(EventDAO.EType.Restaurante1, Engine.Get().current_day, "X_X_X", data.Id, true);
        challenge.Payed = 1;
        challenge.Save();
        Play.Until(() => Host.Find(Closet + "/Party") != null);
        Play.Do("frames 30", "click " + Closet + "/Party");
        // This waits for the service to have started and for a client to be waiting, so callers
        // can serve straight away.
        Play.Until(() => DesafioCocina.Instance != null && DesafioCocina.Instance.IsCountingDown && DesafioCocina.Instance.clients.Count > 0);
        return challenge;
    }

    // The dish put together on the counter (the burger or the steak, and toppings), left there the frames given, and
    // served to the client: his reaction
    internal static string Serve(DesafioCocina.Cliente client, int main, IEnumerable<int> toppings, int frames = 0)
    {
        Play.Do("click " + Counter + "Main" + main);
        foreach (int topping in toppings)
        {
            // Negative toppings are skipped, so callers may pass an order's toppings as they
            // stand.
            if (topping >= 0)
            {
                Play.Do("click " + Counter + "Topping" + topping);
            }
        }
        // The client is looked up by their index at the moment of serving, because the list shifts
        // as clients leave.
        Play.Do("frames " + frames, "click Restaurant/Clients/Client" + DesafioCocina.Instance.clients.IndexOf(client));
        return Play.Text(Counter + "Reaction");
    }

    // J55: on the day of a challenge the player goes to the restaurant; clients come with their orders, each served as
    // ordered from the counter pleases, and at the end of the service the score is kept in the challenge (no
    // experience: the cooking story and the social post read it), and the player goes home
    [Fact]
    public void AtTheChallengeTheClientsAreServedAndTheScoreIsKept()
    {
        int exceptions = PlayerLoop.exceptionCount;
        Event challenge = ToTheRestaurant();
        Assert.Equal("CocinaMinigame\n", Play.Do("scene"));
        Assert.Equal("Burger", Play.Text(Counter + "Main0"));
        Assert.Equal("Steak", Play.Text(Counter + "Main1"));
        Assert.Null(Host.Find(Counter + "Main2"));
        DesafioCocina restaurant = DesafioCocina.Instance;
        float exp = Engine.Get().youtuber.data.Main_exp;

        int served = 0;
        while (restaurant.IsCountingDown)
        {
            if (restaurant.clients.Count > 0)
            {
                // Only the first client is served per pass, and 30 frames run between passes until
                // the countdown ends.
                OrderData order = restaurant.clients[0].order;
                if (order.Drink)
                {
                    Play.Do("click " + Counter + "Drink", "click Restaurant/Clients/Client0");
                }
                else
                {
                    Serve(restaurant.clients[0], order.Main, order.Toppings);
                }
                Assert.Equal("Perfect!", Play.Text(Counter + "Reaction"));
                served++;
            }
            Play.Do("frames 30");
        }
        Assert.True(served > 10);
        Assert.Equal("00:00", Play.Text("Restaurant/Time"));
        // The score is shown rounded down, while the challenge keeps it unrounded.
        Assert.Equal(Mathf.FloorToInt(restaurant.score).ToString(), Play.Text("Restaurant/Score"));
        Assert.Equal(restaurant.score, DesafioDAO.GetDesafioData(challenge).Puntuacion);
        Assert.Equal(DesafioDAO.DesafioMark.Genial, DesafioDAO.calculateDesafioMark((int)restaurant.score));
        Assert.Equal(exp, Engine.Get().youtuber.data.Main_exp);

        Play.Until(() => Play.Text("UIController/Popups/PopupBi/Description") == "The event is over: time to go home.");
        Play.Do("frames 40", "click UIController/Popups/PopupBi/OK");
        // The scene name alone is not enough; the loading must also have finished before the event
        // can be read.
        Play.Until(() => Play.Do("scene") == "habitacio_marc_house0\n" && !Game.instance.loading);
        Assert.Equal(1L, DAO.DAOExcel.Event.getByid(challenge.Id).Assisted);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J55: a challenge organised with its recording, left early: back home the channel has the vlog of the event (no
    // cooking video is made without a recipe), made automatically, and the youtuber publishes it from his own menu,
    // after a load too: online, it is seen
    [Fact]
    public void ARecordedChallengeGivesTheChannelItsVlog()
    {
        int exceptions = PlayerLoop.exceptionCount;
        ToTheRestaurant(true);
        // Leaving early asks for confirmation in the global alert.
        Play.Do("click Restaurant/Leave", "frames 40", "click UIController/Popups/GlobalAlert/Accept");
        Play.Until(() => Play.Text("UIController/Popups/PopupBi/Description") == "The event is over: time to go home.");
        Play.Do("frames 40", "click UIController/Popups/PopupBi/OK");
        Play.Until(() => Play.Do("scene") == "habitacio_marc_house0\n" && !Game.instance.loading);

        // saved and loaded again, it still waits for him
        Play.Do("frames 120");
        // Pending popups are answered before saving, so none blocks the pause menu.
        Play.AnswerPopups();
        SaveTests.SaveFromThePauseMenu();
        Play.Do("frames 60", "key Escape", "frames 5", "click UIController/Screens/UIOptions(Clone)/Main/Exit", "frames 5", "click UIController/Screens/UIOptions(Clone)/ExitConfirm/Cancel");
        Assert.True(Host.RunUntilScene(Host.MainMenu, 3000));
        Play.Do("click MainMenu/Main/Continue");
        Assert.True(Host.RunUntilScene("habitacio_marc_house0", 5000));

        // Only a vlog is looked for, since no cooking video is made without a recipe.
        VideoMaker video = Engine.Get().videoMaker.Find(v => v.videoType == VideoMaker.VideoType.Vlog);
        Assert.Equal(VideoMaker.EState.Pending, video.status);
        Assert.Equal(Engine.Get().youtuber.GetID(), video.data.Id_youtuber);
        VideoTests.PublishFromTheYoutubersMenu(video);
        Play.Do("frames 600");
        Assert.True(video.data.Views > 0);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // Without the money for the restaurant the challenge is refused: an alert, no event, the money untouched
    [Fact]
    public void AChallengeThePlayerCantPayForIsRefused()
    {
        Play.Do("click Room/Door", "click UIController/Extra/CircularMenu/Items/Item2", "frames 30");
        Play.Do("click " + Challenge + "/Step1/Date", "click " + Challenge + "/Step1/Date/Dropdown List/Item 1: In 5 days",
                "click " + Challenge + "/Step1/Dishes/Dish1", "click " + Challenge + "/Step1/DishBox1/Pastel",
                "click " + Challenge + "/Step1/Next", "click " + Challenge + "/Step2/Create", "frames 30");

        Assert.Equal("You don't have enough money to book the restaurant", Play.Text("UIController/Popups/GlobalAlert/Title"));
        Assert.Null(Host.Find(Challenge));
        // The restaurant costs 150, and a new game holds only 100, which stays untouched.
        Assert.Equal(100f, Engine.Get().Money);
        Assert.Null(EventDAO.GetEventByDay(5));
    }
}
