// The food of the fridge; TYPE is Food_data.Type.
public class FoodData
{
    public enum TYPE
    {
        AGUA = 0,
        PIZZA = 1,
        SANDWICH = 2,
        BEBIDA_ENERGETICA = 3,
        TARTA_CALABAZA = 4,
        TURRON = 5
    }
}
