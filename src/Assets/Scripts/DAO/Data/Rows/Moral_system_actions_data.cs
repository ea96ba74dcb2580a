/*
 * Holds moral-system rows with a type, an action, and subs and add amounts. It comes with a
 * collection and a table that filters rows by type.
 */
using System.Collections.Generic;

namespace DAO
{
    public class Moral_system_actions_data : Row
    {
        public string Type;
        public string Action;
        public long Subs;
        public long Add;
    }

    public class Moral_system_actions_datas : Rows<Moral_system_actions_data>
    {
    }

    public class Moral_system_actions_data_table : Table<Moral_system_actions_data>
    {
        /// <summary>
        /// Unlike the getBy lookups, this keeps every matching row rather than only the first.
        /// </summary>
        public List<Moral_system_actions_data> fillByType(string type)
        {
            return Database.Select<Moral_system_actions_data>(o => o.Type == type);
        }
    }
}
