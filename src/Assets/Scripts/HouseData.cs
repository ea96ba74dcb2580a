/// <summary>
/// What each house gives and costs, by house index (Engine.current_house): the monthly rent, the money needed
/// to move into it, the work places (the player and his collaborators), the guests a party holds, the speed
/// of its internet (it divides the upload time of a video) and the slots of the pantry.
/// </summary>
public static class HouseData
{
    public enum HouseType
    {
        HOUSE_ONE = 0,
        HOUSE_TWO = 1,
        HOUSE_THREE = 2,
        HOUSE_FOUR = 3,
        HOUSE_FIVE = 4,
        HOUSE_SIX = 5
    }

    public const int slotsDespensa = 12;

    //monthly rent
    public static readonly float[] alquiler = { 0f, 150f, 300f, 600f, 1200f, 2500f };

    //money the player needs to move into the house
    public static readonly float[] moneyReq = { 0f, 500f, 1500f, 4000f, 10000f, 25000f };

    //work places: the player's one and one for each collaborator
    public static readonly int[] puestos = { 1, 2, 3, 4, 5, 6 };

    //friends a party at home can hold
    public static readonly int[] guests = { 2, 3, 4, 6, 8, 10 };

    //upload speed factor of the internet line
    public static readonly float[] internet = { 1f, 1.5f, 2f, 3f, 4f, 5f };
}
