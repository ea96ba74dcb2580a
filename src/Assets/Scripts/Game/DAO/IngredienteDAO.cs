/*
 * Handles cooking ingredients: their data rows, quality colours, the pantry and what the shop
 * sells. The pantry stores one Cocina_ingrediente_owned row per unit, so buying saves rows and
 * using deletes them, and initializeIngredientSlots groups those units into UI slots. The shop
 * offers the ingredients whose quality is unlocked at the youtuber's level, and
 * checkNewActiveStoreIngredients compares that count with the level below to raise a notification.
 * A company present adds one full slot of one of that company's ingredients, or of any ingredient
 * if the company has none.
 */
using System.Collections.Generic;
using UnityEngine;
using DAO;

public class IngredienteDAO
{
    //Colores de la calidad de un ingrediente (Calidad 0 comun, 1 raro, 2 epico), los del recetario
    static Color32 qualityCommonColor = new Color32(30, 255, 0, 255);
    static Color32 qualityRareColor = new Color32(0, 112, 255, 255);
    static Color32 qualityEpicColor = new Color32(163, 53, 238, 255);

    //Nivel del youtuber a partir del cual la tienda vende cada calidad
    static int[] quality_unlock_level = new int[] { 1, 5, 10, 15 };

    public static Cocina_ingrediente_data getById(long id)
    {
        Rows<Cocina_ingrediente_data> list = new Rows<Cocina_ingrediente_data>();
        list.FillData(o => o.Id == id, null, 1);
        return list.Count > 0 ? list[0] : null;
    }

    public static string GetIngredientName(Cocina_ingrediente_data ingredient)
    {
        return LocaleManager.getLiteral("cook_ingredient_" + ingredient.Id);
    }

    public static Sprite getIngredientIcon(long id)
    {
        return Resources.Load<Sprite>("GUI2.0/Cocina/Ingredientes/ingrediente_" + id);
    }

    public static Color getIngredientQualityColor(Cocina_ingrediente_data ingredient)
    {
        // Calidad 2 or higher is epic and exactly 1 is rare; any other value, negative included,
        // falls to common.
        if (ingredient.Calidad >= 2)
        {
            return qualityEpicColor;
        }
        if (ingredient.Calidad == 1)
        {
            return qualityRareColor;
        }
        return qualityCommonColor;
    }

    //Cada fila de la despensa es una unidad de un ingrediente
    public static List<Cocina_ingrediente_owned> getOwnedIngredients()
    {
        Rows<Cocina_ingrediente_owned> list = new Rows<Cocina_ingrediente_owned>();
        list.FillData(null, (x, y) => x.Id_ingrediente.CompareTo(y.Id_ingrediente));
        return list;
    }

    public static void PurchaseIngredient(int id, int amount)
    {
        // A zero or negative amount saves no rows.
        for (int i = 0; i < amount; i++)
        {
            Cocina_ingrediente_owned owned = new Cocina_ingrediente_owned();
            owned.Id_ingrediente = id;
            owned.Save();
        }
    }

    public static void RemoveOwnedIngredientAmount(int id, int amount)
    {
        if (amount <= 0)
        {
            return;
        }
        Rows<Cocina_ingrediente_owned> list = new Rows<Cocina_ingrediente_owned>();
        // Each unit is its own row, so removing a number of units deletes that many rows of the
        // ingredient; the check above keeps a non-positive amount from reaching the query.
        list.FillData(o => o.Id_ingrediente == id, null, amount);
        foreach (Cocina_ingrediente_owned owned in list)
        {
            owned.Delete();
        }
    }

    //Rellena los huecos de la despensa: cada hueco guarda hasta Cantidad_por_slot unidades de un ingrediente
    public static List<GameObject> initializeIngredientSlots(List<GameObject> slotList, UIDespensa despensa)
    {
        List<Cocina_ingrediente_owned> owned = getOwnedIngredients();
        int slot = 0;
        int index = 0;
        // Units come sorted by ingredient id, so units of one ingredient sit together and the
        // inner loop takes up to perSlot of them. Example: 5 units of one ingredient with
        // Cantidad_por_slot 2 fill slots of 2, 2 and 1. Once the slots run out, the remaining
        // units are not shown.
        while (index < owned.Count && slot < slotList.Count)
        {
            Cocina_ingrediente_data data = getById(owned[index].Id_ingrediente);
            // The floor of 1 matters: with 0 the inner loop would take nothing, index would never
            // move and the outer loop would not end.
            int perSlot = data != null ? Mathf.Max(1, (int)data.Cantidad_por_slot) : 1;
            int amount = 0;
            Cocina_ingrediente_owned first = owned[index];
            while (index < owned.Count && owned[index].Id_ingrediente == first.Id_ingrediente && amount < perSlot)
            {
                amount++;
                index++;
            }
            InitSlot(slotList[slot], despensa).Init(first, amount);
            slot++;
        }
        // Every slot left over is shown as empty, so a slot does not keep stale contents.
        for (; slot < slotList.Count; slot++)
        {
            InitSlot(slotList[slot], despensa).InitEmpty();
        }
        return slotList;
    }

    /// <summary>
    /// Expects each slot to carry a UIStoreOfFoodItem; the pantry is wired only into a drag handler
    /// of the pantry kind.
    /// </summary>
    static UIStoreOfFoodItem InitSlot(GameObject slot, UIDespensa despensa)
    {
        UIStoreOfFoodItem item = slot.GetComponent<UIStoreOfFoodItem>();
        UIDragHandlerDespensa drag = item.dragHandler as UIDragHandlerDespensa;
        if (drag != null)
        {
            drag.uiDespensa = despensa;
        }
        return item;
    }

    //Ingredientes que la tienda vende al nivel del youtuber
    public static List<Cocina_ingrediente_data> GetStoreIngredients(int level)
    {
        Rows<Cocina_ingrediente_data> list = new Rows<Cocina_ingrediente_data>();
        // Calidad indexes the unlock table, and a quality past the table's end is never sold.
        // Example: at level 5 qualities 0 and 1 are sold (1 <= 5 and 5 <= 5), but 2 is not (10 >
        // 5).
        list.FillData(o => o.Calidad < quality_unlock_level.Length && quality_unlock_level[o.Calidad] <= level);
        return list;
    }

    //Al subir de nivel avisa de los ingredientes que la tienda empieza a vender
    public static void checkNewActiveStoreIngredients()
    {
        int level = Engine.Get().youtuber.mainLevel;
        // Checking the level below finds what this level added. Example: reaching level 10 unlocks
        // quality 2, so the count grows and a notification is raised; a level that unlocks nothing
        // returns here.
        int before = GetStoreIngredients(level - 1).Count;
        int now = GetStoreIngredients(level).Count;
        if (now <= before)
        {
            return;
        }
        UINotification.Data data = new UINotification.Data(UINotification.EType.NEWS);
        data.title = LocaleManager.getLiteral("cook_new_ingredients_title");
        data.des = LocaleManager.getLiteral("cook_new_ingredients_desc", "num", (now - before).ToString());
        data.waitTime = 0;
        data.on_top = false;
        data.color = UINotification.eventcolor.yellow;
        // Tapping the notification closes the screens and queues a shop action for the first
        // player, with the store set to open on ingredients.
        data.callback = (UINotificationBox box) =>
        {
            UIController.instance.HideAllScreens();
            UIWebShopScreen.directOpenStore = UIWebShopScreen.StoreType.Ingredients;
            Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Shop, Game.instance.player[0]));
            box.HideNotification();
        };
        UIController.instance.uiNotificationsManager.EnqueueNotification(data);
    }

    //La empresa regala un hueco lleno de uno de sus ingredientes
    public static void sendCompanyPresentIngredient(int idCompany)
    {
        Rows<Cocina_ingrediente_data> list = new Rows<Cocina_ingrediente_data>();
        list.FillData(o => o.Id_companyia == idCompany);
        // When the company has no ingredients, any ingredient is used; if there are none at all,
        // nothing is given and the present is not collected.
        if (list.Count == 0)
        {
            list.FillData();
        }
        if (list.Count == 0)
        {
            return;
        }
        Cocina_ingrediente_data ingredient = list[MathFuncs.RandomRange(0, list.Count)];
        // The amount is the ingredient's Cantidad_por_slot, so the present fills one slot; a value
        // of 0 adds nothing.
        PurchaseIngredient((int)ingredient.Id, (int)ingredient.Cantidad_por_slot);
        CompanyDAO.CollectCompanyPresent(idCompany);
    }
}
