/*
 * Yes/no popup. Show copies title, text, button labels and image from Data, then opens through In.
 * In schedules DelayedOut after waitTime seconds when waitTime is positive, and a timeout counts
 * as a cancel. The OK button reports true and Cancel reports false through the result callback
 * stored by In.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGenericPopupBi : UIGenericPopup
{
    public Image image;
    public Text textTitle;
    public Text textDes;
    public Text labelButtonOk;
    public Text labelButtonCancel;

    public Button buttonCancel;
    public Button buttonOk;

    private float timeToHide;
    public void Show(Data _data)
    {
        textTitle.text = _data.title;
        textDes.text = _data.des;
        if (_data.textOK != null)
        {
            labelButtonOk.text = _data.textOK.ToUpper();
        }
        else
        {
            // Default localized labels are used when Data leaves textOK or textNO null.
            labelButtonOk.text = LocaleManager.getLiteral("ok_exclam").ToUpper();
        }
        if (_data.textNO != null)
        {
            labelButtonCancel.text = _data.textNO.ToUpper();
        }
        else
        {
            labelButtonCancel.text = LocaleManager.getLiteral("no_history").ToUpper();
        }




        if (_data.hasCancel)
        {
            buttonCancel.gameObject.SetActive(true);
        }
        else
        {
            buttonCancel.gameObject.SetActive(false);
        }
        // sprite wins over spriteMarket. If both are null, the image keeps whatever sprite it
        // showed last time.
        if (_data.sprite != null)
        {
            image.sprite = _data.sprite;
        }
        else
    if (_data.spriteMarket != null)
        {
            image.sprite = _data.spriteMarket;
        }
        // This must be set before In, because In reads timeToHide to schedule the timeout.
        timeToHide = _data.waitTime;
        In(null, _data.callbackResult);
    }



    public override void In(delegate_InFinished callback, delegate_Result _callbackResult)
    {
        base.In(callback, _callbackResult);
        this.gameObject.SetActive(true);
        if (timeToHide > 0)
        {
            // Cancelling first restarts the timer on a re-show instead of stacking two timeouts.
            CancelInvoke("DelayedOut");
			Invoke("DelayedOut", timeToHide);
        }
    }
    public override void Out(delegate_OutFinished callback = null)
    {
        // Inactive panels return here. After OutSilent, OnDisable's call to Out therefore stops at
        // this line, and base.Out doesn't resume time.
        if (!this.gameObject.activeSelf)
            return;
        
        SoundManager.playSound("people_popup_exit", 0.0f);

        if (timeToHide > 0)
        {
            CancelInvoke("DelayedOut");
        }

        base.Out(callback);
        // Deactivates at once. Because base.Out already set hasCalledOut, the resulting OnDisable
        // doesn't call Out again.
        this.gameObject.SetActive(false);
    }

    public void OnButtonOk()
    {
        if (!HasINAnimationEnded)
            return;
        // The panel is closed before the result callback runs.
        Out();
        if (callbackResult != null)
            callbackResult(true);
    }

    public void OnButtonCancel()
    {
        if (!HasINAnimationEnded)
            return;
        // Cancel acts only when the options screen exists and is inactive, and the active popup is
        // not the options screen. Otherwise the press, and a DelayedOut timeout, do nothing and
        // the popup stays open.
        if (UIController.instance.GetScreen(UIController.EPopup.Options) != null)
        {
            if (UIController.instance.GetScreen(UIController.EPopup.Options).gameObject.activeSelf == false)
            {
                if ((UIController.instance.activePopup != null && !(UIController.instance.activePopup is UIOptionsScreen)) || UIController.instance.activePopup == null)
                {
                    Out();
                    if (callbackResult != null)
                        callbackResult(false);
                }
            }
        }

    }
    void DelayedOut()
    {
        if (isVisible)
            OnButtonCancel();
    }
}
