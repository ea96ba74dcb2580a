/*
 * Holds the label, toggle and data index of one row that UIPopupList creates.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupItem : MonoBehaviour {

	public Text label;
	public Toggle toggle;
	public int index;

}
