/*
 * Holds a per-savegame game row, with its dates, hype, rating, trending values and sales, and a
 * collection that can put its rows in random order.
 */
namespace DAO
{
    public class Gaming_game : Row
    {
        public long Id_savegame;
        public long Id_default;
        public string Name;
        public long Id_genre;
        public long Id_platform;
        public long Id_company;
        public long State;
        public float Anounce_date;
        public float Launch_date;
        public float Retire_date;
        public float Hype;
        public float Rating;
        public float Trending_start;
        public float Trending_grow;
        public float Trending_date_change;
        public float Trending_decrease;
        public float Trending_current;
        public long Sales;
        public float Price;
        public string Num_types_video_done;
    }

    public class Gaming_games : Rows<Gaming_game>
    {
        public void Shuffle()
        {
            // This is a Fisher–Yates shuffle run from the end. Each slot i swaps with a random
            // slot from 0 to i, so every order is equally likely. An empty list or a one-row list
            // is left as it is.
            for (int i = Count - 1; i > 0; i--)
            {
                // Range on ints leaves out its upper bound, hence i + 1. For i = 2, j is 0, 1 or
                // 2.
                int j = UnityEngine.Random.Range(0, i + 1);
                Gaming_game swap = this[i];
                this[i] = this[j];
                this[j] = swap;
            }
        }
    }
}
