using UnityEngine;
#if UNITY_SWITCH
using nn.hid;
#endif

public class UIOptionsScreen_PanelControls : MonoBehaviour
{

    public GameObject switchJoycon;
    public GameObject switchPro;
    public GameObject ps4;
    public GameObject xbox;
    public GameObject pcMouse;


    public void Init()
    {
        if (switchJoycon != null) switchJoycon.SetActive(false);
        if (switchPro != null) switchPro.SetActive(false);
        if (ps4 != null) ps4.SetActive(false);
        if (xbox != null) xbox.SetActive(false);
        if (pcMouse != null) pcMouse.SetActive(false);

        Hide();
    }

    public void Show()
    {
        UpdatePanelsvisibility();
        this.gameObject.SetActive(true);
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.flecha != null)
        {
            GamepadGUIController.instance.flecha.SetActive(false);
        }
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.flecha != null)
        {
            GamepadGUIController.instance.flecha.SetActive(true);
        }
    }

    private void UpdatePanelsvisibility()
    {
        if (switchJoycon != null) switchJoycon.SetActive(false);
        if (switchPro != null) switchPro.SetActive(false);
        if (ps4 != null) ps4.SetActive(false);
        if (xbox != null) xbox.SetActive(false);
        if (pcMouse != null) pcMouse.SetActive(false);

        if (InputEventManager.IsGamePadControlled)
        {
            if (InputEventManager.currentPlatformType == GamepadPlatformType.PlayStation) { if (pcMouse != null) pcMouse.SetActive(true); }
            else if (InputEventManager.currentPlatformType == GamepadPlatformType.PS4) { if (ps4 != null) ps4.SetActive(true); }
            else if (InputEventManager.currentPlatformType == GamepadPlatformType.Xbox) { if (xbox != null) xbox.SetActive(true); }
            else if (InputEventManager.currentPlatformType == GamepadPlatformType.SwitchJoycon) { if (switchJoycon != null) switchJoycon.SetActive(true); }
            else if (InputEventManager.currentPlatformType == GamepadPlatformType.SwitchPro) { if (switchPro != null) switchPro.SetActive(true); }
            else { if (xbox != null) xbox.SetActive(true); }

        }
        else
        {
            if (pcMouse != null) pcMouse.SetActive(true);

        }
    }

}
