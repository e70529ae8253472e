using UnityEngine;

/// <summary>
/// Sprite of a stage actor (office worker, bear, intro actor) whose sheet holds up to eight named
/// animations, Anim0 to Anim7. Each animation's frame range comes from the two arrays, indexed
/// from Anim0.
/// </summary>
public class StageObjectLWFSprite : LWFSprite
{
	public enum Animations
	{
		None,
		Anim0,
		Anim1,
		Anim2,
		Anim3,
		Anim4,
		Anim5,
		Anim6,
		Anim7
	}
	
	public int[] animationStartFrames = new int[0];
	public int[] animationFrameCounts = new int[0];
	
	public Animations currentAnimation { get; private set; }
	
	/// <summary>
	/// An animation with no frame range in the arrays plays as an empty clip, so it completes at
	/// once and the owner's handlers still move on.
	/// </summary>
	public void PlayAnimation(Animations iAnimation, bool iLoop)
	{
		if (iAnimation == Animations.None)
			return;
		
		currentAnimation = iAnimation;
		
		int index = (int)iAnimation - (int)Animations.Anim0;
		int startFrame = 0;
		int frameCount = 0;
		
		if (index < animationStartFrames.Length && index < animationFrameCounts.Length)
		{
			startFrame = animationStartFrames[index];
			frameCount = animationFrameCounts[index];
		}
		
		if (iLoop)
			PlayLoopedClip(startFrame, frameCount);
		else
			PlayClipOnce(startFrame, frameCount);
	}
}
