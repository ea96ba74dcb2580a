/*
 * Holds one row for each radio station id kept as subscribed.
 */
namespace DAO
{
    public class Radio_station_subscribed : Row
    {
        public long Id_radio;
    }

    public class Radio_station_subscribeds : Rows<Radio_station_subscribed>
    {
    }
}
