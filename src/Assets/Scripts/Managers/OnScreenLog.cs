using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// A log shown on screen (for the builds where the console can't be seen): the last lines added, newest last.
public class OnScreenLog : MonoBehaviour
{
    public static OnScreenLog instance;

    public const int MaxLines = 20;

    public Text label;

    private static readonly List<string> lines = new List<string>();

    private void Awake()
    {
        instance = this;
        Refresh();
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public static void Add(string text)
    {
        Debug.Log("[OnScreenLog] " + text);
        lines.Add(text);
        while (lines.Count > MaxLines)
        {
            lines.RemoveAt(0);
        }
        if (instance != null)
        {
            instance.Refresh();
        }
    }

    private void Refresh()
    {
        if (label != null)
        {
            label.text = string.Join("\n", lines.ToArray());
        }
    }
}
