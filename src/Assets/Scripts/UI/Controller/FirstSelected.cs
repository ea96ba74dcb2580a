/*
 * Each time this object is enabled, asks the shared gamepad GUI controller to reset its cursor,
 * and logs an error when none exists.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FirstSelected : MonoBehaviour
{
	public bool IsValid = true;

	public void OnEnable()
	{
		if(GamepadGUIController.instance != null){
			GamepadGUIController.instance.ResetCursor ();
		}else{
			Debug.LogError ("GamepadGUIController NULL! en " + gameObject.name);
		}
	}
}
