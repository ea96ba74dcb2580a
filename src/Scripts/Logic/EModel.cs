/// <summary>
/// Model values starting at one: monoblanco is 1, leg_2 is 2.
/// </summary>
public enum EModel
{
    monoblanco = 1,
    leg_2 = 2
}
