/*
 * Shows one store slot for an owned ingredient: icon, name in its quality colour, amount as
 * "amount/Cantidad_por_slot" and a weight bar. Init stores the owned entry and amount, resets the
 * visuals and loads the ingredient data, while InitEmpty shows a blank slot that can neither be
 * clicked nor dragged. changeQuantity is how the recipe drag handler takes and returns units. The
 * same component serves two screens: with a recipe drag handler a click adds one unit to the first
 * free recipe slot, and in the pantry it offers recycling of the whole slot after a confirmation.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStoreOfFoodItem : MonoBehaviour
{
	public Button		itemButton;
	public Image        ingredientImage;
	public Text			nameText;
	public Image		QualityImage;
	public Text			QuantityText;
	public GameObject	selectedObject;
	public Image[]		weightImages;

	/// <summary>
	/// Null until Init runs; InitEmpty leaves it unset.
	/// </summary>
	private DAO.Cocina_ingrediente_owned				ingredientOwned;
	[HideInInspector] public DAO.Cocina_ingrediente_data			ingredientData;
	/// <summary>
	/// Units in this slot, shown against Cantidad_por_slot and changed by changeQuantity.
	/// </summary>
	[HideInInspector] public int					amountSlot;

	public UIDragHandler		dragHandler;
	public UISlotEndDragHandler slotEndDragHandler;

	public GameObject reciclarPAD;

	private Color32 defaultColor = new Color32(246,246,246,255);
	private Color32 weightColor = new Color32(0,99,116,255);
	private Color32 tooWeightColor = new Color32(210,0,0,255);

	//-------------------------------------------------------------
	public void setActive(bool active)
	{
		// Both parts are optional here, so this can run on slots missing a button or drag handler.
		if (itemButton != null)
		{
			itemButton.interactable = active;
		}

		if (dragHandler != null)
		{
			dragHandler.isEnabled = active;
		}
	}

	//-------------------------------------------------------------
	public void Init (DAO.Cocina_ingrediente_owned ingr, int _amountSlot)
	{
        ingredientOwned = ingr;
		amountSlot = _amountSlot;
		DefaultUI();
		FillData();
	}
	//-------------------------------------------------------------
	public void InitEmpty ()
	{
        itemButton.interactable = false;
		nameText.gameObject.SetActive(false);
		QualityImage.gameObject.SetActive(false);
		QuantityText.gameObject.SetActive(false);
		ingredientImage.gameObject.SetActive(false);
		selectedObject.SetActive(false);
		gameObject.SetActive(true);
		dragHandler.isEnabled = false;
		for ( int i = 0; i < weightImages.Length; i++)
		{
			weightImages [i].color = defaultColor;
		}
	}
	//-------------------------------------------------------------
	private void DefaultUI() 
	{
		itemButton.interactable = true;
		nameText.gameObject.SetActive(true);
		QualityImage.gameObject.SetActive(false);
		QuantityText.gameObject.SetActive(true);
        ingredientImage.gameObject.SetActive(true);
		selectedObject.SetActive(false);
		gameObject.SetActive(true);
		dragHandler.isEnabled = true;
    }
	//-------------------------------------------------------------
	void FillData()
	{
		ingredientData = IngredienteDAO.getById((int)ingredientOwned.Id_ingrediente);

		// With 3 units and a Cantidad_por_slot of 5 the text reads "3/5".
		QuantityText.text = amountSlot.ToString() + "/" + ingredientData.Cantidad_por_slot;
		ShowWeight();
		ingredientImage.sprite = IngredienteDAO.getIngredientIcon(ingredientData.Id);
		nameText.text = IngredienteDAO.GetIngredientName(ingredientData);
		nameText.color = IngredienteDAO.getIngredientQualityColor(ingredientData);

		QualityImage.gameObject.SetActive(false);

		// A slot with no units stays visible but cannot be clicked or dragged.
		if ( amountSlot <= 0)
		{
			setActive ( false);
		}
	}
	//-------------------------------------------------------------
	public void ShowWeight()
	{
		// Empty slots have no ingredient data, so their bars are left as InitEmpty set them.
		if (ingredientData == null)
		{
			return;
		}

		for ( int i = 0; i < weightImages.Length ; i++)
		{
			weightImages [i].color = defaultColor;
			// A Peso of 2 over four images colours the first two bars.
			if ( ingredientData.Peso> i)
			{
				weightImages [i].color = weightColor;
			}
		}
	}
	//-------------------------------------------------------------
	public void ShowTooWeight()
	{
		// Reads ingredientData without a check, so it expects Init to have run.
		for ( int i = 0; i < weightImages.Length ; i++)
		{
			weightImages [i].color = defaultColor;
			if ( ingredientData.Peso> i)
			{
				weightImages [i].color = tooWeightColor;
			}
		}
	}
	//-------------------------------------------------------------
	public void AddIngredientFromUICrearReceta()
	{
		var script = ( dragHandler as UIDragHandlerCrearReceta);
		// Simulates a drag from code: begin takes one unit and creates the clone to place.
		script.OnBeginDrag ( null);
		GetComponent <UISlotEndDragHandlerCrearReceta>().OnDrop ( null);

		// Slots whose block image is showing are skipped; the first remaining slot without an item
		// receives the drop, then the loop stops.
		foreach( var go in script.uiReceta.ingredientSelectedList )
		{
			if ( go.GetComponent<UISelectedIngredientItem>().slotBlock.gameObject.activeSelf)
			{
				continue;
			}
			var slot = go.GetComponent <UISlotEndDragHandlerCrearReceta>();
			if ( slot
				&& !slot.tengoItem)
			{
				slot.OnDrop ( null);
				script.uiReceta.CheckIngredientsFull();
				break;
			}
		}

		// Ending the drag runs OnEndD, which treats a clone still registered as not placed.
		script.OnEndDrag( null);
	}
	//-------------------------------------------------------------
	public void DeleteSlotFromUIDespensa()
	{
		// Nothing is removed unless the player confirms; the drag handler must be the pantry type
		// to reach UIDespensa.
		UIController.instance.ShowConfirmPopup(LocaleManager.getLiteral("_confirm_recycle_food"),
		                                       LocaleManager.getLiteral("_aceptar"),
		                                       LocaleManager.getLiteral("_cancelar"),
		                                       delegate(bool ok)
		{
			if ( ok)
			{
				( dragHandler as UIDragHandlerDespensa).uiDespensa.deleteIngredientsFromSlot ( this);
			}
		});
	}
	//-------------------------------------------------------------
	public DAO.Cocina_ingrediente_owned GetIngredienteOwned()
	{
		if (ingredientOwned == null)
		{
			return null;
		}

		return ingredientOwned;
	}
	//-------------------------------------------------------------
	public bool changeQuantity ( int c)
	{
		// Going below zero clamps to 0 and returns false without updating the text: 0 plus -1
		// gives false and leaves 0, while 2 plus 1 gives 3 and shows it against the slot size. No
		// upper limit is applied.
		amountSlot += c;
		if ( amountSlot < 0)
		{
			amountSlot = 0;
			return false;
		}
		else
		{
			QuantityText.text = amountSlot.ToString() + "/" + ingredientData.Cantidad_por_slot;
		}

		return true;
	}
	//-------------------------------------------------------------
	public void OnButtonClick()
	{
		if ( dragHandler is UIDragHandlerCrearReceta )
		{
			AddIngredientFromUICrearReceta();
		}
	}

	public void OnEnter()
	{
		// The recycle hint shows only under gamepad control and when the slot holds an ingredient.
		reciclarPAD.SetActive(InputEventManager.IsGamePadControlled && ingredientOwned != null);
	}
}
