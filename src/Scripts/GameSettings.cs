/*
 * Holds the user's audio, cursor speed and graphics settings as static values and loads them from
 * PlayerPrefs, using the current values as defaults. Audio and cursor changes go through
 * ApplyGameSettings, which marks them pending until SavePlayerPrefsPendingChanges writes them.
 * Graphics values are written separately by SaveGraphicsSettings and take effect through the
 * ApplyGraphicsSettings coroutine.
 */
using System.Collections;
using UnityEngine;

public static class GameSettings
{
	public static float f_audioGeneral = 1f;
	public static float f_audioMusic = 1f;
	public static float f_audioEffects = 1f;
	public static float f_cursorvel = 1f;

	public static int graphics_quality = 2;
	public static int i_ResWidth = 1920;
	public static int i_ResHeight = 1080;
	public static bool b_FullScreen = true;

	/// <summary>
	/// Set to true by ApplyGameSettings; LoadSavedSettings clears it again because the values it
	/// loaded are already stored.
	/// </summary>
	public static bool playerprefs_pending_changes;

	// The speed of the pad's cursor box at cursor speed 1
	private const float CursorPadSpeed = 50f;

	public static void LoadSavedSettings()
	{
		f_audioGeneral = PlayerPrefs.GetFloat("AUDIO_GENERAL", f_audioGeneral);
		f_audioMusic = PlayerPrefs.GetFloat("AUDIO_MUSIC", f_audioMusic);
		f_audioEffects = PlayerPrefs.GetFloat("AUDIO_EFFECTS", f_audioEffects);
		f_cursorvel = PlayerPrefs.GetFloat("CURSOR_VELOCITY", f_cursorvel);
		graphics_quality = PlayerPrefs.GetInt("GRAPHICS_QUALITY", graphics_quality);
		i_ResWidth = PlayerPrefs.GetInt("RESOLUTION_WIDTH", i_ResWidth);
		i_ResHeight = PlayerPrefs.GetInt("RESOLUTION_HEIGHT", i_ResHeight);
		// Fullscreen is stored as an int, with 1 meaning true.
		b_FullScreen = PlayerPrefs.GetInt("FULLSCREEN", b_FullScreen ? 1 : 0) == 1;
		ApplyGameSettings();
		playerprefs_pending_changes = false;
	}

	// Applies the volumes and cursor speed now; they are kept by SavePlayerPrefsPendingChanges.
	public static void ApplyGameSettings()
	{
		AudioListener.volume = f_audioGeneral;
		// The cursor setting scales the base speed: f_cursorvel 0.5 gives 25.
		UIBoxCursorPad.vel = CursorPadSpeed * f_cursorvel;
		playerprefs_pending_changes = true;
	}

	public static void SavePlayerPrefsPendingChanges()
	{
		// Nothing is written unless ApplyGameSettings ran since the last save or load; graphics
		// values are not part of this write.
		if (!playerprefs_pending_changes)
		{
			return;
		}
		PlayerPrefs.SetFloat("AUDIO_GENERAL", f_audioGeneral);
		PlayerPrefs.SetFloat("AUDIO_MUSIC", f_audioMusic);
		PlayerPrefs.SetFloat("AUDIO_EFFECTS", f_audioEffects);
		PlayerPrefs.SetFloat("CURSOR_VELOCITY", f_cursorvel);
		PlayerPrefs.Save();
		playerprefs_pending_changes = false;
	}

	public static void SaveGraphicsSettings()
	{
		PlayerPrefs.SetInt("GRAPHICS_QUALITY", graphics_quality);
		PlayerPrefs.SetInt("RESOLUTION_WIDTH", i_ResWidth);
		PlayerPrefs.SetInt("RESOLUTION_HEIGHT", i_ResHeight);
		PlayerPrefs.SetInt("FULLSCREEN", b_FullScreen ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static IEnumerator ApplyGraphicsSettings()
	{
		QualitySettings.SetQualityLevel(graphics_quality);
		// Waits one frame between the quality change and the resolution change.
		yield return null;
		Screen.SetResolution(i_ResWidth, i_ResHeight, b_FullScreen);
	}
}
