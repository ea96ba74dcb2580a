/*
 * Runs in the intermediate scene. It releases loaded players, asks Unity to unload unused assets,
 * then starts Loader's load of the remembered target scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoaderDescarga : MonoBehaviour
{
	public LoaderDescarga()
	{
	}

	private void Start()
	{
		Debug.Log("LoaderDescarga 1");
		if (Game.instance != null)
		{
			Game.instance.ReleaseLoadedPlayers();
		}
		Resources.UnloadUnusedAssets();
		Debug.Log("LoaderDescarga 2");
		Loader.LoadSceneDescarga();
		Debug.Log("LoaderDescarga 3");
	}
}
