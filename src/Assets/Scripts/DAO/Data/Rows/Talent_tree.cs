/*
 * Holds a talent row with its number of ranks and its starting rank.
 */
namespace DAO
{
    public class Talent_tree : Row
    {
        public long Num_ranks;
        public long Rank_initial;
    }
}
