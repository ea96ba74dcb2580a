using UnityEngine;

/// <summary>
/// The named positions of a scene: where the player starts, where he enters by the door and the spots of the
/// dance floor and around it.
/// </summary>
public class ActionPositions : MonoBehaviour
{
    public Transform trStartingPlayer;
    public Transform trDoorEntrance;
    public Transform[] trDanceFloor = new Transform[0];
    public Transform[] trDiscoIdle = new Transform[0];
}
