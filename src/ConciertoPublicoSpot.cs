using UnityEngine;

/// <summary>
/// A place of the public in a concert hall: someone of the public stands (or sits) there and cheers as the
/// concert goes (concertQuality, set by the Concierto).
/// </summary>
public class ConciertoPublicoSpot : MonoBehaviour
{
    public bool isSitDown = false;
    /// <summary>
    /// Starts at Normal; Concierto.SetQuality overwrites it on every spot.
    /// </summary>
    public Concierto.EConcertQuality concertQuality = Concierto.EConcertQuality.Normal;
}
