/*
 * When the pointer enters a radio slot button, writes a hover hint into the shop's
 * actionButtonText. The object named "BackgroundEmpty" gets one locale key and any other button
 * gets another. The text is hidden when the button is not interactable. Nothing happens until
 * UIRadioPrefab assigns uiRadiofyShop.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIRadioPrefabButton : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler
{
	[HideInInspector]
	public UIRadiofyShop uiRadiofyShop;

	public void OnPointerEnter(PointerEventData data)
	{
		if (!(uiRadiofyShop != null))
		{
			return;
		}
		if (GetComponent<Button>().IsInteractable())
		{
			uiRadiofyShop.actionButtonText.gameObject.SetActive(true);
			if (base.gameObject.name == "BackgroundEmpty")
			{
				uiRadiofyShop.actionButtonText.text = LocaleManager.getLiteral("concert_creator_11").ToUpper();
			}
			else
			{
				uiRadiofyShop.actionButtonText.text = LocaleManager.getLiteral("OA_BoxOpen").ToUpper();
			}
		}
		else
		{
			uiRadiofyShop.actionButtonText.gameObject.SetActive(false);
		}
	}
}
