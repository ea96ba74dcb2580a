/*
 * Relays the logo animation's finish event to the loading screen's callback, when set.
 */
using UnityEngine;

public class UILoadingEventsHandler : MonoBehaviour {
	public UILoading loading;

	public void EventAnimationLogoFinish(){
		if (loading.callback != null) {
			loading.callback ();
		}
	}
}
