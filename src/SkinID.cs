/// <summary>
/// Every weapon skin. Saves store the value as an int, so new skins go at the end.
/// </summary>
public enum SkinID
{
	Default,
	Red,
	Blue,
	Pink,
	Gold,
	WoodlandCamo,
	DesertCamo,
	SnowCamo,
	Zebra,
	Leopard,
	Flames,
	Rainbow,
	Diamond
}
