/*
 * A Row linking Id_utensilio to Id_skill with a float Skill_amount.
 */
namespace DAO
{
    public class Cocina_utensilio_skill : Row
    {
        public long Id_utensilio;
        public long Id_skill;
        public float Skill_amount;
    }
}
