/*
 * A Row with a Name and three long fields, plus its Rows collection.
 */
namespace DAO
{
    public class Company_data : Row
    {
        public string Name;
        public long Company_type;
        public long Popularity;
        public long Delivery_delay;
    }

    public class Company_datas : Rows<Company_data>
    {
    }
}
