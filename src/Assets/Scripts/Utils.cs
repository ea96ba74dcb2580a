using UnityEngine;

public enum EAspectRatio
{
	AR_4_3,
	AR_16_9,
	AR_16_10
}

public static class Utils
{
	public static EAspectRatio CheckAspectRatio()
	{
		float ratio = (float)Screen.width / Screen.height;
		if (ratio < 1.47f)
		{
			return EAspectRatio.AR_4_3;
		}
		if (ratio >= 1.7f)
		{
			return EAspectRatio.AR_16_9;
		}
		return EAspectRatio.AR_16_10;
	}
}
