/*
 * Holds radio station definitions: name, image, genres text, launch date, a song limit, update
 * frequency and value, plus a collection.
 */
namespace DAO
{
    public class Radio_station_data : Row
    {
        public string Name;
        public string Image;
        public string Genres;
        public float Launch_date;
        public long Limit_songs;
        public float Update_frequency;
        public float Value;
    }

    public class Radio_station_datas : Rows<Radio_station_data>
    {
    }
}
