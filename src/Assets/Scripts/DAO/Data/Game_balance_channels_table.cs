namespace DAO
{
    public class Game_balance_channels_table : Balance_table
    {
        public Balance_value cooking_instrument_influence_adeq;
        public Balance_value cooking_instrument_influence_skill;
        public Balance_value cooking_instrument_level_cap_house_1;
        public Balance_value cooking_instrument_level_cap_house_2;
        public Balance_value cooking_instrument_level_cap_house_3;
        public Balance_value cooking_instrument_level_cap_house_4;
        public Balance_value cooking_instrument_level_cap_house_5;
        public Balance_value cooking_instrument_level_cap_house_6;
        public Balance_value music_instrument_influence_adeq;
        public Balance_value music_instrument_influence_skill;
        public Balance_value music_instrument_level_cap_house_1;
        public Balance_value music_instrument_level_cap_house_2;
        public Balance_value music_instrument_level_cap_house_3;
        public Balance_value music_instrument_level_cap_house_4;
        public Balance_value music_instrument_level_cap_house_5;
        public Balance_value music_instrument_level_cap_house_6;

        public Game_balance_channels_table() : base("Game_balance_channels")
        {
        }
    }
}
