/*
 * On enable, multiplies the transform's scale by the factor for the current aspect ratio, with any
 * ratio other than 4:3 or 16:9 using the 16:10 factor. On disable, restores the scale recorded in
 * Awake.
 */
using UnityEngine;

public class UIScaler : MonoBehaviour 
{
	public float factorScaler_4_3 = 1f;
	public float factorScaler_16_9 = 1f;
	public float factorScaler_16_10 = 1f;


	Vector3 originalScale;
	EAspectRatio currentAspectRatio;

	void Awake()
	{
		originalScale = this.transform.localScale;
	}

	void OnEnable()
	{
		currentAspectRatio = Utils.CheckAspectRatio();
		if(currentAspectRatio == EAspectRatio.AR_4_3)
		{
			this.transform.localScale = this.transform.localScale * factorScaler_4_3;
		}else if(currentAspectRatio == EAspectRatio.AR_16_9)
		{
			this.transform.localScale = this.transform.localScale * factorScaler_16_9;
		}else{
			this.transform.localScale = this.transform.localScale * factorScaler_16_10;

		}
	}

	void OnDisable()
	{
		this.transform.localScale = originalScale;
	}
}
