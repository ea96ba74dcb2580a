/*
 * Shows an exam grade. Show picks a text and colour band from the mark and opens the panel. After
 * 1 s it plays the envelope's Open animation, and it reports the exam to the narrative as passed
 * when the mark is 5 or more. Closing comes from the OK input event, which In subscribes and Out
 * unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGenericPopupMarkExam : UIGenericPopup {

    public Text labelMarktext;
    public Text labelMarkNum;

    public Animator animatorEnvelope;

    public Color32 failColor;
    public Color32 okColor;
    public Color32 goodColor;
    public Color32 excellentColor;
    
    private int mark;
    
    public void Show(Data _data)
    {
        mark = _data.mark;
        // The key is built from the mark; for example, 7 becomes "nota_examen_7".
        labelMarkNum.text = LocaleManager.getLiteral("nota_examen_" + mark.ToString());
        // Bands: 4 or less is fail, 5–6 ok, 7–8 good, 9 and above excellent. For example, mark 6
        // gets the ok text and colour.
        if (mark <=4)
        {
            labelMarktext.text = LocaleManager.getLiteral("_mark_fail");
            labelMarktext.color = failColor;
            labelMarkNum.color = failColor;
        }
        else
        if (mark <= 6)
        {
            labelMarktext.text = LocaleManager.getLiteral("_mark_ok");
            labelMarktext.color = okColor;
            labelMarkNum.color = okColor;
        }
        else
        if (mark <= 8)
        {
            labelMarktext.text = LocaleManager.getLiteral("_mark_good");
            labelMarktext.color = goodColor;
            labelMarkNum.color = goodColor;
        }
        else
        {
            labelMarktext.text = LocaleManager.getLiteral("_mark_excellent");
            labelMarktext.color = excellentColor;
            labelMarkNum.color = excellentColor;
        }
        // The override ignores both arguments, so Data's callbackResult is never stored or called.
        In(null, _data.callbackResult);
        Invoke("ShowMark", 1.0f);

        Engine.Get().narrativa.OnExamDoneEvent((mark >= 5), mark);
    }

    public override void In(delegate_InFinished callback, delegate_Result _callbackResult)
    {
        base.In(null, null);
        animatorEnvelope.Play("idle");
        // Each In adds one handler and each Out removes one, so unpaired In calls would make
        // ButtonClose run more than once per press.
        InputEventManager.OnOK += ButtonClose;
    }

	public override void Out(delegate_OutFinished callback = null)
	{
        SoundManager.playSound("people_popup_exit", 0.0f);
        // Cancels a pending ShowMark if the popup closes within its first second.
        CancelInvoke();
        InputEventManager.OnOK -= ButtonClose;

        base.Out();

        this.gameObject.SetActive(false);

    }

    public void ButtonClose()
    {
         if (!HasINAnimationEnded)
                return;
        // The close is ignored while the gamepad controller reports this object through InItem, or
        // while the tutorial is active.
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(this.gameObject))
        {
         return;
        }

        if (Engine.Get().tutorial.istutorialActive)
        {
            return;
        }

        Out();
    }

    void ShowMark()
    {
        animatorEnvelope.Play("Open");
    }
}
