/*
 * Keeps the player's game collection as one Gaming_game_owned row per game id, each holding a
 * purchase state. AddPurchasedGame turns a delivery of a game not yet launched into a preorder,
 * then setGameOwnedState creates or updates that row. UpdateOwneds deletes rows whose game has
 * left the game data and turns launched preorders into deliveries, adding a delivery and an agenda
 * entry. FreeGamesSpace compares the rows not in NotOwned with the shelf size of the current
 * house.
 */
using UnityEngine;
using DAO;

public class GamingGamesOwnedDAO
{
    //Juegos que caben en la estanteria de cada casa
    static int[] max_games_house = new int[] { 8, 12, 16, 24, 32, 48 };

    //Todos los juegos que tenemos, comprados o en camino
    public static Gaming_game_owneds GetGamesOwned()
    {
        Gaming_game_owneds list = new Gaming_game_owneds();
        list.FillData(delegate (Gaming_game_owned o) { return o.Purchasestate != (long)StoreDAO.PuchaseState.NotOwned; });
        return list;
    }

    public static int FreeGamesSpace()
    {
        // The house index is clamped, so a house past the table uses 48. Example: house 1 with 10
        // games gives 12 - 10 = 2; more games than fit gives a negative value.
        int house = Mathf.Clamp(Engine.Get().current_house, 0, max_games_house.Length - 1);
        return max_games_house[house] - GetGamesOwned().Count;
    }

    public static StoreDAO.PuchaseState isGameOwned(long id)
    {
        Gaming_game_owned owned = GetGameOwned(id);
        if (owned == null)
        {
            return StoreDAO.PuchaseState.NotOwned;
        }
        return (StoreDAO.PuchaseState)owned.Purchasestate;
    }

    //Un juego que aun no ha salido queda reservado hasta su lanzamiento
    public static void AddPurchasedGame(int id, StoreDAO.PuchaseState state)
    {
        Gaming_game game = DAOExcel.Gaming_game.getByid(id);
        // A launch date of today or earlier keeps Delivering; an unknown game id also keeps the
        // state given.
        if (state == StoreDAO.PuchaseState.Delivering && game != null && game.Launch_date > Engine.Get().current_day)
        {
            state = StoreDAO.PuchaseState.Preordered;
        }
        setGameOwnedState(id, state);
    }

    public static void setGameOwnedState(int id, StoreDAO.PuchaseState state)
    {
        // Reusing the existing row keeps one row per game, so a new state replaces the old one.
        Gaming_game_owned owned = GetGameOwned(id);
        if (owned == null)
        {
            owned = new Gaming_game_owned();
            owned.Id_game = id;
        }
        owned.Purchasestate = (long)state;
        owned.Save();
    }

    /// <summary>
    /// Daily: the preordered games that are out now are sent, and the owned games that no longer exist are removed
    /// </summary>
    public static void UpdateOwneds()
    {
        Engine engine = Engine.Get();
        Gaming_game_owneds list = new Gaming_game_owneds();
        list.GetAll();
        foreach (Gaming_game_owned owned in list)
        {
            Gaming_game game = DAOExcel.Gaming_game.getByid(owned.Id_game);
            if (game == null)
            {
                owned.Delete();
            }
            else if (owned.Purchasestate == (long)StoreDAO.PuchaseState.Preordered && game.Launch_date <= engine.current_day)
            {
                // The same arrival day goes to the delivery and to the agenda row, which refers to
                // the game as "game_" plus its id.
                float day = engine.current_day + engine.deliverySystem.GetDeliveryTime();
                DeliveryDataDAO.AddGameDelivery(game, day);
                engine.agendaDAO.InsertNewRow(day, Mathf.FloorToInt(engine.current_day), "agenda_delivery", YoutubersEnums.AgendaDAORowType.delivery, "game_" + (int)game.Id);
                owned.Purchasestate = (long)StoreDAO.PuchaseState.Delivering;
                owned.Save();
            }
        }
    }

    static Gaming_game_owned GetGameOwned(long id)
    {
        Gaming_game_owneds list = new Gaming_game_owneds();
        list.FillData(delegate (Gaming_game_owned o) { return o.Id_game == id; }, null, 1);
        return list.Count > 0 ? list[0] : null;
    }
}
