using UnityEngine;

/// <summary>
/// A section panel of the cards album. UIAlbum keeps one slot a section (five) and builds the sections
/// itself from its cardContainer, so the panel holds nothing of its own.
/// </summary>
public class UIAlbumPanel : MonoBehaviour
{
}
