/*
 * Holds static mission definitions: an objective text, a type, house-dependent values, a milestone
 * and cash or XP rewards. It comes with a collection and a table that looks a row up by objective.
 */
using System.Collections.Generic;

namespace DAO
{
    public class Mission_data : Row
    {
        public string Objective;
        public long Type;
        public long House_req;
        public long Value_min;
        public long Value_house_0;
        public long Value_house_2;
        public long Value_house_4;
        public long Milestone;
        public long Incremental;
        public long Rewardcash;
        public long Rewardxp_perc;
        public long Reward_mult_xp;
        public long Reward_mult_personality;
    }

    public class Mission_datas : Rows<Mission_data>
    {
    }

    public class Mission_data_table : Table<Mission_data>
    {
        /// <summary>
        /// Matches the objective text exactly. When rows repeat an objective, only the first one
        /// Select returns is kept. When none match, the result is null.
        /// </summary>
        public Mission_data getByObjective(string objective)
        {
            List<Mission_data> found = Database.Select<Mission_data>(o => o.Objective == objective);
            return found.Count > 0 ? found[0] : null;
        }
    }
}
