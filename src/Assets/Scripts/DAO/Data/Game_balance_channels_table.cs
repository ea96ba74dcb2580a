/*
 * Holds the cooking_ and music_ balance values that Balance_table reads from
 * Resources/Data/Game_balance_channels; DAOExcel.Game_balance_channels is the shared instance.
 */
namespace DAO
{
    public class Game_balance_channels_table : Balance_table
    {
        public long? cooking_instrument_influence_adeq;
        public long? cooking_instrument_influence_skill;
        /// <summary>
        /// The numbered fields run from 1 to 6, and each one comes from its own line of the file. A
        /// line numbered outside that range matches no field and is ignored.
        /// </summary>
        public long? cooking_instrument_level_cap_house_1;
        public long? cooking_instrument_level_cap_house_2;
        public long? cooking_instrument_level_cap_house_3;
        public long? cooking_instrument_level_cap_house_4;
        public long? cooking_instrument_level_cap_house_5;
        public long? cooking_instrument_level_cap_house_6;
        public long? music_instrument_influence_adeq;
        public long? music_instrument_influence_skill;
        public long? music_instrument_level_cap_house_1;
        public long? music_instrument_level_cap_house_2;
        public long? music_instrument_level_cap_house_3;
        public long? music_instrument_level_cap_house_4;
        public long? music_instrument_level_cap_house_5;
        public long? music_instrument_level_cap_house_6;

        public Game_balance_channels_table() : base("Game_balance_channels")
        {
        }
    }
}
