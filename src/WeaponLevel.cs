/// <summary>
/// A weapon's upgrade level. Weapon scripts index their per-level arrays with the int value, so
/// there are exactly two. Saves store the value as an int.
/// </summary>
public enum WeaponLevel
{
	Basic,
	Maxed
}
