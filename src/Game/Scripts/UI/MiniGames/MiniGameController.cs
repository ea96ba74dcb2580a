using UnityEngine;

/// <summary>
/// A mini game on screen (played on a phone, a tablet or a console while a video is recorded). Only one is open:
/// it becomes the current one when it is shown, and closing it hides it and frees the game.
/// </summary>
public class MiniGameController : MonoBehaviour
{
    public static MiniGameController currentMiniGame;

    public static void CloseCurrentMinigame()
    {
        MiniGameController miniGame = currentMiniGame;
        currentMiniGame = null;
        if (miniGame != null)
        {
            miniGame.gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        currentMiniGame = this;
    }

    void OnDestroy()
    {
        if (currentMiniGame == this)
        {
            currentMiniGame = null;
        }
    }
}
