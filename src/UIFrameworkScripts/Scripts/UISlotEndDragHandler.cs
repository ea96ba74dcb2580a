/*
 * Base drop target: OnDrop forwards to the virtual Dropped, which by default moves
 * UICrearReceta.itemBeingDragged into this slot only when the slot has no child yet.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class UISlotEndDragHandler : MonoBehaviour, IDropHandler {
	
	/* End Drag */
	//---------------------------------------------------------------------
	public GameObject item
	{
		get
		{
			// The first child is taken as the slot's item; no children means the slot is empty.
			if ( transform.childCount > 0)
			{
				var go = transform.GetChild(0).gameObject;
				return go;
			}
			return null;
		}
	}
	//---------------------------------------------------------------------
	public void OnDrop (PointerEventData eventData)
	{
		Dropped(eventData);
	}
	//---------------------------------------------------------------------
	protected virtual void Dropped(PointerEventData eventData)
	{
		if ( !item
			&& UICrearReceta.itemBeingDragged)
		{
			UICrearReceta.itemBeingDragged.transform.SetParent(transform, false);
		}
		
	}
}
