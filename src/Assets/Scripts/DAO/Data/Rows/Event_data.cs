/*
 * A Row whose Type Events compares with EventDAO.EType values; a positive Cost makes a yacht
 * invitation start unpaid.
 */
namespace DAO
{
    public class Event_data : Row
    {
        public string Name;
        public long Type;
        public float Cost;
        /// <summary>
        /// In hours; Events divides it by 24 to get the event's length in days.
        /// </summary>
        public float Time;
        public long Dresscode;
        public long Dresscode_color;
        public long Min_relation;
        public long Num_friends;
        public float Energy_per_hour;
        public float Hunger_per_hour;
        public float Motivation_per_hour;
        public float Social_per_hour;
        public float Percent_professional;
    }

    public class Event_datas : Rows<Event_data> { }
}
