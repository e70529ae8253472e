using UnityEngine;

/// <summary>
/// Sprite of an LWF animated weapon (hand slap, sausage, hamster) whose sheet holds up to seven
/// named animations, Anim0 to Anim6. Each animation's frame range comes from animationStartFrames
/// and animationFrameCounts, and its hit window from activeStartFrames and activeEndFrames (frames
/// counted from the animation's first frame, both included; a negative start means the animation
/// never hits). weaponActiveDelegate is told when the window opens and closes; the window always
/// closes before weaponAnimationCompleteDelegate is told that the animation ended.
/// </summary>
public class WeaponLWFSprite : LWFSprite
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
		Anim6
	}
	
	public delegate void WeaponActiveDelegate(bool iIsActive);
	public WeaponActiveDelegate weaponActiveDelegate;
	public AnimationCompleteDelegate weaponAnimationCompleteDelegate;
	
	public int[] animationStartFrames = new int[0];
	public int[] animationFrameCounts = new int[0];
	public int[] activeStartFrames = new int[0];
	public int[] activeEndFrames = new int[0];
	
	public Animations currentAnimation { get; private set; }
	
	private bool isWeaponActive = false;
	private bool isAnimationRunning = false;
	private bool isLoopingAnimation = false;
	private int animationStartFrame = 0;
	private bool isListening = false;
	
	private void Awake()
	{
		ListenToClips();
	}
	
	protected override void Update()
	{
		base.Update();
		
		if (isAnimationRunning)
		{
			SetWeaponActive(IsInActiveWindow(currentFrame - animationStartFrame));
		}
	}
	
	private void OnDisable()
	{
		// A hidden weapon can't hit.
		SetWeaponActive(false);
	}
	
	#region Animations
	
	/// <summary>
	/// An animation with no frame range in the arrays plays as an empty clip, so it completes at
	/// once and the owner's handlers still move on.
	/// </summary>
	public void PlayAnimation(Animations iAnimation, bool iLoop)
	{
		if (iAnimation == Animations.None)
			return;
		
		ListenToClips();
		
		// The window of the animation that is cut short closes first.
		SetWeaponActive(false);
		
		currentAnimation = iAnimation;
		
		int index = GetAnimationIndex(iAnimation);
		int startFrame = 0;
		int frameCount = 0;
		
		if (index < animationStartFrames.Length && index < animationFrameCounts.Length)
		{
			startFrame = animationStartFrames[index];
			frameCount = animationFrameCounts[index];
		}
		
		animationStartFrame = startFrame;
		isAnimationRunning = true;
		isLoopingAnimation = iLoop;
		
		if (iLoop)
			PlayLoopedClip(startFrame, frameCount);
		else
			PlayClipOnce(startFrame, frameCount);
		
		if (frameCount > 0)
		{
			SetWeaponActive(IsInActiveWindow(0));
		}
	}
	
	private int GetAnimationIndex(Animations iAnimation)
	{
		return (int)iAnimation - (int)Animations.Anim0;
	}
	
	private bool IsInActiveWindow(int iFrameInAnimation)
	{
		int index = GetAnimationIndex(currentAnimation);
		
		if (index < 0 || index >= activeStartFrames.Length || index >= activeEndFrames.Length)
			return false;
		
		if (activeStartFrames[index] < 0)
			return false;
		
		return iFrameInAnimation >= activeStartFrames[index] && iFrameInAnimation <= activeEndFrames[index];
	}
	
	private void SetWeaponActive(bool iIsActive)
	{
		if (isWeaponActive == iIsActive)
			return;
		
		isWeaponActive = iIsActive;
		
		if (weaponActiveDelegate != null)
		{
			weaponActiveDelegate(iIsActive);
		}
	}
	
	#endregion
	
	#region Clip end
	
	/// <summary>
	/// The sprite's own clip handler is the only listener of the base delegate, so it runs before
	/// any owner hears that the animation completed.
	/// </summary>
	private void ListenToClips()
	{
		if (isListening)
			return;
		
		isListening = true;
		animationCompleteDelegate += ClipCompleteHandler;
	}
	
	private void ClipCompleteHandler(int iStartFrame, int iEndFrame)
	{
		// A looped clip goes on after its wrap and opens its window again on its next round.
		SetWeaponActive(false);
		
		// Only a clip played once ends: a looped one (the hamster's walk, growl and bite) plays
		// until its owner plays another.
		if (isLoopingAnimation)
			return;
		
		isAnimationRunning = false;
		
		if (weaponAnimationCompleteDelegate != null)
		{
			weaponAnimationCompleteDelegate(iStartFrame, iEndFrame);
		}
	}
	
	#endregion
}
