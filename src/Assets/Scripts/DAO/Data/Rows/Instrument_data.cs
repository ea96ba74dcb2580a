/*
 * A Row with an Instrument_family and a float Price, plus its collection.
 */
namespace DAO
{
    public class Instrument_data : Row
    {
        public long Instrument_family;
        public float Price;
    }

    public class Instrument_datas : Rows<Instrument_data> { }
}
