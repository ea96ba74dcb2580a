/*
 * A Row for each Level giving four float salaries, named angry, demotivated, happy and motivated,
 * plus its collection.
 */
namespace DAO
{
    public class Collaborator_salary : Row
    {
        public long Level;
        public float Salary_angry;
        public float Salary_demotivated;
        public float Salary_happy;
        public float Salary_motivated;
    }

    public class Collaborator_salarys : Rows<Collaborator_salary>
    {
    }
}
