/*
 * Holds a per-savegame membership row that ties a youtuber and channel to a network. It keeps ban
 * data, a join date and monthly tallies of money, subs, videos, views, events and encargos.
 */
namespace DAO
{
    public class Network_user : Row
    {
        public long Id_savegame;
        public long Id_network;
        public long Id_channel;
        public long Id_youtuber;
        public long Banned;
        public float Date_banned;
        public float Join_date;
        public float Month_money;
        public long Month_subs;
        public long Month_videos;
        public long Month_views;
        public long Month_events;
        public long Month_encargos;
    }

    public class Network_users : Rows<Network_user>
    {
    }
}
