/*
 * A Row of two strings, Objetivo and Milestone.
 */
namespace DAO
{
    public class Life_objective : Row
    {
        public string Objetivo;
        public string Milestone;
    }
}
