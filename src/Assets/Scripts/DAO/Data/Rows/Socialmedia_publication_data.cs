/*
 * Holds publication templates with a type, a keys text, a tweet maximum, a key count and an
 * outstanding weight. It comes with a table that filters by type.
 */
using System.Collections.Generic;

namespace DAO
{
    public class Socialmedia_publication_data : Row
    {
        public string Type;
        public string Keys;
        public long Max_tweet;
        public long Num_keys;
        public long Weight_outstanding;
    }

    public class Socialmedia_publication_data_table : Table<Socialmedia_publication_data>
    {
        /// <summary>
        /// Returns every row whose Type matches exactly, not only the first match.
        /// </summary>
        public List<Socialmedia_publication_data> fillByType(string type)
        {
            return Database.Select<Socialmedia_publication_data>(o => o.Type == type);
        }
    }
}
