/*
 * A Row pairing a Course_type with a long Done value.
 */
namespace DAO
{
    public class Course_state : Row
    {
        public long Course_type;
        public long Done;
    }
}
