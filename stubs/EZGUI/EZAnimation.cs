// Stand-in for the EZ GUI plug-in's EZAnimation: the base of its animations (here only Shake), with
// the easing names that the game's tweens pass and the completion delegate type.
public abstract class EZAnimation
{
	public enum EASING_TYPE
	{
		Spring,
		ExponentialIn,
		ExponentialOut
	}

	public delegate void CompletionDelegate(EZAnimation anim);
}
