/*
 * Holds a per-savegame story row that ties a type, channel, youtuber and collaborator to three
 * params, minimum views and subs, money and experience rewards, dates, and started and complete
 * flags.
 */
namespace DAO
{
    public class Story : Row
    {
        public long Id_savegame;
        public long Type;
        public long Id_channel;
        public long Id_youtuber;
        public long Id_colaborator;
        public long Network;
        public long Param1;
        public long Param2;
        public long Param3;
        public long Min_views;
        public long Min_subs;
        public float Money;
        public float Experience;
        public float Creation_date;
        public float Finish_date;
        public long Started;
        public long Complete;
    }

    public class Storys : Rows<Story> { }
}
