/*
 * A loading screen that runs the base show or hide and then calls any given completion callback at
 * once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UILoadingScreen : UIGenericScreen
{
	public override void In(UIGenericScreen.delegate_InFinished callback = null)
	{
		base.In(callback);
		if (callback != null)
		{
			callback();
		}
	}

	public override void Out(UIGenericScreen.delegate_OutFinished callback = null)
	{
		base.Out(callback);
		if (callback != null)
		{
			callback();
		}
	}
}
