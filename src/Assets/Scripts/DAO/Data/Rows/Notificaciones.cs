/*
 * Holds a per-savegame notification row, with its title, description, type, colour, relation
 * change, delivery and wait times, and comment counts.
 */
namespace DAO
{
    public class Notificaciones : Row
    {
        public long Id_savegame;
        public string Title;
        public string Des;
        public long Type;
        public long Color;
        public long FromRelation;
        public long ToRelation;
        public float DeliveryDate;
        public float Resting;
        public float Waittime;
        public long Good_comment;
        public long Bad_comment;
    }
}
