/*
 * Drags a pantry item without ever moving it for good: begin records it in UIDespensa's static
 * fields, and end always snaps it back to where it started. A drop on a delete target reads those
 * fields to recycle the slot.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class UIDragHandlerDespensa : UIDragHandler {

	public UIDespensa uiDespensa;

	/* Datos del ingrediente */
	public bool soyReceta;

	//---------------------------------------------------------------------
	protected override void OnBeginD(PointerEventData eventData)
	{
		UIDespensa.GOBeignDragged = gameObject;
		UIDespensa.slotBeignDragged = gameObject.transform.parent.GetComponent< UIStoreOfFoodItem>();
		UIDespensa.GOBeignDragged.transform.SetParent ( transform.parent, false);
        startPosition = transform.position;
		startParent = transform.parent.localPosition;

		// Lets the pointer reach drop targets under the dragged item.
		GetComponent<CanvasGroup>().blocksRaycasts = false;
	}
	//---------------------------------------------------------------------
	protected override void OnD(PointerEventData eventData)
	{
		base.OnD ( eventData);
	}
	//---------------------------------------------------------------------
	protected override void OnEndD(PointerEventData eventData)
	{
		if ( UIDespensa.GOBeignDragged != null)
		{
			// Clears the holding flags on the slot the item sits in.
			UIDespensa.GOBeignDragged.transform.parent.GetComponent< UISlotEndDragHandlerDespensa>().tengoItem = false;
			UIDespensa.GOBeignDragged.transform.parent.GetComponent< UISlotEndDragHandlerDespensa>().itemActual = null;
		}

		// The item returns to its start position whatever it was dropped on.
		if ( transform.position != startPosition)
		{
			transform.position = startPosition;
			Debug.Log ( "TELEPORTO");
		}

		GetComponent<CanvasGroup>().blocksRaycasts = true;
	}
	//---------------------------------------------------------------------
	public void initPosition()
	{
		transform.position = startPosition;
	}
}
