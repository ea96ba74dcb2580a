/*
 * A Row of progress on an Id_objetivo for a savegame: Tier, float Progress and Complete, plus its
 * collection.
 */
namespace DAO
{
    public class Life_objective_count : Row
    {
        public long Id_savegame;
        public long Id_objetivo;
        public long Tier;
        public float Progress;
        public long Complete;
    }

    public class Life_objective_counts : Rows<Life_objective_count>
    {
    }
}
