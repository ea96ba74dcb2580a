using UnityEngine;

/// <summary>
/// The place of a PC in the house: the storey it stands on (the storey of its ObjectFloor unless set). The PC is
/// only clickable and its smoke only shows when the camera shows that storey or one above.
/// </summary>
public class ObjectsLoaderComputer : MonoBehaviour
{
    public int floor = -1;

    void Awake()
    {
        if (floor < 0)
        {
            ObjectFloor objectFloor = GetComponentInParent<ObjectFloor>();
            floor = objectFloor != null ? objectFloor.floor : 0;
        }
    }
}
