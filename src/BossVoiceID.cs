/// <summary>
/// Names a boss voice; Default is its only member.
/// </summary>
public enum BossVoiceID
{
	Default
}
