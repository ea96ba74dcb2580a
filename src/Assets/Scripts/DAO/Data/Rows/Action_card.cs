/*
 * Declares the Action_card row, with long columns beside the inherited Id, and Action_cards, the
 * Rows list that queries it through FillData.
 */
namespace DAO
{
    public class Action_card : Row
    {
        public long Section;
        public long Min_level;
        public long Personality_cost;
        public long Energy_cost;
        public long Copyright;
        public long Skill;
        public long Skill_points;
        public long Skill2;
        public long Skill2_points;
    }

    public class Action_cards : Rows<Action_card>
    {
    }
}
