/*
 * Matches a dish that is not overcooked and has the ordered main and drink flag, but whose topping
 * set differs from the order's.
 */
using System;

public class WrongToppings : Maching
{
	public WrongToppings()
	{
	}

	public override bool Matches(CookedOrderData cooked, OrderData ordered)
	{
		return !cooked.Overcooked && cooked.Main == ordered.Main && ordered.Drink == cooked.Drink && (!cooked.Toppings.TrueForAll(new Predicate<int>(ordered.Toppings.Contains)) || !ordered.Toppings.TrueForAll(new Predicate<int>(cooked.Toppings.Contains)));
	}
}
