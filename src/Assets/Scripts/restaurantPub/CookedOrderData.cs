/*
 * A cooked order: its main dish number, drink, toppings and overcooked flag.
 */
using System.Collections.Generic;

public class CookedOrderData
{
	public int Main;

	public bool Drink;

	public bool Overcooked;

	public List<int> Toppings = new List<int>();
}
