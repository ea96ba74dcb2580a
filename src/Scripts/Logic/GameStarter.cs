using UnityEngine;

/// <summary>
/// Starts the game of the scene it sits in: when the Loader has made this scene the current one, Game initializes.
/// </summary>
public class GameStarter : MonoBehaviour
{
    void OnEnable()
    {
        Loader.eventLoadScene += OnLoadScene;
    }

    void OnDisable()
    {
        Loader.eventLoadScene -= OnLoadScene;
    }

    void OnLoadScene()
    {
        Game.instance.Initialize();
    }
}
