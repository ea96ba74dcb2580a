/*
 * Declares the Avatar_piece row, with long columns only, and Avatar_pieces, its Rows query list.
 */
namespace DAO
{
    public class Avatar_piece : Row
    {
        public long Id_savegame;
        public long Id_youtuber;
        public long Id_cloth;
        public long Enum_type;
        public long Type;
        public long Variation;
        public long Color;
        public long Default_type;
        public long Default_variation;
        public long Default_color;
    }

    public class Avatar_pieces : Rows<Avatar_piece>
    {
        public Avatar_pieces()
        {
        }

        /// <summary>
        /// Capacity only presizes the list's storage and does not cap Count. FillData's Clear keeps
        /// the storage already allocated.
        /// </summary>
        public Avatar_pieces(int capacity)
        {
            Capacity = capacity;
        }
    }
}
