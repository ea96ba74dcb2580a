using System.Collections.Generic;
using DAO;
using UnityEngine;

/// <summary>
/// The talents of the player's channel and the ranks he has learned (Talent_tree_owned of the savegame).
/// A rank costs a talent point of the youtuber and needs his level to reach the talent's.
/// </summary>
public class TalentTreeController
{
    public TalentTree talentTree;

    public void loadTalents(ChannelDAO.ChannelType canal)
    {
        talentTree = new TalentTree(canal);

        Talent_tree_owneds owneds = new Talent_tree_owneds();
        owneds.FillData(o => o.Id_savegame == Engine.GetSavegame());
        foreach (Talent_tree_owned owned in owneds)
        {
            TalentTree.TalentData data = talentTree.GetTalent((int)owned.Id_talent);
            if (data != null)
            {
                data.rank = Mathf.Max(data.rank, (int)owned.Rank);
            }
        }
    }

    // The Talent_tree rows of the talents of the current channel
    public static List<Talent_tree> getChannelTalents()
    {
        TalentTree tree = null;
        if (Engine.Get() != null && Engine.Get().talentController != null)
        {
            tree = Engine.Get().talentController.talentTree;
        }
        if (tree == null)
        {
            tree = new TalentTree(Engine.GetChannelType());
        }

        return Database.Select<Talent_tree>(o => tree.GetTalent((int)o.Id) != null);
    }

    // One more rank of a talent; free: without talent point nor level (given by the game)
    public bool rankUp(int id, bool free = false)
    {
        TalentTree.TalentData data = talentTree.GetTalent(id);
        if (data == null || data.rank >= data.numRanks)
            return false;

        if (!free)
        {
            YoutuberController youtuber = Engine.Get().youtuber;
            if (youtuber.mainLevel < data.conditions.requirementLevel)
                return false;

            if (!youtuber.spendTalent())
                return false;
        }

        data.rank++;

        Talent_tree_owneds owneds = new Talent_tree_owneds();
        owneds.FillData(o => o.Id_savegame == Engine.GetSavegame() && o.Id_talent == id, null, 1);
        Talent_tree_owned owned = owneds.Count > 0 ? owneds[0] : new Talent_tree_owned();
        owned.Id_savegame = Engine.GetSavegame();
        owned.Id_talent = id;
        owned.Rank = data.rank;
        owned.Save();

        Debug.Log("Talento " + data.type + " rango " + data.rank);
        return true;
    }

    // The new level may let the player learn new talents
    public void OnLevelUp()
    {
        if (talentTree == null)
            return;

        int level = Engine.Get().youtuber.mainLevel;
        bool newTalents = false;
        foreach (TalentTree.TalentData data in talentTree.talentsData.Values)
        {
            if (data.conditions.requirementLevel == level && data.rank < data.numRanks)
            {
                newTalents = true;
            }
        }

        if (newTalents && UIController.instance != null && UIController.instance.uiGame != null)
        {
            UIController.instance.uiGame.UpdateBoxOptionsAlerts();
        }
    }
}
