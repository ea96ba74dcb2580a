/*
 * Holds life-mission definitions: a type text, rasgo, an incremental flag and fifteen objective
 * columns, Obj_1 to Obj_15. It comes with a collection and a table that looks a row up by type.
 */
using System.Collections.Generic;

namespace DAO
{
    public class Mission_life_data : Row
    {
        public string Type;
        public long Rasgo;
        public long Incremental;
        public long Obj_1;
        public long Obj_2;
        public long Obj_3;
        public long Obj_4;
        public long Obj_5;
        public long Obj_6;
        public long Obj_7;
        public long Obj_8;
        public long Obj_9;
        public long Obj_10;
        public long Obj_11;
        public long Obj_12;
        public long Obj_13;
        public long Obj_14;
        public long Obj_15;
    }

    public class Mission_life_datas : Rows<Mission_life_data>
    {
    }

    public class Mission_life_data_table : Table<Mission_life_data>
    {
        /// <summary>
        /// Matches Type exactly and returns the first hit, or null if nothing matches. Callers must
        /// check for null before reading the Obj_ columns.
        /// </summary>
        public Mission_life_data getByType(string type)
        {
            List<Mission_life_data> found = Database.Select<Mission_life_data>(o => o.Type == type);
            return found.Count > 0 ? found[0] : null;
        }
    }
}
