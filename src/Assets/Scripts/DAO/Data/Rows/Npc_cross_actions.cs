/*
 * Holds a row of relation, action, via and an available flag, plus its collection.
 */
namespace DAO
{
    public class Npc_cross_actions : Row
    {
        public long Relation;
        public long Action;
        public long Via;
        public long Available;
    }

    public class Npc_cross_actionss : Rows<Npc_cross_actions>
    {
    }
}
