/// <summary>
/// Declares one nose value, None (0), also named NoNose and blank.
/// </summary>
public enum NoseID
{
	None,
	NoNose = None,
	blank = None
}
