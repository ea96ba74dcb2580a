/*
 * Holds a reward number for each mission name, and a table that looks the reward up by that name.
 */
using System.Collections.Generic;

namespace DAO
{
    public class Mission_life_reward : Row
    {
        public string Mission;
        public long Reward;
    }

    public class Mission_life_reward_table : Table<Mission_life_reward>
    {
        /// <summary>
        /// Returns the first row whose Mission text matches, or null when none does.
        /// </summary>
        public Mission_life_reward getByMission(string mission)
        {
            List<Mission_life_reward> found = Database.Select<Mission_life_reward>(o => o.Mission == mission);
            return found.Count > 0 ? found[0] : null;
        }
    }
}
