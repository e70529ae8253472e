/// <summary>
/// Tags where added currency comes from; the crown boss diamond bonus is added as None.
/// </summary>
public enum IncomeType
{
	None,
	Ads,
	LevelUp,
	IAP
}
