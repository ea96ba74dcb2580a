/*
 * A Row of an Id_organizer with a float Creation_date, several long settings, Instruments and
 * Players stored as strings, and float Score and Score_to_beat.
 */
namespace DAO
{
    public class Concert_data : Row
    {
        public long Id_organizer;
        public float Creation_date;
        public long Song;
        public long Difficulty;
        public long Marketing_type;
        public long Recorded;
        public long Init_subscribers;
        public long Min_players;
        public string Instruments;
        public string Players;
        public float Score;
        public float Score_to_beat;
    }
}
