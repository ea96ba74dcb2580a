/*
 * Declares the Channel row, which mixes long counters with float columns, and Channels, the Rows
 * list that queries it with FillData's where, order, limit and random options.
 */
namespace DAO
{
    public class Channel : Row
    {
        public long Id_youtuber;
        public string Name;
        public long Type;
        public long Language;
        public float Creation_date;
        public long Subscribers;
        public long Views;
        public long Num_videos;
        public float Status;
        public float ContentDesire;
        public float ExposureDesire;
        public float PublicationDesire;
        public float Bufduration;
        public float Bufmodificator;
        public long Record_creativity;
        public long Trending;
        public long Video_needed;
        public float Last_video_date;
        public long Last_video_views;
    }

    public class Channels : Rows<Channel> { }
}
