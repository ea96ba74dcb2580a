/*
 * A Row with Id_song, Id_royalty and Remaining_views, plus its Rows collection.
 */
namespace DAO
{
    public class Music_song_owned : Row
    {
        public long Id_song;
        public long Id_royalty;
        public long Remaining_views;
    }

    public class Music_song_owneds : Rows<Music_song_owned>
    {
    }
}
