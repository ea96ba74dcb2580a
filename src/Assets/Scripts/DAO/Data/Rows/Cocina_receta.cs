/*
 * A Row with a Name, an Id_gastronomia, four ingredient id fields side by side, and four float
 * fields from Valoracion to Trending_date_change, plus Cocina_recetas as its collection.
 */
namespace DAO
{
    public class Cocina_receta : Row
    {
        public string Name;
        public long Id_gastronomia;
        public long Id_ingrediente1;
        public long Id_ingrediente2;
        public long Id_ingrediente3;
        public long Id_ingrediente4;
        public float Valoracion;
        public float Launch_date;
        public float Trending_current;
        public float Trending_date_change;
    }

    public class Cocina_recetas : Rows<Cocina_receta>
    {
    }
}
