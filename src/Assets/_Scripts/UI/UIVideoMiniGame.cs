/*
 * Hosts one randomly chosen minigame prefab and mirrors its progress in the HUD. FillData resets
 * the HUD, destroys earlier children, and instantiates an entry from miniGames, storing it in the
 * static actualMiniGame that GetActualGame returns. ButtonStartGame refills, initialises the game
 * with the gaming channel level and OnGameEnded as its end callback, and starts it. Update polls
 * the running game every half second, and ButtonQuitMinigame advances the working video before
 * closing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIVideoMiniGame : UIGenericScreen
{
	public List<MiniGameAbstract> miniGames;
	public Transform miniGameParent;
	public Text roundText;
	public Image fillBar;
	public Text timeleft;
	public Image[] lifes;
	public GameObject startGameTelon;
	public GameObject endGameTelon;

	/// <summary>
	/// Static, so GetActualGame works without a screen reference; it still points at the last game
	/// after the screen closes.
	/// </summary>
	static MiniGameAbstract actualMiniGame;

	public static MiniGameAbstract GetActualGame()
	{
		return actualMiniGame;
	}

	/// <summary>
	/// The start curtain is shown on every enable and hidden by ButtonStartGame.
	/// </summary>
	public void OnEnable()
	{
		if (Game.instance.loading) return;
		startGameTelon.SetActive(true);
	}

	protected override void FillData()
	{
		if (Game.instance.loading) return;

		fillBar.fillAmount = 0;
		timeleft.text = "30'";
		roundText.text = "0/3";

		for (int i = lifes.Length - 1; i >= 0; i--)
		{
			lifes[i].enabled = true;
		}

		foreach (Transform child in miniGameParent)
		{
			GameObject.DestroyObject(child.gameObject);
		}

		// Random.Range with int arguments excludes the upper bound, so any index from 0 to Count -
		// 1 can be picked.
		GameObject go = GameObject.Instantiate(miniGames[Random.Range(0, miniGames.Count)].gameObject, Vector3.zero, Quaternion.identity);
		// Passing false keeps the prefab's local position, rotation and scale under the new
		// parent.
		go.transform.SetParent(miniGameParent, false);
		go.SetActive(true);

		actualMiniGame = go.GetComponent<MiniGameAbstract>();

		endGameTelon.SetActive(false);
	}

	/// <summary>
	/// Time of the last HUD refresh, measured in Time.timeSinceLevelLoad seconds.
	/// </summary>
	float timeCount = 0;
	void Update()
	{
		if (actualMiniGame != null && actualMiniGame.HasStarted())
		{
			// Limits HUD refreshes to one every 0.5 seconds while the game runs.
			if (Time.timeSinceLevelLoad > timeCount + 0.5f)
			{
				fillBar.fillAmount = actualMiniGame.GetPercentagePoints();
				roundText.text = actualMiniGame.GetRound() + "/3";
				timeleft.text = (int)Mathf.Floor(actualMiniGame.GetTimeLeft()) + "''";

				// Each life image with an index of at least 4 - fails is hidden. With 4 images and
				// 1 fail, index 3 is hidden; with 0 fails the bound is 4, so all four stay
				// visible.
				int fails = actualMiniGame.GetFails();
				for (int i = lifes.Length - 1; i >= 0; i--)
				{
					if (i >= 4 - fails)
					{
						lifes[i].enabled = false;
					}
					else
					{
						lifes[i].enabled = true;
					}
				}

				timeCount = Time.timeSinceLevelLoad;
			}
		}
	}

	/// <summary>
	/// Calls FillData again, which replaces the game created by In with a new random pick. That new
	/// game is then initialised with the gaming channel level, truncated to int, and the working
	/// video's clips are reset.
	/// </summary>
	public void ButtonStartGame()
	{
		FillData();

		startGameTelon.SetActive(false);

		int level = (int)Game.instance.GetEngine().youtuber.getChannelLevel(ChannelDAO.ChannelType.Gaming);
		actualMiniGame.Init(level, OnGameEnded);
		actualMiniGame.StartGame();

		VideoMaker video = Engine.Get().GetMyYoutuberWorkingVideo();
		if (video != null)
		{
			video.ResetClips();
		}
	}

	/// <summary>
	/// Advances the working video, if there is one, and notifies the engine with its youtuber id.
	/// The tutorial objective is completed even when no video exists.
	/// </summary>
	public void ButtonQuitMinigame()
	{
		VideoMaker video = Engine.Get().GetMyYoutuberWorkingVideo();
		if (video != null)
		{
			video.NextStep();
			Game.instance.GetEngine().OnVideoStateChanged((int)video.data.Id_youtuber);
		}
		Out(null);
		Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.MiniJuego);
	}

	/// <summary>
	/// Clears the bar, recomputes the lives with the same rule Update uses, and shows the end
	/// curtain.
	/// </summary>
	public void OnGameEnded(float points)
	{
		fillBar.fillAmount = 0;

		int fails = actualMiniGame.GetFails();
		for (int i = lifes.Length - 1; i >= 0; i--)
		{
			if (i >= 4 - fails)
			{
				lifes[i].enabled = false;
			}
			else
			{
				lifes[i].enabled = true;
			}
		}

		endGameTelon.SetActive(true);
	}

	public override void In(delegate_InFinished callback = null)
	{
		base.In(null);

		FillData();

		if (callback != null) callback();
	}

	public override void Out(delegate_OutFinished callback = null)
	{
		base.Out(null);

		if (callback != null) callback();
	}

	public void OnButtonClose()
	{
		Out(null);
	}
}
