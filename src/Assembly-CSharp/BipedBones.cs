using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bones of a character's skeleton that the game hooks things to: the head (hidden in first person),
/// the eyes (the expression animator, the headphones), both hands (mobile, drink, micro, monitor...) and the
/// pad bone (the game pad). A bone left unset is looked for among the children by its biped name; if the
/// skeleton has none, a blank child stands for it.
/// </summary>
public class BipedBones : MonoBehaviour
{
    public Transform headBone;
    public Transform eyeBone;
    public Transform handBoneL;
    public Transform handBoneR;
    public Transform padBone;

    static readonly string[] headNames = { "Bip01 Head", "Bip001 Head", "head" };
    static readonly string[] eyeNames = { "Bip01 Eyes", "Bip001 Eyes", "eyes", "eye" };
    static readonly string[] handLNames = { "Bip01 L Hand", "Bip001 L Hand", "hand_l" };
    static readonly string[] handRNames = { "Bip01 R Hand", "Bip001 R Hand", "hand_r" };
    static readonly string[] padNames = { "Bip01 Pad", "Bip001 Pad", "pad" };

    List<Collider> colliders;

    void Awake()
    {
        FindBones();
    }

    void FindBones()
    {
        Transform[] children = GetComponentsInChildren<Transform>(true);
        if (headBone == null)
        {
            headBone = FindBone(children, headNames, "headBone", transform);
        }
        if (eyeBone == null)
        {
            eyeBone = FindBone(children, eyeNames, "eyeBone", headBone);
        }
        if (handBoneL == null)
        {
            handBoneL = FindBone(children, handLNames, "handBoneL", transform);
        }
        if (handBoneR == null)
        {
            handBoneR = FindBone(children, handRNames, "handBoneR", transform);
        }
        if (padBone == null)
        {
            padBone = FindBone(children, padNames, "padBone", handBoneR);
        }
    }

    Transform FindBone(Transform[] children, string[] names, string blankName, Transform blankParent)
    {
        for (int n = 0; n < names.Length; n++)
        {
            for (int i = 0; i < children.Length; i++)
            {
                if (children[i] != null && string.Equals(children[i].name, names[n], System.StringComparison.OrdinalIgnoreCase))
                {
                    return children[i];
                }
            }
        }
        GameObject blank = new GameObject(blankName);
        blank.transform.SetParent(blankParent != null ? blankParent : transform, false);
        return blank.transform;
    }

    /// <summary>
    /// Gives the character the colliders the clicks and the physics of its clothes use: a capsule for the body
    /// and a sphere for the head; the player who records vlogs also gets his hands. Done once; later calls
    /// return the same colliders.
    /// </summary>
    public Collider[] AddColliders(bool vlog)
    {
        FindBones();
        if (colliders == null)
        {
            colliders = new List<Collider>();

            CapsuleCollider body = gameObject.GetComponent<CapsuleCollider>();
            if (body == null)
            {
                body = gameObject.AddComponent<CapsuleCollider>();
            }
            body.center = new Vector3(0f, 0.85f, 0f);
            body.radius = 0.25f;
            body.height = 1.7f;
            colliders.Add(body);

            colliders.Add(AddSphere(headBone, 0.15f));
        }
        if (vlog && colliders.Count < 4)
        {
            colliders.Add(AddSphere(handBoneL, 0.06f));
            colliders.Add(AddSphere(handBoneR, 0.06f));
        }
        return colliders.ToArray();
    }

    SphereCollider AddSphere(Transform bone, float radius)
    {
        SphereCollider sphere = bone.GetComponent<SphereCollider>();
        if (sphere == null)
        {
            sphere = bone.gameObject.AddComponent<SphereCollider>();
        }
        sphere.radius = radius;
        return sphere;
    }
}
