public enum WoundID
{
	None,
	NoWound = None
}
