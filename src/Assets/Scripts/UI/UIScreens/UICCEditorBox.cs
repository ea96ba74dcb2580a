/*
 * A tile for one clothing item in a list. Fill stores the item and the selection callback, shows
 * the item's localized title and disables the button when an item with the same Id is in the
 * equipped list. A click hands the item to the selection callback, and hovering hands it to the
 * enter and exit callbacks set separately.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UICCEditorBox : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public delegate void delegate_ItemAction(object data);

	public Image image;
	public Button button;
	public Text title;

	private DAO.Cloth_item item;
	private delegate_ItemAction onSelected;
	private delegate_ItemAction onPointerEnter;
	private delegate_ItemAction onPointerExit;

	void Awake()
	{
		button.onClick.AddListener(OnClick);
	}

	//La prenda que ya lleva puesta queda marcada (boton no interactuable)
	public void Fill(DAO.Cloth_item _item, delegate_ItemAction _onSelected, List<DAO.Cloth_item> equipped)
	{
		item = _item;
		onSelected = _onSelected;

		if (item != null)
		{
			gameObject.name = "Cloth_" + item.Id;
			title.text = LocaleManager.getLiteral(item.Title);
		}

		// A null item or a null equipped list counts as not equipped, so the button stays
		// interactable.
		bool isEquipped = item != null && equipped != null && equipped.Exists(c => c.Id == item.Id);
		button.interactable = !isEquipped;
	}

	public void SetPointerEnter(delegate_ItemAction callback)
	{
		onPointerEnter = callback;
	}

	public void SetPointerExit(delegate_ItemAction callback)
	{
		onPointerExit = callback;
	}

	public void OnClick()
	{
		// The button is disabled before the callback, so a second click does nothing until Fill
		// sets interactable again.
		button.interactable = false;
		if (onSelected != null)
		{
			onSelected(item);
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (onPointerEnter != null && item != null)
		{
			onPointerEnter(item);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (onPointerExit != null && item != null)
		{
			onPointerExit(item);
		}
	}
}
