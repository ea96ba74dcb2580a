/*
 * A Row keyed by a Key string, with Is_work, Channel and House fields, float Money, Hours, Energy
 * and Hunger, and an Id_texture.
 */
namespace DAO
{
    public class Jobs_data : Row
    {
        public string Key;
        public long Is_work;
        public long Channel;
        public long House;
        public float Money;
        public float Hours;
        public float Energy;
        public float Hunger;
        public long Id_texture;
    }

    public class Jobs_datas : Rows<Jobs_data> { }
}
