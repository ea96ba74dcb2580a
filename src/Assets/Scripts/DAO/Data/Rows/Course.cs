/*
 * A Row with a Type, a long Price and five more long fields, plus the Courses collection.
 */
namespace DAO
{
    public class Course : Row
    {
        public long Type;
        public long Price;
        public long Script;
        public long Interpret;
        public long Audio;
        public long Edition;
        public long Effects;
    }

    public class Courses : Rows<Course> { }
}
