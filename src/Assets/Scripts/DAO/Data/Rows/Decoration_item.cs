/*
 * A Row with a float Price and a Season, plus its collection.
 */
namespace DAO
{
    public class Decoration_item : Row
    {
        public float Price;
        public long Season;
    }

    public class Decoration_items : Rows<Decoration_item> { }
}
