/*
 * Caches the current savegame's punishment rows in a static list, and keeps that list in step with
 * the table on every add, removal and expiry. The end day is stored as invariant-culture text and
 * parsed back whenever it is compared. The list is read from the savegame only when Init runs or
 * on first use, so Init must run again when another savegame is loaded. Update is the only place a
 * punishment expires; GetIsCastigActive only checks whether the row exists.
 */
using UnityEngine;
using System.Collections.Generic;
using DAO;

// Mom's punishments: each kind lasts until a day, kept in the savegame's Player_data as "castig_<kind>" = last day.
// 1 Mom keeps the monitor, 2 no parties, 7 no weekly pay.
public class CastigDAO
{
    public const int idCastigMonitorActive = 1;
    private const string castig_key = "castig_";

    /// <summary>
    /// Null until first use; Init replaces it.
    /// </summary>
    private static List<Player_data> castigs = null;

    public static void Init()
    {
        long savegame = Engine.GetSavegame();
        Rows<Player_data> rows = new Rows<Player_data>();
        // Only rows of the current savegame whose key starts with the "castig_" prefix are loaded.
        rows.FillData(o => o.Id_savegame == savegame && o.Key_field != null && o.Key_field.StartsWith(castig_key));
        castigs = new List<Player_data>(rows);
    }

    private static List<Player_data> Castigs()
    {
        if (castigs == null)
        {
            Init();
        }
        return castigs;
    }

    private static float EndDay(Player_data castig)
    {
        float day;
        // Invariant culture makes "3.5" parse the same whatever the device locale. Text that does
        // not parse gives 0, so that punishment ends at the next Update.
        float.TryParse(castig.Value_field, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out day);
        return day;
    }

    /// <summary>
    /// A punishment can be extended but never shortened. If the stored end is 12, a new end of 10
    /// leaves 12 in place, while 15 replaces it.
    /// </summary>
    public static void AddCastig(int type, float end_day)
    {
        string key = castig_key + type;
        Player_data castig = Castigs().Find(c => c.Key_field == key);
        if (castig == null)
        {
            castig = new Player_data();
            castig.Id_savegame = Engine.GetSavegame();
            castig.Key_field = key;
            // The field is used directly because Castigs() has just loaded it.
            castigs.Add(castig);
        }
        else if (EndDay(castig) > end_day)
        {
            return;
        }
        castig.Value_field = end_day.ToString(System.Globalization.CultureInfo.InvariantCulture);
        castig.Save();
    }

    public static void RemoveCastig(int type)
    {
        string key = castig_key + type;
        Player_data castig = Castigs().Find(c => c.Key_field == key);
        if (castig != null)
        {
            castig.Delete();
            castigs.Remove(castig);
        }
    }

    public static bool GetIsCastigActive(int type)
    {
        string key = castig_key + type;
        // The end day is not compared here; a punishment stays active until Update or RemoveCastig
        // deletes its row.
        return Castigs().Find(c => c.Key_field == key) != null;
    }

    // each hour: a punishment that ends is lifted; when the monitor's ends Mom brings it back
    public static void Update(float current_day)
    {
        // The loop runs over a copy because it removes rows from castigs.
        foreach (Player_data castig in new List<Player_data>(Castigs()))
        {
            if (EndDay(castig) > current_day)
                continue;

            if (castig.Key_field == castig_key + idCastigMonitorActive)
            {
                Engine engine = Engine.Get();
                if (engine != null && engine.unexpectedIntruders != null && Loader.ActualScene == Loader.Escenario.Casa1)
                {
                    // Mom removes this punishment when she has given the monitor back
                    engine.unexpectedIntruders.MakeMomAppearence(AI_Mom.WhatToDo.GIVE_MONITOR);
                    // The row stays in place, so if it has not been removed by the next Update,
                    // Mom is asked to appear again.
                    continue;
                }
            }
            // Outside Casa1, or without the intruders manager, the monitor punishment is simply
            // deleted like any other.
            castig.Delete();
            castigs.Remove(castig);
        }
    }
}
