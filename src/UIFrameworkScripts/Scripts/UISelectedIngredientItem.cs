/*
 * Shows one recipe slot: name, icon, quality and a weight bar made of weightImages. ShowWeight
 * sets PesoIngrediente from the ingredient data and colours that many bars, and clicking the slot
 * removes its item by running its drag handler's begin and end steps with no pointer data.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISelectedIngredientItem : MonoBehaviour
{
	public UIIngredient ingredient;
	public Image ingredientImage;
	public Image slotBlock;
	public Image qualityImage;
	public Text nameText;
	public GameObject weightBox;
	public Image[] weightImages;
	public int PesoIngrediente;

	private Color32 defaultColor = new Color32(246,246,246,255);
	private Color32 weightColor = new Color32(0,99,116,255);

	//---------------------------------------------------------------------
	public void Init()
	{
		DefaultUI();
	}
	//---------------------------------------------------------------------
	private void DefaultUI()
	{
		gameObject.SetActive(true);
		ingredientImage.gameObject.SetActive(false);
		qualityImage.gameObject.SetActive(false);
		slotBlock.gameObject.SetActive(false);
		nameText.text = "-";
		// A reset slot has no weight and every bar in the default colour.
		PesoIngrediente = 0;

		for (int i = 0; i < weightImages.Length; i++)
		{
			weightImages [i].color = defaultColor;
		}
	}
	//---------------------------------------------------------------------
	public void AddIngredientData()
	{
		ingredientImage.gameObject.SetActive(true);
		qualityImage.gameObject.SetActive(true);
	}
	//-------------------------------------------------------------
	public void ShowWeight ( int ingr)
	{
		// Any negative id, such as the -1 the drop handlers pass, empties the bar.
		if ( ingr >= 0)
		{
			var ingreRef = IngredienteDAO.getById ( ingr);
			PesoIngrediente = (int)ingreRef.Peso;
		}
		else
		{
			PesoIngrediente = 0;
		}

		for ( int i = 0; i < weightImages.Length; i++)
		{
			weightImages [i].color = defaultColor;
			// Bars with an index below the weight are coloured; a weight of 3 over five images
			// colours the first three and leaves two in the default colour.
			if ( PesoIngrediente > i)
			{
				weightImages [i].color = weightColor;
			}
		}
	}
	
	//-------------------------------------------------------------
	public void OnButtonClick()
	{
		/* Borro el slot */
		var slot = GetComponent<UISlotEndDragHandlerCrearReceta>();
		if ( slot.itemActual != null )
		{
			var script = slot.itemActual.GetComponent<UIDragHandlerCrearReceta>();
			if ( script != null )
			{
				// Begin and end drag on a recipe item with vengoDeDrop false make the end step
				// clear this slot, return the unit to the store and destroy the item.
				script.OnBeginDrag(null);
			}
			script.OnEndDrag(null);
			slot.uiReceta.liberateblock();

		}
	}
}
