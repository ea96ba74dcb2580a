/*
 * An exam Row; ExamDAO keeps Mark at -1 until the exam is taken, then sets a rounded mark from 0
 * to 10.
 */
namespace DAO
{
    public class Exam : Row
    {
        public float Day;
        public float Mark;
        public float Hours_study_week;
        public long Times_study_week;
        public long Times_study_month;
        public long Mom_appeared;
        public long Mom_appeared_after;
    }
}
