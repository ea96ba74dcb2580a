/*
 * Gives generic access to one row type through Database: single and multiple lookups, id lists,
 * saves, deletes and bulk updates.
 */
using System;
using System.Collections.Generic;

namespace DAO
{
    // The whole of one table, as DAOExcel hands it out.
    public class Table<T> where T : Row, new()
    {
        public T getByid(long id)
        {
            // Returns the first row with the Id, or null if there is none.
            List<T> found = Database.Select<T>(o => o.Id == id);
            return found.Count > 0 ? found[0] : null;
        }

        public List<T> fill()
        {
            // Passes no filter to Select.
            return Database.Select<T>(null);
        }

        public List<long> GetIdsList(Predicate<T> where)
        {
            return Database.Select(where).ConvertAll(o => o.Id);
        }

        public void save(T row)
        {
            row.Save();
        }

        public void DeleteData(Predicate<T> where)
        {
            Database.DeleteWhere(where);
        }

        /// <summary>
        /// Each selected row is changed and then saved on its own. A null where is passed to Select
        /// just as in fill.
        /// </summary>
        public void UpdateData(Action<T> change, Predicate<T> where = null)
        {
            foreach (T row in Database.Select(where))
            {
                change(row);
                row.Save();
            }
        }
    }
}
