/*
 * Reads food definitions and the fridge's stock, kept as one Food_owned row per food holding a
 * quantity. GetFood turns a TYPE value into its Food_data row, and GetOwned and getNumOwned go
 * through it to reach the stock row; an endless food gets a zero-quantity row created the first
 * time it is looked up. The shop list keeps the foods that run out whose Season is 0 (any season)
 * or the current one, and a purchase adds to the existing row up to max_quantity.
 */
using UnityEngine;
using System.Collections.Generic;
using DAO;

// The food (Food_data) and what the fridge holds (Food_owned, a row per food with its quantity).
public class FoodDAO
{
    /// <summary>
    /// Upper bound on a row's Quantity after a purchase; anything bought beyond it is dropped.
    /// </summary>
    private const int max_quantity = 10;

    public static Food_data GetFood(FoodData.TYPE type)
    {
        Food_datas foods = new Food_datas();
        foods.FillData(o => o.Type == (long)type, (a, b) => a.Id.CompareTo(b.Id), 1);
        return foods.Count > 0 ? foods[0] : null;
    }

    public static Sprite GetFoodSprite(Food_data food)
    {
        if (food == null)
            return null;
        // The path comes from the lowercased enum name, so a Type of 1 loads "Food/food_pizza".
        return Resources.Load<Sprite>("Food/food_" + ((FoodData.TYPE)(int)food.Type).ToString().ToLower());
    }

    // the food that never runs out (water ...)
    public static List<Food_data> GetEndlessFoods()
    {
        Food_datas foods = new Food_datas();
        foods.FillData(o => o.Endless == 1, (a, b) => a.Id.CompareTo(b.Id));
        return foods;
    }

    // what the shop sells: the food that runs out, and the season's
    public static Food_datas GetStoreFoods()
    {
        long season = (long)SeasonCustomizer.GetCurrentSeason();
        Food_datas foods = new Food_datas();
        foods.FillData(o => o.Endless == 0 && (o.Season == 0 || o.Season == season), (a, b) => a.Id.CompareTo(b.Id));
        return foods;
    }

    public static Food_owneds GetOwneds()
    {
        Food_owneds owned = new Food_owneds();
        owned.FillData(null, (a, b) => a.Id_food.CompareTo(b.Id_food));
        return owned;
    }

    // the fridge's row of a kind of food; the endless ones always have one
    public static Food_owned GetOwned(FoodData.TYPE type)
    {
        Food_data food = GetFood(type);
        if (food == null)
            return null;

        Food_owneds owned = new Food_owneds();
        owned.FillData(o => o.Id_food == food.Id, null, 1);
        if (owned.Count > 0)
            return owned[0];

        // A food that runs out with no row yet gives null, which getNumOwned reports as 0; an
        // endless food instead gets a row saved with Quantity 0, so later lookups find it.
        if (food.Endless == 1)
        {
            Food_owned endless = new Food_owned();
            endless.Id_food = food.Id;
            endless.Quantity = 0;
            endless.Save();
            return endless;
        }
        return null;
    }

    public static long getNumOwned(int type)
    {
        Food_owned owned = GetOwned((FoodData.TYPE)type);
        return owned != null ? owned.Quantity : 0;
    }

    // the food the player can eat now
    public static Food_datas GetOwnedFoods()
    {
        List<long> ids = new List<long>();
        // Only rows with a positive Quantity count, so a food whose stock fell to 0 drops out; an
        // empty fridge gives an empty list.
        foreach (Food_owned owned in GetOwneds())
        {
            if (owned.Quantity > 0)
                ids.Add(owned.Id_food);
        }
        Food_datas foods = new Food_datas();
        foods.FillData(o => ids.Contains(o.Id), (a, b) => a.Id.CompareTo(b.Id));
        return foods;
    }

    public static void AddPurchaseFood(Food_data food, int amount)
    {
        if (food == null)
            return;

        Food_owneds owned = new Food_owneds();
        owned.FillData(o => o.Id_food == food.Id, null, 1);
        Food_owned row = owned.Count > 0 ? owned[0] : new Food_owned();
        row.Id_food = food.Id;
        // Example: holding 8 and buying 5 gives Min(10, 13) = 10, so 3 are lost.
        row.Quantity = System.Math.Min(max_quantity, row.Quantity + amount);
        row.Save();
    }
}
