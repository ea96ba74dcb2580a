/*
 * Declares a row type and its collection, with no columns beyond those Row provides.
 */
namespace DAO
{
    public class Music_song_artist : Row
    {
    }

    public class Music_song_artists : Rows<Music_song_artist>
    {
    }
}
