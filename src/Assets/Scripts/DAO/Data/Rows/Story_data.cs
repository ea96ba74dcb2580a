/*
 * Holds story definitions: a name, a repeat flag, a duration, a minimum value and three params.
 */
namespace DAO
{
    public class Story_data : Row
    {
        public string Name;
        public long Can_repeat;
        public long Duration;
        public long Condition1_min_val;
        public long Param1;
        public long Param2;
        public long Param3;
    }

    public class Story_datas : Rows<Story_data> { }
}
