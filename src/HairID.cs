/// <summary>
/// Hair choices; NoHair and blank share None's value, so all three compare equal.
/// </summary>
public enum HairID
{
	None,
	JoeHair,
	JoesDad,
	NoHair = None,
	blank = None
}
