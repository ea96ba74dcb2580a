/*
 * Loads life objectives, groups them by perk, and tracks the active youtuber's progress on them
 * through Life_objective_count rows, one row per tier. An objective's current tier is the number
 * of its rows marked complete. Init must run first, because it fills myObjectives, and every
 * update and query on progress checks that dictionary. CheckObjective and SetValueObjective pass
 * into InternalUpdateValueObjective, which saves progress, raises completion UI and events, and
 * opens the next tier's row. ClaimReward then grants the reward, closes the row and reloads the
 * counts.
 */
using UnityEngine;
using System.Collections.Generic;
using DAO;
using System;

public class LifeObjectivesDAO
{
    public const string OBJ_SUPERSTAR = "_mission_personality_superstar";
    public const string OBJ_LOADED = "_mission_personality_loaded";
    public const string OBJ_SOCIABLE = "_mission_personality_sociable";
    public const string OBJ_GENIUS = "_mission_personality_genius";
    public const string OBJ_PARTY = "_mission_personality_party";
    public const string OBJ_ROMANTIC = "_mission_personality_romantic";

    /// <summary>
    /// Tiers per objective; matches the fifteen milestones Obj_1..Obj_15 that getMilestone reads.
    /// </summary>
    public const int AMOUNT = 15;

    public const string OBJ_VISUALIZACINES = "obj_visualizaciones";
    public const string OBJ_SUSCRIPTORES = "obj_subscriptores";
    public const string OBJ_CAJA = "obj_caja";
    public const string OBJ_ACCION_MARCA = "obj_accion_marca";
    public const string OBJ_AMIGOS = "obj_amigos";
    public const string OBJ_CHATS = "obj_chats";
    public const string OBJ_VIDEOS = "obj_videos";
    public const string OBJ_EXAMEN = "obj_examen";
    public const string OBJ_CURSOS = "obj_cursos";
    public const string OBJ_PARTIES = "obj_fiestas";
    public const string OBJ_PHOTOCALL = "obj_photocall";
    public const string OBJ_DATES = "obj_citas";
    public const string OBJ_KISSES = "obj_besos";


    /// <summary>
    /// Every perk-bound objective, keyed by the perk's integer code.
    /// </summary>
    public Dictionary<int, LifeFeature> features;
    public Mission_life_datas objectives;
    public Life_objective_counts objectiveCounts;

    /// <summary>
    /// Only the objectives of the youtuber's current perk, keyed by objective Type. Every progress
    /// update and query ignores other keys.
    /// </summary>
    public Dictionary<string, Mission_life_data> myObjectives;

    /// <summary>
    /// Keeps the grouping to one pass; a second pass would call myObjectives.Add with keys already
    /// present, and Dictionary.Add throws on duplicate keys.
    /// </summary>
    private bool initialized = false;

    public event Action<Mission_life_data> OnObjectiveCompleted;
    public event Action OnAllObjectivesCompleted;

    public event Action OnUpdateObjective;


    public LifeObjectivesDAO()
    {
        myObjectives = new Dictionary<string, Mission_life_data>();
        objectives = new Mission_life_datas();
        objectiveCounts = new Life_objective_counts();

        features = new Dictionary<int, LifeFeature>();
    }

    public void Init()
    {
        if (!initialized)
        {
            objectives.GetAll();
            foreach (Mission_life_data obj in objectives)
            {
                // Rasgo holds the perk code. Objectives whose code is NONE belong to no feature
                // and are never tracked.
                YoutuberDAO.Perks perkType = (YoutuberDAO.Perks)obj.Rasgo;
                if (perkType != YoutuberDAO.Perks.NONE)
                {
                    int perkcode = (int)perkType;
                    if (!features.ContainsKey(perkcode))
                    {
                        LifeFeature feature = new LifeFeature(perkcode);
                        features.Add(feature.id, feature);
                    }
                    features[perkcode].objectives.Add(obj);

                    // Needs Game.instance and its engine's youtuber to exist when Init runs.
                    if (Game.instance.GetEngine().youtuber.perks == perkType)
                    {
                        myObjectives.Add(obj.Type, obj);

                    }
                }
            }
            initialized = true;
        }

        // These run on every Init call, not only the first, so counts and the cached perk reward
        // are refreshed each time.
        RechargeMyData();
        CalculatePerkReward();
    }

    public void RechargeMyData()
    {
        // Reloads count rows for the current savegame only.
        objectiveCounts.FillData(o => o.Id_savegame == Engine.GetSavegame());

        foreach (Mission_life_data dobj in objectives)
        {
            // Any objective with no open (Complete == 0) row gets a zero-quantity check. For
            // objectives in myObjectives this creates the current tier's row while tiers remain;
            // adding 0 leaves progress unchanged. Other objectives are ignored by the update.
            if (objectiveCounts.Find(o => o.Id_objetivo == dobj.Id && o.Complete == 0)==null)
            {
                CheckObjective(dobj.Type, 0f);
            }
        }
    }

    /// <summary>
    /// Linear search by Type; returns null when no objective matches.
    /// </summary>
    public Mission_life_data GetObjective(string rel)
    {
        foreach (Mission_life_data obj in objectives)
        {
            if (rel == obj.Type) return obj;
        }
        return null;
    }

    /// <summary>
    /// Finds the row for the current tier. Example: with tiers 0 and 1 complete, the tier is 2, so
    /// the method returns the row whose Tier is 2, or null if none exists. rel must name a loaded
    /// objective, because obj.Id is read without a null check.
    /// </summary>
    public Life_objective_count GetObjectiveCount(string rel)
    {
        Mission_life_data obj = GetObjective(rel);
        int tier = GetObjectiveTier(rel);

        
        foreach (Life_objective_count dobj in objectiveCounts)
        {   
            if (obj.Id == dobj.Id_objetivo && dobj.Tier == tier)
            {
                return dobj;
            }
        }

        return null;
    }
    /// <summary>
    /// The tier equals the count of completed rows, so it is 0 before any claim and rises by one
    /// per claim.
    /// </summary>
    public int GetObjectiveTier(string rel)
    {
        int tier = 0;

        Mission_life_data objetivo = GetObjective(rel);

        tier = objectiveCounts.FindAll(o=> o.Id_objetivo == objetivo.Id && o.Complete == 1).Count;
        return tier;
    }

    /// <summary>
    /// True once at least AMOUNT (15) rows for this objective are complete.
    /// </summary>
    public bool areAllTiersCompleted(string rel)
    {
        int tier = 0;

        Mission_life_data objetivo = GetObjective(rel);

        tier = objectiveCounts.FindAll(o => o.Id_objetivo == objetivo.Id && o.Complete == 1).Count;
        if (tier >= AMOUNT)
        {
            return true;
        }
        return false;
        
    }

    /// <summary>
    /// Progress divided by the current tier's milestone, where 1 or more means the tier is reached.
    /// Progress is a float, so the division is not truncated. Example: progress 30 against
    /// milestone 50 gives 0.6. Returns 0 for objectives outside myObjectives or with no current
    /// row.
    /// </summary>
    public float GetObjectivePercentage(string rel)
    {
        if (myObjectives.ContainsKey(rel))
        {
            Life_objective_count obj = GetObjectiveCount(rel);
            if (obj != null)
            {
                int milestone = getMilestone(myObjectives[rel]);
                return (obj.Progress / milestone);
            }
        }
        return 0;
    }
    
    /// <summary>
    /// Tier n reads Obj_(n+1), truncated to int. Tiers past 14 fall to the default of 1.
    /// </summary>
    public int getMilestone(Mission_life_data objective)
    {
        
        switch (GetObjectiveTier(objective.Type))
        {
            case 0:
                {
                    return (int)objective.Obj_1;
                    break;  
                }
            case 1:
                {
                    return (int)objective.Obj_2;
                    break;
                }
            case 2:
                {
                    return (int)objective.Obj_3;
                    break;
                }
            case 3:
                {
                    return (int)objective.Obj_4;
                    break;
                }
            case 4:
                {
                    return (int)objective.Obj_5;
                    break;
                }
            case 5:
                {
                    return (int)objective.Obj_6;
                    break;
                }
            case 6:
                {
                    return (int)objective.Obj_7;
                    break;
                }
            case 7:
                {
                    return (int)objective.Obj_8;
                    break;
                }
            case 8:
                {
                    return (int)objective.Obj_9;
                    break;
                }
            case 9:
                {
                    return (int)objective.Obj_10;
                    break;
                }
            case 10:
                {
                    return (int)objective.Obj_11;
                    break;
                }
            case 11:
                {
                    return (int)objective.Obj_12;
                    break;
                }
            case 12:
                {
                    return (int)objective.Obj_13;
                    break;
                }
            case 13:
                {
                    return (int)objective.Obj_14;
                    break;
                }
            case 14:
                {
                    return (int)objective.Obj_15;
                    break;
                }
            default:
                {
                    return (int)1;
                    break;
                }
        }

        
    }

    /// <summary>
    /// Looks up the reward row "obj_n" for the current tier n at the time of the call. Tier 0 and
    /// tiers past 15 return 1.
    /// </summary>
    public int getReward(Mission_life_data objective)
    {

        switch (GetObjectiveTier(objective.Type))
        {

            case 1:
                {
                    return (int)DAO.DAOExcel.Mission_life_reward.getByMission("obj_1").Reward;
                    break;
                }
            case 2:
                {
                    return (int)DAO.DAOExcel.Mission_life_reward.getByMission("obj_2").Reward;
                    break;
                }
            case 3:
                {
                    return (int)DAO.DAOExcel.Mission_life_reward.getByMission("obj_3").Reward;
                    break;
                }
            case 4:
                {
                    return (int)DAO.DAOExcel.Mission_life_reward.getByMission("obj_4").Reward;
                    break;
                }
            case 5:
                {
                    return (int)DAO.DAOExcel.Mission_life_reward.getByMission("obj_5").Reward;
                    break;
                }
            case 6:
                {
                    return (int)DAO.DAOExcel.Mission_life_reward.getByMission("obj_6").Reward;
                    break;
                }
            case 7:
                {

                    return (int)DAO.DAOExcel.Mission_life_reward.getByMission("obj_7").Reward;
                    break;
                }
            case 8:
                {
                    return (int)DAO.DAOExcel.Mission_life_reward.getByMission("obj_8").Reward;
                    break;
                }
            case 9:
                {
                    return (int)DAO.DAOExcel.Mission_life_reward.getByMission("obj_9").Reward;
                    break;
                }
            case 10:
                {
                    return (int)DAO.DAOExcel.Mission_life_reward.getByMission("obj_10").Reward;
                    break;
                }
            case 11:
                {
                    return (int)DAO.DAOExcel.Mission_life_reward.getByMission("obj_11").Reward;
                    break;
                }
            case 12:
                {
                    return (int)DAO.DAOExcel.Mission_life_reward.getByMission("obj_12").Reward;
                    break;
                }
            case 13:
                {
                    return (int)DAO.DAOExcel.Mission_life_reward.getByMission("obj_13").Reward;
                    break;
                }
            case 14:
                {
                    return (int)DAO.DAOExcel.Mission_life_reward.getByMission("obj_14").Reward;
                    break;
                }
            case 15:
                {
                    return (int)DAO.DAOExcel.Mission_life_reward.getByMission("obj_15").Reward;
                    break;
                }
            default:
                {
                    return 1;
                    break;
                }
        }

    }

  /// <summary>
  /// The switch holds only a default case, so every tier returns 0.
  /// </summary>
  public int getRewardXP(Mission_life_data objective)
    {

        int tier = GetObjectiveTier(objective.Type);

        switch (tier)
        {
            default:
                {
                    return 0;
                    break;
                }
        }

    }

    /// <summary>
    /// Adds 1, the one-step form used for counting events.
    /// </summary>
    public void CheckObjective(string rel)
    {
        if (myObjectives.ContainsKey(rel))
        {
            CheckObjective(rel, 1);
        }
    }

    /// <summary>
    /// Adds quant to incremental objectives; for others it proposes quant as the new value.
    /// </summary>
    public void CheckObjective(string rel, float quant)
    {
        InternalUpdateValueObjective(rel, quant, false);
    }

    /// <summary>
    /// For incremental objectives it keeps the larger of the stored progress and quant instead of
    /// adding.
    /// </summary>
    public void SetValueObjective(string rel, float quant)
    {
        InternalUpdateValueObjective(rel, quant, true);
    }

    private void InternalUpdateValueNewObjective(string rel, float quant, bool overrideResult)
    {
        if (myObjectives.ContainsKey(rel))
        {
            Mission_life_data objective = DAO.DAOExcel.Mission_life_data.getByType(rel);
            Mission_life_data myobjective = GetObjective(rel);
            Life_objective_count obj = GetObjectiveCount(rel);
            bool createdNew = false;
            if (obj == null && AMOUNT > GetObjectiveTier(rel))
            {
                obj = new Life_objective_count();
                obj.Id_savegame = Engine.GetSavegame();
                obj.Id_objetivo = myobjective.Id;
                obj.Tier = GetObjectiveTier(rel);
                createdNew = true;
                EventMessagingManager.TriggerEvent(new EventMissionRefresh(false));
            }

            float value = 0;

            if (obj != null && obj.Complete == 0)
            {
                if (myobjective.Incremental > 0)
                {
                    value = obj.Progress;
                    if (overrideResult) value = UnityEngine.Mathf.Max(value, quant);
                    else value += quant;
                }
                else
                {
                    value = quant;
                }
                 
                obj.Progress = UnityEngine.Mathf.Max(obj.Progress, value);


                float milestone = getMilestone(objective);

                obj.Save();

                var complete = (obj.Complete == 1 || GetObjectivePercentage(rel) >= 1);

                if (complete)
                {
                    UISpawner.ShowMissionComplete(LocaleManager.getLiteral(rel + "_title"), null, isSuccess: true, localizedTitle: "_mission_completed");
                    EventMessagingManager.TriggerEvent(new EventMissionComplete(rel));

                }
                else
                {
                    EventMessagingManager.TriggerEvent(new EventMissionRefresh(false));
                }

                if (complete && AMOUNT >= obj.Tier + 1)
                {
                    Life_objective_count nobj = new Life_objective_count();

                    nobj.Id_savegame = Engine.GetSavegame();
                    nobj.Id_objetivo = myobjective.Id;
                    nobj.Tier = obj.Tier + 1;
                    nobj.Progress = value;


                    nobj.Save();
                }

                if (createdNew || complete) RechargeMyData();
            }

            if (OnUpdateObjective != null)
            {
                OnUpdateObjective();
            }
        }
    }
    /// <summary>
    /// Shared path for CheckObjective and SetValueObjective. The rest of the class reads the row
    /// and the events this method writes.
    /// </summary>
    private void InternalUpdateValueObjective(string rel, float quant, bool overrideResult)
    {
        if (myObjectives.ContainsKey(rel))
        {
            Mission_life_data objective = GetObjective(rel);
            Life_objective_count obj = GetObjectiveCount(rel);

            bool createdNew = false;
            // A missing row is created only while tier + 1 < AMOUNT, that is for tiers 0–13. The
            // new row is saved further down.
            if (obj == null && AMOUNT > GetObjectiveTier(rel)+1)
            {
                obj = new Life_objective_count();
                obj.Id_savegame = Engine.GetSavegame();
                obj.Id_objetivo = objective.Id;
                obj.Tier = GetObjectiveTier(rel);
                createdNew = true;
                EventMessagingManager.TriggerEvent(new EventMissionRefresh(false));
            }

            float value = 0;

            // Rows already claimed (Complete == 1) are left as they are.
            if (obj != null && obj.Complete == 0)
            {
                // Examples with stored progress 4 and quant 3: incremental add gives 7,
                // incremental override gives max(4,3) = 4, non-incremental gives 3. The Max below
                // then keeps 4, so progress never goes down.
                if (objective.Incremental > 0)
                {
                    value = obj.Progress;
                    if (overrideResult) value = UnityEngine.Mathf.Max(value, quant);
                    else value += quant;
                }
                else
                {
                    value = quant;
                }
                // Computed before the new progress is applied. It is true when the tier had
                // already reached its milestone and either this is the last tier or the next
                // tier's row exists. This stops the completion popup and event from firing twice.
                // A row created in this call is not yet in objectiveCounts, so its percentage
                // reads as 0.
                bool wasComplete = GetObjectivePercentage(rel) >= 1 && (AMOUNT <= obj.Tier + 1 || objectiveCounts.Exists(o => o.Id_objetivo == objective.Id && o.Tier == obj.Tier + 1));
                obj.Progress = UnityEngine.Mathf.Max(obj.Progress, value);


                float milestone = getMilestone(objective);

                obj.Save();

                // True only on the update that moves the tier from below its milestone to at or
                // above it.
                var complete = !wasComplete && (obj.Complete == 1 || GetObjectivePercentage(rel) >= 1);

                if (complete)
                {
                    UISpawner.ShowMissionComplete(LocaleManager.getLiteral(rel + "_title"), null, isSuccess: true, localizedTitle: "_mission_completed");
                    EventMessagingManager.TriggerEvent(new EventMissionComplete(rel));

                }
                else
                {
                    EventMessagingManager.TriggerEvent(new EventMissionRefresh(false));
                }

                // Opens the next tier's row seeded with the current progress, so any overshoot
                // carries over. Example: milestone 10 reached with progress 12 starts the next
                // tier at 12.
                if (complete && AMOUNT > (obj.Tier + 1))
                {
                    Life_objective_count nobj = new Life_objective_count();

                    nobj.Id_savegame = Engine.GetSavegame();
                    nobj.Id_objetivo = objective.Id;
                    nobj.Tier = obj.Tier + 1;
                    nobj.Progress = value;


                    nobj.Save();
                }

                // Reloads objectiveCounts so rows created or saved here are seen by later lookups.
                if (createdNew || complete) RechargeMyData();
            }
            
            // Raised for any tracked rel, even when no row was open and nothing changed.
            if (OnUpdateObjective != null)
            {
                OnUpdateObjective();
            }
        }
    }

    /// <summary>
    /// Grants the current tier's reward once its percentage reaches 1. It marks the current row
    /// complete, which raises the tier by one, then reloads the counts and raises the completion
    /// events. It returns early when there is no player or no youtuber.
    /// </summary>
    public void ClaimReward(string rel)
    {
        if (Game.instance == null || Game.instance.player == null || Game.instance.player.Length <= 0) return;
        if (Engine.Get().youtuber == null) return;
        if (GetObjectivePercentage(rel) >= 1f)
        {
            Mission_life_data obj = GetObjective(rel);
            Life_objective_count objCount = GetObjectiveCount(rel);

            Vector3 pos = Vector3.zero;
            // The effect starts at the first player's BipedBones child, or at the origin if that
            // player is null.
            if (Game.instance != null && Game.instance.player[0] != null)
            {
                pos = Game.instance.player[0].gameObject.GetComponentInChildren<BipedBones>().transform.position;
            }

            // The reward is applied inside the effect's callback, not directly in this method.
            UISpawner.StartExpFX(pos + Vector3.up * 0.6f, () =>
            {
                int percentage = getReward(obj);
                int XpPercentage = getRewardXP(obj);

                // XP equals the gap between the next level's and the current level's thresholds,
                // scaled by XpPercentage / 100. Example: thresholds 1000 and 1500 give 500, and
                // 500 × 0 / 100 = 0 with getRewardXP's value.
                long XPnecesaria = YoutuberController.getExperienciePerLevel(Engine.Get().youtuber.GetLevel() + 1) -
                                                YoutuberController.getExperienciePerLevel(Engine.Get().youtuber.GetLevel());
                XPnecesaria = (XPnecesaria * XpPercentage) / 100;

                Engine.Get().youtuber.AddMainExp(XPnecesaria);
                Engine.Get().youtuber.AddPersonalityPoint(percentage);
            }, YoutubersEnums.FXType.xp);

            // Closing this row raises the tier. RechargeMyData then opens a row for the new tier
            // through CheckObjective.
            if (objCount != null)
            {
                objCount.Complete = 1;
                objCount.Save();
            }

            RechargeMyData();
            
            if (OnObjectiveCompleted != null) OnObjectiveCompleted(obj);
            if (CheckAllObjectivesCompleted())
            {
                if (OnAllObjectivesCompleted != null) OnAllObjectivesCompleted();
            }
        }
    }

    /// <summary>
    /// True only when myObjectives is not empty and every entry in it has all AMOUNT tiers
    /// complete.
    /// </summary>
    public bool CheckAllObjectivesCompleted()
    {
        int completed = 0;
        foreach (string rel in myObjectives.Keys)
        {
            Life_objective_count dao = GetObjectiveCount(rel);
                if (areAllTiersCompleted(rel))
                {
                    completed++;
                }
        }
        return (completed > 0 && !(completed < myObjectives.Count));
    }

    /* Personality mission perks */
    public enum Recompensas
    {
        PercentageVideoViews,
        VideoEnergy,
        VideoRewrds,
        ShopPrices,
        FriendsProgress,
        StudyTime,
        PartyReward,
        NoPartyMood,
        MoreThanFriendsProgress
    }

    /// <summary>
    /// Returns 0 for every situation.
    /// </summary>
    public float GetPerkPowerup(Recompensas situation)
    {
        return 0;
    }

    /// <summary>
    /// Cached value; 0 means it has not been computed yet.
    /// </summary>
    private float perkRewardGood = 0.0f;

    /// <summary>
    /// Good rewards use the cached value, computed on first use. Bad rewards are a fixed -0.1.
    /// </summary>
    public float GetPerkreward(bool isGood)
    {
		if (isGood)
		{
			if (this.perkRewardGood == 0f)
			{
				this.CalculatePerkReward();
			}
			return this.perkRewardGood;
		}
        else
        {
            return -0.1f;
        }
    }

    /// <summary>
    /// Starts at 0.05 and adds 0.05 for each tracked objective whose current-tier row is marked
    /// complete. Example: two such objectives give 0.15. The result is always at least 0.05, so
    /// after the first call GetPerkreward returns the cache and only Init recomputes it.
    /// </summary>
    private float CalculatePerkReward()
    {
        float result = 0.05f;
        foreach (string rel in myObjectives.Keys)
        {
            Life_objective_count dao = GetObjectiveCount(rel);
            if (dao != null && dao.Complete == 1)
            {
                result += 0.05f;
            }
        }
        this.perkRewardGood = result;
        return this.perkRewardGood;
    }

}
