using UnityEngine;

/// <summary>
/// What the player can click in the world: the click at a world position, the menu closed without choice, and
/// whether the object may be highlighted now.
/// </summary>
public interface IInteractable
{
    void ClickedObject(Vector3 world);

    void NotClickedObject();

    bool CheckOutline();
}
