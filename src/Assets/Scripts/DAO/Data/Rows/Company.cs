/*
 * A Row linking Id_company and Id_npc, with three further long fields.
 */
namespace DAO
{
    public class Company : Row
    {
        public long Id_company;
        public long Id_npc;
        public long Unlocked;
        public long Affinity;
        public long Present_collected;
    }
}
