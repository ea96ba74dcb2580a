/*
 * Records, per savegame, the rank held in each talent id.
 */
namespace DAO
{
    public class Talent_tree_owned : Row
    {
        public long Id_savegame;
        public long Id_talent;
        public long Rank;
    }

    public class Talent_tree_owneds : Rows<Talent_tree_owned> { }
}
