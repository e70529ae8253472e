/// <summary>
/// The weapon tabs of the main menu.
/// </summary>
public enum WeaponCategory
{
	Gun,
	Throwing,
	Explosive,
	Melee,
	Special
}
