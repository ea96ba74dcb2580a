/*
 * A Row pairing Tema with Alimento, with Booster and Detractor values; CSVBasedGameData.LoadData
 * fills the collection through GetAll.
 */
namespace DAO
{
    public class Cocina_minijuego_tema_alimento : Row
    {
        public long Tema;
        public long Alimento;
        public long Booster;
        public long Detractor;
    }

    public class Cocina_minijuego_tema_alimentos : Rows<Cocina_minijuego_tema_alimento>
    {
    }
}
