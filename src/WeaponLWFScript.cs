using UnityEngine;

/// <summary>
/// The LWF animation of a weapon. It plays the weapon's animations on its sprite and tells the
/// registered handlers when a hit window of the animation opens or closes and when an animation
/// ends. Playing an animation shows the animation object; Hide puts it away until the next one.
/// </summary>
public class WeaponLWFScript : MonoBehaviour
{
	public delegate void WeaponActiveDelegate(bool iIsActive);
	public delegate void AnimationCompleteDelegate(int iStartFrame, int iEndFrame);
	
	public WeaponLWFSprite lwfSprite;
	
	/// <summary>
	/// Whether the weapon's animations play looped when its script leaves the choice to it.
	/// </summary>
	public bool looped = false;
	
	private WeaponActiveDelegate weaponActiveDelegate;
	private AnimationCompleteDelegate animationCompleteDelegate;
	private bool isListening = false;
	
	public WeaponLWFSprite.Animations currentAnimation
	{
		get
		{
			if (!ListenToSprite())
				return WeaponLWFSprite.Animations.None;
			
			return lwfSprite.currentAnimation;
		}
	}
	
	private void Awake()
	{
		ListenToSprite();
	}
	
	#region Delegates
	
	public void RegisterWeaponActiveDelegate(WeaponActiveDelegate iDelegate)
	{
		weaponActiveDelegate += iDelegate;
	}
	
	public void RegisterAnimationCompleteDelegate(AnimationCompleteDelegate iDelegate)
	{
		animationCompleteDelegate += iDelegate;
	}
	
	/// <summary>
	/// The sprite may sit on an object that wakes later than its weapon, so it is found and
	/// listened to on first use.
	/// </summary>
	private bool ListenToSprite()
	{
		if (lwfSprite == null)
		{
			lwfSprite = GetComponentInChildren<WeaponLWFSprite>();
		}
		
		if (lwfSprite == null)
		{
			Debug.LogError("WeaponLWFScript on " + name + " has no WeaponLWFSprite");
			return false;
		}
		
		if (!isListening)
		{
			isListening = true;
			lwfSprite.weaponActiveDelegate += SpriteWeaponActiveHandler;
			lwfSprite.weaponAnimationCompleteDelegate += SpriteAnimationCompleteHandler;
		}
		
		return true;
	}
	
	private void SpriteWeaponActiveHandler(bool iIsActive)
	{
		if (weaponActiveDelegate != null)
		{
			weaponActiveDelegate(iIsActive);
		}
	}
	
	private void SpriteAnimationCompleteHandler(int iStartFrame, int iEndFrame)
	{
		if (animationCompleteDelegate != null)
		{
			animationCompleteDelegate(iStartFrame, iEndFrame);
		}
	}
	
	#endregion
	
	#region Animations
	
	public void PlayAnimation(WeaponLWFSprite.Animations iAnimation, bool iLoop)
	{
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		
		if (!ListenToSprite())
			return;
		
		if (!lwfSprite.gameObject.activeSelf)
		{
			lwfSprite.gameObject.SetActive(true);
		}
		
		lwfSprite.PlayAnimation(iAnimation, iLoop);
	}
	
	/// <summary>
	/// Puts the animation object away; its hit window closes with it.
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	#endregion
}
