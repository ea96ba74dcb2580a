/*
 * Holds one row per save slot: its name, save date and hash text, the in-game date as a float,
 * money, and counters for study, work, house and unpaid items. Its collection lists the slots.
 */
namespace DAO
{
    public class Savegame : Row
    {
        public string Name;
        public string Save_date;
        public string Random_hash;
        public float Current_date;
        public float Money;
        public long Personality_points;
        public float Work_hours;
        public long Study_hours;
        public long Study_times;
        public long Last_week;
        public long Last_month;
        public long Arrow_times;
        public long Db_version;
        public long House;
        public long Failed_exams;
        public long Unpayed;
    }

    public class Savegames : Rows<Savegame> { }
}
