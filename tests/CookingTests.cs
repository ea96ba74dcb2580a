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
    const string Book = "UIController/Screens/UIRecetario(Clone)";

    public CookingTests()
    {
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
        Assert.Equal(3, Array.FindAll(item.recetaRate, star => star.color.a == 1f).Length);
        Assert.Equal(new[] { "ingrediente_3", "ingrediente_1" }, new[] { item.ingredientIcon[0].sprite.name, item.ingredientIcon[1].sprite.name });
        Assert.False(item.ingredientActive[2].activeSelf);
        Assert.False(item.ingredientActive[3].activeSelf);

        Play.Do("click " + Book + "/Next", "frames 5");
        Assert.Equal("Veggies", Play.Text(Book + "/Filter"));
        Assert.Null(Host.Find(Book + "/Recipes/Item(Clone)"));
        Assert.Equal("You have no recipes of this gastronomy yet", Play.Text(Book + "/NoRecipes"));

        Play.Do("click " + Book + "/Next", "frames 5");
        Assert.Equal("You need the course of this gastronomy", Play.Text(Book + "/Course"));
        Assert.Null(Play.Text(Book + "/NoRecipes"));

        Play.Do("click " + Book + "/Close", "frames 30");
        Assert.Null(Host.Find(Book));
        Assert.False(Engine.Get().game_paused);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }
}
