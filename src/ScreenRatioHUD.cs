/// <summary>
/// The HUD layout for the screen's shape, as ScreenRatio is for the play camera.
/// </summary>
public enum ScreenRatioHUD
{
	iPhoneOrIPod,
	iPhoneWide,
	iPad
}
