/*
 * Holds publish templates for each channel type, with keys, a level, motivation, a special flag
 * and an event text. It comes with a table that filters by channel type.
 */
using System.Collections.Generic;

namespace DAO
{
    public class Socialmedia_publish_data : Row
    {
        public string Channel_type;
        public string Keys;
        public long Level;
        public long Motivation;
        public long Special;
        public string Event;
    }

    public class Socialmedia_publish_data_table : Table<Socialmedia_publish_data>
    {
        /// <summary>
        /// Compares Channel_type exactly, so the text must match in full, and returns every
        /// matching row.
        /// </summary>
        public List<Socialmedia_publish_data> fillByChannelType(string channelType)
        {
            return Database.Select<Socialmedia_publish_data>(o => o.Channel_type == channelType);
        }
    }
}
