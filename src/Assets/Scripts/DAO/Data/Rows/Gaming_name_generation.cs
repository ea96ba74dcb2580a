/*
 * A Row giving a Name string for a Channel_type, Genre and Position.
 */
namespace DAO
{
    public class Gaming_name_generation : Row
    {
        public long Channel_type;
        public long Genre;
        public long Position;
        public string Name;
    }

    public class Gaming_name_generations : Rows<Gaming_name_generation> { }
}
