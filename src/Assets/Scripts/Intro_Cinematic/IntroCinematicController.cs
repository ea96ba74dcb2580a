/*
 * Plays the intro video on the camera's far plane, then hands off to the character-creation scene
 * through Loader. Start adds a VideoPlayer, changes frame pacing and music, and starts FindEnd,
 * which calls OnAnimationFinished once playback reaches the last frame. A clip that fails to load
 * calls OnAnimationFinished at once. Skipping takes two inputs: any button reveals the skip
 * button, and a skip event finishes the intro only while that button is active.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IntroCinematicController : MonoBehaviour
{
	public Camera cam;

	public Canvas canvas;

	public UnityEngine.Video.VideoPlayer videoImage;

	public GameObject skipButton;

	/// <summary>
	/// vSyncCount saved before Start forces it to 0 and restored in OnAnimationFinished. If the
	/// clip failed to load it is never saved, so it stays 0 and 0 is restored.
	/// </summary>
	private int vsyncold;

	public void OnAnimationFinished()
	{
		QualitySettings.vSyncCount = this.vsyncold;
		SoundManager.stopMusic();
		if (this.cam != null)
		{
			this.cam.enabled = false;
		}
		if (this.canvas != null)
		{
			UnityEngine.Object.Destroy(this.canvas.gameObject);
		}
		Loader.LoadScene("characterCreation");
	}

	private void OnEnable()
	{
		if (this.skipButton)
		{
			this.skipButton.SetActive(false);
		}
		InputEventManager.OnSkip += new Action(this.SkippedClicked);
		InputEventManager.OnAnyButton += new Action(this.OnSkipButtonActivatorPressed);
	}

	private void OnDisable()
	{
		// Removing a fresh Action still works, because delegate removal matches target and method,
		// not the delegate instance.
		InputEventManager.OnSkip -= new Action(this.SkippedClicked);
		InputEventManager.OnAnyButton -= new Action(this.OnSkipButtonActivatorPressed);
	}

	private void OnSkipButtonActivatorPressed()
	{
		if (UILoading.instance.IsShowing())
		{
			return;
		}
		if (this.skipButton)
		{
			this.skipButton.SetActive(true);
		}
	}

	public void SkippedClicked()
	{
		// Once OnAnimationFinished has destroyed the canvas this returns early, so repeated skips
		// cannot load the next scene twice.
		if (this.canvas == null || !this.canvas.gameObject)
		{
			return;
		}
		if (this.skipButton && this.skipButton.activeSelf)
		{
			this.OnAnimationFinished();
			this.skipButton.SetActive(false);
		}
	}

	private void Start()
	{
		UILoading.instance.SetPercent(1f);
		Debug.Log("***** IntroCinematicController start");
		// Any VideoPlayer assigned in the inspector is replaced by this newly added component.
		this.videoImage = base.gameObject.AddComponent<UnityEngine.Video.VideoPlayer>();
		if (this.videoImage != null)
		{
			this.videoImage.clip = Resources.Load<UnityEngine.Video.VideoClip>("Movies/Intro");
			this.videoImage.waitForFirstFrame = true;
			this.videoImage.isLooping = false;
			this.videoImage.targetCamera = this.cam;
			this.videoImage.renderMode = UnityEngine.Video.VideoRenderMode.CameraFarPlane;
			this.videoImage.aspectRatio = UnityEngine.Video.VideoAspectRatio.FitHorizontally;
			this.videoImage.audioOutputMode = UnityEngine.Video.VideoAudioOutputMode.None;
			this.videoImage.playOnAwake = false;
			if (this.videoImage.clip == null)
			{
				this.OnAnimationFinished();
			}
			else
			{
				this.vsyncold = QualitySettings.vSyncCount;
				// Unity honours targetFrameRate only while vSyncCount is 0, so both are set
				// together.
				Application.targetFrameRate = 60;
				QualitySettings.vSyncCount = 0;
				SoundManager.setCurrentMusic("intro_cinematic");
				UILoading.instance.HideLoading();
				GameCursor.instance.HideCursor();
				if (this.videoImage.clip != null)
				{
					base.StartCoroutine("FindEnd");
				}
			}
		}
		else
		{
			Debug.LogWarning("videoImage not referenced on editor!");
		}
	}

	private IEnumerator FindEnd()
	{
		// frameCount stays 0 until the clip length is known, so the loop keeps waiting instead of
		// ending on a comparison with zero.
		while (this.videoImage.frameCount == 0uL || (ulong)this.videoImage.frame < this.videoImage.frameCount)
		{
			yield return 0;
		}
		this.OnAnimationFinished();
		yield break;
	}
}
