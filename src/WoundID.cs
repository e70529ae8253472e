/// <summary>
/// The wound a weapon leaves on the boss part it hits. Kept by value, so new kinds go at the end.
/// </summary>
public enum WoundID
{
	None,
	NoWound = None,
	Bullet,
	Cut,
	Burn,
	Bruise
}
