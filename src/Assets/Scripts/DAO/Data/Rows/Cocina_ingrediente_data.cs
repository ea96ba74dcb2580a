/*
 * A Row of four long fields, Calidad through Id_companyia, and a float Price.
 */
namespace DAO
{
    public class Cocina_ingrediente_data : Row
    {
        public long Calidad;
        public long Peso;
        public long Cantidad_por_slot;
        public long Id_companyia;
        public float Price;
    }
}
