/*
 * Holds a per-savegame technology the player owns, with its group, active flag, last config,
 * repair count and remaining lifetime.
 */
namespace DAO
{
    public class Technology_owned : Row
    {
        public long Id_savegame;
        public long Id_technology;
        public long Id_group;
        public long Active;
        public long Last_config_selected;
        public long Num_reparations;
        public float Remaining_lifetime;
    }

    public class Technology_owneds : Rows<Technology_owned> { }
}
