/*
 * Sets fill amounts and a numeric label on a bar built from three overlaid Images: blue for the
 * base value, green for a gain and danger for a loss. SetPercent shows a whole-number label with
 * the fractional part as the blue fill. SetDoublePercent shows a 0–1 value plus a signed change in
 * colour. Both store the value in myAmount, which ShowExtraPoints later uses to append a bonus to
 * the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICustomBar : MonoBehaviour
{
    public Image imgGreen;
    public Image imgBlue;
    public Image imgDanger;

    public Text label;

    public Image[] skillAffect;
    public Image[] skillAffectIcon;

    private float myAmount;

    //Puts a percentage on the stardards UI bars without a blue background
    public void SetPercent(float amount, float cap)
    {
        myAmount = amount;

        if (label != null)
        {
            label.text = "" + Mathf.FloorToInt(amount);
        }

        // For amount 3.75 the label reads 3 and the blue fill is 0.75; at or above cap the blue
        // fill is forced to full instead.
        var remainder = amount - Mathf.Floor(amount);

        if (imgBlue != null)
        {
            imgBlue.fillAmount = remainder;
            imgBlue.gameObject.SetActive(true);
        }

        if (imgGreen != null)
        {
            imgGreen.fillAmount = 0;
            imgGreen.gameObject.SetActive(false);
        }

        if (imgDanger != null)
        {
            imgDanger.fillAmount = 0;
            imgDanger.gameObject.SetActive(false);
        }

        if (amount >= cap)
        {
            fill(1);
        }
    }

    //Puts a percentage on the standards with blue BG and plus or minus on text
    public void SetDoublePercent(float zero_to_one, float plus)
    {
        myAmount = zero_to_one;
        // A gain sets blue at the base and green out to base plus gain, so 0.6 with plus 0.15
        // gives label 60 +15, blue 0.6 and green 0.75.
        if (plus > 0)
        {
            if (label != null)
            {
                label.text = "" + Mathf.FloorToInt(zero_to_one * 100);
            }
            if (label != null)
            {
                label.text += " <color=#009900>+" + Mathf.FloorToInt(plus * 100) + "</color>";
            }


            if (imgBlue != null)
            {
                imgBlue.fillAmount = zero_to_one;
            }

            if (imgGreen != null)
            {
                imgGreen.fillAmount = zero_to_one + plus;
            }

            if (imgDanger != null)
            {
                imgDanger.fillAmount = 0;
            }
        }
        else
        {
            // A loss keeps the old value in the danger image and shrinks blue by the loss, so 0.6
            // with plus -0.25 gives label 60 -25, danger 0.6 and blue 0.35.
            if (plus < 0)
            {
                if (label != null)
                {
                    label.text = "" + Mathf.FloorToInt(zero_to_one * 100);
                }

                if (label != null)
                {
                    label.text += " <color=#990000>" + Mathf.FloorToInt(plus * 100) + "</color>";
                }

                if (imgDanger != null)
                {
                    imgDanger.fillAmount = zero_to_one;
                }

                if (imgBlue != null)
                {
                    imgBlue.fillAmount = zero_to_one + plus;
                }

                if (imgGreen != null)
                {
                    imgGreen.fillAmount = 0;
                }

            }
            else
            {
                if (label != null)
                {
                    label.text = "" + Mathf.FloorToInt(zero_to_one * 100);
                }

                if (imgBlue != null)
                {
                    imgBlue.fillAmount = zero_to_one;
                }

                if (imgGreen != null)
                {
                    imgGreen.fillAmount = 0;
                }

                if (imgDanger != null)
                {
                    imgDanger.fillAmount = 0;
                }
            }
        }
    }

    private void fill(float amount)
    {
        imgBlue.fillAmount = amount;
    }

    public void ShowExtraPoints(float percentChange)
    {
        // The bonus is floored from percentChange times the last stored amount, so myAmount 40
        // with 0.1 appends +4. A result of zero adds nothing, and each call appends to whatever
        // the label already holds.
        float extraAmount = Mathf.FloorToInt(percentChange * myAmount);
        if (extraAmount > 0)
            label.text = label.text + " <color=#009900>+" + extraAmount + "</color>";
        else if (extraAmount < 0)
            label.text = label.text + " <color=#990000>" + extraAmount + "</color>";
    }
}
