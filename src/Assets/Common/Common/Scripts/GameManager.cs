/*
 * Survives scene loads and, once the splash screen has finished, plays Movie, then alternates
 * Stage and Movie forever. Each scene is held until some caller invokes GoNextPhase, which clears
 * the shared static flag that playSceneAndBlock polls every frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

    static bool condition_wait_ = false;

	// Use this for initialization
    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    IEnumerator playSceneAndBlock(string scene_name)
    {
        SceneManager.LoadScene(scene_name);
        // The flag is raised after the load call, so the wait lasts until the next GoNextPhase.
        condition_wait_ = true;
        while (condition_wait_)
        {
            yield return null;
        }
    }

    IEnumerator Start()
    {
        while (Application.isShowingSplashScreen)
        {
            yield return null;
        }
        yield return StartCoroutine(playSceneAndBlock("Movie"));
        while (true)
        {
            yield return StartCoroutine(playSceneAndBlock("Stage"));
            yield return StartCoroutine(playSceneAndBlock("Movie"));
        }
    }

    public static void GoNextPhase()
    {
        condition_wait_ = false;
    }
}
