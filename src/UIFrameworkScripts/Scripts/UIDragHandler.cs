/*
 * Maps the EventSystem begin, drag and end-drag callbacks onto virtual hooks that run only while
 * isEnabled is true. The default hooks publish the object as UICrearReceta.itemBeingDragged, make
 * it follow the pointer and put it back at its start if its parent did not move, and derived
 * classes override each step.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class UIDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

	/* Begin Drag */
	[HideInInspector]
	public Vector3 startPosition;
	/// <summary>
	/// Local position of the parent at drag start; OnEndD compares against it to tell whether the
	/// item was reparented.
	/// </summary>
	protected	Vector3	startParent;
	public Canvas itemCanvas;

	public bool isEnabled;

	//---------------------------------------------------------------------
	public void OnBeginDrag(PointerEventData eventData)
	{
		if (isEnabled)
		{
			if (itemCanvas != null)
			{
				// Raises the item's canvas so it draws over other UI while dragged.
				itemCanvas.sortingOrder = 200;
			}
			OnBeginD(eventData);
		}
	}
	//---------------------------------------------------------------------
	public void OnDrag(PointerEventData eventData)
	{
		if (isEnabled)
		{
			OnD(eventData);
		}
	}
	//---------------------------------------------------------------------
	public void OnEndDrag(PointerEventData eventData)
	{
		if (isEnabled)
		{
			if (itemCanvas != null)
			{
				itemCanvas.sortingOrder = 200;
			}
			OnEndD(eventData);
		}
	}
	//---------------------------------------------------------------------
	protected virtual void OnBeginD(PointerEventData eventData)
	{
		UICrearReceta.itemBeingDragged = gameObject;
		startPosition = transform.position;
		startParent = transform.parent.localPosition;
		// Turns off raycasts on the item so the drop reaches the slot beneath the pointer.
		GetComponent<CanvasGroup>().blocksRaycasts = false;
	}
	//---------------------------------------------------------------------
	protected virtual void OnD(PointerEventData eventData)
	{
		var t = gameObject.transform;
		var pe = eventData.pointerEnter;
		// Uses the RectTransform under the pointer as reference when there is one, otherwise the
		// item's own transform.
		if ( pe != null 
			&& (pe.transform as RectTransform) != null)
		{
			t = pe.transform as RectTransform;
		}
		Vector2 mousePos;
		// Converts the screen point to a local point in that rectangle and back to world space, so
		// the item sits under the pointer.
		RectTransformUtility.ScreenPointToLocalPointInRectangle ( t as RectTransform, eventData.position, eventData.pressEventCamera, out mousePos);
		transform.position = t.transform.TransformPoint( mousePos);
	}
	//---------------------------------------------------------------------
	protected virtual void OnEndD(PointerEventData eventData)
	{
		UICrearReceta.itemBeingDragged = null;
		GetComponent<CanvasGroup>().blocksRaycasts = true;
		// An unchanged parent position means no slot took the item, so it goes back to where it
		// started.
		if ( transform.parent.localPosition == startParent)
		{
			transform.position = startPosition;
		}
	}
}
