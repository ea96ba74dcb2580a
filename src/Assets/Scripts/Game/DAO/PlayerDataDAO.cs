using DAO;

// The key/value rows (Player_data) of the current savegame in which the DAO classes keep their own values,
// among them the purchase state of a store item (StoreDAO.PuchaseState) under its key.
public class PlayerDataDAO
{
    public static Player_data Get(string key)
    {
        Rows<Player_data> rows = new Rows<Player_data>();
        rows.FillData(o => o.Id_savegame == Engine.GetSavegame() && o.Key_field == key, null, 1);
        return rows.Count > 0 ? rows[0] : null;
    }

    public static void Set(string key, string value)
    {
        Player_data data = Get(key);
        if (data == null)
        {
            data = new Player_data();
            data.Id_savegame = Engine.GetSavegame();
            data.Key_field = key;
        }
        data.Value_field = value;
        data.Save();
    }

    // NotOwned while the key has no row
    public static StoreDAO.PuchaseState GetPurchaseState(string key)
    {
        Player_data data = Get(key);
        if (data == null)
        {
            return StoreDAO.PuchaseState.NotOwned;
        }
        return (StoreDAO.PuchaseState)int.Parse(data.Value_field);
    }

    public static void SetPurchaseState(string key, StoreDAO.PuchaseState state)
    {
        Set(key, ((int)state).ToString());
    }
}
