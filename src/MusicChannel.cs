/// <summary>
/// Music channel ids; None is the only member and the zero default.
/// </summary>
public enum MusicChannel
{
	None
}
