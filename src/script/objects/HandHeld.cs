using UnityEngine;

/// <summary>
/// Something of the house that the player takes in his hand and leaves back where it was: it keeps where the
/// thing was (parent, local position, rotation and scale) while it is in the hand.
/// </summary>
public struct HandHeld
{
    Transform parent;
    Vector3 position;
    Quaternion rotation;
    Vector3 scale;
    bool inHand;

    public void Take(GameObject item, PlayerStateManager player, bool rightHand)
    {
        BipedBones bones = player.GetComponentInChildren<BipedBones>();
        if (bones == null || item == null)
        {
            return;
        }
        if (!inHand)
        {
            parent = item.transform.parent;
            position = item.transform.localPosition;
            rotation = item.transform.localRotation;
            scale = item.transform.localScale;
            inHand = true;
        }
        item.transform.SetParent(rightHand ? bones.handBoneR : bones.handBoneL, false);
        item.transform.localPosition = Vector3.zero;
        item.transform.localRotation = Quaternion.identity;
    }

    public void Leave(GameObject item)
    {
        if (!inHand || item == null)
        {
            return;
        }
        item.transform.SetParent(parent, false);
        item.transform.localPosition = position;
        item.transform.localRotation = rotation;
        item.transform.localScale = scale;
        inHand = false;
    }
}
