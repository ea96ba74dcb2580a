/*
 * Drives the cooking challenge's restaurant through the game loop and checks the client moods'
 * matching rules on their own. The first two tests start a seeded cooking game with the channel
 * marked bought, reach the restaurant, serve clients through CookingTests.Serve or counter clicks,
 * and assert the reaction text and the score. The rest build orders with Ordered and Cooked and
 * ask each matcher whether it takes a cooked order against an ordered one.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// J58: a client's mood judges the cooked order against what was ordered through its Maching rule.
public class RestaurantOrderTests
{
    // J58 at the restaurant of a cooking challenge: each dish served from the counter is judged by the client's mood
    // (a dish as ordered, with a topping too many, left to overcook, the other dish, the other dish with a topping too
    // many) and only the good ones score; Leave, once confirmed, takes the player home with the score kept
    [Fact]
    public void AtTheRestaurantEachDishServedIsJudgedByTheClientsMood()
    {
        using (Premium.Bought(Purchaser.kProductIDNonConsumableCooking))
        {
            Play.Seed(58);
            Play.NewGame("Cooking");
            // The player loop's exception count is taken here, so the last assertion fails if any
            // exception was raised during the test.
            int exceptions = PlayerLoop.exceptionCount;
            DAO.Event challenge = CookingTests.ToTheRestaurant();
            DesafioCocina restaurant = DesafioCocina.Instance;

            // a client of a dish who has just come in, with what he ordered and a topping he did not
            DesafioCocina.Cliente Next(out List<int> extra)
            {
                // A client whose waited time is under 10 has just come in. Drink clients are
                // skipped because this helper serves dishes.
                Play.Until(() => restaurant.clients.Exists(c => !c.order.Drink && c.waited < 10f));
                DesafioCocina.Cliente client = restaurant.clients.Find(c => !c.order.Drink && c.waited < 10f);
                extra = new List<int>(client.order.Toppings);
                // The extra topping is the first of 0 to 3 that was not ordered. For example,
                // toppings {1, 2} give extra {1, 2, 0}.
                extra.Add(new List<int> { 0, 1, 2, 3 }.Find(t => !client.order.Toppings.Contains(t)));
                return client;
            }

            List<int> more;
            DesafioCocina.Cliente next = Next(out more);
            Assert.Equal("Perfect!", CookingTests.Serve(next, next.order.Main, next.order.Toppings));
            // The score is kept after each scoring serve, so the next assertion can check that it
            // grew.
            float score = restaurant.score;
            Assert.True(score > 0f);
            next = Next(out more);
            Assert.Equal("Wrong toppings", CookingTests.Serve(next, next.order.Main, more));
            Assert.True(restaurant.score > score);
            score = restaurant.score;
            next = Next(out more);
            Assert.Equal("Not quite", CookingTests.Serve(next, next.order.Main, next.order.Toppings, 630));
            Assert.True(restaurant.score > score);
            score = restaurant.score;
            next = Next(out more);
            // The other dish is found as 1 - Main, so a main of 1 is served as 0. This relies on
            // dish mains being 0 or 1.
            Assert.Equal("Wrong dish", CookingTests.Serve(next, 1 - next.order.Main, next.order.Toppings));
            next = Next(out more);
            Assert.Equal("All wrong", CookingTests.Serve(next, 1 - next.order.Main, more));
            // Wrong dish and All wrong both leave the score where the overcooked serve left it.
            Assert.Equal(score, restaurant.score);
            // The HUD shows the score floored. For example, 37.8 shows as "37".
            Assert.Equal(Mathf.FloorToInt(score).ToString(), Play.Text("Restaurant/Score"));

            Play.Do("click Restaurant/Leave", "frames 40");
            Assert.Equal("Leave the event now?", Play.Text("UIController/Popups/GlobalAlert/Title"));
            Play.Do("click UIController/Popups/GlobalAlert/Accept");
            Assert.False(restaurant.IsCountingDown);
            // The score is stored on the challenge's own data, under Puntuacion.
            Assert.Equal(score, DesafioDAO.GetDesafioData(challenge).Puntuacion);
            Play.Until(() => Play.Text("UIController/Popups/PopupBi/Description") == "The event is over: time to go home.");
            Play.Do("frames 40", "click UIController/Popups/PopupBi/OK");
            // Play.Do("scene") returns the scene name with a trailing newline. Waiting for loading
            // to end as well keeps the exception check from running mid-load.
            Play.Until(() => Play.Do("scene") == "habitacio_marc_house0\n" && !Game.instance.loading);
            Assert.Equal(exceptions, PlayerLoop.exceptionCount);
        }
    }

    // J58: a drink is no dish: a plain burger served to a client of a drink, or a drink to a client of a plain burger,
    // is all wrong and scores nothing
    [Fact]
    public void ADrinkAndAPlainBurgerAreNotTakenForEachOther()
    {
        using (Premium.Bought(Purchaser.kProductIDNonConsumableCooking))
        {
            Play.Seed(58);
            Play.NewGame("Cooking");
            CookingTests.ToTheRestaurant();
            DesafioCocina restaurant = DesafioCocina.Instance;

            Play.Until(() => restaurant.clients.Exists(c => c.order.Drink));
            Assert.Equal("All wrong", CookingTests.Serve(restaurant.clients.Find(c => c.order.Drink), 0, new int[0]));
            // A plain burger is a dish with main 0 whose first topping is -1, the mark for no
            // topping.
            Play.Until(() => restaurant.clients.Exists(c => !c.order.Drink && c.order.Main == 0 && c.order.Toppings[0] == -1));
            // The client's index in the list is also the number in its seat's object name.
            int seat = restaurant.clients.FindIndex(c => !c.order.Drink && c.order.Main == 0 && c.order.Toppings[0] == -1);
            Assert.Equal("Burger", Play.Text("Restaurant/Clients/Client" + seat));
            Play.Do("click Restaurant/Counter/Drink", "click Restaurant/Clients/Client" + seat);
            Assert.Equal("All wrong", Play.Text("Restaurant/Counter/Reaction"));
            Assert.Equal(0f, restaurant.score);
        }
    }

    static OrderData Ordered(int main, params int[] toppings)
    {
        return new OrderData { Main = main, Toppings = new List<int>(toppings) };
    }

    static CookedOrderData Cooked(int main, bool overcooked, params int[] toppings)
    {
        return new CookedOrderData { Main = main, Overcooked = overcooked, Toppings = new List<int>(toppings) };
    }

    [Fact]
    public void EachMoodJudgesTheServedOrderByItsRule()
    {
        // Judge returns the first mood whose matcher matches, so this order decides between rules
        // that overlap.
        List<ClientMood> moods = new List<ClientMood>
        {
            new ClientMood("perfect", 10f, 2f, true, new Perfect(), 0),
            new ClientMood("wrongToppings", 8f, 1f, false, new WrongToppings(), 1),
            new ClientMood("wrongMain", 5f, 0.5f, false, new WrongMain(), 2),
            new ClientMood("wrongBoth", 2f, 0f, false, new WrongMainAndToppings(), 3)
        };
        OrderData order = Ordered(3, 1, 2);

        ClientMood Judge(CookedOrderData cooked)
        {
            return moods.Find(m => m.Matcher.Matches(cooked, order));
        }

        // The toppings are served in the other order and are still perfect, so topping order is
        // ignored.
        Assert.Equal("perfect", Judge(Cooked(3, false, 2, 1)).Name);
        Assert.Equal("wrongToppings", Judge(Cooked(3, false, 1)).Name);
        Assert.Equal("wrongMain", Judge(Cooked(4, false, 1, 2)).Name);
        // An overcooked dish with the right main and toppings is judged wrongMain, not perfect.
        Assert.Equal("wrongMain", Judge(Cooked(3, true, 1, 2)).Name);
        // The matcher is called directly here, because Judge would stop at an earlier mood.
        Assert.True(moods[3].Matcher.Matches(Cooked(4, false, 5), order));
        // A wrong main with the right toppings is not wrong in both.
        Assert.False(moods[3].Matcher.Matches(Cooked(4, false, 1, 2), order));
    }

    [Fact]
    public void PerfectTakesAPlainDishOrAnyDrink()
    {
        Perfect perfect = new Perfect();

        // An empty topping list matches an order of [-1]. An added topping breaks the match.
        Assert.True(perfect.Matches(Cooked(2, false), Ordered(2, -1)));
        Assert.False(perfect.Matches(Cooked(2, false, 4), Ordered(2, -1)));
        // Drinks match whatever their mains, 9 against 1, as long as the drink is not overcooked.
        Assert.True(perfect.Matches(new CookedOrderData { Drink = true, Main = 9 }, new OrderData { Drink = true, Main = 1 }));
        Assert.False(perfect.Matches(new CookedOrderData { Drink = true, Overcooked = true }, new OrderData { Drink = true }));
    }

    [Fact]
    public void WrongMainXOrToppingsIsOneFaultOnTheRightMain()
    {
        WrongMainXOrToppings oneFault = new WrongMainXOrToppings();
        OrderData order = Ordered(3, 1, 2);

        // Exactly one fault on the right main is taken: overcooked or wrong toppings. Both faults,
        // no fault, or a wrong main are not taken.
        Assert.True(oneFault.Matches(Cooked(3, true, 1, 2), order));
        Assert.True(oneFault.Matches(Cooked(3, false, 1), order));
        Assert.False(oneFault.Matches(Cooked(3, true, 1), order));
        Assert.False(oneFault.Matches(Cooked(3, false, 1, 2), order));
        Assert.False(oneFault.Matches(Cooked(4, false, 1), order));
    }

    [Fact]
    public void ADrinkForADishIsAWrongMainAndAnOvercookedMainWithWrongToppingsIsWrongInBoth()
    {
        OrderData dish = Ordered(3, 1, 2);
        // The drink carries the dish's own main and toppings, so only its being a drink differs
        // from the order.
        CookedOrderData drink = new CookedOrderData { Drink = true, Main = 3, Toppings = new List<int> { 1, 2 } };

        Assert.True(new WrongMain().Matches(drink, dish));
        Assert.False(new WrongToppings().Matches(drink, dish));
        // Overcooking plus a missing topping counts as wrong in both. The missing topping alone
        // does not.
        Assert.True(new WrongMainAndToppings().Matches(Cooked(3, true, 1), dish));
        Assert.False(new WrongMainAndToppings().Matches(Cooked(3, false, 1), dish));
    }
}
