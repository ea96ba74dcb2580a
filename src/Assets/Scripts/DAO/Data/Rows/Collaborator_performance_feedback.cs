/*
 * A Row for each Level: Videos_week, a float Moodpoints_rest, and five Smile fields from Smile_1
 * to Smile_5, plus its Rows collection.
 */
namespace DAO
{
    public class Collaborator_performance_feedback : Row
    {
        public long Level;
        public long Videos_week;
        public float Moodpoints_rest;
        public long Smile_1;
        public long Smile_2;
        public long Smile_3;
        public long Smile_4;
        public long Smile_5;
    }

    public class Collaborator_performance_feedbacks : Rows<Collaborator_performance_feedback>
    {
    }
}
