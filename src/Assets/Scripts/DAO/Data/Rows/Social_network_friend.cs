/*
 * Records a youtuber id as a friend within one savegame.
 */
namespace DAO
{
    public class Social_network_friend : Row
    {
        public long Id_savegame;
        public long Youtuber_id;
    }

    public class Social_network_friends : Rows<Social_network_friend> { }
}
