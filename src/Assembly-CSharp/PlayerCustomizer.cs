using System;
using System.Collections;
using System.Collections.Generic;
using DAO;
using UnityEngine;

/// <summary>
/// Dresses a character with an avatar: for each piece of the avatar it puts the cloth's part (its prefab, or a
/// blank part named after it) under the skeleton root, with the cloth's texture and colour. The root
/// ("root_smr") holds the character's animator and its bones.
/// </summary>
public class PlayerCustomizer : MonoBehaviour
{
    /// <summary>
    /// The skinned character: the skeleton root and the parts worn on it, by type of cloth.
    /// </summary>
    public class SkinnedMeshCharacter
    {
        public Transform root;
        public Dictionary<long, GameObject> parts = new Dictionary<long, GameObject>();
        public Dictionary<long, long> partCloth = new Dictionary<long, long>();
    }

    public SkinnedMeshCharacter smc = new SkinnedMeshCharacter();

    //the animators of the parts and the root: the closet plays the change-of-clothes animations on them
    public List<Animator> animatorsBasic = new List<Animator>();

    Animator animatorExpression;

    void Awake()
    {
        SetUpRoot();
    }

    void SetUpRoot()
    {
        if (smc.root != null)
        {
            return;
        }
        PlayerStateManager owner = GetComponentInParent<PlayerStateManager>();
        Transform top = owner != null ? owner.transform : transform;
        foreach (Transform t in top.GetComponentsInChildren<Transform>(true))
        {
            if (t.name == "root_smr")
            {
                smc.root = t;
                break;
            }
        }
        if (smc.root == null)
        {
            GameObject root = new GameObject("root_smr");
            root.transform.SetParent(top, false);
            smc.root = root.transform;
        }
        if (smc.root.GetComponent<Animator>() == null)
        {
            smc.root.gameObject.AddComponent<Animator>();
        }
        if (smc.root.GetComponent<BipedBones>() == null)
        {
            smc.root.gameObject.AddComponent<BipedBones>();
        }
    }

    /// <summary>
    /// Dresses the character at once. With reloadAll every part is built again; otherwise only the parts whose
    /// cloth changed. The callback runs when it is dressed.
    /// </summary>
    public void Customize(AvatarData avatar, Action callback = null, bool reloadAll = true)
    {
        IEnumerator e = cCustomize(avatar, callback, reloadAll, false);
        while (e.MoveNext())
        {
        }
    }

    /// <summary>
    /// Dresses the character; spread, a part each frame.
    /// </summary>
    public IEnumerator cCustomize(AvatarData avatar, Action callback, bool reloadAll, bool spread)
    {
        SetUpRoot();
        if (avatar == null)
        {
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        Animator rootAnimator = smc.root.GetComponent<Animator>();
        if (rootAnimator != null)
        {
            rootAnimator.SetBool("isMacho", avatar.sex == AvatarData.ESex.Male);
        }

        List<long> worn = new List<long>();
        foreach (Avatar_piece piece in avatar.pieces)
        {
            worn.Add(piece.Enum_type);
            long clothId = piece.Id_cloth;
            GameObject part;
            if (!reloadAll && smc.parts.TryGetValue(piece.Enum_type, out part) && part != null && smc.partCloth[piece.Enum_type] == clothId)
            {
                continue;
            }
            BuildPart(piece);
            if (spread)
            {
                yield return null;
            }
        }

        //types the avatar does not wear any more
        List<long> types = new List<long>(smc.parts.Keys);
        foreach (long type in types)
        {
            if (!worn.Contains(type))
            {
                if (smc.parts[type] != null)
                {
                    Destroy(smc.parts[type]);
                }
                smc.parts.Remove(type);
                smc.partCloth.Remove(type);
            }
        }

        animatorsBasic.Clear();
        if (rootAnimator != null)
        {
            animatorsBasic.Add(rootAnimator);
        }
        foreach (GameObject part in smc.parts.Values)
        {
            if (part == null) continue;
            foreach (Animator a in part.GetComponentsInChildren<Animator>(true))
            {
                if (!animatorsBasic.Contains(a)) animatorsBasic.Add(a);
            }
        }

        BipedBones bones = smc.root.GetComponent<BipedBones>();
        if (bones != null && bones.eyeBone != null)
        {
            Animator eyes = bones.eyeBone.GetComponent<Animator>();
            if (eyes != null)
            {
                animatorExpression = eyes;
            }
        }

        if (callback != null)
        {
            callback();
        }
    }

    void BuildPart(Avatar_piece piece)
    {
        GameObject old;
        if (smc.parts.TryGetValue(piece.Enum_type, out old) && old != null)
        {
            Destroy(old);
        }

        Cloth_item cloth = piece.Id_cloth > 0 ? DAOExcel.Cloth_item.getByid(piece.Id_cloth) : null;
        string partName = "part_" + piece.Enum_type + "_" + piece.Type + "_" + piece.Variation + "_" + piece.Color;

        GameObject part = null;
        if (cloth != null && !string.IsNullOrEmpty(cloth.Path_prefab))
        {
            GameObject prefab = Resources.Load<GameObject>(cloth.Path_prefab);
            if (prefab != null)
            {
                part = Instantiate(prefab);
            }
        }
        if (part == null)
        {
            part = new GameObject();
            part.AddComponent<SkinnedMeshRenderer>();
        }
        part.name = partName;
        part.transform.SetParent(smc.root, false);

        Color color = cloth != null ? CustomizerDAO.hexToColor(cloth.Color_hex) : Color.white;
        Texture2D texture = cloth != null && !string.IsNullOrEmpty(cloth.Path_texture) ? Resources.Load<Texture2D>(cloth.Path_texture) : null;
        foreach (Renderer r in part.GetComponentsInChildren<Renderer>(true))
        {
            r.material.color = color;
            if (texture != null)
            {
                r.material.mainTexture = texture;
            }
        }

        smc.parts[piece.Enum_type] = part;
        smc.partCloth[piece.Enum_type] = piece.Id_cloth;
    }

    public Animator GetAnimatorExpression()
    {
        return animatorExpression;
    }

    public void SetAnimatorExpression(Animator animator)
    {
        animatorExpression = animator;
    }
}
