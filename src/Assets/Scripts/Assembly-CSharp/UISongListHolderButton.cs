/*
 * Shows a hover hint for a song row's add button in the shop's actionButtonText on pointer enter
 * and hides it on exit. Both references are set by UISongListHolder, and entering with either
 * missing does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UISongListHolderButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IEventSystemHandler
{
	[HideInInspector]
	public UIRadiofyShop uiRadiofyShop;

	[HideInInspector]
	public UISongListHolder uiSongListHolder;

	public void OnPointerEnter(PointerEventData data)
	{
		if (!(uiRadiofyShop != null) || !uiSongListHolder)
		{
			return;
		}
		// A button that is not interactable hides the hint instead of labelling it.
		if (!uiSongListHolder.addButton.IsInteractable())
		{
			uiRadiofyShop.actionButtonText.gameObject.SetActive(false);
			return;
		}
		uiRadiofyShop.actionButtonText.gameObject.SetActive(true);
		// A row that is not previewing shows the "select" key, because a click starts the preview.
		// Otherwise the hint mirrors the button's current label, which is purchase, cancel or
		// purchased.
		if (uiSongListHolder.playImage != null && !uiSongListHolder.playImage.activeSelf)
		{
			uiRadiofyShop.actionButtonText.text = LocaleManager.getLiteral("select").ToUpper();
		}
		else
		{
			uiRadiofyShop.actionButtonText.text = uiSongListHolder.addButtonText.text.ToUpper();
		}
	}

	public void OnPointerExit(PointerEventData data)
	{
		if (uiRadiofyShop != null)
		{
			uiRadiofyShop.actionButtonText.gameObject.SetActive(false);
		}
	}
}
