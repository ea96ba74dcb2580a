/*
 * Links a radio station to a song by their ids and records when the song was added.
 */
namespace DAO
{
    public class Radio_station_song : Row
    {
        public long Id_radio;
        public long Id_song;
        public float Date_added;
    }

    public class Radio_station_songs : Rows<Radio_station_song>
    {
    }
}
