/*
 * Hooks a weapon's collider to the active windows of its LWF animation. The animation script calls
 * WeaponActiveHandler, which switches the trigger on and off. Within one active window the weapon
 * damages the boss at most once.
 */
using UnityEngine;

public class LWFWeaponScript : WeaponScript
{
	public WeaponLWFScript lwfScript;
	protected Collider thisCollider;
	protected bool alreadyHit;
	
	protected override void Awake()
	{
		base.Awake();
		thisCollider=collider;
		alreadyHit=false;
		if (lwfScript!=null)
		{
			lwfScript.RegisterWeaponActiveDelegate(WeaponActiveHandler);
			lwfScript.RegisterAnimationCompleteDelegate(AnimationCompleteHandler);
		}
	}
	
	/// <summary>
	/// The collider starts off, so nothing is hit until the animation reports an active window.
	/// Unlike Awake, this does not call base.Start.
	/// </summary>
	protected override void Start()
	{
		SetColliderActive(false);
	}
	
	/// <summary>
	/// The first body-part trigger in a window sets alreadyHit, so later overlaps in the same swing
	/// are ignored.
	/// </summary>
	protected virtual void OnTriggerEnter(Collider collider)
	{
		// Means already hit a boss, not need anymore
		if (alreadyHit)
		{
			return;
		}
		if (collider.gameObject.tag==GHConst.TAG_BODY_PART)
		{
			alreadyHit=true;
			SendBossDamage(collider);
			DoExplosion(GetExplosionPrefabOnBoss(), explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, collider.transform.position);
			SoundManager.instance.PlaySound(collideBossSounds, collider.transform.position);
		}
	}
	
	protected virtual void WeaponActiveHandler(bool isActive)
	{
		SetColliderActive(isActive);
		// Clearing the flag when the window closes lets the next swing hit again.
		if (!isActive)//Reset flag when finish an animation
		{
			alreadyHit=false;
		}
	}
	
	protected virtual void AnimationCompleteHandler(int startFrame, int endFrame)
	{
	}
	
	protected virtual void SetColliderActive(bool isActive)
	{
		if (thisCollider!=null)
		{
			thisCollider.enabled=isActive;
		}
	}
	
	/// <summary>
	/// The LWF object is switched on for the base customization and then switched back off, so it
	/// keeps the state it had before.
	/// </summary>
	public override void InitializeCustomization(SkinID skinID)
	{
		bool wasInactive=false;
		if (!lwfScript.gameObject.activeInHierarchy)
		{
			lwfScript.gameObject.SetActive(true);
			wasInactive=true;
		}
		
		base.InitializeCustomization(skinID);
		
		// Restore original state
		if (wasInactive)
		{
			lwfScript.gameObject.SetActive(false);
		}
	}
}
