/*
 * Holds a template game row that has no savegame, company, state or sales columns. Its collection
 * loads every row at once through GetAll, which hands the work to the base class's FillData.
 */
namespace DAO
{
    public class Gaming_game_default : Row
    {
        public string Name;
        public long Id_genre;
        public long Id_platform;
        public float Anounce_date;
        public float Launch_date;
        public float Retire_date;
        public float Hype;
        public float Rating;
        public float Trending_start;
        public float Trending_grow;
        public float Trending_date_change;
        public float Trending_decrease;
        public float Price;
    }

    public class Gaming_game_defaults : Rows<Gaming_game_default>
    {
        public void GetAll()
        {
            FillData();
        }
    }
}
