/*
 * A Row with one field, Id_cloth, and its Rows collection.
 */
namespace DAO
{
    public class Cloth_owned : Row
    {
        public long Id_cloth;
    }

    public class Cloth_owneds : Rows<Cloth_owned>
    {
    }
}
