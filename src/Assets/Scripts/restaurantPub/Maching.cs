/// <summary>
/// Base predicate that decides whether a cooked order meets a rule when compared with the ordered
/// one.
/// </summary>
public abstract class Maching
{
	protected Maching()
	{
	}

	public abstract bool Matches(CookedOrderData cooked, OrderData ordered);
}
