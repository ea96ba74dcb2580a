/*
 * Holds one Text label for the inspector and has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITestKAKA : MonoBehaviour
{
    public Text label;
}
