/*
 * With the right main, matches when exactly one condition holds. Either the dish is overcooked
 * with equal toppings, or it is not overcooked with differing toppings.
 */
using System;

public class WrongMainXOrToppings : Maching
{
	public WrongMainXOrToppings()
	{
	}

	public override bool Matches(CookedOrderData cooked, OrderData ordered)
	{
		// A wrong main never matches, even when the dish is also overcooked with wrong toppings.
		if (cooked.Main != ordered.Main)
		{
			return false;
		}
		if (cooked.Overcooked)
		{
			if (cooked.Toppings.TrueForAll(new Predicate<int>(ordered.Toppings.Contains)) && ordered.Toppings.TrueForAll(new Predicate<int>(cooked.Toppings.Contains)))
			{
				return true;
			}
		}
		else if (!cooked.Toppings.TrueForAll(new Predicate<int>(ordered.Toppings.Contains)) || !ordered.Toppings.TrueForAll(new Predicate<int>(cooked.Toppings.Contains)))
		{
			return true;
		}
		return false;
	}
}
