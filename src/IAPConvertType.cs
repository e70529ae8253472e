/// <summary>
/// The purchase IAPModel carries out once a pack bought from the funding pop-up is credited; None
/// carries out nothing.
/// </summary>
public enum IAPConvertType
{
	None,
	StageCoinBuy,
	StageSpeedUp,
	WeaponCoinBuy,
	WeaponUpgrade,
	WeaponSpeedUp,
	WeaponPartBuy
}
