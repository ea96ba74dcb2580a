/*
 * Holds a per-savegame mission row with its claim, completion, progress and milestone counters,
 * and its collection.
 */
using System.Collections.Generic;

namespace DAO
{
    public class Mission : Row
    {
        public long Id_savegame;
        public long Id_mission;
        public long Claimed;
        public long Completed;
        public long Progress;
        public long Progress_extra;
        public long Milestone;

        /// <summary>
        /// Filters on the row's own Id, not on Id_mission. Returns the first match, or null when
        /// none matches.
        /// </summary>
        public static Mission getByid(long id)
        {
            List<Mission> found = Database.Select<Mission>(o => o.Id == id);
            return found.Count > 0 ? found[0] : null;
        }
    }

    public class Missions : Rows<Mission>
    {
    }
}
