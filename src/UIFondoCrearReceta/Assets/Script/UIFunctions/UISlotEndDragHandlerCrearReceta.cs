/*
 * Handles drops onto a recipe-builder slot, where UICrearReceta.itemBeingDragged is either a fresh
 * clone taken from a store item or an item already sitting in another recipe slot. An empty slot
 * receives a new copy, an occupied slot replaces its item when the drag comes from the store, and
 * two filled recipe slots swap contents. Each placement is checked with uiReceta.CheckPesos and
 * undone, returning the unit to its store item, when the check fails. The handler clears
 * itemBeingDragged itself unless it set vengoDeDrop, which tells UIDragHandlerCrearReceta.OnEndD
 * not to refund or destroy the object again.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UISlotEndDragHandlerCrearReceta : UISlotEndDragHandler
{

	/// <summary>
	/// When set, a drop on this slot is rejected before any copy is made.
	/// </summary>
	public bool tengoItemPermanente;
	public bool tengoItem;
	public GameObject itemActual;
	public UICrearReceta uiReceta;

	public int id;

	/* End Drag */
	//---------------------------------------------------------------------
	public void init()
	{
		tengoItemPermanente = false;
		tengoItem = false;
		Destroy ( itemActual);
	}
	//---------------------------------------------------------------------
	protected override void Dropped(PointerEventData eventData)
	{
		if (UICrearReceta.itemBeingDragged == null)
		{
			Debug.Log ( "Drop fail, UICrearReceta.itemBeingDragged == null");
			return;
		}

		var cambie = false;

		/* Por defecto lo ponemos a 0 sino las recetas no descontadas (ej tarta, se quedan anteriores */
		var siguiente = UICrearReceta.itemBeingDragged.transform.parent.GetComponent<UISelectedIngredientItem>();
		if ( siguiente != null)
		{
			siguiente.ShowWeight ( -1);
		}
		var actual = GetComponent<UISelectedIngredientItem>();
		
		var ultimoSlot = UICrearReceta.itemBeingDragged.transform.parent.GetComponent< UISlotEndDragHandlerCrearReceta>();
		var scriptItemBeingDragged = UICrearReceta.itemBeingDragged.GetComponent<UIDragHandlerCrearReceta>();

		// The slot is occupied and the drag comes from the store, so the new ingredient replaces
		// the current one.
		if ( tengoItemPermanente
			|| ( !scriptItemBeingDragged.soyReceta
				&& tengoItem))
		{
			if ( tengoItem || tengoItemPermanente)
			{
				ultimoSlot.tengoItem = false;
				ultimoSlot.itemActual = null;
			}
			else
			{
				tengoItem = false;
				itemActual = null;
			}

			if ( tengoItemPermanente)
			{
				Debug.Log ( "Drop fail, tengoItemPermanente");
				return;
			}

			// The placed item is a new instance; the dragged object itself is destroyed at the end
			// of the method.
			var go = Instantiate (UICrearReceta.itemBeingDragged);
			go.name = "RecetaItem_" + Random.Range(0, 1000);

			ultimoSlot.tengoItem = false;
			ultimoSlot.itemActual = null;

			go.transform.SetParent(transform, false);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = new Vector3(1, 1, 1);
			go.GetComponent<CanvasGroup>().blocksRaycasts = true;

			go.GetComponent < UIDragHandlerCrearReceta>().soyReceta = true;
			
			actual.ShowWeight ( int.Parse(scriptItemBeingDragged.ingredienteId ) );
			if ( scriptItemBeingDragged.soyReceta)
			{
                var ciudDos = UICrearReceta.itemBeingDragged.transform.parent.GetComponent<UISelectedIngredientItem>();
				ciudDos.ShowWeight ( -1);
			}

			tengoItem = true;
			// Keeps the replaced item so it can be restored if the weight check fails.
			var nuevo = itemActual;
			itemActual = go;
			if ( !uiReceta.CheckPesos())
			{
				tengoItem = false;
				itemActual = nuevo;
				actual.ShowWeight ( -1);

				// Returns the unit that was taken from the store when the drag began.
				scriptItemBeingDragged.NoPuedoDrop(1);

				Destroy ( go );
            }
			else
			{
				// The replaced item goes back to its store item as one unit before it is
				// destroyed.
				var scriptNuevo = nuevo.GetComponent<UIDragHandlerCrearReceta>();
				scriptNuevo.NoPuedoDrop(1);

                Destroy(nuevo, 0.0f);

                if (GamepadGUIController.instance != null)
                {
                    GamepadGUIController.instance.ResetPanel();
                }
                else
                {
                    Debug.LogError("GamepadGUIController NULL! en " + gameObject.name);
                }
            }

		}
		else
		if ( scriptItemBeingDragged.soyReceta
			&& tengoItem)
		{
			int idItemBeingDragged = int.Parse(scriptItemBeingDragged.ingredienteId);
			int idItemActual = int.Parse(itemActual.transform.GetComponent<UIDragHandlerCrearReceta>().ingredienteId);

			var ciudUno = UICrearReceta.itemBeingDragged.transform.parent.GetComponent<UISelectedIngredientItem>();
			ciudUno.ShowWeight ( -1);
			actual.ShowWeight ( -1);
			// Each slot now shows the weight of the item it is about to receive.
			ciudUno.ShowWeight ( idItemActual);
			actual.ShowWeight ( idItemBeingDragged);

			// Tells the drag handler's end-drag code that the object was moved on purpose, so it
			// neither refunds nor destroys it.
			scriptItemBeingDragged.vengoDeDrop = true;

			cambie = true;

			var go = itemActual;
			// ultimoSlot.itemActual is the dragged item; both objects are reparented and the two
			// itemActual references exchanged.
			ultimoSlot.itemActual.transform.SetParent ( transform, false);
			ultimoSlot.itemActual.transform.localPosition = Vector3.zero;
			itemActual.transform.SetParent ( ultimoSlot.transform, false);
			itemActual.transform.localPosition = Vector3.zero;

			itemActual = ultimoSlot.itemActual;
			ultimoSlot.itemActual = go;
		}
		else
		{
			var go = Instantiate (UICrearReceta.itemBeingDragged);
			go.name = "RecetaItem_" + Random.Range(0, 1000);

			ultimoSlot.tengoItem = false;
			ultimoSlot.itemActual = null;

			go.transform.SetParent(transform, false);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = new Vector3(1, 1, 1);
			go.GetComponent<CanvasGroup>().blocksRaycasts = true;

			go.GetComponent < UIDragHandlerCrearReceta>().soyReceta = true;
			
			actual.ShowWeight ( int.Parse(scriptItemBeingDragged.ingredienteId ) );
			if ( scriptItemBeingDragged.soyReceta)
			{
                var ciudDos = UICrearReceta.itemBeingDragged.transform.parent.GetComponent<UISelectedIngredientItem>();
				ciudDos.ShowWeight ( -1);
			}
			tengoItem = true;
			itemActual = go;
			if ( !uiReceta.CheckPesos())
			{
				tengoItem = false;
				itemActual = null;
				actual.ShowWeight ( -1);

				scriptItemBeingDragged.NoPuedoDrop(1);

				Destroy ( go );
			}
			else
			{
				if (GamepadGUIController.instance != null)
				{
					GamepadGUIController.instance.ResetPanel();
				}
				else
				{
					Debug.LogError("GamepadGUIController NULL! en " + gameObject.name);
				}
			}
		}

		// After a copy or a rejected drop the dragged object is no longer needed; nulling the
		// static also keeps UIDragHandlerCrearReceta.OnEndD from returning its unit to the store
		// as well.
		if ( !cambie	
			&& !scriptItemBeingDragged.vengoDeDrop)
		{
			Destroy ( UICrearReceta.itemBeingDragged );
			UICrearReceta.itemBeingDragged = null;

			uiReceta.CheckPesos();
		}

		// Lines are redrawn after every outcome, including rejected drops.
		uiReceta.DrawLines();
	}
}
