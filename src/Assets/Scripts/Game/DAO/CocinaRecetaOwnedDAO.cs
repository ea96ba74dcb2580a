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
        return PlayerDataDAO.GetPurchaseState(KeyOwned + id);
    }

    public static void AddPurchasedReceta(int id, StoreDAO.PuchaseState state)
    {
        SetRecetaOwnedState(id, state);
    }

    public static void SetRecetaOwnedState(int id, StoreDAO.PuchaseState state)
    {
        PlayerDataDAO.SetPurchaseState(KeyOwned + id, state);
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
}
