/*
 * Stores one colour and passes on changes to it. Only a different value reaches the preview image
 * and then the listeners.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Picks a colour: its preview shows CurrentColor, and onValueChanged tells each change.
public class ColorPicker : MonoBehaviour
{
    [Serializable]
    public class ColorChangedEvent : UnityEvent<Color>
    {
    }

    public Image preview;
    public ColorChangedEvent onValueChanged = new ColorChangedEvent();

    /// <summary>
    /// Starts white, but the preview is not painted at start, so it keeps its own colour until
    /// CurrentColor first changes.
    /// </summary>
    private Color currentColor = Color.white;

    public Color CurrentColor
    {
        get { return currentColor; }
        set
        {
            // An equal colour stops here, so a listener that sets the same value back raises no
            // further event.
            if (currentColor == value)
            {
                return;
            }
            currentColor = value;
            if (preview != null)
            {
                preview.color = currentColor;
            }
            onValueChanged.Invoke(currentColor);
        }
    }
}
