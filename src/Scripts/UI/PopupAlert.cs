/*
 * Modal alert: showAlertMessage sets the text, the callback and whether OK is accepted, then
 * activates the object. While active, the popup registers with GamepadGUIController and listens
 * for OK input. It also pauses the game by setting Time.timeScale to 0 and restores the saved
 * scale on disable. Without a button, OK is ignored and the popup stays until Hide is called.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class UIPopupAlert : MonoBehaviour
{
    public delegate void OnAlertAccept();

    public Text message;

	public bool listenAllJoysticks = false;

    OnAlertAccept callback;

    bool hasButton = true; // otherwise its a waiting window
    float previousTimeScale = 1.0f;
    
    void OnEnable()
    {
		if(GamepadGUIController.instance != null) 
		{
            GamepadGUIController.instance.StartPanel(gameObject);
        }

        // The scale is captured on enable, so a popup enabled while time is already paused
        // restores 0.
        previousTimeScale = Time.timeScale;
        Time.timeScale = 0.0f;

		if (listenAllJoysticks) {
			InputEventManager.OnOKAll += OnOkButton;
		} else {
			InputEventManager.OnOK += OnOkButton;

		}
    }

    void OnDisable()
    {
       
		if(GamepadGUIController.instance != null)
		{
            GamepadGUIController.instance.EndPanel(gameObject);
        }

        Time.timeScale = previousTimeScale;

		if (listenAllJoysticks) {
			InputEventManager.OnOKAll -= OnOkButton;
		} else {
			InputEventManager.OnOK -= OnOkButton;

		}
    }

    public void showAlertMessage(string text, bool _hasButton = true, OnAlertAccept _callback = null)
    {
        message.text = text;
        callback = _callback;
        hasButton = _hasButton;

        gameObject.SetActive(true);
    }

    public void OnOkButton()
    {
        if (!hasButton) //we are waiting, cant cancel
        {
            return; // or no tiene boton
        }

        if (callback != null)
        {
            // The callback runs before Hide, so time is still paused while it executes.
            callback();
        }
        Hide();
    }

    public void Hide()
    {
		gameObject.SetActive (false);
    }
}
