/*
 * Graphics and input options panel for desktop. Init fills the resolution dropdown from
 * Screen.resolutions, sets each control from GameSettings with its listener detached, then
 * attaches the handlers; graphics handlers save the settings and apply them in a coroutine, while
 * switching input type reconfigures input and reloads the game through the parent.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIMainOptionsPanel_PC : MonoBehaviour {
    [Header("Graphics")]
    public Dropdown dropResolution;
	public Slider sliderGraphics;
	public Toggle toggleFullscreen;

    [Header("Input type")]
    public ToggleGroup toggleInputGroup;
    public Toggle toggleInputKeyboard;
    public Toggle toggleInputGamepad;

    [Space(5)]
    private List<Resolution> allResolutons;
    private UIMainGameOptions parent;
    private bool _currentlyGamepad;

    public void Init(UIMainGameOptions _parent) {
        parent = _parent;
        allResolutons = new List<Resolution>();

        dropResolution.options.Clear();
        List<string> res = new List<string>();
        for (int i = 0; i < Screen.resolutions.Length; i++) {
            Resolution resarr = Screen.resolutions[i];
            string resStr = resarr.width + "x" + resarr.height;
            // Entries with the same width and height share a label and only the first one seen is
            // kept.
            if (!res.Contains(resStr)) {
                allResolutons.Add(resarr);
                res.Add(resStr);
                Dropdown.OptionData texto = new Dropdown.OptionData(resStr);
                dropResolution.options.Add(texto);
            }
        }
        DropDownFindList dw = dropResolution.GetComponentInChildren<DropDownFindList>(false);
        if (dw != null) {
            Destroy(dw.gameObject);
        }

        int valor = -1;
        for (int i = 0; i < allResolutons.Count; i++) {
            if (allResolutons[i].width == GameSettings.i_ResWidth) {
                if (allResolutons[i].height == GameSettings.i_ResHeight) {
                    valor = i;
                    break;
                }
            }
        }
        // With no saved match the last entry is selected.
        if (valor == -1) {
            valor = allResolutons.Count - 1;
        }

        // Listeners are detached while the value is set, so filling the controls does not call the
        // change handlers and re-save settings.
        dropResolution.onValueChanged.RemoveAllListeners();
        dropResolution.value = valor;
        dropResolution.onValueChanged.AddListener(OnResolutionChange);

        sliderGraphics.onValueChanged.RemoveAllListeners();
        sliderGraphics.value = (float)GameSettings.graphics_quality;
        sliderGraphics.onValueChanged.AddListener(OnQualityChange);

        toggleFullscreen.onValueChanged.RemoveAllListeners();
        toggleFullscreen.isOn = GameSettings.b_FullScreen;
        toggleFullscreen.onValueChanged.AddListener(OnFullScreenChange);

        if (toggleInputGroup != null) {
            toggleInputKeyboard.onValueChanged.RemoveAllListeners();
            toggleInputGamepad.onValueChanged.RemoveAllListeners();

            // Captured once per Init; the input handlers compare against it.
            _currentlyGamepad = InputEventManager.IsGamePadControlled;
            toggleInputKeyboard.isOn = !_currentlyGamepad;
            // The gamepad toggle can be chosen only while a gamepad is available.
            toggleInputGamepad.interactable = InputEventManager.HasGamepadAvailable();
            toggleInputGamepad.isOn = _currentlyGamepad;

            toggleInputKeyboard.onValueChanged.AddListener(OnSelectInputKeyboard);
            toggleInputGamepad.onValueChanged.AddListener(OnSelectInputGamepad);            
        }
    }

    public void OnSelectInputKeyboard(bool isOn) {
        // Acts only when turned on while gamepad mode was active, so toggle-offs and reselecting
        // the current mode do nothing.
        if (isOn && _currentlyGamepad) {
            InputEventManager.ChangeGamepadControl(false, true);
            InputEventManager.ConfigureInputFirstExecution();

            StartCoroutine(parent.cReloadGame(() => {
            }));
        }
    }
    public void OnSelectInputGamepad(bool isOn) {
        if (isOn && !_currentlyGamepad) {
            InputEventManager.ChangeGamepadControl(true, true);
            InputEventManager.ConfigureInputFirstExecution();

            StartCoroutine(parent.cReloadGame(() => {
            }));
        }
    }

    public void OnResolutionChange(int newVal){
		// newVal indexes allResolutons, which matches the option order built in Init.
		GameSettings.i_ResWidth = allResolutons[newVal].width;
		GameSettings.i_ResHeight = allResolutons[newVal].height;
		GameSettings.SaveGraphicsSettings ();
		StartCoroutine (GameSettings.ApplyGraphicsSettings ());
	}

	public void OnQualityChange(float newVal){
		// The slider value is truncated to an integer quality level.
		GameSettings.graphics_quality = (int)newVal;
		GameSettings.SaveGraphicsSettings ();
		StartCoroutine (GameSettings.ApplyGraphicsSettings ());
	}

	public void OnFullScreenChange(bool newVal){
		GameSettings.b_FullScreen = newVal;
		GameSettings.SaveGraphicsSettings ();
		StartCoroutine (GameSettings.ApplyGraphicsSettings ());
	}

}
