/*
 * Minimal popup that ignores Data. Show opens it with no callbacks and restarts the "in" animation
 * from its first frame. Out plays the exit sound and deactivates the object at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGenericPopupCPM : UIGenericPopup {

    public Animator animator;

    protected override void OnDisable()
    {
        base.OnDisable();
    }
    public void Show(Data _data)
    {
        In(null, null);
    }
    public override void In(delegate_InFinished callback, delegate_Result _callbackResult)
    {
        base.In(null, null);
        // A normalized time of 0 restarts the clip even if it is already playing.
        animator.Play("in", 0, 0);
    }
    public override void Out(delegate_OutFinished callback = null)
    {
        SoundManager.playSound("people_popup_exit", 0.0f);
        base.Out();
        this.gameObject.SetActive(false);
    }

    public void OnButtonClose()
    {
        Out();
    }

    void DelayedOut()
    {
        if (isVisible)
            Out();
    }
}
