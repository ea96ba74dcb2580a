/*
 * A Row holding a single long field, Id_ingrediente.
 */
namespace DAO
{
    public class Cocina_ingrediente_owned : Row
    {
        public long Id_ingrediente;
    }
}
