/// <summary>
/// Boss clothes; NONE, NoClothes and blank equal None, so compare equal.
/// </summary>
public enum ClothingID
{
	None,
	JoeSuit,
	BlackSuit,
	NONE = None,
	NoClothes = None,
	blank = None
}
