/*
 * Keeps the cloth catalogue in a static cache that is sorted by id and filled on first use. Every
 * lookup filters that cached list. The player's owned clothes are read from storage again on each
 * call, never cached. OwnedIds turns that read into a set of cloth ids, which is used to split the
 * catalogue into owned and not-owned items and to stop duplicate purchases. An equipped piece is
 * matched first by its cloth id and then by its attributes. Items with no store icon stand for
 * wearing nothing, and addEmptyIfNeed grants those to the player.
 */
using UnityEngine;
using System.Collections.Generic;
using DAO;

// The cloth items (Cloth_item) and the ones the player owns (Cloth_owned).
public class ClothDAO
{
    // Cloth_item.Dresscode
    public enum Dresscode
    {
        undefined = 0,
        Informal = 1,
        Formal = 2,
        Disfraz = 3,
        Deporte = 4,
        Arco_iris = 5
    }

    // Cloth_item.Dresscode_color
    public enum DresscodeColor
    {
        Undefined = 0,
        Blanco = 1,
        Negro = 2,
        Rojo = 3,
        Verde = 4,
        Chef = 5,
        Rockstar = 6,
        Gotico_1 = 7,
        Gotico_2 = 8,
        Gotico_3 = 9,
        Karate_blanco = 10,
        Karate_blanco_negro = 11,
        Karate_amarillo = 12,
        Karate_rojo = 13,
        Karate_negro = 14,
        Superhero_spiderman = 15,
        Superhero_maravilla = 16,
        Superhero_increible = 17,
        Superhero_greenlantern = 18,
        Superhero_cuadros = 19,
        Superhero_antman = 20
    }

    /// <summary>
    /// Filled once by GetAll and not reset anywhere here, so every later lookup reuses the same
    /// item objects.
    /// </summary>
    private static Cloth_items all = null;

    public static Cloth_items GetAll()
    {
        if (all == null)
        {
            all = new Cloth_items();
            // The comparer sorts the catalogue by ascending id, so each Find below returns the
            // lowest-id match.
            all.FillData(null, (a, b) => a.Id.CompareTo(b.Id));
        }
        return all;
    }

    // an item that is no cloth at all: the "nothing" of a hat, glasses ...
    private static bool IsEmpty(Cloth_item item)
    {
        // Items with a null or empty icon path, or the bare "store_" prefix, count as empty.
        return string.IsNullOrEmpty(item.Store_icon_path) || item.Store_icon_path == "store_";
    }

    public static Cloth_items GetCloth(CustomizerDAO.ClothType type)
    {
        Cloth_items items = new Cloth_items();
        // Returns a new container, so callers can add or remove entries without changing the
        // cache, but the items in it are the cached objects.
        items.AddRange(GetAll().FindAll(c => c.Type == (long)type));
        return items;
    }

    // the items of a type and sex that suit a dress code and colour (0 or less: any)
    public static List<Cloth_item> GetCloth(CustomizerDAO.ClothType type, int dresscode, int dresscode_color, int sex)
    {
        // Sex must always match exactly. For example, dresscode 2 (Formal) matches items with
        // Dresscode 2 or 5, because Arco_iris suits any dress code. A dresscode_color of 0 accepts
        // every colour.
        return GetAll().FindAll(c => c.Type == (long)type && c.Sex == sex &&
            (dresscode <= 0 || c.Dresscode == dresscode || c.Dresscode == (long)Dresscode.Arco_iris) &&
            (dresscode_color <= 0 || c.Dresscode_color == dresscode_color));
    }

    public static Cloth_item GetClothByPiece(Avatar_piece piece, int sex)
    {
        if (piece == null)
            return null;

        // A positive cloth id wins. If that id is not in the catalogue, the lookup falls through
        // to the attribute match.
        if (piece.Id_cloth > 0)
        {
            Cloth_item byId = GetAll().Find(c => c.Id == piece.Id_cloth);
            if (byId != null)
                return byId;
        }
        // The piece's Enum_type is compared with the item's Type and its Type with the item's
        // Model. If several items match, the lowest id is returned, and null if none do.
        return GetAll().Find(c => c.Type == piece.Enum_type && c.Sex == sex && c.Model == piece.Type &&
            c.Variation == piece.Variation && c.Color == piece.Color);
    }

    public static Cloth_owneds GetOwned()
    {
        Cloth_owneds owned = new Cloth_owneds();
        // This is read anew on each call and sorted by cloth id.
        owned.FillData(null, (a, b) => a.Id_cloth.CompareTo(b.Id_cloth));
        return owned;
    }

    /// <summary>
    /// A set gives constant-time Contains checks. Callers build it once before filtering the whole
    /// catalogue.
    /// </summary>
    private static HashSet<long> OwnedIds()
    {
        HashSet<long> ids = new HashSet<long>();
        foreach (Cloth_owned owned in GetOwned())
        {
            ids.Add(owned.Id_cloth);
        }
        return ids;
    }

    public static void AddPurchaseCloth(int id_cloth)
    {
        // If this id is already owned, nothing is saved, so buying twice leaves one row.
        if (OwnedIds().Contains(id_cloth))
            return;

        Cloth_owned owned = new Cloth_owned();
        owned.Id_cloth = id_cloth;
        owned.Save();
    }

    // the player owns the "nothing" of every type, so he can take a piece off
    public static void addEmptyIfNeed(int sex)
    {
        // The set is taken once before the loop. AddPurchaseCloth checks against a fresh read of
        // its own, so each empty item is added only once.
        HashSet<long> owned = OwnedIds();
        foreach (Cloth_item item in GetAll())
        {
            if (item.Sex == sex && IsEmpty(item) && !owned.Contains(item.Id))
            {
                AddPurchaseCloth((int)item.Id);
            }
        }
    }

    // what the youtuber wears
    public static Cloth_item[] GetClothEquipped(YoutuberController youtuber)
    {
        List<Cloth_item> equipped = new List<Cloth_item>();
        // With no youtuber or no avatar, the method returns an empty array, not null.
        if (youtuber == null || youtuber.avatar == null)
            return equipped.ToArray();

        foreach (Avatar_piece piece in youtuber.avatar.pieces)
        {
            // Pieces with no matching catalogue item are dropped, so the array can be shorter than
            // the avatar's piece list.
            Cloth_item item = GetClothByPiece(piece, (int)youtuber.avatar.sex);
            if (item != null)
                equipped.Add(item);
        }
        return equipped.ToArray();
    }

    public static Cloth_items GetClothPurchased(CustomizerDAO.ClothType type, bool include_empty, int sex, int id_savegame)
    {
        HashSet<long> owned = OwnedIds();
        Cloth_items items = new Cloth_items();
        // With include_empty false, owned empty items are left out, so only real garments are
        // listed.
        items.AddRange(GetAll().FindAll(c => c.Type == (long)type && c.Sex == sex && owned.Contains(c.Id) && (include_empty || !IsEmpty(c))));
        return items;
    }

    public static Cloth_items GetAllNotOwnedNonSeason(long sex)
    {
        HashSet<long> owned = OwnedIds();
        Cloth_items items = new Cloth_items();
        // Only items with Season 0 are kept. Empty items and owned items are excluded, which makes
        // this the pool for random gifts.
        items.AddRange(GetAll().FindAll(c => c.Sex == sex && c.Season == 0 && !IsEmpty(c) && !owned.Contains(c.Id)));
        return items;
    }

    public static Cloth_item GetRandomClothItemNotOwned(long sex)
    {
        Cloth_items items = GetAllNotOwnedNonSeason(sex);
        if (items.Count == 0)
            return null;
        // Unity's integer Random.Range excludes its maximum, so the index runs from 0 to Count-1.
        // An empty pool returns null.
        return items[Random.Range(0, items.Count)];
    }
}
