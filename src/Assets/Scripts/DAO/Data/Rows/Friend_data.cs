/*
 * A Row linking an Id_savegame and a Youtuber through Relation and Affinity, float Level and
 * Factor, and Orders_failed.
 */
namespace DAO
{
    public class Friend_data : Row
    {
        public long Id_savegame;
        public long Youtuber;
        public long Relation;
        public float Level;
        public float Factor;
        public long Affinity;
        public long Orders_failed;
    }

    public class Friend_datas : Rows<Friend_data> { }
}
