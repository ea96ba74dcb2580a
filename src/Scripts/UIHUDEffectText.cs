/*
 * Sets up a floating number label: positive deltas show in greenColor and negative ones in
 * redColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHUDEffectText : MonoBehaviour {
	public Color32 greenColor;
	public Color32 redColor;
	public Text numberLabel;

	public void DestroyThis(){
		Destroy (this.gameObject);
	}

	public void InitMoney(float moneyDelta){
		// Money is truncated toward zero before formatting, so 12.7 shows as 12 and -3.9 as -3; an
		// exact zero destroys the object.
		if (moneyDelta>0) {
			numberLabel.text = LocaleManager.formatMoney((float)((int)moneyDelta));
			numberLabel.color = greenColor;
		} else if (moneyDelta<0) {
			numberLabel.text = LocaleManager.formatMoney((float)((int)moneyDelta));
			numberLabel.color = redColor;
		} else if(moneyDelta == 0){
			DestroyThis ();
		}
	}

	public void InitNumber(long numberDelta){
		// A zero delta leaves the label unchanged and keeps the object.
		if (numberDelta>0) {
			numberLabel.text = LocaleManager.formatNumber((long)((int)numberDelta));
			numberLabel.color = greenColor;
		} else if (numberDelta<0) {
			numberLabel.text = LocaleManager.formatNumber((long)((int)numberDelta));
			numberLabel.color = redColor;
		}
	}
}
