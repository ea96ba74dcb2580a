/*
 * A Row with an Id_platform and a Purchasestate, plus its collection.
 */
namespace DAO
{
    public class Gaming_platforms_owned : Row
    {
        public long Id_platform;
        public long Purchasestate;
    }

    public class Gaming_platforms_owneds : Rows<Gaming_platforms_owned> { }
}
