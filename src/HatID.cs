public enum HatID
{
	None,
	NoHat = None,
	blank = None
}
