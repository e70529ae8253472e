public enum IAPConvertType
{
	None,
	StageCoinBuy,
	StageSpeedUp
}
