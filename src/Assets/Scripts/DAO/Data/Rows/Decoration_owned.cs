/*
 * A Row with an Id_decoration and a Purchasestate, plus its collection.
 */
namespace DAO
{
    public class Decoration_owned : Row
    {
        public long Id_decoration;
        public long Purchasestate;
    }

    public class Decoration_owneds : Rows<Decoration_owned> { }
}
