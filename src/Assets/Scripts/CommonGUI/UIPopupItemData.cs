/*
 * Serializable pair of display text and index that UIPopupList copies into each row it builds.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class UIPopupItemData 
{
	public string displayText;
	public int indexer;

	public UIPopupItemData(string _displayText, int _index)
	{
		displayText = _displayText;
		indexer = _index;
	}
	public UIPopupItemData()
	{

	}
}
