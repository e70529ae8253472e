/// <summary>
/// Hat choices; NoHat and blank share None's value, so all three compare equal.
/// </summary>
public enum HatID
{
	None,
	BowlerHat,
	NoHat = None,
	blank = None
}
