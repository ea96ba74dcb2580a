using System;
using UnityEngine;

public static class PlayerPrefsCustom
{
	// The settings are at hand at once here: the callback runs and the answer is true.
	public static bool Initialize(Action callback)
	{
		if (callback != null)
		{
			callback();
		}
		return true;
	}

	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
