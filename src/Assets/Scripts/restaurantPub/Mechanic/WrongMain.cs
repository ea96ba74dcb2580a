/// <summary>
/// Matches when the dish is overcooked, the drink flag differs, or the main differs.
/// </summary>
public class WrongMain : Maching
{
	public WrongMain()
	{
	}

	public override bool Matches(CookedOrderData cooked, OrderData ordered)
	{
		return cooked.Overcooked || ordered.Drink != cooked.Drink || cooked.Main != ordered.Main;
	}
}
