using UnityEngine;

// Shows its object only for one kind of input: with the gamepad (showOnGamepad) or with mouse and keyboard,
// following what InputEventManager reports.
public class SwitchVisibilityByPlatform : MonoBehaviour
{
    public bool showOnGamepad;

    private void Awake()
    {
        InputEventManager.OnGameInputChanged += OnInputChanged;
    }

    private void OnDestroy()
    {
        InputEventManager.OnGameInputChanged -= OnInputChanged;
    }

    private void OnInputChanged(GamepadPlatformType platform)
    {
        OnGameInputChanged();
    }

    public void OnGameInputChanged()
    {
        bool visible = InputEventManager.IsGamePadControlled == showOnGamepad;
        if (gameObject.activeSelf != visible)
        {
            gameObject.SetActive(visible);
        }
    }
}
