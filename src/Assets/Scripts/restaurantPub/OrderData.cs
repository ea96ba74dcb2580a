/*
 * An order's main dish number, drink flag and topping numbers, with no overcooked flag.
 */
using System.Collections.Generic;

public class OrderData
{
	public int Main;

	public bool Drink;

	public List<int> Toppings = new List<int>();
}
