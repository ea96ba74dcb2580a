/*
 * Holds a comment row: the user id, the comment text with three text params, karma, an interest
 * flag and extra info.
 */
namespace DAO
{
    public class Video_comment : Row
    {
        public long Id_user;
        public string Comment;
        public string Param1;
        public string Param2;
        public string Param3;
        public long Karma;
        public long Is_interest;
        public string Extra_info;
    }

    public class Video_comments : Rows<Video_comment> { }
}
