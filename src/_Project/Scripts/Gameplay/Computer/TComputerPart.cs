/*
 * Base for parts attached to a TComputer. It takes its group from that computer, builds a numeric
 * ID from it, and records a pose that it can later restore.
 */
using UnityEngine;

public class TComputerPart : TObject
{
    [Header("Computer part")]
    public TComputer computer;
    public TechonolgyItem.TYPE type;

    protected Transform originalParent;
    protected Vector3 originalPosition;
    protected Vector3 originalScale;
    protected Quaternion originalRotation;
    public override int GetUniqueID()
    {
        // This concatenates the numbers as text and then parses the result. For example, group 2,
        // type 3 and id 15 give "2315", which parses to 2315.
        return int.Parse(computer.group.ToString() + (int)type + id);
    }

    public override int GetGroup()
    {
        return computer.group;
    }

    public void SetOriginalParent()
    {
        // Local scale is stored, but position and rotation are stored in world space, and
        // THeadphone.Remove restores them in the same spaces.
        originalParent = transform.parent;
        transform.SetParent(originalParent, false);
        originalScale = transform.localScale;
        originalPosition = transform.position;
        originalRotation = transform.rotation;
    }
}
