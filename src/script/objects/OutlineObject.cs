using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The highlight of a house object or a player: on while the pointer is over it (if the object lets itself be
/// highlighted now), or while the tutorial points at it.
/// </summary>
public class OutlineObject : MonoBehaviour
{
    public Color outlineColor = new Color(1f, 0.85f, 0.2f, 1f);
    public Color tutorialColor = new Color(0.2f, 0.9f, 1f, 1f);
    public float outlineWidth = 0.02f;

    [HideInInspector]
    public bool isOutlined;
    [HideInInspector]
    public bool isHovered;
    [HideInInspector]
    public bool isTutorialOutline;

    private float tutorialTime = -1f;
    private bool pointerInside;
    private IInteractable interactable;
    private List<Renderer> renderers = new List<Renderer>();

    // One camera ray a frame, shared by all the outlines
    private static int lastRayFrame = -1;
    private static TObject objectUnderCursor;

    void Awake()
    {
        interactable = GetComponentInParent<IInteractable>();
        GrabPlayerRenderers();
    }

    void OnDisable()
    {
        pointerInside = false;
        isHovered = false;
        Apply(isTutorialOutline);
    }

    void Update()
    {
        if (isTutorialOutline && tutorialTime > 0f)
        {
            tutorialTime -= Time.deltaTime;
            if (tutorialTime <= 0f)
            {
                DisableTutorialOutline();
            }
        }

        isHovered = pointerInside || IsUnderCursor();
        Refresh();
    }

    bool IsUnderCursor()
    {
        if (lastRayFrame != Time.frameCount)
        {
            lastRayFrame = Time.frameCount;
            Vector3 point;
            objectUnderCursor = TObject.GetObjectUnderCursor(out point);
        }
        if (objectUnderCursor == null)
        {
            return false;
        }
        return objectUnderCursor.transform == transform || objectUnderCursor.transform.IsChildOf(transform) || transform.IsChildOf(objectUnderCursor.transform);
    }

    /// <summary>
    /// The pointer entered or left the object
    /// </summary>
    public void SetHover(bool value)
    {
        pointerInside = value;
        isHovered = value;
        Refresh();
    }

    /// <summary>
    /// Highlights the object for the tutorial, for some seconds or (time below zero) until it is disabled
    /// </summary>
    public void SetTutorialOutline(float time = -1f)
    {
        isTutorialOutline = true;
        tutorialTime = time;
        Refresh();
    }

    public void DisableTutorialOutline()
    {
        isTutorialOutline = false;
        tutorialTime = -1f;
        Refresh();
    }

    public void DisableOutline()
    {
        isTutorialOutline = false;
        tutorialTime = -1f;
        pointerInside = false;
        isHovered = false;
        Apply(false);
    }

    /// <summary>
    /// Takes again the renderers to highlight (a player changes them when he is dressed)
    /// </summary>
    public void GrabPlayerRenderers()
    {
        renderers.Clear();
        renderers.AddRange(GetComponentsInChildren<Renderer>(true));
        if (isOutlined)
        {
            isOutlined = false;
            Refresh();
        }
    }

    void Refresh()
    {
        Apply(isTutorialOutline || (isHovered && (interactable == null || interactable.CheckOutline())));
    }

    void Apply(bool value)
    {
        if (value == isOutlined)
        {
            return;
        }
        isOutlined = value;
        Color color = isTutorialOutline ? tutorialColor : outlineColor;
        for (int i = 0; i < renderers.Count; i++)
        {
            if (renderers[i] == null)
            {
                continue;
            }
            Material[] materials = renderers[i].materials;
            for (int m = 0; m < materials.Length; m++)
            {
                if (materials[m] == null)
                {
                    continue;
                }
                materials[m].SetFloat("_Outline", value ? outlineWidth : 0f);
                materials[m].SetColor("_OutlineColor", color);
            }
        }
    }
}
