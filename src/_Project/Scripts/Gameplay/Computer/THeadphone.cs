/*
 * A computer part that can be attached to a player's eye bone with a replacement shader on every
 * material. Remove puts it back at the pose recorded by SetOriginalParent and restores its
 * starting shader.
 */
using UnityEngine;

public class THeadphone : TComputerPart
{
    Renderer myRenderer;
    Shader originalShader;
    public override void Start()
    {
        base.Start();
        myRenderer = GetComponent<Renderer>();
        // Only the first material's shader is kept, but Remove applies it to every material.
        originalShader = myRenderer.materials[0].shader;
    }

    public void PutOnPlayer(PlayerStateManager player)
    {
        // The local transform is reset so the part sits exactly on the bone.
        transform.SetParent(player.customizer.gameObject.GetComponentInChildren<BipedBones>().eyeBone);
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.identity;

        for (int i = 0; i < myRenderer.materials.Length; i++)
        {
            myRenderer.materials[i].shader = Game.instance.myShader;
        }
    }

    public void Remove()
    {
        // Restoring is skipped when SetOriginalParent recorded no parent.
        if (originalParent != null)
        {
            transform.SetParent(originalParent);
            transform.position = originalPosition;
            transform.rotation = originalRotation;
            transform.localScale = originalScale;

            if (myRenderer != null)
            {
                foreach (Material material in myRenderer.materials)
                {
                    if (material != null)
                    {
                        material.shader = originalShader;
                    }
                }
            }
        }
    }
}
