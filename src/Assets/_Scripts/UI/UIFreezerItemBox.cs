/*
 * Shows one food the freezer offers. A click makes the youtuber using the freezer eat it, ticks
 * the sandwich tutorial objective when the food is a sandwich, and closes the enclosing food
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFreezerItemBox : MonoBehaviour
{
	public Text title;
	public Image itemImg;
	public Text num;
	public Button btn;

	[Header("Hunger")]
	public Slider currentHungrySlider;
	public Slider addHungrySlider;
	public Text addHungryText;

	[Header("Energy")]
	public GameObject energyGo;
	public Slider currentEnergySlider;
	public Slider addEnergySlider;
	public Text addEnergyText;

	[HideInInspector]
	public DAO.Food_data food;

	void Awake()
	{
		btn.onClick.AddListener(OnButtonEat);
	}

	//El youtuber que esta en la nevera se come lo elegido y se cierra la nevera
	public void OnButtonEat()
	{
		// Clicks with no food assigned, or while the game is loading, do nothing.
		if (food == null || Game.instance == null || Game.instance.loading)
		{
			return;
		}

		PlayerStateManager player = GetPlayerAtFreezer();
		Engine.Get().EatFood(food, player);

		if (food.Type == (long)FoodData.TYPE.SANDWICH)
		{
			Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.ComeSandwich);
		}

		UIFoodScreen screen = GetComponentInParent<UIFoodScreen>();
		if (screen != null)
		{
			screen.Out(null);
		}
	}

	/// <summary>
	/// Picks the selected player if that player is at the freezer, otherwise the first player found
	/// in that state. As a last resort it returns player 0, whatever its state.
	/// </summary>
	PlayerStateManager GetPlayerAtFreezer()
	{
		PlayerStateManager selected = Game.instance.GetSelectedPlayerStateManager();
		if (selected != null && selected.currentState is PlayerUseFreezerState)
		{
			return selected;
		}
		foreach (PlayerStateManager p in Game.instance.player)
		{
			if (p != null && p.currentState is PlayerUseFreezerState)
			{
				return p;
			}
		}
		return Game.instance.player[0];
	}
}
