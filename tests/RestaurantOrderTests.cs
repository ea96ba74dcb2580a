using System.Collections.Generic;
using Xunit;

// J58: a client's mood judges the cooked order against what was ordered through its Maching rule.
public class RestaurantOrderTests
{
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

        Assert.Equal("perfect", Judge(Cooked(3, false, 2, 1)).Name);
        Assert.Equal("wrongToppings", Judge(Cooked(3, false, 1)).Name);
        Assert.Equal("wrongMain", Judge(Cooked(4, false, 1, 2)).Name);
        Assert.Equal("wrongMain", Judge(Cooked(3, true, 1, 2)).Name);
        Assert.True(moods[3].Matcher.Matches(Cooked(4, false, 5), order));
        Assert.False(moods[3].Matcher.Matches(Cooked(4, false, 1, 2), order));
    }

    [Fact]
    public void PerfectTakesAPlainDishOrAnyDrink()
    {
        Perfect perfect = new Perfect();

        Assert.True(perfect.Matches(Cooked(2, false), Ordered(2, -1)));
        Assert.False(perfect.Matches(Cooked(2, false, 4), Ordered(2, -1)));
        Assert.True(perfect.Matches(new CookedOrderData { Drink = true, Main = 9 }, new OrderData { Drink = true, Main = 1 }));
        Assert.False(perfect.Matches(new CookedOrderData { Drink = true, Overcooked = true }, new OrderData { Drink = true }));
    }

    [Fact]
    public void WrongMainXOrToppingsIsOneFaultOnTheRightMain()
    {
        WrongMainXOrToppings oneFault = new WrongMainXOrToppings();
        OrderData order = Ordered(3, 1, 2);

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
        CookedOrderData drink = new CookedOrderData { Drink = true, Main = 3, Toppings = new List<int> { 1, 2 } };

        Assert.True(new WrongMain().Matches(drink, dish));
        Assert.False(new WrongToppings().Matches(drink, dish));
        Assert.True(new WrongMainAndToppings().Matches(Cooked(3, true, 1), dish));
        Assert.False(new WrongMainAndToppings().Matches(Cooked(3, false, 1), dish));
    }
}
