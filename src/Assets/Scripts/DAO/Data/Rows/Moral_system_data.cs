/*
 * A Row pairing a Type string with a long Subs value.
 */
namespace DAO
{
    public class Moral_system_data : Row
    {
        public string Type;
        public long Subs;
    }

    public class Moral_system_datas : Rows<Moral_system_data>
    {
    }
}
