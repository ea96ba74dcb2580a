using UnityEngine;

// Holds the debug button of the HUD, hidden until a debug player is detected (Game.CheckDebug).
public class DebugInfoManager : MonoBehaviour
{
    public GameObject debugButton;

    private void Awake()
    {
        if (debugButton != null)
        {
            debugButton.SetActive(false);
        }
    }

    public void ShowDebugButton()
    {
        if (debugButton != null)
        {
            debugButton.SetActive(true);
        }
    }
}
