/*
 * Runs the pantry screen: on first display it builds a fixed number of slot objects from a
 * template, and each time it opens it refills them through IngredienteDAO and subscribes to the
 * cancel and two alternate inputs, which OnDisable removes again. Close, go-to-shop and recycle
 * actions come from those inputs. The static GOBeignDragged and slotBeignDragged are shared with
 * the pantry drag and drop handlers and are cleared on each refill.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIDespensa : UIGenericScreen
{
	public UIStoreOfFoodItem ingredientItem;
	public GameObject ingredientSetParent;
	
	private List< GameObject > slotList;

	public static GameObject	GOBeignDragged;
	public static UIStoreOfFoodItem	slotBeignDragged;

	//-------------------------------------------------------------
	public override void OnDisable()
	{
		base.OnDisable();

		// Undoes the subscriptions made in In, so reopening the screen does not add a second
		// handler for each input.
		InputEventManager.OnCancel -= onClickClose;
		InputEventManager.OnAlt1 -= onClickGoToShop;
		InputEventManager.OnAlt2 -= onclickdelete;
	}

	protected override void FillData()
	{
		// Slots are created only once; later openings reuse them.
		if ( slotList == null)
			InstantiateSlots ();

		FillIngredients ();
	}

	//-------------------------------------------------------------
	void InstantiateSlots()
	{
		slotList = new List< GameObject >();
		// HouseData.slotsDespensa sets how many slots exist; the first one becomes the gamepad's
		// starting selection.
		for ( int a = 0; a < HouseData.slotsDespensa; a++)
		{
			GameObject go = ( GameObject)Instantiate ( ingredientItem.gameObject, Vector3.zero, Quaternion.identity);
			go.transform.SetParent ( ingredientSetParent.transform, false);
				
			slotList.Add ( go);

			if (a == 0 && GamepadGUIController.instance != null)
			{
				GamepadGUIController.instance.SetFirstItem(go.GetComponent<Selectable>());
			}
		}
	}
	//-------------------------------------------------------------
	void FillIngredients()
	{
		GOBeignDragged = null;
		slotBeignDragged = null;

		// The DAO fills the existing slots and its returned list replaces slotList.
		slotList = IngredienteDAO.initializeIngredientSlots( slotList, this);
	}
	//-------------------------------------------------------------
	public void onClickClose()
	{
		/* Gamepad no hacer nada*/
		if (GamepadGUIController.instance!=null && GamepadGUIController.instance.InItem (gameObject))
		{
			return;
		}

		// Closing is ignored while the gamepad is inside an item or a tutorial is running.
		if (Engine.Get().tutorial.istutorialActive)
		{
			return;
		}

		Out ();
	}
	//-------------------------------------------------------------
	public override void In ( delegate_InFinished callback = null)
	{
		// The callback is not passed to the base class; it runs here right after the data is
		// filled.
		base.In ( null);
		FillData ();
		
		if( callback != null)
		{
			callback();
		}

		InputEventManager.OnCancel += onClickClose;
		InputEventManager.OnAlt1 += onClickGoToShop;
		InputEventManager.OnAlt2 += onclickdelete;
	}
	//-------------------------------------------------------------
	public override void Out( delegate_OutFinished callback= null)
	{
		base.Out(null);
		// While the game is loading the callback is skipped.
		if( !Game.instance.loading && callback != null)
		{
			callback ();
		}
	}
	//-------------------------------------------------------------
	public void deleteIngredientsFromSlot ( UIStoreOfFoodItem slot)
	{
		// Puts a pantry item that is mid-drag back at its start position before the slots are
		// rebuilt.
		if ( GOBeignDragged != null)
		{
			GOBeignDragged.GetComponent < UIDragHandlerDespensa>().initPosition();
		}

		// Removes the whole slot amount from the owned stock, then redraws all slots.
		IngredienteDAO.RemoveOwnedIngredientAmount((int)slot.ingredientData.Id, slot.amountSlot);
		FillIngredients();
	}
	//-------------------------------------------------------------
	public void onClickGoToShop()
	{
		UIController.instance.HideAllScreens();
		UIWebShopScreen.directOpenStore = UIWebShopScreen.StoreType.Ingredients;
		Game.instance.player [ 0].EnqueueAction ( new OrderQueue (EOrderActions.OA_Shop, Game.instance.player [0]));

	}

	private void onclickdelete()
	{
		// Only for gamepad input; the selected slot's own confirm popup does the deletion.
		if (!InputEventManager.IsGamePadControlled)
		{
			return;
		}

		UIStoreOfFoodItem item = null;
		Selectable selectedGO = GamepadGUIController.instance.GetSelectedItem();
		if (selectedGO != null)
		{
			item = selectedGO.GetComponent<UIStoreOfFoodItem>();
		}
		
		if (item != null)
		{
			item.DeleteSlotFromUIDespensa();
		}
	}
}
