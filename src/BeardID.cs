/// <summary>
/// Beard choices; NoBeard and blank are aliases of None (0).
/// </summary>
public enum BeardID
{
	None,
	JoeBeard,
	NoBeard = None,
	blank = None
}
