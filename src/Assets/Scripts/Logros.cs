/*
 * Keeps the set of unlocked achievements in memory and mirrors it to PlayerPrefs as one
 * comma-separated string of enum names. Init rebuilds the set from that string. Unlock and
 * IsUnlocked call Init themselves while the set is null, so callers need no set order of calls.
 * Unlock rewrites and saves the whole string only when the id was not already in the set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The achievements of the game. They belong to the player, not to a saved game, so they are kept in the
/// PlayerPrefs; a platform that shows them (Steam, Google Play, consoles) would be told here when one is unlocked.
/// </summary>
public static class Logros
{
    public enum LogroID
    {
        ACH_WELCOME,
        ACH_VIDEO,
        ACH_HOUSE2,
        ACH_HOUSE3,
        ACH_HOUSE4,
        ACH_HOUSE5,
        ACH_HOUSE6,
        ACH_YOU_COMPLETE,
        ACH_YOU_COMPLETE_MUSIC,
        ACH_YOU_COMPLETE_COOK,
        ACH_FERIA1,
        ACH_FERIA2,
        ACH_FERIA3,
        ACH_CONCERT1,
        ACH_CONCERT2,
        ACH_RESTAURANT1,
        ACH_RESTAURANT2,
        ACH_COLAB,
        ACH_AMOR,
        ACH_HATER,
        ACH_DESPEDIDO,
        ACH_MOROSO,
        ACH_CHISPITAS,
        ACH_EXPERT_MUSICIAN,
        ACH_PLAYSTUDIOS,
        ACH_VIOLIN,
        ACH_CHEFDESK,
        ACH_SUPERHEROE,
        ACH_HALLOWEEN,
        ACH_CRHISTMAS,
        ACH_CONSOLES_FULL,
        ACH_PC_FULL,
        ACH_FULL_DECO,
        ACH_FULL_INSTRUMENTOS,
        ACH_FULL_UTENSILIOS,
        ACH_FULL_ROPA,
        ACH_YO_FUTURO,
    }

    /// <summary>
    /// The stored value is the enum names joined by commas, e.g. "ACH_WELCOME,ACH_VIDEO".
    /// </summary>
    const string KEY_PREFS = "logros_unlocked";

    /// <summary>
    /// Null until Init runs; Unlock and IsUnlocked test for null to load lazily.
    /// </summary>
    static HashSet<LogroID> unlocked;

    public static void Init()
    {
        // A new set each call, so calling Init again reloads from PlayerPrefs rather than merging.
        unlocked = new HashSet<LogroID>();

        string saved = PlayerPrefs.GetString(KEY_PREFS, string.Empty);
        // RemoveEmptyEntries makes a missing key yield no names and skips stray commas, e.g.
        // "A,,B" gives A and B.
        foreach (string name in saved.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            try
            {
                // A name that matches no LogroID throws ArgumentException; it is logged and
                // skipped so the remaining names still load.
                unlocked.Add((LogroID)Enum.Parse(typeof(LogroID), name));
            }
            catch (ArgumentException)
            {
                Debug.LogWarning("Logros: unknown achievement " + name);
            }
        }
    }

    public static void Unlock(LogroID id)
    {
        if (unlocked == null)
        {
            Init();
        }

        // HashSet.Add returns false for an id already present, so a repeat unlock skips the write
        // and the log.
        if (!unlocked.Add(id))
            return;

        List<string> names = new List<string>();
        foreach (LogroID l in unlocked)
        {
            names.Add(l.ToString());
        }
        PlayerPrefs.SetString(KEY_PREFS, string.Join(",", names.ToArray()));
        // Writes to storage right away, so the unlock is kept even if the game stops before
        // quitting normally.
        PlayerPrefs.Save();

        Debug.Log("Logros: unlocked " + id);
    }

    public static bool IsUnlocked(LogroID id)
    {
        if (unlocked == null)
        {
            Init();
        }

        return unlocked.Contains(id);
    }
}
