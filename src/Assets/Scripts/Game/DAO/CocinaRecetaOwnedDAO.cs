using System.Collections.Generic;
using UnityEngine;
using DAO;

public class CocinaRecetaOwnedDAO
{
    //Recetas que caben en el recetario de cada casa
    static int[] max_recetas_house = new int[] { 8, 12, 16, 24, 32, 48 };

    //Clave en Player_data del estado de compra de una receta
    const string KeyOwned = "receta_owned_";

    public static StoreDAO.PuchaseState isRecetaOwned(int id)
    {
        Player_data data = GetOwnedData(id);
        if (data == null)
        {
            return StoreDAO.PuchaseState.NotOwned;
        }
        return (StoreDAO.PuchaseState)int.Parse(data.Value_field);
    }

    public static void AddPurchasedReceta(int id, StoreDAO.PuchaseState state)
    {
        SetRecetaOwnedState(id, state);
    }

    public static void SetRecetaOwnedState(int id, StoreDAO.PuchaseState state)
    {
        Player_data data = GetOwnedData(id);
        if (data == null)
        {
            data = new Player_data();
            data.Id_savegame = Engine.GetSavegame();
            data.Key_field = KeyOwned + id;
        }
        data.Value_field = ((int)state).ToString();
        data.Save();
    }

    public static int FreeRecetasSpace()
    {
        int house = Mathf.Clamp(Engine.Get().current_house, 0, max_recetas_house.Length - 1);
        return max_recetas_house[house] - GetOwnedIds(false).Count;
    }

    //Ids de las recetas que tenemos: solo las que estan en casa o tambien las que estan en camino
    public static List<long> GetOwnedIds(bool onlyPurchased)
    {
        Rows<Player_data> rows = new Rows<Player_data>();
        rows.FillData(o => o.Id_savegame == Engine.GetSavegame() && o.Key_field != null && o.Key_field.StartsWith(KeyOwned));
        List<long> ids = new List<long>();
        foreach (Player_data data in rows)
        {
            int state = int.Parse(data.Value_field);
            if (state == (int)StoreDAO.PuchaseState.NotOwned || (onlyPurchased && state != (int)StoreDAO.PuchaseState.Purchased))
            {
                continue;
            }
            ids.Add(long.Parse(data.Key_field.Substring(KeyOwned.Length)));
        }
        return ids;
    }

    static Player_data GetOwnedData(int id)
    {
        string key = KeyOwned + id;
        Rows<Player_data> rows = new Rows<Player_data>();
        rows.FillData(o => o.Id_savegame == Engine.GetSavegame() && o.Key_field == key, null, 1);
        return rows.Count > 0 ? rows[0] : null;
    }
}
