/*
 * Holds a row of paired _positivo and _negativo whole amounts for money, fama, cansancio, hambre,
 * subscriptores and their status, nivel amigo and an item, named by its Item text. No Rows
 * collection is declared for it.
 */
namespace DAO
{
    public class Mini_historia : Row
    {
        public string Item;
        public long Money_positivo;
        public long Money_negativo;
        public long Fama_positivo;
        public long Fama_negativo;
        public long Cansancio_positivo;
        public long Cansancio_negativo;
        public long Hambre_positivo;
        public long Hambre_negativo;
        public long Subscriptores_positivo;
        public long Subscriptores_negativo;
        public long Status_subscriptores_positivo;
        public long Status_subscriptores_negativo;
        public long Nivel_amigo_positivo;
        public long Nivel_amigo_negativo;
        public long Item_positivo;
        public long Item_negativo;
    }
}
