using DAO;

/// <summary>
/// The data of the restaurant minigame read from its tables: how each dish goes with each topic of the day
/// </summary>
public class CSVBasedGameData
{
    public Cocina_minijuego_tema_alimentos temaAlimentos;

    public void LoadData()
    {
        temaAlimentos = new Cocina_minijuego_tema_alimentos();
        temaAlimentos.GetAll();
    }
}
