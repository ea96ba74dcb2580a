/*
 * Matches only when the main is wrong or overcooked and, at the same time, the topping sets differ
 * in either direction.
 */
using System;

public class WrongMainAndToppings : Maching
{
	public WrongMainAndToppings()
	{
	}

	public override bool Matches(CookedOrderData cooked, OrderData ordered)
	{
		return (cooked.Main != ordered.Main || cooked.Overcooked) && (!cooked.Toppings.TrueForAll(new Predicate<int>(ordered.Toppings.Contains)) || !ordered.Toppings.TrueForAll(new Predicate<int>(cooked.Toppings.Contains)));
	}
}
