/*
 * Declares the Agenda row, with float Day and Appear_day columns, and Agendas, the Rows list that
 * queries it.
 */
namespace DAO
{
    public class Agenda : Row
    {
        public long Id_savegame;
        public float Day;
        public float Appear_day;
        public string Literal;
        public long Type;
        public string Extra_data;
        public long Notificado;
    }

    public class Agendas : Rows<Agenda>
    {
    }
}
