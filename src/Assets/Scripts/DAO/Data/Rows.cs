using System;
using System.Collections.Generic;

namespace DAO
{
    // The rows of a table that a query selects: where, in order, at most limit of them, or picked at random.
    public class Rows<T> : List<T> where T : Row, new()
    {
        public void GetAll()
        {
            FillData();
        }

        public void FillData(Predicate<T> where = null, Comparison<T> order = null, int limit = -1, bool random = false)
        {
            Clear();
            AddRange(Database.Select(where));
            if (order != null)
            {
                Sort(order);
            }
            if (random)
            {
                for (int i = Count - 1; i > 0; i--)
                {
                    int j = UnityEngine.Random.Range(0, i + 1);
                    T swap = this[i];
                    this[i] = this[j];
                    this[j] = swap;
                }
            }
            if (limit >= 0 && Count > limit)
            {
                RemoveRange(limit, Count - limit);
            }
        }
    }
}
