/*
 * Tracks the player's technology items per savegame as Technology_owned rows, one per bought copy,
 * each tied to a working station by Id_group. AddPurchaseTech creates rows either on their way or
 * already put away, and SetTechOwnedState later moves arrived items to put away. SetActive keeps
 * at most one item of each model in use per station by putting the others away, and
 * SetHighestModelLevelActive and the Mom functions go through it. The query methods read rows
 * through Owneds, which limits them to the current savegame and sorts them by Id, so "first"
 * always means lowest Id.
 */
using UnityEngine;
using System.Collections.Generic;
using DAO;

// The technology items (Technology_item) and the player's (Technology_owned, by working station: Id_group).
// Technology_owned.Active: -1 bought and on its way, 0 owned and put away, 1 in use, 2 taken by Mom.
public class TechnologyDAO
{
    // Technology_item.Model
    public enum EMODEL
    {
        PC = 0,
        MOBILE = 9
    }

    // Technology_item.Model_level of the mobiles
    public enum EMobiles
    {
        Nokia = 0,
        Blackberry = 1,
        Iphone = 2,
        Samsung = 3
    }

    private const long ON_ITS_WAY = -1;
    private const long PUT_AWAY = 0;
    private const long IN_USE = 1;
    private const long WITH_MOM = 2;

    public static Technology_item GetTechById(int id)
    {
        return DAOExcel.Technology_item.getByid(id);
    }

    public static string GetItemName(Technology_item item)
    {
        if (item == null)
            return string.Empty;
        string path = item.Image_path ?? string.Empty;
        // The localisation key is the last segment of Image_path: "GUI/Tech/monitor_1" gives
        // "monitor_1". A path without '/' is used whole, and a null path gives an empty key.
        return LocaleManager.getLiteral(path.Substring(path.LastIndexOf('/') + 1));
    }

    public static Sprite GetItemSprite(Technology_item item)
    {
        if (item == null)
            return null;
        return Resources.Load<Sprite>(item.Image_path);
    }

    public static float GetTechPrice(Technology_item item)
    {
        float perk = 0;
        if (Engine.Get() != null && Engine.Get().lifeObjectives != null)
        {
            perk = Engine.Get().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.ShopPrices);
        }
        // The perk acts as a fraction of the price: 0.1 turns 100 into 110. Without an engine or
        // life objectives the plain price is returned.
        return item.Price * (1f + perk);
    }

    private static Technology_owneds Owneds(System.Predicate<Technology_owned> where)
    {
        long savegame = Engine.GetSavegame();
        Technology_owneds owned = new Technology_owneds();
        // A null filter keeps every row of the savegame.
        owned.FillData(o => o.Id_savegame == savegame && (where == null || where(o)), (a, b) => a.Id.CompareTo(b.Id));
        return owned;
    }

    private static long ModelOf(long id_technology)
    {
        Technology_item item = DAOExcel.Technology_item.getByid(id_technology);
        // -1 when the item id is unknown, so the row matches no model comparison.
        return item != null ? item.Model : -1;
    }

    // everything bought and arrived
    public static Technology_owneds GetAllOwneds()
    {
        // Active >= PUT_AWAY also includes items taken by Mom.
        return Owneds(o => o.Active >= PUT_AWAY);
    }

    public static Technology_owned AddPurchaseTech(Technology_item item, int group, bool instant)
    {
        if (item == null)
            return null;

        Technology_owned owned = new Technology_owned();
        owned.Id_savegame = Engine.GetSavegame();
        owned.Id_technology = item.Id;
        owned.Id_group = group;
        // A non-instant purchase stays on its way until SetTechOwnedState receives Purchased. An
        // instant one is put away and then put straight into use below, which takes the station's
        // in-use item of the same model out of use.
        owned.Active = instant ? PUT_AWAY : ON_ITS_WAY;
        owned.Last_config_selected = 0;
        owned.Num_reparations = 0;
        owned.Remaining_lifetime = item.Life_time;
        owned.Save();

        if (instant)
        {
            SetActive(item, group);
        }
        return owned;
    }

    // a working station with the first model of every part
    public static void AddPurchaseBasicPC(int group)
    {
        foreach (TechonolgyItem.TYPE part in TechonolgyItem.pcParts)
        {
            Technology_items items = new Technology_items();
            // For each PC part, the lowest Model_level item is taken, with ties broken by lowest
            // Id. Parts with no item rows are skipped.
            items.FillData(o => o.Model == (long)part, (a, b) => a.Model_level != b.Model_level ? a.Model_level.CompareTo(b.Model_level) : a.Id.CompareTo(b.Id), 1);
            if (items.Count > 0)
            {
                AddPurchaseTech(items[0], group, true);
            }
        }
    }

    public static void SetTechOwnedState(int id_tech, StoreDAO.PuchaseState state, int group)
    {
        Technology_owneds owned = Owneds(o => o.Id_technology == id_tech && o.Id_group == group);
        // Only one waiting copy is moved per call, the one with the lowest Id, and any state other
        // than Purchased leaves it on its way.
        Technology_owned row = owned.Find(o => o.Active == ON_ITS_WAY);
        if (row == null)
            return;

        if (state == StoreDAO.PuchaseState.Purchased)
        {
            row.Active = PUT_AWAY;
            row.Save();
        }
    }

    // the item goes in use and the one of its kind in the station is put away
    public static void SetActive(Technology_item tech, int group)
    {
        if (tech == null)
            return;

        Technology_owneds owned = Owneds(o => o.Id_group == group && (o.Active == PUT_AWAY || o.Active == IN_USE));
        // Prefers a put-away copy of the item. Otherwise it takes one already in use, so calling
        // this on the current item keeps it active. Nothing happens if the station does not own
        // the item.
        Technology_owned chosen = owned.Find(o => o.Id_technology == tech.Id && o.Active == PUT_AWAY) ?? owned.Find(o => o.Id_technology == tech.Id);
        if (chosen == null)
            return;

        foreach (Technology_owned o in owned)
        {
            // Only items of the same model in the same station are displaced; other parts stay in
            // use.
            if (o != chosen && o.Active == IN_USE && ModelOf(o.Id_technology) == tech.Model)
            {
                o.Active = PUT_AWAY;
                o.Save();
            }
        }
        chosen.Active = IN_USE;
        chosen.Save();
    }

    // in every station and kind of item, the best one owned in use
    public static void SetHighestModelLevelActive()
    {
        Technology_owneds owned = Owneds(o => o.Active == PUT_AWAY || o.Active == IN_USE);
        Dictionary<string, Technology_item> best = new Dictionary<string, Technology_item>();
        Dictionary<string, int> groups = new Dictionary<string, int>();
        foreach (Technology_owned o in owned)
        {
            Technology_item item = DAOExcel.Technology_item.getByid(o.Id_technology);
            if (item == null)
                continue;
            string key = o.Id_group + "_" + item.Model;
            Technology_item current;
            // The key groups items by station and model. A strictly higher level is needed to
            // replace the current best, so on equal levels the lowest-Id copy wins.
            if (!best.TryGetValue(key, out current) || item.Model_level > current.Model_level)
            {
                best[key] = item;
                groups[key] = (int)o.Id_group;
            }
        }
        foreach (KeyValuePair<string, Technology_item> pair in best)
        {
            SetActive(pair.Value, groups[pair.Key]);
        }
    }

    public static bool HasAnyPcComplete()
    {
        Technology_owneds inUse = Owneds(o => o.Active == IN_USE);
        HashSet<long> stations = new HashSet<long>();
        foreach (Technology_owned o in inUse)
        {
            stations.Add(o.Id_group);
        }
        foreach (long group in stations)
        {
            bool complete = true;
            foreach (TechonolgyItem.TYPE part in TechonolgyItem.pcParts)
            {
                // A station counts as complete only when every PC part type has an in-use item
                // there; the first complete station ends the search.
                if (inUse.Find(o => o.Id_group == group && ModelOf(o.Id_technology) == (long)part) == null)
                {
                    complete = false;
                    break;
                }
            }
            if (complete)
                return true;
        }
        // Also reached when nothing is in use at all.
        return false;
    }

    public static Technology_item GetItemTypeOwned(int group, TechonolgyItem.TYPE type)
    {
        Technology_owneds inUse = Owneds(o => o.Id_group == group && o.Active == IN_USE);
        foreach (Technology_owned o in inUse)
        {
            Technology_item item = DAOExcel.Technology_item.getByid(o.Id_technology);
            if (item != null && item.Model == (long)type)
                return item;
        }
        return null;
    }

    public static Technology_owned GetTechOwned(long id_tech)
    {
        // Searches all stations and includes rows with Mom. An in-use copy is preferred, then the
        // lowest-Id arrived copy.
        Technology_owneds owned = Owneds(o => o.Id_technology == id_tech && o.Active >= PUT_AWAY);
        Technology_owned inUse = owned.Find(o => o.Active == IN_USE);
        if (inUse != null)
            return inUse;
        return owned.Count > 0 ? owned[0] : null;
    }

    // the render power of a station's PC (its first special feature, as the camera's resolutions are the camera's)
    public static long GetPCGroupOwned(long group)
    {
        Technology_item pc = GetItemTypeOwned((int)group, TechonolgyItem.TYPE.CASE);
        // 0 when the station has no case in use.
        return pc != null ? pc.Special_feature_1 : 0;
    }

    // the working stations with a PC
    public static long GetNumIdGroups()
    {
        HashSet<long> stations = new HashSet<long>();
        foreach (Technology_owned o in Owneds(o => o.Active == IN_USE))
        {
            // Only stations with a case in use count; other in-use parts alone do not make a
            // station.
            if (ModelOf(o.Id_technology) == (long)TechonolgyItem.TYPE.CASE)
                stations.Add(o.Id_group);
        }
        return stations.Count;
    }

    public static Technology_item getMonitorActive()
    {
        // Searches all stations and returns the lowest-Id in-use monitor.
        Technology_owneds inUse = Owneds(o => o.Active == IN_USE);
        foreach (Technology_owned o in inUse)
        {
            Technology_item item = DAOExcel.Technology_item.getByid(o.Id_technology);
            if (item != null && item.Model == (long)TechonolgyItem.TYPE.MONITOR)
                return item;
        }
        return null;
    }

    #region mobiles

    public static Technology_item GetMobile(EMobiles mobile)
    {
        Technology_items items = new Technology_items();
        items.FillData(o => o.Model == (long)EMODEL.MOBILE && o.Model_level == (long)mobile, (a, b) => a.Id.CompareTo(b.Id), 1);
        return items.Count > 0 ? items[0] : null;
    }

    public static bool IsMobileOwned(EMobiles mobile)
    {
        Technology_item item = GetMobile(mobile);
        if (item == null)
            return false;
        // True for a copy in any station, including one taken by Mom.
        return Owneds(o => o.Id_technology == item.Id && o.Active >= PUT_AWAY).Count > 0;
    }

    public static Technology_items GetActiveMobiles()
    {
        List<long> ids = new List<long>();
        foreach (Technology_owned o in Owneds(o => o.Active == IN_USE))
        {
            ids.Add(o.Id_technology);
        }
        Technology_items items = new Technology_items();
        // In-use mobiles from every station, ordered by model level.
        items.FillData(o => o.Model == (long)EMODEL.MOBILE && ids.Contains(o.Id), (a, b) => a.Model_level.CompareTo(b.Model_level));
        return items;
    }

    #endregion

    #region Mom

    // Mom takes (1) or gives back (0) an item of a station
    public static void SetHasMom(int has_mom, int id_tech, int group)
    {
        Technology_owneds owned = Owneds(o => o.Id_technology == id_tech && o.Id_group == group);
        // Any value other than 1 is treated as giving the item back.
        if (has_mom == 1)
        {
            // Only an item in use can be taken; with none in use nothing changes.
            Technology_owned row = owned.Find(o => o.Active == IN_USE);
            if (row != null)
            {
                row.Active = WITH_MOM;
                row.Save();
            }
        }
        else
        {
            Technology_owned row = owned.Find(o => o.Active == WITH_MOM);
            if (row != null)
            {
                row.Active = PUT_AWAY;
                row.Save();
                // The returned item goes back into use and puts away whatever of its model
                // replaced it in the meantime.
                SetActive(DAOExcel.Technology_item.getByid(id_tech), group);
            }
        }
    }

    public static Technology_owned GetTechHasMom()
    {
        // The lowest-Id item with Mom across all stations, or null when Mom has nothing.
        Technology_owneds owned = Owneds(o => o.Active == WITH_MOM);
        return owned.Count > 0 ? owned[0] : null;
    }

    #endregion
}
