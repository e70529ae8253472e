/// <summary>
/// Glasses choices; NoGlasses and blank share None's value, so all three compare equal.
/// </summary>
public enum GlassesID
{
	None,
	Sunglasses,
	NoGlasses = None,
	blank = None
}
