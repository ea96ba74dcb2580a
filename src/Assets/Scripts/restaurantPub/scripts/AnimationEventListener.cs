/*
 * Hides its own GameObject by deactivating it whenever Disable is called.
 */
using UnityEngine;

public class AnimationEventListener : MonoBehaviour
{
	public void Disable()
	{
		base.gameObject.SetActive(false);
	}
}
