/*
 * Holds one saved event row and its collection: the event's day, cost, flags and dress code.
 * EventController later writes Dress_score on it after it judges the player's clothes.
 */
namespace DAO
{
    public class Event : Row
    {
        public long Id_savegame;
        public long Id_event;
        public string Name;
        public float Day;
        public float Cost;
        public long Payed;
        public long Assisted;
        public long Read;
        public long Tweeted;
        public long Is_game;
        public long Param1;
        public long Id_company;
        public string Friends_ids;
        public long Dresscode;
        public long Dresscode_color;
        public float Dress_score;
    }

    public class Events : Rows<Event> { }
}
