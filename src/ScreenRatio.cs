/// <summary>
/// Three screen shapes, named by device family, for the play camera.
/// </summary>
public enum ScreenRatio
{
	iPhoneOrIPod,
	iPhoneWide,
	iPad
}
