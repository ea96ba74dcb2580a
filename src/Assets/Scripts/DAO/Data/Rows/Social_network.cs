/*
 * Holds a per-savegame social post row from a youtuber or company, with type, message text, photo
 * id, weight and date, plus its collection.
 */
namespace DAO
{
    public class Social_network : Row
    {
        public long Id_savegame;
        public long Youtuber_id;
        public long Company_id;
        public long Type;
        public string Message;
        public string Photo_id;
        public long Weight;
        public float Date;
    }

    public class Social_networks : Rows<Social_network>
    {
        /// <summary>
        /// Gives the post kinds explicit values 0 to 3. The Type column is a long, so cast before
        /// comparing.
        /// </summary>
        public enum EMessageType
        {
            Brand = 0,
            Influencer = 1,
            Fan = 2,
            Others = 3
        }
    }
}
