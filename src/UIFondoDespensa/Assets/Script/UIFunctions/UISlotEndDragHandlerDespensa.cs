/*
 * Drop target for pantry items; only a slot with soyBorrar set acts, asking to confirm recycling
 * of the dragged slot and firing the Delete animation trigger.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UISlotEndDragHandlerDespensa : UISlotEndDragHandler {
	
	public bool tengoItem;
	public GameObject itemActual;
	public bool soyBorrar;

	public Animator animDelete;

	/* End Drag */
	//---------------------------------------------------------------------
	protected override void Dropped(PointerEventData eventData)
	{
		if ( soyBorrar)
		{
			if ( UIDespensa.slotBeignDragged != null)
			{
				UIDespensa.slotBeignDragged.DeleteSlotFromUIDespensa();
			}

			if ( animDelete != null)
			{
				animDelete.SetTrigger ( "Delete");
			}
		}
	}	
}
