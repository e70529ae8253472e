public enum GlassesID
{
	None,
	NoGlasses = None,
	blank = None
}
