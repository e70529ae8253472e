/// <summary>
/// Store packs; a pack's product id ends with its member name, so renaming one changes the id.
/// </summary>
public enum IAPItem
{
	coins1,
	coins2,
	coins3,
	coins4,
	coins5,
	coins6,
	diamonds1,
	diamonds2,
	diamonds3,
	diamonds4,
	diamonds5,
	diamonds6
}
