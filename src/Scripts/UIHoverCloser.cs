/*
 * When disabled, turns off every NewHover beneath this object, including inactive ones.
 */
using UnityEngine;

public class UIHoverCloser : MonoBehaviour {
	void OnDisable(){
		NewHover[] hovers = GetComponentsInChildren<NewHover>(true);
		for (int i = 0; i < hovers.Length; i++) {
			hovers [i].DisableHover ();
		}
	}
}
