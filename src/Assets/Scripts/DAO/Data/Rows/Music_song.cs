/*
 * Holds a song row, with its genre, record company id, launch and retire dates, price, rating,
 * trending values, duration, a composed flag and a Core_data text, plus its collection.
 */
namespace DAO
{
    public class Music_song : Row
    {
        public string Name;
        public long Id_genre;
        public long Id_company_discografica;
        public float Launch_date;
        public float Retire_date;
        public float Price;
        public long Rating;
        public float Trending_start;
        public float Trending_current;
        public float Trending_date_change;
        public float Duration;
        public long Composed;
        public string Core_data;
    }

    public class Music_songs : Rows<Music_song>
    {
    }
}
