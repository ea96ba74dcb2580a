/*
 * Changes scenes in two hops. LoadScene tears down pause UI and gamepad helpers. cLoadScene then
 * waits one real-time second, shows the loading screen, remembers the target in _LoadingScene and
 * loads the intermediate scene named Descarga. LoaderDescarga.Start calls LoadSceneDescarga, whose
 * coroutine loads the remembered scene, maps its name into ActualScene and raises eventLoadScene.
 * The coroutines run on UILoading.instance because a static class cannot host them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Loader
{
	/// <summary>
	/// Raised after the final scene has loaded and ActualScene has been updated; it is not raised
	/// for the intermediate scene.
	/// </summary>
	public static event Action eventLoadScene;

	public static void LoadScene(string level)
	{
		if (UIController.instance != null && UIController.instance.IsPauseActive())
		{
			UIController.instance.HidePause();
			UIController.instance.HideAllPopups(null);
			UIController.instance.HideAllScreens();
		}
		if (Engine.Get() != null)
		{
			// Resets the engine's selection to index 0 before leaving the scene.
			Engine.Get().SelectYoutuberAt(0);
		}
		if (UIController.instance != null && UIController.instance.uiNotificationsManager != null)
		{
			UIController.instance.uiNotificationsManager.gameObject.SetActive(false);
		}
		if (GamepadGUIController.instance != null)
		{
			GamepadGUIController.instance.enabled = false;
		}
		else
		{
			UnityEngine.Debug.LogError(string.Concat(new string[]
			{
				"GamepadGUIController NULL! en LoadScene(",
				level,
				")"
			}));
		}
		UIBoxCursorPad instance = UIBoxCursorPad.instance;
		if (instance != null && UIController.instance != null && UIController.instance.canvasExtra != null)
		{
			// Reparented with worldPositionStays false, so it keeps its local layout under
			// canvasExtra, then recentred by ResetPosition.
			instance.transform.SetParent(UIController.instance.canvasExtra.transform, false);
			instance.ResetPosition();
		}
		UILoading.instance.StartCoroutine(Loader.cLoadScene(level));
	}

	public static IEnumerator cLoadScene(string level)
	{
		// A request that arrives while another is running is dropped silently, even though
		// LoadScene has already torn down the UI for it.
		if (Loader._loadInProgress)
		{
			yield break;
		}
		Loader._loadInProgress = true;
		// The real-time wait ignores Time.timeScale, so it still elapses while the game is paused.
		yield return new WaitForSecondsRealtime(1f);
		UILoading.instance.ShowLoading(delegate
		{
			UnityEngine.Debug.Log("Show loading callback " + level);
			UILoading.instance.SetPercent(0f);
		});
		// The intermediate load runs at Low priority; cLoadSceneDescarga raises it to High for the
		// real scene.
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		Loader._LoadingScene = level;
		AsyncOperation loadOperation = SceneManager.LoadSceneAsync("Descarga");
		yield return loadOperation;
		UnityEngine.Debug.Log("loadOperation finished Descarga: " + level);
		// Cleared once Descarga is loaded, before the target scene finishes, so a new request can
		// start during that second load.
		Loader._loadInProgress = false;
		yield break;
	}

	public static void LoadRoom()
	{
		if (UIController.instance != null)
		{
			UIController.instance.HideAllPopups(null);
		}
		// Without an engine the main scene loads. Otherwise the house number picks the room, e.g.
		// current_house 2 gives habitacio_marc_house2, which UpdateActualScene maps to Casa3.
		if (Game.currentEngine == null)
		{
			Loader.LoadScene("main");
		}
		else
		{
			Loader.LoadScene("habitacio_marc_house" + Game.currentEngine.current_house);
		}
	}

	public static void LoadSceneDescarga()
	{
		if (Game.instance != null)
		{
			// Empties the object list, or creates it if missing, so the next scene starts with a
			// non-null, empty tObjects.
			if (Game.instance.tObjects != null)
			{
				Game.instance.tObjects.Clear();
			}
			else
			{
				Game.instance.tObjects = new List<TObject>();
			}
		}
		// Restores normal time so the loaded scene does not start frozen or sped up by an earlier
		// timeScale.
		Time.timeScale = 1f;
		UnityEngine.Debug.Log("Loader.LoadSceneDescarga 1");
		UILoading.instance.StartCoroutine(Loader.cLoadSceneDescarga());
		UnityEngine.Debug.Log("Loader.LoadSceneDescarga 2");
	}

	public static IEnumerator cLoadSceneDescarga()
	{
		UnityEngine.Debug.Log("Loader.cLoadSceneDescarga 1: " + Loader._LoadingScene);
		Application.backgroundLoadingPriority = ThreadPriority.High;
		AsyncOperation loadOperation = SceneManager.LoadSceneAsync(Loader._LoadingScene);
		UnityEngine.Debug.Log("Loader.cLoadSceneDescarga 2");
		yield return loadOperation;
		UnityEngine.Debug.Log("Loader.cLoadSceneDescarga 3");
		Loader.UpdateActualScene(Loader._LoadingScene);
		UnityEngine.Debug.Log("Loader.cLoadSceneDescarga 4");
		// The null check covers the case of no subscribers.
		if (Loader.eventLoadScene != null)
		{
			Loader.eventLoadScene();
		}
		UnityEngine.Debug.Log("Loader.cLoadSceneDescarga 4");
		yield break;
	}

	public static bool IsInHouse()
	{
		// True only for Casa1 through Casa6.
		return Loader.ActualScene == Loader.Escenario.Casa1 || Loader.ActualScene == Loader.Escenario.Casa2 || Loader.ActualScene == Loader.Escenario.Casa3 || Loader.ActualScene == Loader.Escenario.Casa4 || Loader.ActualScene == Loader.Escenario.Casa5 || Loader.ActualScene == Loader.Escenario.Casa6;
	}

	public static void UpdateActualScene(string name)
	{
		// Uses exact, case-sensitive comparisons; main and any unlisted name give Unknown. House
		// scenes are numbered from 0 while the Casa values start at 1.
		if (name == "main")
		{
			Loader.ActualScene = Loader.Escenario.Unknown;
		}
		else if (name == "habitacio_marc_house0")
		{
			Loader.ActualScene = Loader.Escenario.Casa1;
		}
		else if (name == "habitacio_marc_house1")
		{
			Loader.ActualScene = Loader.Escenario.Casa2;
		}
		else if (name == "habitacio_marc_house2")
		{
			Loader.ActualScene = Loader.Escenario.Casa3;
		}
		else if (name == "habitacio_marc_house3")
		{
			Loader.ActualScene = Loader.Escenario.Casa4;
		}
		else if (name == "habitacio_marc_house4")
		{
			Loader.ActualScene = Loader.Escenario.Casa5;
		}
		else if (name == "habitacio_marc_house5")
		{
			Loader.ActualScene = Loader.Escenario.Casa6;
		}
		else if (name == "discoteca")
		{
			Loader.ActualScene = Loader.Escenario.Disco;
		}
		else if (name == "cinema")
		{
			Loader.ActualScene = Loader.Escenario.cine;
		}
		else if (name == "sala_actes")
		{
			Loader.ActualScene = Loader.Escenario.Presentacion;
		}
		else if (name == "convenciones1")
		{
			Loader.ActualScene = Loader.Escenario.Feria1;
		}
		else if (name == "convenciones2")
		{
			Loader.ActualScene = Loader.Escenario.Feria2;
		}
		else if (name == "convenciones3")
		{
			Loader.ActualScene = Loader.Escenario.Feria3;
		}
		else if (name == "Cinematica Boda")
		{
			Loader.ActualScene = Loader.Escenario.Boda;
		}
		else if (name == "barco")
		{
			Loader.ActualScene = Loader.Escenario.Barco;
		}
		else if (name == "Photocall")
		{
			Loader.ActualScene = Loader.Escenario.Photocall_Cine;
		}
		else if (name == "entrega premio")
		{
			Loader.ActualScene = Loader.Escenario.Premis;
		}
		else if (name == "Photocall Eventos")
		{
			Loader.ActualScene = Loader.Escenario.Photocall_Present;
		}
		else if (name == "Sala_Conciertos_00")
		{
			Loader.ActualScene = Loader.Escenario.Conciertos1;
		}
		else if (name == "Sala_Conciertos_01")
		{
			Loader.ActualScene = Loader.Escenario.Conciertos2;
		}
		else if (name == "Sala_Conciertos_02")
		{
			Loader.ActualScene = Loader.Escenario.Conciertos3;
		}
		else if (name == "Sala_Conciertos_02_cinematic")
		{
			Loader.ActualScene = Loader.Escenario.Concierto3Cinematica;
		}
		else if (name == "Sala_Conciertos_03")
		{
			Loader.ActualScene = Loader.Escenario.Conciertos3;
		}
		else if (name == "CocinaMinigame")
		{
			Loader.ActualScene = Loader.Escenario.Restaurante1;
		}
		else if (name == "CocinaMinigame_01")
		{
			Loader.ActualScene = Loader.Escenario.Restaurante2;
		}
		else if (name == "CocinaMinigame_02")
		{
			Loader.ActualScene = Loader.Escenario.Restaurante3;
		}
		else if (name == "characterCreation")
		{
			Loader.ActualScene = Loader.Escenario.CharacterCreation;
		}
		else if (name == "Intro Cinematic 2")
		{
			Loader.ActualScene = Loader.Escenario.IntroCinematic;
		}
		else
		{
			Loader.ActualScene = Loader.Escenario.Unknown;
		}
	}

	/// <summary>
	/// Target of the pending two-step load, set in cLoadScene and read after Descarga has loaded.
	/// </summary>
	private static string _LoadingScene = string.Empty;

	public static Loader.Escenario ActualScene;

	/// <summary>
	/// Set at the start of cLoadScene and cleared when the Descarga load completes.
	/// </summary>
	private static bool _loadInProgress;

	public enum Escenario
	{
		Unknown,
		Casa1,
		Casa2,
		Casa3,
		Casa4,
		Casa5,
		Casa6,
		cine,
		Feria1,
		Feria2,
		Feria3,
		Presentacion,
		Disco,
		Boda,
		Barco,
		Photocall_Cine,
		Photocall_Present,
		Descarga,
		Premis,
		Conciertos1,
		Conciertos2,
		Conciertos3,
		Concierto3Cinematica,
		Restaurante1,
		Restaurante2,
		Restaurante3,
		CharacterCreation,
		IntroCinematic
	}
}
