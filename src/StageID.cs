/// <summary>
/// Every stage. Stage_0 is the Office, the stage a new game starts on. The stage model saves
/// stage states under these names, so renaming one drops its saved state.
/// </summary>
public enum StageID
{
	None,
	Stage_0,
	Russia,
	Aquarium,
	Secret
}
