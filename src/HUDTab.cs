/// <summary>
/// The HUD's tabs, Store among them; None comes first, with value zero.
/// </summary>
public enum HUDTab
{
	None,
	Weapon,
	Boss,
	Stage,
	Store
}
