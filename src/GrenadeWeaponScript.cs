using UnityEngine;
using System.Collections;

/// <summary>
/// An explosive. It can't be picked up for DRAG_WAIT_TIME after it was thrown, bounces with its
/// collide sounds, and goes off explosionTime seconds after it starts (no fuse for 0 or less): the
/// blast shows explosionPrefab, hits the boss part nearest to it, throws the bodies in range about,
/// sets off other explosives and ends the grenade.
/// </summary>
public class GrenadeWeaponScript : WeaponScript
{
	/// <summary>
	/// Seconds a new grenade can't be dragged, so the finger that threw it doesn't catch it.
	/// </summary>
	protected const float DRAG_WAIT_TIME = 0.5f;
	
	public float explosionTime = 2.0f;
	
	/// <summary>
	/// The blast effect, per weapon level.
	/// </summary>
	public GameObject[] explosionPrefab = new GameObject[2];
	
	protected bool hasExploded = false;
	
	private const float EXPLOSION_IN_FRONT_OF_BOSS_Z = -0.54f;
	private const float SHAKE_DURATION = 0.115f;
	private const float SHAKE_AMOUNT = 0.007f;
	
	protected override void Start()
	{
		base.Start();
		
		DraggableObject draggable = GetComponent<DraggableObject>();
		
		if (draggable != null)
		{
			draggable.isDraggable = false;
			StartCoroutine(WaitAndEnableDragging(DRAG_WAIT_TIME, draggable));
		}
		
		if (explosionTime > 0.0f)
		{
			StartCoroutine(WaitAndExplode(explosionTime));
		}
	}
	
	/// <summary>
	/// A bounce: the boss sound on the boss, the wall sound on anything else.
	/// </summary>
	protected override void OnCollisionEnter(Collision iCollision)
	{
		if (hasExploded)
			return;
		
		if (iCollision.gameObject.tag == GHConst.TAG_BODY_PART)
		{
			SoundManager.instance.PlaySound(collideBossSounds, theTransform.position);
		}
		else
		{
			SoundManager.instance.PlaySound(collideWallSounds, theTransform.position);
		}
	}
	
	protected IEnumerator WaitAndEnableDragging(float seconds, DraggableObject iDraggable)
	{
		yield return new WaitForSeconds(seconds);
		
		if (iDraggable != null)
		{
			iDraggable.isDraggable = true;
		}
	}
	
	/// <summary>
	/// The fuse.
	/// </summary>
	protected virtual IEnumerator WaitAndExplode(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		DoExplosionWithDamage(explosionRadius, explosionForce, explosionUpwardMult, theTransform.position);
	}
	
	/// <summary>
	/// Goes off where the grenade is (a blast or a fire reached it).
	/// </summary>
	public override void DoExplosion(Vector3 iPosition)
	{
		DoExplosionWithDamage(explosionRadius, explosionForce, explosionUpwardMult, theTransform.position);
	}
	
	/// <summary>
	/// The blast, once: effect and sounds, one hit on the boss part nearest to it within iRadius,
	/// iPower thrown at every body in range (when above 1), other explosives set off, a shake of
	/// the camera, and the grenade is gone.
	/// </summary>
	public virtual void DoExplosionWithDamage(float iRadius, float iPower, float iUpwardMult, Vector3 iPosition)
	{
		if (hasExploded)
			return;
		
		hasExploded = true;
		
		GameObject blastPrefab = GetExplosionPrefab();
		
		if (blastPrefab != null)
		{
			Vector3 effectPosition = iPosition;
			
			if (explosionPSInFrontOfBoss)
			{
				effectPosition.z = EXPLOSION_IN_FRONT_OF_BOSS_Z;
			}
			
			PlayScene.instance.InstantiateManagedGO(blastPrefab, effectPosition, Quaternion.identity);
		}
		
		if (explosionSounds != null && explosionSounds.Length > 0)
		{
			SoundManager.instance.PlaySound(explosionSounds, iPosition);
		}
		
		if (iPower > 1.0f && iRadius > 0.0f)
		{
			BodyPart nearestBodyPart = null;
			float nearestDistance = float.MaxValue;
			
			foreach (Collider hitCollider in Physics.OverlapSphere(iPosition, iRadius))
			{
				// A collider destroyed earlier in this loop (a detonation) is skipped.
				if (!hitCollider)
					continue;
				
				BodyPart bodyPart = hitCollider.gameObject.GetComponent<BodyPart>();
				
				if (bodyPart != null)
				{
					float distance = (hitCollider.transform.position - iPosition).magnitude;
					
					if (distance < nearestDistance)
					{
						nearestDistance = distance;
						nearestBodyPart = bodyPart;
					}
				}
				
				Rigidbody hitBody = hitCollider.rigidbody;
				
				if (hitBody != null && hitBody.gameObject != gameObject)
				{
					hitBody.AddExplosionForce(iPower, iPosition, iRadius, iUpwardMult);
				}
				
				if (canDetonateOtherObject)
				{
					DetonateObject(hitCollider.gameObject);
				}
			}
			
			if (nearestBodyPart != null)
			{
				SendBossDamage(nearestBodyPart);
			}
		}
		
		if (PlayScene.instance.mainCameraScript != null)
		{
			PlayScene.instance.mainCameraScript.shakeCamera(SHAKE_DURATION, SHAKE_AMOUNT);
		}
		
		DestroyWeapon();
	}
	
	/// <summary>
	/// The blast effect of the level; the wall effect when the grenade has none of its own.
	/// </summary>
	private GameObject GetExplosionPrefab()
	{
		if (explosionPrefab != null && explosionPrefab.Length > 0)
		{
			GameObject blastPrefab = explosionPrefab[Mathf.Clamp(weaponLevelInInt, 0, explosionPrefab.Length - 1)];
			
			if (blastPrefab != null)
				return blastPrefab;
		}
		
		return GetExplosionPrefabOnWall();
	}
}
