using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of every weapon object in the play scene. A weapon knows its WeaponID, lives for
/// destroyTime seconds (0 or less keeps it until something removes it), tells the listeners when
/// it goes, and can blow up at a point.
/// </summary>
public class WeaponScript : MonoBehaviour
{
	public delegate void DestroyWeaponDelegate(WeaponScript iWeaponScript);
	public DestroyWeaponDelegate destroyWeaponDelegate;
	
	public WeaponID weaponID = WeaponID.None;
	public float destroyTime = 0.0f;
	
	public float explosionForce = 0.0f;
	public float explosionTorque = 0.0f;
	public float explosionRadius = 0.0f;
	public float explosionUpwardMult = 0.0f;
	public GameObject[] explosionPSOnBossPrefab = new GameObject[0];
	
	protected Transform theTransform;
	protected int weaponLevelInInt = 0;
	
	private bool isDestroyingWeapon = false;
	
	/// <summary>
	/// A swipe over the weapon pushes it this many units per second for each world unit swiped.
	/// </summary>
	private const float SWIPE_PUSH_PER_UNIT = 5.0f;
	private const float MIN_SWIPE_DISTANCE = 0.05f;
	
	protected virtual void Awake()
	{
		theTransform = transform;
	}
	
	protected virtual void Start()
	{
		if (destroyTime > 0.0f)
		{
			Invoke("DestroyWeapon", destroyTime);
		}
	}
	
	#region Touches
	
	/// <summary>
	/// A touch that began on this weapon. Swiping across a loose weapon pushes it along the swipe.
	/// </summary>
	public virtual void WeaponAction(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType)
	{
		if (iTouchType != TouchType.OnEnded)
			return;
		
		Rigidbody body = rigidbody;
		Camera mainCamera = PlayScene.instance.mainCamera;
		
		if (body == null || body.isKinematic || mainCamera == null)
			return;
		
		Vector3 swipe = mainCamera.ScreenToWorldPoint(iEndedPos) - mainCamera.ScreenToWorldPoint(iBeganPos);
		swipe.z = 0.0f;
		
		if (swipe.magnitude >= MIN_SWIPE_DISTANCE)
		{
			body.AddForce(swipe * SWIPE_PUSH_PER_UNIT, ForceMode.VelocityChange);
		}
	}
	
	#endregion
	
	#region Destroying
	
	/// <summary>
	/// Tells the listeners once, then removes the weapon at the end of the frame.
	/// </summary>
	public virtual void DestroyWeapon()
	{
		if (isDestroyingWeapon)
			return;
		
		isDestroyingWeapon = true;
		CancelInvoke("DestroyWeapon");
		
		if (destroyWeaponDelegate != null)
		{
			destroyWeaponDelegate(this);
		}
		
		Destroy(gameObject);
	}
	
	#endregion
	
	#region Explosions
	
	/// <summary>
	/// Blows up at a point with this weapon's explosion settings and its effect for the current
	/// level.
	/// </summary>
	public virtual void DoExplosion(Vector3 iPosition)
	{
		GameObject explosionPrefab = null;
		
		if (weaponLevelInInt < explosionPSOnBossPrefab.Length)
		{
			explosionPrefab = explosionPSOnBossPrefab[weaponLevelInInt];
		}
		
		DoExplosion(explosionPrefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, iPosition);
	}
	
	/// <summary>
	/// Shows the effect (when there is one) and pushes and spins every other body within the
	/// radius, harder the closer it is. It deals no damage.
	/// </summary>
	protected virtual void DoExplosion(GameObject iExplosionPrefab, float iForce, float iTorque, float iRadius, float iUpwardMult, Vector3 iPosition)
	{
		if (iExplosionPrefab != null)
		{
			PlayScene.instance.InstantiateManagedGO(iExplosionPrefab, iPosition, Quaternion.identity);
		}
		
		if (iRadius <= 0.0f || (iForce == 0.0f && iTorque == 0.0f))
			return;
		
		// A body with several colliders is pushed once.
		List<Rigidbody> pushedBodies = new List<Rigidbody>();
		
		foreach (Collider hitCollider in Physics.OverlapSphere(iPosition, iRadius))
		{
			Rigidbody hitBody = hitCollider.attachedRigidbody;
			
			if (hitBody == null || hitBody.isKinematic || hitBody.gameObject == gameObject || pushedBodies.Contains(hitBody))
				continue;
			
			pushedBodies.Add(hitBody);
			
			hitBody.AddExplosionForce(iForce, iPosition, iRadius, iUpwardMult);
			
			if (iTorque != 0.0f)
			{
				float closeness = 1.0f - Mathf.Clamp01((hitBody.position - iPosition).magnitude / iRadius);
				hitBody.AddTorque(Random.onUnitSphere * (iTorque * closeness));
			}
		}
	}
	
	#endregion
}
