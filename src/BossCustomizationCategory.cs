/// <summary>
/// Each value also indexes the main menu's per-category boss scroll lists.
/// </summary>
public enum BossCustomizationCategory
{
	BossBase,
	Clothing,
	Shoe,
	Hair,
	Beard,
	Eye,
	Nose,
	Mouth,
	Hat,
	Glasses,
	BossVoice
}
