/*
 * A Row with two long columns, Active and Card_read, beside Id.
 */
namespace DAO
{
    public class Action_card_owned : Row
    {
        public long Active;
        public long Card_read;
    }
}
