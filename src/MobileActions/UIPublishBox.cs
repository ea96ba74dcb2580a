/*
 * Holds a text string and a UI Text reference, with no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPublishBox : MonoBehaviour {
    
    public string      Text;
    public Text        uitext;

}
