/// <summary>
/// The houses the player lives in, in the order he moves through them (Engine.current_house and
/// Savegame.House hold the index; the scene of each is habitacio_marc_house + index).
/// </summary>
public static class House
{
    public enum HouseType
    {
        CASA1 = 0,
        CASA2 = 1,
        CASA3 = 2,
        CASA4 = 3,
        CASA5 = 4,
        CASA6 = 5
    }

    /// <summary>
    /// Names for the houses; each holds the same value as its CASA, so either form can be used.
    /// </summary>
    public const HouseType CAFETERIA = HouseType.CASA1;
    public const HouseType IBAI = HouseType.CASA2;
    public const HouseType ALOHA = HouseType.CASA3;
    public const HouseType SOHO = HouseType.CASA4;
    public const HouseType MANSION = HouseType.CASA5;
    public const HouseType ATICO = HouseType.CASA6;
}
