using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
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

	// Calls the function after delay seconds.
	public static IEnumerator DelayedFunction(Action function, float delay = 0f)
	{
		yield return new WaitForSeconds(delay);
		function();
	}

	// Calls the function with the value at the end of the frame, once the UI is laid out.
	public static IEnumerator DelayedFunction(Action<float> function, int value)
	{
		yield return new WaitForEndOfFrame();
		function(value);
	}

	// Calls the function with the value after delay seconds of real time.
	public static IEnumerator DelayedFunctionForNotificacions(Action<float> function, float value, float delay)
	{
		yield return new WaitForSecondsRealtime(delay);
		function(value);
	}

	public static string Md5Sum(string text)
	{
		using (MD5 md5 = MD5.Create())
		{
			byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
			StringBuilder hex = new StringBuilder();
			foreach (byte b in hash)
			{
				hex.Append(b.ToString("x2"));
			}
			return hex.ToString();
		}
	}

	// The round number (a power of ten) that a graph of the value goes up to, and the value's share of it.
	public static float GetMaxForNum(float value, ref float max)
	{
		max = 1f;
		while (max < Mathf.Abs(value))
		{
			max *= 10f;
		}
		return value / max;
	}

	public static T GetFromJson<T>(string json)
	{
		return System.Text.Json.JsonSerializer.Deserialize<T>(json);
	}
}
