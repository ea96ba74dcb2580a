/*
 * Decides once per run whether a seasonal theme applies, and on Start spawns the matching prefab
 * and adjusts ambient lighting. GetCurrentSeason caches its answer in static fields. A positive
 * CustomizationsDisabled preference forces None; otherwise the local date is tested against two
 * windows in the current year. When no season applies, Start takes the ambient settings from the
 * QualityData entry matching GameSettings.graphics_quality.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class SeasonCustomizer : MonoBehaviour
{
	private void Start()
	{
		SeasonCustomizer.currentSeason = SeasonCustomizer.GetCurrentSeason();
		// Every entry whose season matches is applied, so duplicate entries spawn more than one
		// prefab.
		foreach (SeasonCustomizer.SeasonData seasonData in this.seasons)
		{
			if (seasonData.season == SeasonCustomizer.currentSeason)
			{
				this.applyCustomization(seasonData);
			}
		}
		// The quality ambient applies only when no season is active, so it never overwrites a
		// season's lighting.
		if (SeasonCustomizer.currentSeason == SeasonCustomizer.SeasonName.None && this.graphics_quality != null)
		{
			foreach (SeasonCustomizer.QualityData qualityData in this.graphics_quality)
			{
				// The enum cast gives Low 0, Medium 1 and High 2, so e.g. graphics_quality 1
				// selects the Medium entry.
				if ((int)qualityData.level == GameSettings.graphics_quality && qualityData.changeAmbient)
				{
					RenderSettings.ambientMode = AmbientMode.Flat;
					RenderSettings.ambientLight = qualityData.ambientColor;
					RenderSettings.ambientIntensity = qualityData.ambientIntensity;
				}
			}
		}
	}

	private void applyCustomization(SeasonCustomizer.SeasonData data)
	{
		// Loads the prefab from the Seasons folder under Resources and spawns it at the world
		// origin with no rotation.
		GameObject original = (GameObject)Resources.Load("Seasons\\" + data.prefabName);
		UnityEngine.Object.Instantiate<GameObject>(original, Vector3.zero, Quaternion.identity);
		if (data.changeAmbient)
		{
			RenderSettings.ambientMode = AmbientMode.Flat;
			RenderSettings.ambientLight = data.ambientColor;
			RenderSettings.ambientIntensity = data.ambientIntensity;
		}
	}

	public static SeasonCustomizer.SeasonName GetCurrentSeason()
	{
		// Once initialized is set, later changes to the preference or the date are not seen until
		// initialized is reset.
		if (SeasonCustomizer.initialized)
		{
			return SeasonCustomizer.currentSeason;
		}
		int @int = PlayerPrefsCustom.GetInt("CustomizationsDisabled", 0);
		if (@int > 0)
		{
			SeasonCustomizer.currentSeason = SeasonCustomizer.SeasonName.None;
			SeasonCustomizer.initialized = true;
			return SeasonCustomizer.currentSeason;
		}
		// Any exception while building the dates falls back to None.
		try
		{
			DateTime d = DateTime.UtcNow.ToLocalTime();
			DateTime t = new DateTime(d.Year, 10, 26);
			DateTime t2 = new DateTime(d.Year, 11, 4);
			DateTime t3 = new DateTime(d.Year, 12, 20);
			DateTime t4 = new DateTime(d.Year, 12, 31);
			if (d >= t && d <= t2)
			{
				SeasonCustomizer.currentSeason = SeasonCustomizer.SeasonName.Halloween;
			}
			else if (d >= t3 && d <= t4)
			{
				SeasonCustomizer.currentSeason = SeasonCustomizer.SeasonName.Christmas;
			}
			else
			{
				SeasonCustomizer.currentSeason = SeasonCustomizer.SeasonName.None;
			}
		}
		catch (Exception ex)
		{
			Debug.Log(ex.Message);
			SeasonCustomizer.currentSeason = SeasonCustomizer.SeasonName.None;
		}
		SeasonCustomizer.initialized = true;
		return SeasonCustomizer.currentSeason;
	}

	private static SeasonCustomizer.SeasonName currentSeason = SeasonCustomizer.SeasonName.None;

	public static bool initialized;

	public List<SeasonCustomizer.SeasonData> seasons;

	public List<SeasonCustomizer.QualityData> graphics_quality;

	[Serializable]
	public class SeasonData
	{
		public SeasonCustomizer.SeasonName season;

		[Tooltip("Location: Resources\\Seasons")]
		public string prefabName;

		public Color ambientColor;

		public float ambientIntensity;

		public bool changeAmbient = true;
	}

	[Serializable]
	public class QualityData
	{
		public string name;

		public SeasonCustomizer.QualityLevel level;

		public Color ambientColor;

		public float ambientIntensity;

		public bool changeAmbient = true;
	}

	public enum SeasonName
	{
		None,
		Halloween,
		Christmas,
		Summer
	}

	public enum QualityLevel
	{
		Low,
		Medium,
		High
	}
}
