using UnityEngine;

/// <summary>
/// A seat of the music zone: where the player who plays an instrument stands (positionActive) and where a second
/// player joins him (positionPasive). ObjectsLoader gives it to one player at a time.
/// </summary>
public class ObjectsLoaderMusic_SeatDefinition : MonoBehaviour
{
    public Transform positionActive;
    public Transform positionPasive;

    [HideInInspector]
    public PlayerStateManager user;
}
