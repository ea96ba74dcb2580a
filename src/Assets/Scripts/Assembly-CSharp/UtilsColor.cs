using UnityEngine;
using UnityEngine.UI;

public static class UtilsColor
{
    public static Color affordableColor = Color.white;
    public static Color expensiveColor = Color.red;

    // Writes a price and paints it red when the player's money does not reach it.
    public static void SetPriceAndColor(Text label, double price)
    {
        if (label == null)
        {
            return;
        }
        label.text = LocaleManager.formatMoney(price, 0);
        Engine engine = Engine.Get();
        label.color = (engine != null && engine.Money < price) ? expensiveColor : affordableColor;
    }
}
