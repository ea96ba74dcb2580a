/*
 * Lists the foods the player can eat as cloned item boxes under trContent: unlimited foods first,
 * then store foods with an owned quantity above zero. In fills the list and subscribes the cancel
 * input, OnEnable subscribes Alt1 to open the store, and OnDisable removes both. Out cancels the
 * player's current action only when cancelAction is set; FillData and each box click clear that
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIFoodScreen : UIGenericScreen, IScrollable
{
	public UIFreezerItemBox origianlBoxItem;
	public Transform trContent;
	public Button shopButton;

	/// <summary>
	/// Makes sure only the first interactable box receives gamepad focus during a fill.
	/// </summary>
	bool cancelAction = false;
	bool firstAdded = false;

	List<UIFreezerItemBox> shownItems = new List<UIFreezerItemBox>();

	public void ScrollDown()
	{
	}

    public void ScrollUp()
    {
    }

    private void OnEnable()
    {
		InputEventManager.OnAlt1 += OnButtonStore;
	}

    public override void OnDisable()
	{
		base.OnDisable();
		InputEventManager.OnCancel -= OnButtonClose;
		InputEventManager.OnAlt1 -= OnButtonStore;
	}

	protected override void FillData()
	{
		// During loading, nothing is rebuilt and the previous boxes stay.
		if (Game.instance.loading) return;

		firstAdded = false;
		cancelAction = false;

		// Earlier boxes are destroyed so reopening the screen does not duplicate entries.
		foreach (var item in shownItems)
		{
			GameObject.Destroy(item.gameObject);
		}
		shownItems.Clear();

		List<DAO.Food_data> endless = FoodDAO.GetEndlessFoods();
		foreach (DAO.Food_data f in endless)
		{
			// Unlimited foods pass q = -1, which FillBox shows as "unlimited" and leaves
			// clickable.
			shownItems.Add(FillBox(f, -1));
		}

		DAO.Food_datas allFoods = FoodDAO.GetStoreFoods();
		DAO.Food_owneds ownedFoods = FoodDAO.GetOwneds();
		foreach (DAO.Food_data fd in allFoods)
		{
			int q = 0;
			// Quantity is looked up by Id_food. A food with no owned record counts as 0 and is not
			// listed; an owned Quantity of 3 is shown as "3/10".
			DAO.Food_owned ownedFood = ownedFoods.Find(o => o.Id_food == fd.Id);
			if (ownedFood != null) q = (int)ownedFood.Quantity;

			if (q > 0)
			{
				shownItems.Add(FillBox(fd, q));
			}
		}

		Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.AbreNevera);

		if (Game.instance.GetEngine().progress.CheckProgressElement(ProgressController.ProgressElement.FoodShop))
			shopButton.gameObject.SetActive(true);
		else
			shopButton.gameObject.SetActive(false);
	}

	public UIFreezerItemBox FillBox(DAO.Food_data data, int q)
	{
		UIFreezerItemBox nFreezerBox = GetBoxItem();
		nFreezerBox.title.text = LocaleManager.getLiteral(data.Name);
		nFreezerBox.itemImg.sprite = FoodDAO.GetFoodSprite(data);
		// A negative q shows the "unlimited" literal; any other q shows "q/10" with a fixed 10.
		nFreezerBox.num.text = q < 0 ? LocaleManager.getLiteral("unlimited") : q + "/" + 10;
		if (q == 0)
			nFreezerBox.btn.interactable = false;
		else
			nFreezerBox.btn.interactable = true;

		if (nFreezerBox.btn.interactable && !firstAdded && GamepadGUIController.instance != null)
		{
			GamepadGUIController.instance.SetFirstItem(nFreezerBox.btn);
			firstAdded = true;
		}

		// While the tutorial is active, only foods of Type 2 stay clickable.
		if (Engine.Get().tutorial.istutorialActive && data.Type != 2) nFreezerBox.btn.interactable = false;

		nFreezerBox.food = data;
		YoutuberController ytber = Engine.Get().GetSelectedYoutuber();
		// Previews the effect of eating: hunger 40 with a Hunger_reward of 25 sets the current
		// slider to 40 and the added slider to 65.
		nFreezerBox.currentHungrySlider.value = ytber.hunger;
		nFreezerBox.addHungrySlider.value = ytber.hunger + data.Hunger_reward;
		nFreezerBox.addHungryText.text = data.Hunger_reward > 0 ? "+" + data.Hunger_reward : string.Empty;
		nFreezerBox.btn.onClick.AddListener(delegate ()
		{
			cancelAction = false;
		});

		if (data.Energy_reward > 0)
		{
			nFreezerBox.energyGo.SetActive(true);
			nFreezerBox.currentEnergySlider.value = ytber.energy;
			nFreezerBox.addEnergySlider.value = ytber.energy + data.Energy_reward;
			nFreezerBox.addEnergyText.text = "+" + data.Energy_reward;
		}
		else
		{
			nFreezerBox.energyGo.SetActive(false);
		}

		return nFreezerBox;
	}

    /// <summary>
    /// While the tutorial is active, closing is blocked as long as FoodDAO.getNumOwned(4) is above
    /// zero. On close, the player's current action is reset to PA_None.
    /// </summary>
    public void OnButtonClose()
    {
		if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject)) return;

		if (Engine.Get().tutorial.istutorialActive)
		{
		    long quantity = FoodDAO.getNumOwned(4);
		    if(quantity > 0){
				return;
			}    
		}
			
		Out(null);
		Game.instance.player[0].currentAction = EPlayerActions.PA_None;
	}

    public override void In(delegate_InFinished callback = null)
	{


        base.In(null);

		FillData();

		if (callback != null)
			callback();

		InputEventManager.OnCancel += OnButtonClose;

	}

	/// <summary>
	/// Cancellation is skipped during loading and when the player has no current order queue.
	/// </summary>
	public override void Out(delegate_OutFinished callback = null)
	{
		base.Out(null);

		if (!Game.instance.loading && cancelAction && Game.instance.player[0].currentOrderQueue != null)
		{
			Game.instance.player[0].CancelCurrentAction(-1);
		}

		if (callback != null)
			callback();
	}

	/// <summary>
	/// The clone is instantiated at the world origin and then reparented, so its local position and
	/// scale are reset to sit correctly in the trContent layout.
	/// </summary>
	UIFreezerItemBox GetBoxItem()
	{
		GameObject nboxGO = GameObject.Instantiate(origianlBoxItem.gameObject, Vector3.zero, Quaternion.identity);
		nboxGO.transform.SetParent(trContent);
		nboxGO.transform.localPosition = Vector3.zero;
		nboxGO.transform.localScale = Vector3.one;
		nboxGO.SetActive(true);
		return nboxGO.GetComponent<UIFreezerItemBox>();
	}

	/// <summary>
	/// Disabled during the tutorial. directOpenStore is set to Food before the shop order is
	/// enqueued, so the shop opens on its food section.
	/// </summary>
	public void OnButtonStore()
	{
		if (Engine.Get().tutorial.istutorialActive) return;

		Game.instance.player[0].CancelCurrentAction(-1);
        Out(null);
		UIWebShopScreen.directOpenStore = UIWebShopScreen.StoreType.Food;
		Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Shop, Game.instance.player[0]));
    }
}
