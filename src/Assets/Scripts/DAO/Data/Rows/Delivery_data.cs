/*
 * A Row tying an Id_savegame, a Type and two reference ids to a float Delivery_day and a Delivered
 * value.
 */
namespace DAO
{
    public class Delivery_data : Row
    {
        public long Id_savegame;
        public long Type;
        public long Reference_id1;
        public long Reference_id2;
        public float Delivery_day;
        public long Delivered;
    }

    public class Delivery_datas : Rows<Delivery_data> { }
}
