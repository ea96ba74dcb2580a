/*
 * Hides the linked text object whenever this effect is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParticleFX : MonoBehaviour {
    public delegate void OnAnimFinish();
    public OnAnimFinish callback;
    public Text text;
    void OnDisable () {
        text.gameObject.SetActive(false);
	}
}
