/*
 * Lets the player build a recipe by dragging owned ingredients from a pantry list into a fixed set
 * of slots, within a weight limit, then pick a gastronomy and a name. FillData rebuilds slots,
 * dropdown and pantry. The drag handlers call CheckPesos, liberateblock and DrawLines after each
 * drop or removal, and those end in UpdateCreateButton, which gates creation. OnButtonCreate saves
 * the recipe, uses up one unit of each chosen ingredient and passes it to FillResultColabData.
 * resultReceta then switches the screen to the result panel until the screen closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DAO;

public class UICrearReceta : UIGenericScreen
{
	/// <summary>
	/// Static, so it is shared with the drag handlers; Out and FillData reset it so no drag carries
	/// over between openings.
	/// </summary>
	public static GameObject itemBeingDragged;

	[Header("Despensa")]
	public UIStoreOfFoodItem ingredientItem;
	public GameObject ingredientSetParent;

	[Header("Receta")]
	public List<GameObject> ingredientSelectedList = new List<GameObject>();
	public UISelectedIngredientItem slotTemplate;
	public Transform slotsParent;
	/// <summary>
	/// Used only when slots are instantiated from the template in Awake.
	/// </summary>
	public int numSlots = 4;
	public List<GameObject> lines = new List<GameObject>();
	public int maxPeso = 8;
	public Text pesoText;
	public Image pesoBar;
	public Dropdown gastronomiaDropdown;
	public InputField nameInputField;
	public Text alertText;
	public Button createButton;

	[Header("Resultado")]
	public GameObject createPanel;
	public GameObject resultPanel;
	public UIRecetarioItem resultItem;
	public Button acceptButton;
	public Button closeButton;

	private List<UIStoreOfFoodItem> foodItems = new List<UIStoreOfFoodItem>();
	private List<CocinaLibraryDAO.Gastronomia> gastronomias = new List<CocinaLibraryDAO.Gastronomia>();
	private Cocina_receta resultReceta;
	private int pesoTotal;

	//-------------------------------------------------------------
	void Awake()
	{
		// Slots are built from the template only when none were assigned in the inspector.
		if (ingredientSelectedList.Count == 0 && slotTemplate != null)
		{
			InstantiateSlots();
		}

		for (int i = 0; i < ingredientSelectedList.Count; i++)
		{
			UISelectedIngredientItem selected = ingredientSelectedList[i].GetComponent<UISelectedIngredientItem>();
			Button button = ingredientSelectedList[i].GetComponent<Button>();
			if (button != null)
			{
				button.onClick.AddListener(selected.OnButtonClick);
			}
		}

		ingredientItem.gameObject.SetActive(false);
		gastronomiaDropdown.onValueChanged.AddListener(OnGastronomiaChanged);
		// The name gates the create button, so every edit rechecks it.
		nameInputField.onValueChanged.AddListener(delegate { UpdateCreateButton(); });
		createButton.onClick.AddListener(OnButtonCreate);
		acceptButton.onClick.AddListener(onClickClose);
		closeButton.onClick.AddListener(onClickClose);
	}
	//-------------------------------------------------------------
	void InstantiateSlots()
	{
		slotTemplate.gameObject.SetActive(false);
		for (int i = 0; i < numSlots; i++)
		{
			GameObject go = (GameObject)Instantiate(slotTemplate.gameObject, Vector3.zero, Quaternion.identity);
			go.name = "Slot" + i;
			// Falls back to the template's own parent when no slots parent is set.
			go.transform.SetParent(slotsParent != null ? slotsParent : slotTemplate.transform.parent, false);
			// Every slot needs the drop handler, because FillSlots and CheckPesos read it on every
			// slot.
			if (go.GetComponent<UISlotEndDragHandlerCrearReceta>() == null)
			{
				go.AddComponent<UISlotEndDragHandlerCrearReceta>();
			}
			ingredientSelectedList.Add(go);
		}
	}
	//-------------------------------------------------------------
	public override void OnDisable()
	{
		base.OnDisable();

		// In subscribes and both Out and OnDisable unsubscribe; removing a handler that is not
		// subscribed does nothing, so the double removal is harmless.
		InputEventManager.OnCancel -= onClickClose;
	}
	//-------------------------------------------------------------
	public override void In(delegate_InFinished callback = null)
	{
		// The caller's callback runs only after FillData, so it sees the filled screen.
		base.In(null);
		FillData();

		if (callback != null)
		{
			callback();
		}

		InputEventManager.OnCancel += onClickClose;
	}
	//-------------------------------------------------------------
	public override void Out(delegate_OutFinished callback = null)
	{
		InputEventManager.OnCancel -= onClickClose;
		itemBeingDragged = null;
		resultReceta = null;
		base.Out(null);

		// While the game is loading, Out does not call the caller's callback.
		if (!Game.instance.loading && callback != null)
		{
			callback();
		}
	}
	//-------------------------------------------------------------
	protected override void FillData()
	{
		// A recipe handed over while the screen was inactive is shown as soon as the screen opens,
		// instead of the create panel.
		if (resultReceta != null)
		{
			ShowResult();
			return;
		}

		createPanel.SetActive(true);
		resultPanel.SetActive(false);
		itemBeingDragged = null;

		FillGastronomias();
		FillSlots();
		FillIngredients();

		nameInputField.text = string.Empty;
		CheckPesos();
		DrawLines();

		if (GamepadGUIController.instance != null)
		{
			GamepadGUIController.instance.ResetPanel();
		}
	}
	//-------------------------------------------------------------
	void FillGastronomias()
	{
		gastronomias.Clear();
		gastronomiaDropdown.options.Clear();
		// Covers the enum range from Carnivoros to Creativos inclusive; dropdown index i matches
		// gastronomias[i].
		for (int g = (int)CocinaLibraryDAO.Gastronomia.Carnivoros; g <= (int)CocinaLibraryDAO.Gastronomia.Creativos; g++)
		{
			CocinaLibraryDAO.Gastronomia gastronomia = (CocinaLibraryDAO.Gastronomia)g;
			gastronomias.Add(gastronomia);
			gastronomiaDropdown.options.Add(new Dropdown.OptionData(CocinaLibraryDAO.getGastronomyName(gastronomia)));
		}
		gastronomiaDropdown.value = 0;
		// Setting Dropdown.value to the value it already has does not refresh the caption, so the
		// caption is set directly.
		gastronomiaDropdown.captionText.text = gastronomiaDropdown.options[0].text;
	}
	//-------------------------------------------------------------
	void FillSlots()
	{
		for (int i = 0; i < ingredientSelectedList.Count; i++)
		{
			GameObject go = ingredientSelectedList[i];
			UISelectedIngredientItem selected = go.GetComponent<UISelectedIngredientItem>();
			UISlotEndDragHandlerCrearReceta slot = go.GetComponent<UISlotEndDragHandlerCrearReceta>();
			slot.init();
			slot.itemActual = null;
			slot.uiReceta = this;
			slot.id = i;
			selected.Init();
		}
	}
	//-------------------------------------------------------------
	void FillIngredients()
	{
		for (int i = 0; i < foodItems.Count; i++)
		{
			// Pantry entries are rebuilt on every fill, so old ones are destroyed first.
			Destroy(foodItems[i].gameObject);
		}
		foodItems.Clear();

		// owned units grouped by ingredient, in slots of Cantidad_por_slot
		List<Cocina_ingrediente_owned> owned = IngredienteDAO.getOwnedIngredients();
		// order keeps the first-seen order of ingredient ids, and ownedRow keeps the first owned
		// row of each id as its representative.
		List<long> order = new List<long>();
		Dictionary<long, Cocina_ingrediente_owned> ownedRow = new Dictionary<long, Cocina_ingrediente_owned>();
		Dictionary<long, int> amounts = new Dictionary<long, int>();
		for (int i = 0; i < owned.Count; i++)
		{
			long id = owned[i].Id_ingrediente;
			if (!amounts.ContainsKey(id))
			{
				order.Add(id);
				ownedRow.Add(id, owned[i]);
				amounts.Add(id, 0);
			}
			amounts[id]++;
		}

		for (int i = 0; i < order.Count; i++)
		{
			Cocina_ingrediente_data data = IngredienteDAO.getById(order[i]);
			// Ids with no ingredient data get no pantry entry.
			if (data == null)
			{
				continue;
			}
			// Example: 7 owned units with Cantidad_por_slot 3 give entries of 3, 3 and 1; a zero
			// or negative value is treated as 1, so the loop always ends.
			int perSlot = (int)Mathf.Max(1, data.Cantidad_por_slot);
			int remaining = amounts[order[i]];
			while (remaining > 0)
			{
				int amount = Mathf.Min(perSlot, remaining);
				remaining -= amount;
				AddFoodItem(ownedRow[order[i]], amount);
			}
		}
	}
	//-------------------------------------------------------------
	void AddFoodItem(Cocina_ingrediente_owned owned, int amount)
	{
		GameObject go = (GameObject)Instantiate(ingredientItem.gameObject, Vector3.zero, Quaternion.identity);
		go.name = "Ingredient" + foodItems.Count;
		go.transform.SetParent(ingredientSetParent.transform, false);

		UIStoreOfFoodItem item = go.GetComponent<UIStoreOfFoodItem>();
		item.Init(owned, amount);
		item.itemButton.onClick.AddListener(item.OnButtonClick);

		UIDragHandlerCrearReceta handler = item.dragHandler as UIDragHandlerCrearReceta;
		if (handler != null)
		{
			handler.init();
			handler.uiReceta = this;
			handler.foodItemRef = item;
		}

		UISlotEndDragHandlerCrearReceta pantrySlot = go.GetComponent<UISlotEndDragHandlerCrearReceta>();
		if (pantrySlot != null)
		{
			pantrySlot.uiReceta = this;
			// Marks these entries as pantry sources rather than recipe slots.
			pantrySlot.tengoItemPermanente = true;
		}

		// The first pantry entry becomes the gamepad's first focus.
		if (foodItems.Count == 0 && GamepadGUIController.instance != null)
		{
			GamepadGUIController.instance.SetFirstItem(item.itemButton);
		}
		foodItems.Add(item);
	}
	//-------------------------------------------------------------
	/// <summary>
	/// Adds up the weight in the slots: false when it is over the maximum (the drop is undone). Blocks the empty
	/// slots when the recipe is full and marks the pantry ingredients that no longer fit.
	/// </summary>
	public bool CheckPesos()
	{
		// Example: maxPeso 8 and slots weighing 3 and 2 give "5/8", a bar at 0.625 and 3 free, so
		// a pantry item with Peso 4 is shown as too heavy.
		pesoTotal = 0;
		for (int i = 0; i < ingredientSelectedList.Count; i++)
		{
			pesoTotal += ingredientSelectedList[i].GetComponent<UISelectedIngredientItem>().PesoIngrediente;
		}

		// Returns before any display changes, so the over-weight state is never drawn.
		if (pesoTotal > maxPeso)
		{
			return false;
		}

		int libre = maxPeso - pesoTotal;
		pesoText.text = pesoTotal + "/" + maxPeso;
		pesoBar.fillAmount = (float)pesoTotal / maxPeso;

		for (int i = 0; i < ingredientSelectedList.Count; i++)
		{
			UISelectedIngredientItem selected = ingredientSelectedList[i].GetComponent<UISelectedIngredientItem>();
			UISlotEndDragHandlerCrearReceta slot = ingredientSelectedList[i].GetComponent<UISlotEndDragHandlerCrearReceta>();
			// Only empty slots are blocked, and only when nothing is free.
			selected.slotBlock.gameObject.SetActive(!slot.tengoItem && libre <= 0);
		}

		for (int i = 0; i < foodItems.Count; i++)
		{
			if (foodItems[i].ingredientData == null)
			{
				continue;
			}
			if (foodItems[i].ingredientData.Peso > libre)
			{
				foodItems[i].ShowTooWeight();
			}
			else
			{
				foodItems[i].ShowWeight();
			}
		}

		UpdateCreateButton();
		return true;
	}
	//-------------------------------------------------------------
	public void liberateblock()
	{
		// Unblocks every slot first, then CheckPesos blocks them again if the recipe is still
		// full.
		for (int i = 0; i < ingredientSelectedList.Count; i++)
		{
			ingredientSelectedList[i].GetComponent<UISelectedIngredientItem>().slotBlock.gameObject.SetActive(false);
		}
		CheckPesos();
		DrawLines();
	}
	//-------------------------------------------------------------
	public void CheckIngredientsFull()
	{
		if (GetSelectedIngredients().Count >= 2)
		{
			Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.RecetaEligeIngredientes);
		}
		UpdateCreateButton();
	}
	//-------------------------------------------------------------
	/// <summary>
	/// Joins each filled slot with the next filled one
	/// </summary>
	public void DrawLines()
	{
		for (int i = 0; i < lines.Count; i++)
		{
			bool joined = i + 1 < ingredientSelectedList.Count && HasIngredient(i) && HasIngredient(i + 1);
			lines[i].SetActive(joined);
		}
		CheckIngredientsFull();
	}
	//-------------------------------------------------------------
	bool HasIngredient(int slotIndex)
	{
		UISlotEndDragHandlerCrearReceta slot = ingredientSelectedList[slotIndex].GetComponent<UISlotEndDragHandlerCrearReceta>();
		return slot.tengoItem && slot.itemActual != null;
	}
	//-------------------------------------------------------------
	List<int> GetSelectedIngredients()
	{
		List<int> ids = new List<int>();
		for (int i = 0; i < ingredientSelectedList.Count; i++)
		{
			if (!HasIngredient(i))
			{
				continue;
			}
			// Ids follow slot order, so the first filled slot gives ingredient 1 of the recipe.
			UIDragHandlerCrearReceta handler = ingredientSelectedList[i].GetComponent<UISlotEndDragHandlerCrearReceta>().itemActual.GetComponent<UIDragHandlerCrearReceta>();
			if (handler != null && !string.IsNullOrEmpty(handler.ingredienteId))
			{
				// int.Parse throws FormatException on a non-numeric id.
				ids.Add(int.Parse(handler.ingredienteId));
			}
		}
		return ids;
	}
	//-------------------------------------------------------------
	Courses.CourseType GetCourseNeeded(CocinaLibraryDAO.Gastronomia gastronomia)
	{
		switch (gastronomia)
		{
			case CocinaLibraryDAO.Gastronomia.Pastalovers: return Courses.CourseType.Gastronomia_Pastalovers;
			case CocinaLibraryDAO.Gastronomia.PasionCupcake: return Courses.CourseType.Gastronomia_PasionCupcake;
			case CocinaLibraryDAO.Gastronomia.Healthies: return Courses.CourseType.Gastronomia_Healthies;
			case CocinaLibraryDAO.Gastronomia.Creativos: return Courses.CourseType.Gastronomia_Molecular;
			// Gastronomies not listed here need no course.
			default: return Courses.CourseType.None;
		}
	}
	//-------------------------------------------------------------
	bool IsGastronomiaAvailable()
	{
		Courses.CourseType course = GetCourseNeeded(gastronomias[gastronomiaDropdown.value]);
		return course == Courses.CourseType.None || Engine.Get().courses.HasCourse(course, Engine.Get().youtuber.GetID());
	}
	//-------------------------------------------------------------
	public void OnGastronomiaChanged(int value)
	{
		gastronomiaDropdown.captionText.text = gastronomiaDropdown.options[value].text;
		Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.RecetaEligeGastronomia);
		UpdateCreateButton();
	}
	//-------------------------------------------------------------
	void UpdateCreateButton()
	{
		bool gastronomiaOk = gastronomias.Count > 0 && IsGastronomiaAvailable();
		bool space = CocinaRecetaOwnedDAO.FreeRecetasSpace() > 0;
		int numIngredients = GetSelectedIngredients().Count;

		if (!space)
		{
			alertText.text = LocaleManager.getLiteral("cook_shop_no_recipe_space_text");
		}
		else if (!gastronomiaOk)
		{
			alertText.text = LocaleManager.getLiteral("_course_not_avaible");
		}
		else if (numIngredients < 2)
		{
			alertText.text = LocaleManager.getLiteral("cook_receta_min_ingredients");
		}
		else
		{
			alertText.text = string.Empty;
		}

		// The alert names only the first missing condition (space, then course, then ingredient
		// count); the name is not alerted but is required for the button.
		createButton.interactable = space && gastronomiaOk && numIngredients >= 2 && !string.IsNullOrEmpty(nameInputField.text.Trim());
	}
	//-------------------------------------------------------------
	public void OnButtonCreate()
	{
		if (!createButton.interactable)
		{
			return;
		}

		List<int> ids = GetSelectedIngredients();
		float calidad = 0;
		for (int i = 0; i < ids.Count; i++)
		{
			calidad += IngredienteDAO.getById(ids[i]).Calidad;
		}
		// The average divides by at least 2, because the button cannot be pressed with fewer than
		// two ingredients.
		calidad /= ids.Count;

		Cocina_receta receta = new Cocina_receta();
		receta.Name = nameInputField.text.Trim();
		receta.Id_gastronomia = (long)gastronomias[gastronomiaDropdown.value];
		receta.Id_ingrediente1 = ids[0];
		receta.Id_ingrediente2 = ids[1];
		// Unused ingredient fields are stored as 0.
		receta.Id_ingrediente3 = ids.Count > 2 ? ids[2] : 0;
		receta.Id_ingrediente4 = ids.Count > 3 ? ids[3] : 0;
		// better ingredients and a fuller recipe rate higher
		receta.Valoracion = Mathf.Clamp(2f + calidad * 2f + (ids.Count - 2), 1f, 10f);
		receta.Launch_date = Engine.Get().current_day;
		receta.Trending_current = Mathf.Clamp(receta.Valoracion * 10f, 0f, 100f);
		receta.Trending_date_change = Engine.Get().current_day;
		receta.Save();

		for (int i = 0; i < ids.Count; i++)
		{
			// One unit of each chosen ingredient is used up.
			IngredienteDAO.RemoveOwnedIngredientAmount(ids[i], 1);
		}

		Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.RecetaGuardaNueva);
		SoundManager.playSound("levelup");
		FillResultColabData(receta);
	}
	//-------------------------------------------------------------
	/// <summary>
	/// Shows a new recipe (created here or proposed by a collaborator) and puts it in the recipe book
	/// </summary>
	public void FillResultColabData(Cocina_receta receta)
	{
		resultReceta = receta;
		// Added to the recipe book only when not already owned, so showing the same recipe again
		// adds no duplicate.
		if (CocinaRecetaOwnedDAO.isRecetaOwned((int)receta.Id) == StoreDAO.PuchaseState.NotOwned)
		{
			CocinaRecetaOwnedDAO.AddPurchasedReceta((int)receta.Id, StoreDAO.PuchaseState.Purchased);
		}
		// If the screen is inactive, resultReceta is kept and FillData shows it on the next
		// opening.
		if (gameObject.activeInHierarchy)
		{
			ShowResult();
		}
	}
	//-------------------------------------------------------------
	void ShowResult()
	{
		createPanel.SetActive(false);
		resultPanel.SetActive(true);
		resultItem.Init(resultReceta);

		if (GamepadGUIController.instance != null)
		{
			GamepadGUIController.instance.SetFirstItem(acceptButton);
		}
	}
	//-------------------------------------------------------------
	public void onClickClose()
	{
		// The cancel event is static and may fire after this object is destroyed; Unity's null
		// check on this catches that.
		if (this == null || !gameObject.activeInHierarchy)
		{
			return;
		}

		/* Gamepad no hacer nada*/
		if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
		{
			return;
		}

		// During the tutorial the screen stays open until a recipe has been created.
		if (Engine.Get().tutorial.istutorialActive && resultReceta == null)
		{
			return;
		}

		Out();
	}
}
