/*
 * Records a skill's type, amount and cap for each youtuber id.
 */
namespace DAO
{
    public class Youtuber_skill : Row
    {
        public long Id_youtuber;
        public long Skill_type;
        public float Skill_amount;
        public long Skill_cap;
    }

    public class Youtuber_skills : Rows<Youtuber_skill> { }
}
