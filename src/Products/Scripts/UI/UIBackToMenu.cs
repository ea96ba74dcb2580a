/*
 * Confirmation panel with a configurable title and button captions. In fills the texts, stores a
 * result callback and activates the object. Enabling registers the panel with the gamepad
 * controller and subscribes cancel input, and disabling undoes both, so cancel is handled only
 * while the panel is visible.
 */
using UnityEngine.UI;
using UnityEngine;

public class UIBackToMenu : MonoBehaviour
{
    public delegate void delegate_Result(bool ok);

    protected delegate_Result callbackResult;


    public Text title;
    public Text acceptBut;
    public Text cancelBut;

    private void OnEnable()
    {
        if (GamepadGUIController.instance != null)
        {
            GamepadGUIController.instance.StartPanel(gameObject);
        }
        else
        {
            Debug.LogError("GamepadGUIController NULL! en " + gameObject.name);
        }
        InputEventManager.OnCancel += OnButtonCancel;
    }

    private void OnDisable()
    {
        if (GamepadGUIController.instance != null)
        {
            GamepadGUIController.instance.EndPanel(gameObject);
        }
        else
        {
            Debug.LogError("GamepadGUIController NULL! en " + gameObject.name);
        }
        InputEventManager.OnCancel -= OnButtonCancel;
    }

    public void In(string _title, string _acceptBut, string _cancelBut, delegate_Result _callback)
    {
        title.text = _title;
        // Captions are shown in upper case; a null caption throws here.
        acceptBut.text = _acceptBut.ToUpper();
        cancelBut.text = _cancelBut.ToUpper();
        callbackResult = _callback;
        gameObject.SetActive(true);
    }


    public void Out()
    {
        gameObject.SetActive(false);
    }

    public void OnButtonAccept()
    {
        // The panel is hidden before the callback runs, so anything the callback opens comes after
        // this panel has ended.
        Out();
        if (callbackResult != null)
            callbackResult(true);
    }

    public void OnButtonCancel()
    {
        Out();
        if (callbackResult != null)
            callbackResult(false);
    }


}
