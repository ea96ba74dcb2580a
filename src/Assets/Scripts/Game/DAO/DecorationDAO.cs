/*
 * Reads the decoration catalogue and the rows of items the player owns, and filters the catalogue
 * by ownership. OwnedIds collects the owned decoration ids once. GetItemsOwned and
 * GetAllNonSeasonNonOwnedItems then test each catalogue row against that list. AddOwned and
 * SetDecoState write the purchase state.
 */
using UnityEngine;
using System.Collections.Generic;
using DAO;

// The decoration items (Decoration_item) and the ones bought for the house (Decoration_owned).
public class DecorationDAO
{
    // a decoration item by its Id
    public enum TYPE
    {
        None = 0
    }

    public static Decoration_item GetItem(int id)
    {
        return DAOExcel.Decoration_item.getByid(id);
    }

    public static string GetItemName(Decoration_item item)
    {
        // The name is the locale literal "_decoration_" plus the Id; a null item gives an empty
        // string.
        if (item == null)
            return string.Empty;
        return LocaleManager.getLiteral("_decoration_" + item.Id);
    }

    public static Decoration_owneds GetOwned()
    {
        Decoration_owneds owned = new Decoration_owneds();
        owned.FillData(null, (a, b) => a.Id_decoration.CompareTo(b.Id_decoration));
        return owned;
    }

    public static Decoration_items GetItemsOwned()
    {
        List<long> ids = OwnedIds();
        Decoration_items items = new Decoration_items();
        items.FillData(o => ids.Contains(o.Id), (a, b) => a.Id.CompareTo(b.Id));
        return items;
    }

    private static List<long> OwnedIds()
    {
        List<long> ids = new List<long>();
        foreach (Decoration_owned owned in GetOwned())
        {
            ids.Add(owned.Id_decoration);
        }
        return ids;
    }

    /// <summary>
    /// Updates the existing row for this id if there is one, and otherwise saves a new row, so
    /// repeated calls don't add a second row.
    /// </summary>
    public static void AddOwned(TYPE item, StoreDAO.PuchaseState state)
    {
        long id = (long)item;
        Decoration_owneds owned = new Decoration_owneds();
        owned.FillData(o => o.Id_decoration == id, null, 1);
        Decoration_owned row = owned.Count > 0 ? owned[0] : new Decoration_owned();
        row.Id_decoration = id;
        row.Purchasestate = (long)state;
        row.Save();
    }

    /// <summary>
    /// Every row with this id gets the state; if there is no such row, nothing happens.
    /// </summary>
    public static void SetDecoState(int id_decoration, StoreDAO.PuchaseState state)
    {
        Decoration_owneds owned = new Decoration_owneds();
        owned.FillData(o => o.Id_decoration == id_decoration);
        foreach (Decoration_owned row in owned)
        {
            row.Purchasestate = (long)state;
            row.Save();
        }
    }

    public static Decoration_items GetAllNonSeasonNonOwnedItems()
    {
        List<long> ids = OwnedIds();
        Decoration_items items = new Decoration_items();
        // Only Season 0 rows that aren't owned, sorted by Id.
        items.FillData(o => o.Season == 0 && !ids.Contains(o.Id), (a, b) => a.Id.CompareTo(b.Id));
        return items;
    }

    public static Decoration_item GetRandomDecorationItemNotOwned()
    {
        Decoration_items items = GetAllNonSeasonNonOwnedItems();
        if (items.Count == 0)
            return null;
        // Random.Range with ints excludes the maximum, so any index from 0 to Count-1 can come
        // out. Returns null when nothing is left to buy.
        return items[Random.Range(0, items.Count)];
    }
}
