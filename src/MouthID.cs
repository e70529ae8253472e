/// <summary>
/// Mouth ids; NoMouth and blank are aliases with None's value.
/// </summary>
public enum MouthID
{
	None,
	JoeMouth,
	NoMouth = None,
	blank = None
}
