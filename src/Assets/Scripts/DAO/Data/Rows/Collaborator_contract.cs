/*
 * A Row tying a Savegame to a Youtuber, with long fields such as Active, Is_on_vacation and
 * Hater_blocked, float Start_date, End_date and End_vacation, a float Salary, and its collection.
 */
namespace DAO
{
    public class Collaborator_contract : Row
    {
        public long Savegame;
        public long Youtuber;
        public long Active;
        public float Start_date;
        public float End_date;
        public long End_advise;
        public float Salary;
        public long Is_on_vacation;
        public float End_vacation;
        public long Hater_blocked;
    }

    public class Collaborator_contracts : Rows<Collaborator_contract>
    {
    }
}
