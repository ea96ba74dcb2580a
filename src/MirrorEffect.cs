using UnityEngine;

// The wardrobe's mirror: while the closet is in use (Prepare .. Release) its camera renders the reflection into a
// texture shown on the mirror's surface; otherwise the camera is off and the mirror shows its plain material.
public class MirrorEffect : MonoBehaviour
{
    public Camera mirrorCamera;
    public Renderer mirrorRenderer;
    public int textureSize = 512;

    private RenderTexture reflection;
    private Texture originalTexture;

    private void Awake()
    {
        if (mirrorCamera != null)
        {
            mirrorCamera.enabled = false;
        }
    }

    public void Prepare()
    {
        if (reflection == null)
        {
            reflection = new RenderTexture(textureSize, textureSize, 16);
            reflection.name = "MirrorReflection";
        }
        if (mirrorCamera != null)
        {
            mirrorCamera.targetTexture = reflection;
            mirrorCamera.enabled = true;
        }
        if (mirrorRenderer != null)
        {
            originalTexture = mirrorRenderer.material.mainTexture;
            mirrorRenderer.material.mainTexture = reflection;
        }
    }

    public void Release()
    {
        if (mirrorCamera != null)
        {
            mirrorCamera.enabled = false;
            mirrorCamera.targetTexture = null;
        }
        if (mirrorRenderer != null)
        {
            mirrorRenderer.material.mainTexture = originalTexture;
        }
        if (reflection != null)
        {
            reflection.Release();
            Destroy(reflection);
            reflection = null;
        }
    }
}
