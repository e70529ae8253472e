/// <summary>
/// Boss eyes, also used for eyebrows; NoEye and blank equal None.
/// </summary>
public enum EyeID
{
	None,
	JoeEye,
	Eye2,
	NoEye = None,
	blank = None
}
