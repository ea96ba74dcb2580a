/*
 * A Row of three long ids or codes and a float Price, with its Rows collection.
 */
namespace DAO
{
    public class Cocina_utensilio_data : Row
    {
        public long Id_family;
        public long Id_companyia;
        public long Tipo_uso;
        public float Price;
    }

    public class Cocina_utensilio_datas : Rows<Cocina_utensilio_data>
    {
    }
}
