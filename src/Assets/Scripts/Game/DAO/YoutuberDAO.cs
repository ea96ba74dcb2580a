/*
 * Keeps one shared Youtuber row and one YoutuberController per youtuber id, so all screens change
 * the same objects; the player's youtuber is always taken from the Engine's controller and never
 * cached. Select reads the current savegame's rows sorted by id, then swaps each row for the
 * player's data or its cached instance. GetYoutuber and GetYoutuberController fill the caches on
 * first request. SaveYoutuber stamps the savegame and updates the cache, and SaveYoutubers saves
 * the cached rows spread over frames. Reset empties both caches, so later requests read the table
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DAO;

public class YoutuberDAO
{
    // Youtuber.Perk: 0 none, 1 to 6 the personalities a new youtuber gets at random
    public enum Perks
    {
        Ninguno = 0,
        Superstar = 1,
        Ricachon = 2,
        Enrollado = 3,
        Lumbreras = 4,
        Juerguista = 5,
        Romantico = 6,
        NONE = Ninguno
    }

    /// <summary>
    /// Cap on the entries handed to the level up popup; GetItemsForLevel drops any beyond it.
    /// </summary>
    private const int max_level_up_items = 8;

    // one data row and one controller per youtuber, so every screen changes the same youtuber
    private static Dictionary<long, Youtuber> youtubers = new Dictionary<long, Youtuber>();
    private static Dictionary<long, YoutuberController> controllers = new Dictionary<long, YoutuberController>();

    public static void Reset()
    {
        youtubers.Clear();
        controllers.Clear();
    }

    private static YoutuberController Player()
    {
        Engine engine = Engine.Get();
        // An engine whose controller has no data, or data with Id 0, counts as having no player,
        // so callers fall back to the caches and the table.
        if (engine == null || engine.youtuber == null || engine.youtuber.data == null || engine.youtuber.data.Id == 0)
            return null;
        return engine.youtuber;
    }

    private static long PlayerId()
    {
        YoutuberController player = Player();
        // -1 stands for no player in the id comparisons below.
        return player != null ? player.data.Id : -1;
    }

    // the cached row for a youtuber read from the table
    private static Youtuber Cached(Youtuber row)
    {
        Youtuber cached;
        // The first instance cached for an id wins: a row read again from the table is discarded,
        // so in-memory changes to the cached one are not overwritten.
        if (youtubers.TryGetValue(row.Id, out cached))
            return cached;
        youtubers[row.Id] = row;
        return row;
    }

    private static List<Youtuber> Select(System.Predicate<Youtuber> where)
    {
        long savegame = Engine.GetSavegame();
        Rows<Youtuber> rows = new Rows<Youtuber>();
        // Only rows of the current savegame, with the extra filter applied when one is given, in
        // ascending Id order.
        rows.FillData(o => o.Id_savegame == savegame && (where == null || where(o)), (a, b) => a.Id.CompareTo(b.Id));

        List<Youtuber> result = new List<Youtuber>();
        long player = PlayerId();
        foreach (Youtuber row in rows)
        {
            // The player's row is replaced by the controller's live data, which never enters the
            // cache.
            if (row.Id == player)
                result.Add(Player().data);
            else
                result.Add(Cached(row));
        }
        return result;
    }

    public static Youtuber GetYoutuber(long id)
    {
        YoutuberController player = Player();
        // Lookup order is player, then cache, then table.
        if (player != null && player.data.Id == id)
            return player.data;

        Youtuber cached;
        if (youtubers.TryGetValue(id, out cached))
            return cached;

        Youtuber row = DAOExcel.Youtuber.getByid(id);
        return row != null ? Cached(row) : null;
    }

    public static YoutuberController GetYoutuberController(long id)
    {
        YoutuberController player = Player();
        if (player != null && player.data.Id == id)
            return player;

        YoutuberController controller;
        if (controllers.TryGetValue(id, out controller))
            return controller;

        Youtuber data = GetYoutuber(id);
        // An unknown id returns null and caches no controller.
        if (data == null)
            return null;

        controller = new YoutuberController();
        controller.Init(data);
        controllers[id] = controller;
        return controller;
    }

    public static Youtuber GetYoutuberPlayer()
    {
        // Player_controlled 0 marks the player's row; the one with the lowest Id is returned.
        List<Youtuber> list = Select(o => o.Player_controlled == 0);
        return list.Count > 0 ? list[0] : null;
    }

    // every youtuber but the player
    public static List<Youtuber> GetOtherYoutubers()
    {
        long player = PlayerId();
        // The player is left out both by the Player_controlled flag and by id.
        return Select(o => o.Player_controlled != 0 && o.Id != player);
    }

    private static List<Youtuber> Shuffled(List<Youtuber> list)
    {
        // Fisher-Yates shuffle in place; the same list is returned. Random.Range with int bounds
        // excludes the maximum, so j runs from 0 to i.
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            Youtuber swap = list[i];
            list[i] = list[j];
            list[j] = swap;
        }
        return list;
    }

    public static List<Youtuber> GetRandomYoutubersNotControlled(int count)
    {
        List<Youtuber> list = Shuffled(Select(o => o.Player_controlled == -1));
        // Keeps the first count entries of the shuffled list: 10 rows and count 3 remove 7,
        // leaving 3; a count at or above the size keeps all.
        if (list.Count > count)
            list.RemoveRange(count, list.Count - count);
        return list;
    }

    public static List<Youtuber> getRandomYoutubersNotControlledNotIn(List<Youtuber> notIn)
    {
        // Every youtuber in notIn is excluded by id; the result is not capped.
        HashSet<long> ids = new HashSet<long>();
        foreach (Youtuber y in notIn)
        {
            ids.Add(y.Id);
        }
        return Shuffled(Select(o => o.Player_controlled == -1 && !ids.Contains(o.Id)));
    }

    public static Youtuber GetRandomOtherYoutuber(long id_except)
    {
        List<Youtuber> list = GetOtherYoutubers().FindAll(y => y.Id != id_except);
        if (list.Count == 0)
            return null;
        // The int upper bound is exclusive, so every index can be chosen.
        return list[Random.Range(0, list.Count)];
    }

    public static Youtuber GetRandomOtherProfessionalYoutuber(long id_except = -1)
    {
        List<Youtuber> list = GetOtherYoutubers().FindAll(y => y.Is_professional == 1 && y.Id != id_except);
        if (list.Count == 0)
            return null;
        return list[Random.Range(0, list.Count)];
    }

    public static void InsertMultipleYoutubers(List<Youtuber> list)
    {
        foreach (Youtuber y in list)
        {
            SaveYoutuber(y);
        }
    }

    public static void SaveYoutuber(Youtuber youtuber)
    {
        if (youtuber == null)
            return;

        // Id_savegame 0 is treated as unassigned and set to the current savegame before saving.
        if (youtuber.Id_savegame == 0)
        {
            youtuber.Id_savegame = Engine.GetSavegame();
        }
        youtuber.Save();

        YoutuberController player = Player();
        // The player's data stays out of the cache; any other saved youtuber becomes the cached
        // instance for its id.
        if (player == null || player.data != youtuber)
        {
            youtubers[youtuber.Id] = youtuber;
        }
    }

    public static IEnumerator SaveYoutubers()
    {
        int count = 0;
        // Iterates a copy of the values, since the cache can change while the coroutine is
        // suspended; it yields one frame after every 20 saves, so 45 rows yield after the 20th and
        // 40th.
        foreach (Youtuber y in new List<Youtuber>(youtubers.Values))
        {
            y.Save();
            count++;
            if (count % 20 == 0)
            {
                yield return null;
            }
        }
    }

    // position of the youtuber's channel in the subscribers ranking, from 1
    public static int GetRanking(Youtuber youtuber)
    {
        List<Channel> ranking = ChannelDAO.getRankingChannels();
        // A null youtuber, or one without a ranked channel, is placed one past the last: with 5
        // ranked channels it gets 6.
        if (youtuber == null)
            return ranking.Count + 1;

        int index = ranking.FindIndex(c => c.Id_youtuber == youtuber.Id);
        return index >= 0 ? index + 1 : ranking.Count + 1;
    }

    public static YoutuberController GetYoutuberAtRanking(int position)
    {
        List<Channel> ranking = ChannelDAO.getRankingChannels();
        // Positions count from 1; out of range gives null.
        if (position < 1 || position > ranking.Count)
            return null;
        return GetYoutuberController(ranking[position - 1].Id_youtuber);
    }

    // what the player gets on reaching a level, for the level up popup
    public static List<UIGenericPopup.Data.DataLevelUpItem> GetItemsForLevel(int level)
    {
        List<UIGenericPopup.Data.DataLevelUpItem> items = new List<UIGenericPopup.Data.DataLevelUpItem>();

        YoutuberController player = Player();
        // With no player, sex 0 is used to pick the clothes.
        long sex = player != null ? player.data.Sex : 0;
        int clothes = DAOExcel.Cloth_item.GetIdsList(o => o.Level == level && o.Sex == sex).Count;
        AddLevelUpItem(items, UIGenericPopup.Data.DataLevelUpItem.IconTypes.Ropa, clothes);

        Action_cards cards = new Action_cards();
        cards.FillData(o => o.Min_level == level);
        AddLevelUpItem(items, UIGenericPopup.Data.DataLevelUpItem.IconTypes.Cartas, cards.Count);

        // A talent point shows only on odd levels where YoutuberController.canGetMoreTalentPoints
        // allows one.
        if (level % 2 != 0 && YoutuberController.canGetMoreTalentPoints(level))
        {
            AddLevelUpItem(items, UIGenericPopup.Data.DataLevelUpItem.IconTypes.Talent, 1);
        }

        if (items.Count > max_level_up_items)
        {
            items.RemoveRange(max_level_up_items, items.Count - max_level_up_items);
        }
        return items;
    }

    private static void AddLevelUpItem(List<UIGenericPopup.Data.DataLevelUpItem> items, UIGenericPopup.Data.DataLevelUpItem.IconTypes type, int count)
    {
        // A count of zero or less adds nothing, so the popup lists only what the level actually
        // gives.
        if (count <= 0)
            return;

        UIGenericPopup.Data.DataLevelUpItem item = new UIGenericPopup.Data.DataLevelUpItem();
        item.iconType = type;
        item.numItems = count;
        item.sUp = string.Empty;
        // The literal key comes from the lowercased icon type: Ropa reads "_levelup_item_ropa".
        item.sDown = LocaleManager.getLiteral("_levelup_item_" + type.ToString().ToLower());
        items.Add(item);
    }
}
