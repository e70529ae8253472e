/// <summary>
/// Names the four states a stage can be in: locked, constructing, unlocked or unavailable.
/// </summary>
public enum StageState
{
	Locked,
	Constructing,
	Unlocked,
	Unavailable
}
