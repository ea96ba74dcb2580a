/*
 * A Row pairing an Id_food with a Quantity, plus its collection.
 */
namespace DAO
{
    public class Food_owned : Row
    {
        public long Id_food;
        public long Quantity;
    }

    public class Food_owneds : Rows<Food_owned> { }
}
