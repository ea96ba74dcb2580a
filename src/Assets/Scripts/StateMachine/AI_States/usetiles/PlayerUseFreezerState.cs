/*
 * Runs eating at the target object. OnEnterState marks the object in use and starts the meal in
 * one of three ways: a 100-point hunger reward fed over TIME_EATING seconds for characters with an
 * AI_Colaborator, the Food popup, or an automatic food passed to Engine.EatFood. StartIncrement
 * sets per-second rates. While isEating, OnUpdate feeds hunger and energy deltas to the youtuber
 * until both totals are reached or both stats are near 100, then clears the action and saves. When
 * currentAction is PA_None the state plays freezer_out and goes idle, and OnExitState clears the
 * food selection and the in-use flag.
 */
using UnityEngine;
using System.Collections.Generic;
using DAO;

public class PlayerUseFreezerState : BasePlayerState
{
	/// <summary>
	/// Totals for one eating run. current and currentEnergy count how much of each has been fed so
	/// far.
	/// </summary>
	public float totalHungerReward;
	public float totalEnergyReward;
	public bool is_good;
	private float current;
	private float currentEnergy;
	public float hungerPerSecond;
	public float energyPerSecond;
	public bool isEating;
	/// <summary>
	/// Length of one run in seconds. Example: a hunger reward of 100 gives hungerPerSecond 25.
	/// </summary>
	private const float TIME_EATING = 4;

	public PlayerUseFreezerState (PlayerStateManager m) : base (m)
	{

	}






	/// //// ////
	// Métodos //
	/// //// ////
	TObject tObject;

	public override void OnEnterState ()
	{
		isEating = false;

		tObject = manager.currentOrderQueue.targetObject;
		manager.currentObject = tObject;
		tObject.isBeingUsed = true;

		// An order that carries food turns on autoEat and copies the food onto the manager.
		if (manager.currentOrderQueue.foodToEat != null)
		{
			manager.autoEat = true;
			manager.foodToEat = manager.currentOrderQueue.foodToEat;
		}

		manager.AnimatorSetBool ("freezerBig", false);

		if (manager.isFriend)
		{
			if (manager.GetComponent<AI_Colaborator> () != null)
			{
				(manager.currentState as PlayerUseFreezerState).totalHungerReward = 100;
				(manager.currentState as PlayerUseFreezerState).StartIncrement ();

				manager.AnimatorSetTrigger ("freezer_in");
			}
		}
		else
		{
			if (manager.GetComponent<AI_Colaborator> () != null)
			{
				(manager.currentState as PlayerUseFreezerState).totalHungerReward = 100;
				(manager.currentState as PlayerUseFreezerState).StartIncrement ();

				manager.AnimatorSetTrigger ("freezer_in");
			}
			else if ((manager == Game.instance.player [0] && (!manager.autoEat)) || manager != Game.instance.player [0])
			{
				UIController.instance.ShowScreen (UIController.EPopup.Food);
			} else
			{
				if (manager.foodToEat == null)
				{
                    // Only foods with a positive hunger reward are kept. Integer Random.Range
                    // excludes the upper bound, so any index from 0 to Count−1 can be picked. If
                    // none remain, the action is cancelled below.
                    List<DAO.Food_data> foods = FoodDAO.GetEndlessFoods();
					foods = foods.FindAll(f => f.Hunger_reward > 0);
					if (foods.Count > 0)
					{
						manager.foodToEat = foods[UnityEngine.Random.Range(0, foods.Count)];
					}
				}
				if (manager.foodToEat != null)
				{
					Game.instance.GetEngine ().EatFood (manager.foodToEat);
				}
				if (manager.foodToEat == null)
				{
					manager.CancelCurrentAction();
				}
			}
		}

		manager.chrMoveto.Disable();

		Engine.Get ().tutorial.CancelPostTutorial (TutorialManager.PostTutorial.ComerNevera);

	}

	public override void OnExitState ()
	{
		manager.autoEat = false;
		manager.foodToEat = null;
		tObject.isBeingUsed = false;
		manager.chrMoveto.MakeAgent();
	}

	public override void OnUpdate ()
	{
		TActionObject tile = tObject as TActionObject;
		Vector3 wantedPos = tile.trStart.position;
		manager.transform.position = Vector3.Lerp (manager.transform.position, wantedPos, Time.deltaTime * 5);

		Quaternion wantedRot = Quaternion.LookRotation (tile.trStart.forward);
		manager.transform.rotation = Quaternion.Lerp (manager.transform.rotation, wantedRot, Time.deltaTime * 20);

		if (manager.currentAction == EPlayerActions.PA_None)
		{
			manager.AnimatorSetTrigger ("freezer_out");
			manager.ChangeState (EPlayerStates.PS_Idle);
			return;
		}

		if (isEating)
		{
			float deltaSatiety = hungerPerSecond * Time.deltaTime;
			current += deltaSatiety;
			// Clamps the final step. Example: current 98 plus a delta of 5 gives 103, so only 100
			// − 98 = 2 is fed.
			if (current > totalHungerReward)
				deltaSatiety = totalHungerReward - (current - deltaSatiety);
			manager.youtuber.Eat (deltaSatiety);

			float deltaEnery = energyPerSecond * Time.deltaTime;
			currentEnergy += deltaEnery;
			if (currentEnergy > totalEnergyReward)
				deltaEnery = totalEnergyReward - (currentEnergy - deltaEnery);
			manager.youtuber.Sleep(deltaEnery);

			// Both conditions must hold. When totalEnergyReward is 0, energyPerSecond is 0 and the
			// energy check passes at once, so hunger alone decides.
			if (current >= totalHungerReward || manager.youtuber.hunger >= 99.99f) {
				if(currentEnergy >= totalEnergyReward || manager.youtuber.energy >= 99.99f) {
					manager.currentAction = EPlayerActions.PA_None;
					isEating = false;

					Game.instance.GetEngine ().save ();
				}
			}

		}

	}

	/// <summary>
	/// Call this only after totalHungerReward and totalEnergyReward are set, because the rates are
	/// derived from them. It resets both counters and starts feeding on the next update.
	/// </summary>
	public void StartIncrement() {
		hungerPerSecond = totalHungerReward / TIME_EATING;
		energyPerSecond = totalEnergyReward / TIME_EATING;
		current = 0;
		currentEnergy = 0;
		isEating = true;
	}

}
