/*
 * Screen for the next exam. In runs the base In, then FillData, then the callback. FillData puts
 * the expected mark on a slider and shows the week and month study counts. If there is no next
 * exam, it closes right away.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGenericPopupExam : UIGenericScreen {

	public Slider slider;
	public Text labelWeek;
	public Text labelMonth;
	float valuemin;
	float valuemax;
	float actualvalue;

	protected override void FillData()
	{
        var next = ExamDAO.GetNext();
        if (next == null)
        {
            OnButtonClose();
            return;
        }
        // The cast truncates the mark, which is assumed to be on a 0–10 scale.
        int autoMark = (int) ExamDAO.GetMark(ExamDAO.GetNext(), true);
        // Scaling to 0–1 with a ±0.1 window: mark 7 gives 0.7 with a range of 0.6–0.8. Mark 10
        // gives an upper bound of 1.1, which the clamp below cuts to 1.
        float mark01 = autoMark / 10.0f;
        valuemin = mark01 - 0.1f;
		valuemax = mark01 + 0.1f;
        actualvalue = mark01;
		valuemax = Mathf.Clamp (valuemax, 0, 1.0f);
		valuemin = Mathf.Clamp (valuemin, 0, 1.0f);
		slider.value = actualvalue;
		int weeks = (int) ExamDAO.GetNext ().Times_study_week;
		int months = (int) ExamDAO.GetNext ().Times_study_month;
		labelWeek.text = weeks.ToString ();
		labelMonth.text = months.ToString ();
	}

	public override void In(delegate_InFinished callback = null)
	{
		base.In ();
		FillData ();
		if (callback != null)
			callback ();
	}
	public override void Out(delegate_OutFinished callback = null)
	{
		base.Out ();
		if (callback != null)
			callback ();
	}
	
	public void OnButtonClose()
	{
		Out ();
	}
}
