/// <summary>
/// Boss base looks: None (0) and JoeBase (1), saved by value.
/// </summary>
public enum BossBaseID
{
	None,
	JoeBase
}
