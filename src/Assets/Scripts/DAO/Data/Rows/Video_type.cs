/*
 * Holds video type definitions with a name, channel type, script, acting, audio and video weights,
 * best sound set and max videos per item.
 */
namespace DAO
{
    public class Video_type : Row
    {
        public string Name;
        public long Channel_type;
        public long Script;
        public long Acting;
        public long Audio;
        public long Video;
        public long Best_sound_set;
        public long Max_videos_per_item;
    }

    public class Video_types : Rows<Video_type> { }
}
