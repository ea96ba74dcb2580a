/*
 * Holds a row with a single Tecnica_num, plus its collection.
 */
namespace DAO
{
    public class Video_instrument_tactic : Row
    {
        public long Tecnica_num;
    }

    public class Video_instrument_tactics : Rows<Video_instrument_tactic> { }
}
