/*
 * Holds one text key and one text value, stored per savegame.
 */
namespace DAO
{
    public class Player_data : Row
    {
        public long Id_savegame;
        public string Key_field;
        public string Value_field;
    }
}
