using UnityEngine;
using UnityEngine.UI;

// A thermometer bar for an interest value from 0 to 100: its title, its number and the bar, from cold to hot.
public class Termometer : MonoBehaviour
{
    public Text title;
    public Text valueText;
    public Image fill;
    public Color colorCold = new Color(0.2f, 0.5f, 1f, 1f);
    public Color colorHot = new Color(1f, 0.25f, 0.1f, 1f);

    public int currentValue;

    public void ShowValueInstant(string literalKey, int value)
    {
        currentValue = Mathf.Clamp(value, 0, 100);
        if (title != null)
        {
            title.text = LocaleManager.getLiteral(literalKey);
        }
        if (valueText != null)
        {
            valueText.text = currentValue.ToString();
        }
        if (fill != null)
        {
            float amount = currentValue / 100f;
            fill.fillAmount = amount;
            fill.color = Color.Lerp(colorCold, colorHot, amount);
        }
    }
}
