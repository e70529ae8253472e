using UnityEngine;

/// <summary>
/// A weapon held under the finger that swings by its LWF animation (hand slap, sausage). The
/// weapon manager moves it with the finger (MoveWeapon), starts it when the finger goes down
/// (StartWeapon) and stops it when the finger lifts (StopWeapon). While the finger stays down each
/// finished swing starts the next one; once stopped, the swing in progress ends and the animation
/// object hides until the next StartWeapon.
/// </summary>
public class HeldLWFWeaponScript : LWFWeaponScript
{
	protected bool isWeaponActive = false;
	protected bool isStoppingAnimation = false;
	protected BossScript boss;
	
	#region Held weapon
	
	/// <summary>
	/// Plays the weapon's swing unless one is under way.
	/// </summary>
	public virtual void StartWeapon()
	{
		isStoppingAnimation = false;
		
		if (!isWeaponActive)
		{
			isWeaponActive = true;
			
			if (lwfScript != null)
			{
				lwfScript.PlayAnimation(WeaponLWFSprite.Animations.Anim0, lwfScript.looped);
			}
			
			SoundManager.instance.PlaySound(creationSounds, gameObject);
		}
	}
	
	/// <summary>
	/// Moves the weapon iLerpShare of the way from where it is to the finger (1 puts it under the
	/// finger); its depth stays.
	/// </summary>
	public virtual void MoveWeapon(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, float iLerpShare)
	{
		Vector3 targetPosition = iEndedPos;
		targetPosition.z = theTransform.position.z;
		
		theTransform.position = Vector3.Lerp(theTransform.position, targetPosition, Mathf.Clamp01(iLerpShare));
	}
	
	/// <summary>
	/// The finger lifted: the swing in progress finishes, then the weapon hides.
	/// </summary>
	public void StopWeapon()
	{
		isStoppingAnimation = true;
		
		if (!isWeaponActive)
		{
			HideWeapon();
		}
	}
	
	protected override void AnimationCompleteHandler(int startFrame, int endFrame)
	{
		base.AnimationCompleteHandler(startFrame, endFrame);
		
		isWeaponActive = false;
		
		if (isStoppingAnimation)
		{
			HideWeapon();
		}
		else
		{
			StartWeapon();
		}
	}
	
	private void HideWeapon()
	{
		SetColliderActive(false);
		
		if (lwfScript != null)
		{
			lwfScript.Hide();
		}
	}
	
	#endregion
}
