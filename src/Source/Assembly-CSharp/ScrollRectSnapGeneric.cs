/*
 * Records where the container's children sit horizontally and eases the container back to x = 0
 * while a lerp flag is set. Init stores the local x of every child except the last visibleElements
 * ones. Update moves the container a fraction of the way toward 0 each frame. FindClosestFrom
 * picks the stored position nearest a given x.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollRectSnapGeneric : MonoBehaviour
{
    public RectTransform ScreensContainer;

    public int visibleElements;

    private bool _lerp = false;
    private List<float> _positions = new List<float>();

    Vector3 vAux = Vector3.zero;

    void Start()
    {
    }

    public void Init()
    {
        _lerp = false;
        _positions = new List<float>();

        int i = 0;
        foreach (Transform child in ScreensContainer.transform)
        {
            // Example: 7 children and visibleElements 3 record children 0 to 3. With childCount at
            // or below visibleElements, nothing is recorded.
            if (ScreensContainer.transform.childCount > visibleElements && i < ScreensContainer.transform.childCount - visibleElements)
                _positions.Add(child.localPosition.x);
            i++;
        }
    }

    public void DragEnd(BaseEventData basedata)
    {
    }

    void Update()
    {
        if (_lerp)
        {
            vAux = ScreensContainer.localPosition;
            // A factor of 10 * deltaTime takes about a sixth of the remaining distance per frame
            // at 60 fps, so the container slows as it nears 0.
            vAux.x = Mathf.Lerp(ScreensContainer.localPosition.x, 0f, 10 * Time.deltaTime);
            ScreensContainer.localPosition = vAux;
            // Without this threshold the exponential approach would never exactly reach 0.
            if (Mathf.Abs(ScreensContainer.localPosition.x) < 0.001f)
            {
                _lerp = false;

            }
        }
    }

    /// <summary>
    /// Returns 0 when nothing is recorded. The strict &lt; keeps the earlier of two equally distant
    /// positions.
    /// </summary>
    float FindClosestFrom(float start)
    {
        float closest = 0;
        float distance = Mathf.Infinity;
        int i = 0;
        foreach (float position in _positions)
        {
            if (Mathf.Abs(start - position) < distance && i < ScreensContainer.transform.childCount - visibleElements)
            {
                distance = Mathf.Abs(start - position);
                closest = position;
            }
            i++;
        }
        return closest;
    }

}
