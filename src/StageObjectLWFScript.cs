using UnityEngine;

/// <summary>
/// A stage actor: plays its start animation when it appears and tells the registered handlers
/// which animation finished, with its own GameObject so one handler can serve several actors.
/// </summary>
public class StageObjectLWFScript : MonoBehaviour
{
	public delegate void AnimationCompleteDelegate(GameObject iGameObject, StageObjectLWFSprite.Animations iAnimation);
	
	public StageObjectLWFSprite lwfSprite;
	public StageObjectLWFSprite.Animations startAnimation = StageObjectLWFSprite.Animations.Anim0;
	public bool loopStartAnimation = true;
	
	private AnimationCompleteDelegate animationCompleteDelegate;
	
	public StageObjectLWFSprite.Animations currentAnimation
	{
		get { return lwfSprite.currentAnimation; }
	}
	
	private void Awake()
	{
		if (lwfSprite == null)
		{
			lwfSprite = GetComponentInChildren<StageObjectLWFSprite>();
		}
		
		lwfSprite.animationCompleteDelegate += SpriteAnimationCompleteHandler;
	}
	
	private void Start()
	{
		// An animation started before Start (by a handler registered in the stage's Awake) is kept.
		if (lwfSprite.currentAnimation == StageObjectLWFSprite.Animations.None)
		{
			PlayAnimation(startAnimation, loopStartAnimation);
		}
	}
	
	public void RegisterAnimationCompleteDelegate(AnimationCompleteDelegate iDelegate)
	{
		animationCompleteDelegate += iDelegate;
	}
	
	public void PlayAnimation(StageObjectLWFSprite.Animations iAnimation, bool iLoop)
	{
		lwfSprite.PlayAnimation(iAnimation, iLoop);
	}
	
	private void SpriteAnimationCompleteHandler(int iStartFrame, int iEndFrame)
	{
		if (animationCompleteDelegate != null)
		{
			animationCompleteDelegate(gameObject, lwfSprite.currentAnimation);
		}
	}
}
