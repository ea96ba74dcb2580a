/// <summary>
/// A private showing booked from the phone: only the player and his friends in the room.
/// </summary>
public class CineMobile : Cine
{
    /// <summary>
    /// This turns off the crowd that Cine.cSetup spawns after the friends.
    /// </summary>
    protected override bool WithAudience
    {
        get { return false; }
    }
}
