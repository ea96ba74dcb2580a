/*
 * Holds a row with a name, a price and a view count.
 */
namespace DAO
{
    public class Royalty_data : Row
    {
        public string Name;
        public float Price;
        public long Views;
    }
}
