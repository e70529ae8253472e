/// <summary>
/// Shoe choices; NONE, NoShoes and blank are aliases equal to None.
/// </summary>
public enum ShoeID
{
	None,
	JoeShoes,
	NONE = None,
	NoShoes = None,
	blank = None
}
