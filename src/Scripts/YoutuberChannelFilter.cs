/*
 * Logs an error and returns the input array unchanged, ignoring the selected items.
 */
using UnityEngine;

public class YoutuberChannelFilter {

	public YoutuberController[] FilterData(YoutuberController[] input, UIPopupItem[] selected){
		Debug.LogError ("FALTA IMPLEMENTAR YoutuberChannelFilter.FilterData()");
		return input;
	}

}
