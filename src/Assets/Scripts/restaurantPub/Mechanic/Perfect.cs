/*
 * Matches a served order that fully fits: it is not overcooked, and either both are drinks or the
 * main agrees and the topping sets are equal.
 */
using System;

public class Perfect : Maching
{
	public Perfect()
	{
	}

	public override bool Matches(CookedOrderData cooked, OrderData ordered)
	{
		if (cooked.Overcooked)
		{
			return false;
		}
		if (ordered.Drink && cooked.Drink)
		{
			return true;
		}
		if (cooked.Main != ordered.Main || cooked.Overcooked)
		{
			return false;
		}
		// ordered.Toppings must be non-empty here. A -1 in its first slot together with no cooked
		// toppings is a match.
		if (ordered.Toppings[0] == -1 && cooked.Toppings.Count == 0)
		{
			return true;
		}
		bool result;
		// Containment checked both ways compares the lists as sets, ignoring order and repeats:
		// cooked [2,5] fits ordered [5,2], and [2,2] fits [2].
		result = ((!cooked.Toppings.TrueForAll(new Predicate<int>(ordered.Toppings.Contains))) ? false : ordered.Toppings.TrueForAll(new Predicate<int>(cooked.Toppings.Contains)));
		return result;
	}
}
