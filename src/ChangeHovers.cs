/*
 * Writes a string into the indexed hover Text, skipping indices at or past the array's end.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class ChangeHovers : MonoBehaviour
{

    public Text[] hovertext;

    public void HoverText(string key, int p)
    {
        if (hovertext.Length == 0 || hovertext.Length <= p)
        {
            return;
        }
        hovertext[p].text = key;
    }
}
