/*
 * Drag behaviour for the recipe builder. Dragging from a store item (soyReceta false) takes one
 * unit with changeQuantity and drags a clone, while dragging an item already in a recipe slot
 * (soyReceta true) drags the object itself. The drop slot's code runs in between and sets
 * vengoDeDrop or clears UICrearReceta.itemBeingDragged to mark what it consumed; otherwise OnEndD
 * returns the unit and destroys the dragged object, then rechecks weights and lines.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class UIDragHandlerCrearReceta : UIDragHandler
{
	/* Datos del ingrediente */
	public bool soyReceta;
	/// <summary>
	/// Set by a drop that swapped two recipe items; reset at the end of each drag.
	/// </summary>
	public bool vengoDeDrop;
	public DAO.Cocina_ingrediente_data ingrediente;
	public string ingredienteId;
	public UICrearReceta uiReceta;
	public UIStoreOfFoodItem foodItemRef;
	
	/// <summary>
	/// False when the store had no unit left, which makes the drag and end-drag hooks do nothing.
	/// </summary>
	private bool tengoItems;

	//---------------------------------------------------------------------
	public DAO.Cocina_ingrediente_data GetIngrediente()
	{
		return ingrediente;
	}
	//---------------------------------------------------------------------
	public void init()
	{
		soyReceta = false;
		vengoDeDrop = false;
		ingredienteId = string.Empty;
		tengoItems = false;
	}
	//---------------------------------------------------------------------
	protected override void OnBeginD(PointerEventData eventData)
	{
		// Resolves the ingredient from the store item's owned entry the first time it is needed.
		if ( string.IsNullOrEmpty(ingredienteId))
		{
			ingrediente = IngredienteDAO.getById((int)foodItemRef.GetIngredienteOwned().Id_ingrediente);
			ingredienteId = ingrediente.Id.ToString();
		}

		if (soyReceta)
		{
			/* Me cambio por este otro y cojo la referencia del padre */
			tengoItems = true;
			UICrearReceta.itemBeingDragged = gameObject;
		}
		else
		{
			// changeQuantity returns false when the amount would fall below zero, so an empty
			// store item cannot start a drag.
			tengoItems = foodItemRef.changeQuantity ( -1);
			if ( !tengoItems)
				return;

			UICrearReceta.itemBeingDragged = Instantiate(gameObject);
			UICrearReceta.itemBeingDragged.name
				= "RecetaItem";
		}

		UICrearReceta.itemBeingDragged.GetComponent<Canvas>().sortingOrder = 200;
		UICrearReceta.itemBeingDragged.GetComponent<UIDragHandlerCrearReceta>().ingrediente = ingrediente;
		UICrearReceta.itemBeingDragged.transform.SetParent ( transform.parent, false);
		startPosition = transform.position;
		startParent = transform.parent.localPosition;
		GetComponent<CanvasGroup>().blocksRaycasts = false;
	}
	//---------------------------------------------------------------------
	protected override void OnD(PointerEventData eventData)
	{
		if ( tengoItems)
			base.OnD ( eventData);
	}
	//---------------------------------------------------------------------
	protected override void OnEndD(PointerEventData eventData)
	{
		if ( !tengoItems)
			return;

		// The static is still set only when no drop handled the object, so the slot is cleared and
		// the unit goes back to the store.
		if ( !vengoDeDrop
			&& UICrearReceta.itemBeingDragged != null)
		{
			var res = UICrearReceta.itemBeingDragged.transform.parent.GetComponent< UISlotEndDragHandlerCrearReceta>();
			res.tengoItem = false;
			res.itemActual = null;
			foodItemRef.changeQuantity(1);
		}

		if ( soyReceta && !vengoDeDrop)
		{
			var ciudDos = UICrearReceta.itemBeingDragged.transform.parent.GetComponent<UISelectedIngredientItem>();
			ciudDos.ShowWeight ( -1);
		}

		if ( !vengoDeDrop && transform.position != startPosition)
		{
			transform.position = startPosition;
		}

		GetComponent<CanvasGroup>().blocksRaycasts = true;

		// A swapped item stays in its new slot; anything else still being dragged is destroyed.
		if ( !vengoDeDrop)
		{
			GameObject.Destroy ( UICrearReceta.itemBeingDragged );
		}
		UICrearReceta.itemBeingDragged = null;

		vengoDeDrop = false;

		uiReceta.CheckPesos();
		uiReceta.DrawLines();
	}
	//---------------------------------------------------------------------
	public void NoPuedoDrop ( int c)
	{
		foodItemRef.changeQuantity ( c);
	}
}
