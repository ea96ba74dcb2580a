/*
 * Gathers the game's shared data objects as static fields: four Balance_table subclasses filled
 * from CSV files, and a table object for each row type. C# runs these static initializers no later
 * than the first access to a DAOExcel field, so the CSV reads happen then. loadGame resets
 * Database and then signals completion. valueInList tests whether a number appears in a
 * comma-separated string.
 */
using System;

namespace DAO
{
    // The game's tables and balance values, as the code reads them: DAOExcel.Event.getByid(id),
    // DAOExcel.Game_balance.low_energy.Value.
    public static class DAOExcel
    {
        /// <summary>
        /// Constructing a balance table loads its file at once. A missing asset leaves every field
        /// of that table null instead of throwing.
        /// </summary>
        public static Game_balance_table Game_balance = new Game_balance_table();
        public static Game_balance_narrativa_table Game_balance_narrativa = new Game_balance_narrativa_table();
        public static Game_balance_channels_table Game_balance_channels = new Game_balance_channels_table();
        public static Collaborator_keys_table Collaborator_keys = new Collaborator_keys_table();

        public static Table<DAO.Agenda> Agenda = new Table<DAO.Agenda>();
        public static Table<DAO.Channel> Channel = new Table<DAO.Channel>();
        public static Table<DAO.Cloth_item> Cloth_item = new Table<DAO.Cloth_item>();
        public static Table<DAO.Cocina_desafio_data> Cocina_desafio_data = new Table<DAO.Cocina_desafio_data>();
        public static Table<DAO.Cocina_receta> Cocina_receta = new Table<DAO.Cocina_receta>();
        public static Table<DAO.Cocina_utensilio_data> Cocina_utensilio_data = new Table<DAO.Cocina_utensilio_data>();
        public static Table<DAO.Concert_data> Concert_data = new Table<DAO.Concert_data>();
        public static Table<DAO.Decoration_item> Decoration_item = new Table<DAO.Decoration_item>();
        public static Table<DAO.Delivery_data> Delivery_data = new Table<DAO.Delivery_data>();
        public static Table<DAO.Event> Event = new Table<DAO.Event>();
        public static Table<DAO.Event_data> Event_data = new Table<DAO.Event_data>();
        public static Table<DAO.Food_data> Food_data = new Table<DAO.Food_data>();
        public static Table<DAO.Gaming_game> Gaming_game = new Table<DAO.Gaming_game>();
        public static Table<DAO.Gaming_genre> Gaming_genre = new Table<DAO.Gaming_genre>();
        public static Table<DAO.Gaming_platform> Gaming_platform = new Table<DAO.Gaming_platform>();
        public static Table<DAO.Instrument_data> Instrument_data = new Table<DAO.Instrument_data>();
        /// <summary>
        /// The mission, moral and social-media entries use their own table classes rather than
        /// Table&lt;T&gt;.
        /// </summary>
        public static Mission_data_table Mission_data = new Mission_data_table();
        public static Mission_life_data_table Mission_life_data = new Mission_life_data_table();
        public static Mission_life_reward_table Mission_life_reward = new Mission_life_reward_table();
        public static Moral_system_actions_data_table Moral_system_actions_data = new Moral_system_actions_data_table();
        public static Table<DAO.Music_song> Music_song = new Table<DAO.Music_song>();
        public static Table<DAO.Network_user> Network_user = new Table<DAO.Network_user>();
        public static Table<DAO.Notificaciones> Notificaciones = new Table<DAO.Notificaciones>();
        public static Table<DAO.Radio_station_data> Radio_station_data = new Table<DAO.Radio_station_data>();
        public static Table<DAO.Radio_station_song> Radio_station_song = new Table<DAO.Radio_station_song>();
        public static Table<DAO.Radio_station_subscribed> Radio_station_subscribed = new Table<DAO.Radio_station_subscribed>();
        public static Table<DAO.Social_network> Social_network = new Table<DAO.Social_network>();
        public static Table<DAO.Social_network_friend> Social_network_friend = new Table<DAO.Social_network_friend>();
        public static Socialmedia_publication_data_table Socialmedia_publication_data = new Socialmedia_publication_data_table();
        public static Socialmedia_publish_data_table Socialmedia_publish_data = new Socialmedia_publish_data_table();
        public static Table<DAO.Story_data> Story_data = new Table<DAO.Story_data>();
        public static Table<DAO.Technology_item> Technology_item = new Table<DAO.Technology_item>();
        public static Table<DAO.Video> Video = new Table<DAO.Video>();
        public static Table<DAO.Video_type> Video_type = new Table<DAO.Video_type>();
        public static Table<DAO.Youtuber> Youtuber = new Table<DAO.Youtuber>();

        // Starts the tables again from the data files, before a new game or a load.
        public static void loadGame(Action<float> progress, Action done, bool reload)
        {
            // done is called synchronously after Database.Reset returns, within the same call, and
            // a null done is skipped.
            Database.Reset();
            if (done != null)
            {
                done();
            }
        }

        // Whether value is one of the comma-separated numbers in list.
        public static bool valueInList(long value, string list)
        {
            // A null list throws NullReferenceException on Split. An empty list yields one empty
            // item, which does not parse, so the result is false.
            foreach (string item in list.Split(','))
            {
                long number;
                // Items are trimmed and parsed one by one, and an item that is not a whole number
                // is skipped rather than failing the call. Example: value 3 with list "1, x, 3"
                // checks 1, skips x, matches 3 and returns true; value 4 with the same list
                // returns false.
                if (long.TryParse(item.Trim(), out number) && number == value)
                {
                    // Returns on the first match, so duplicates in the list change nothing.
                    return true;
                }
            }
            return false;
        }
    }
}
