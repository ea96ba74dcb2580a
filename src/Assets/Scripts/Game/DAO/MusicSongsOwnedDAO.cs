using UnityEngine;
using DAO;

public class MusicSongsOwnedDAO
{
    //Canciones que caben en la estanteria de cada casa
    static int[] max_songs_house = new int[] { 8, 12, 16, 24, 32, 48 };

    //Clave en Player_data del estado de compra de una cancion que aun no esta en casa
    const string KeyState = "song_owned_state_";

    //Todas las canciones que tenemos, compradas o en camino
    public static Music_song_owneds GetSongsOwned()
    {
        Music_song_owneds list = new Music_song_owneds();
        list.GetAll();
        return list;
    }

    public static Music_song_owned GetSongOwnedById(int id)
    {
        Music_song_owneds list = new Music_song_owneds();
        list.FillData(o => o.Id_song == id, null, 1);
        return list.Count > 0 ? list[0] : null;
    }

    public static int FreeSongsSpace()
    {
        int house = Mathf.Clamp(Engine.Get().current_house, 0, max_songs_house.Length - 1);
        return max_songs_house[house] - GetSongsOwned().Count;
    }

    public static StoreDAO.PuchaseState IsSongOwned(long id)
    {
        if (GetSongOwnedById((int)id) == null)
        {
            return StoreDAO.PuchaseState.NotOwned;
        }
        Player_data state = PlayerDataDAO.Get(KeyState + id);
        return state != null ? (StoreDAO.PuchaseState)int.Parse(state.Value_field) : StoreDAO.PuchaseState.Purchased;
    }

    //La cancion comprada con la licencia de nuestro nivel de royalties
    public static void AddPurchasedSong(int id, StoreDAO.PuchaseState state)
    {
        Music_song_owned owned = GetSongOwnedById(id);
        if (owned == null)
        {
            int level = MusicLibraryDAO.getRoyaltyLevel();
            Royalty_data royalty = MusicLibraryDAO.getRoyaltyData(level);
            owned = new Music_song_owned();
            owned.Id_song = id;
            owned.Id_royalty = level;
            owned.Remaining_views = royalty != null ? royalty.Views : 0;
            owned.Save();
        }
        setSongOwnedState(id, state);
    }

    public static void setSongOwnedState(int id, StoreDAO.PuchaseState state)
    {
        PlayerDataDAO.SetPurchaseState(KeyState + id, state);
    }

    //La licencia de la cancion vuelve a empezar
    public static void refreshSongLicence(int id)
    {
        Music_song_owned owned = GetSongOwnedById(id);
        if (owned == null)
        {
            return;
        }
        Royalty_data royalty = MusicLibraryDAO.getRoyaltyData((int)owned.Id_royalty);
        owned.Remaining_views = royalty != null ? royalty.Views : 0;
        owned.Save();
    }

    //Nueva licencia de royalties para todas las canciones que tenemos
    public static void updateSongLicences(int royalty_id)
    {
        Royalty_data royalty = MusicLibraryDAO.getRoyaltyData(royalty_id);
        foreach (Music_song_owned owned in GetSongsOwned())
        {
            owned.Id_royalty = royalty_id;
            owned.Remaining_views = royalty != null ? royalty.Views : 0;
            owned.Save();
        }
    }
}
