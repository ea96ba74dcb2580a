/*
 * Shows a modal confirmation panel with one or two buttons and reports the player's choice through
 * a bool callback. A caller opens it with one of the In overloads, which set the texts, store the
 * callback, show the panel and pause the engine. Accept and Cancel hide the panel through Out and
 * then pass true or false to the callback. Enabling and disabling the panel registers it with the
 * gamepad controller and removes it again. Presses made within WaitUntilInteractable seconds of
 * opening are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIMenuConfirmation : MonoBehaviour
{
    public delegate void delegate_Result(bool ok);
    protected delegate_Result callbackResult;
    public Text title;
    public Text acceptBut;
    public Text cancelBut;
    public GameObject acceptButton;
    public GameObject cancelButton;

    /// <summary>
    /// Real time at which In last opened the panel; both button handlers compare against it.
    /// </summary>
    private float openTime;
	/// <summary>
	/// Seconds after opening during which both buttons ignore presses; opened at 10.0 with the
	/// default 1, a press at 10.5 returns early.
	/// </summary>
	public float WaitUntilInteractable = 1f;

    public bool isVisible
    {
        get
        {
            return this.gameObject.activeSelf;
        }
    }

    void OnEnable()
    {
        if (GamepadGUIController.instance!=null)
        {
            GamepadGUIController.instance.StartPanel(this.gameObject);
        }else{
            Debug.LogError("GamepadGUIController NULL! en "+ this.gameObject.name);
        }
    }

    void OnDisable()
    {
        if (GamepadGUIController.instance!=null)
        {
            GamepadGUIController.instance.EndPanel(this.gameObject);
        }else{
            Debug.LogError("GamepadGUIController NULL! en "+ this.gameObject.name);
        }
    }

    /// <summary>
    /// Single-button form: the cancel label and button are hidden, and the engine is paused only if
    /// it is not already paused.
    /// </summary>
    public void In(string _title , string _acceptBut, delegate_Result _callback){
        title.text = _title;
        this.acceptBut.text = _acceptBut.ToUpper();
        cancelBut.gameObject.SetActive(false);
        cancelButton.SetActive(false);
        callbackResult = _callback;
        this.gameObject.SetActive(true);
        if(Engine.Get() != null && !Engine.Get().game_paused) {
            Engine.Get().pause();
        }
        openTime = Time.realtimeSinceStartup;
    }

    public void In(string _title , string _acceptBut, string _cancelBut ,delegate_Result _callback){
        title.text = _title;
        cancelBut.gameObject.SetActive(true);
        cancelButton.SetActive(true);
        acceptBut.text = _acceptBut.ToUpper();
        this.cancelBut.text = _cancelBut.ToUpper();
        callbackResult = _callback;
        this.gameObject.SetActive(true);
        if(Engine.Get() != null && !Engine.Get().game_paused) {
            Engine.Get().pause();
        }
        openTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Resumes the engine only if it is paused and UIController allows time to resume.
    /// </summary>
    public void Out(){
        this.gameObject.SetActive(false);
        if(Engine.Get() != null && Engine.Get().game_paused && UIController.instance.canResumeTime()) {
            Engine.Get().resume();
        }
    }

    public void OnButtonAccept()
    {
		if(openTime+WaitUntilInteractable>Time.realtimeSinceStartup) return;
        // Out runs before the callback, so a callback that reopens this panel through In is not
        // hidden again afterwards.
        Out();
        if (callbackResult!=null)    callbackResult(true);
    }

    public void OnButtonCancel()
    {
		if(openTime+WaitUntilInteractable>Time.realtimeSinceStartup) return;
        Out();
        if (callbackResult!=null)    callbackResult(false);
    }
}
