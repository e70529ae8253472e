using UnityEngine;
using System.Collections;

/// <summary>
/// A weapon the player drags and swings into the boss. A boss part struck at a squared speed of
/// hitBossVelocitySquare or more takes a melee hit, harder the faster the strike and softer when
/// the weapon is not in the player's hand; then the weapon can't hit again for hitCoolDownTime.
/// A wall struck at hitWallVelocitySquare or more shows the wall effect.
/// </summary>
public class MeleeWeaponScript : WeaponScript
{
	/// <summary>
	/// The object the finger grabs to drag the weapon (this weapon itself when none is set).
	/// </summary>
	public GameObject dragger;
	
	public float hitBossVelocitySquare = 1.0f;
	public float hitWallVelocitySquare = 4.0f;
	public float hitCoolDownTime = 0.3f;
	
	protected DraggableObject dragScript;
	protected bool hasCollidedBoss = false;
	
	/// <summary>
	/// A strike at this speed (world units per second) deals the weapon's damage once; slower and
	/// faster strikes scale it within the multiplier bounds.
	/// </summary>
	private const float FULL_DAMAGE_SPEED = 5.0f;
	private const float MIN_DAMAGE_MULTIPLIER = 0.5f;
	private const float MAX_DAMAGE_MULTIPLIER = 2.0f;
	
	/// <summary>
	/// A weapon that falls or is thrown onto the boss, out of the player's hand, hits this much
	/// softer.
	/// </summary>
	private const float LOOSE_HIT_MULTIPLIER = 0.5f;
	
	protected override void Awake()
	{
		base.Awake();
		
		if (dragger == null)
		{
			dragger = gameObject;
		}
		
		dragScript = GetComponent<DraggableObject>();
		
		if (dragScript == null)
		{
			dragScript = dragger.GetComponent<DraggableObject>();
		}
	}
	
	#region Hits
	
	protected override void OnCollisionEnter(Collision iCollision)
	{
		Rigidbody body = rigidbody;
		float velocitySquare = body != null ? body.velocity.sqrMagnitude : iCollision.relativeVelocity.sqrMagnitude;
		Vector3 hitPosition = iCollision.contacts.Length > 0 ? iCollision.contacts[0].point : iCollision.transform.position;
		
		if (iCollision.gameObject.tag == GHConst.TAG_BODY_PART)
		{
			if (hasCollidedBoss || velocitySquare < hitBossVelocitySquare || iCollision.relativeVelocity.sqrMagnitude < hitBossVelocitySquare)
				return;
			
			hasCollidedBoss = true;
			StopCoroutine("RunHitCoolDownTimer");
			StartCoroutine("RunHitCoolDownTimer");
			
			SendBossMeleeDamage(iCollision, IsInPlayersHand());
			SoundManager.instance.PlaySound(collideBossSounds, hitPosition);
			DoExplosion(GetExplosionPrefabOnBoss(), explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, hitPosition);
		}
		else if (iCollision.gameObject.tag == GHConst.TAG_WALL || doWallExplosionOnOthers)
		{
			if (velocitySquare < hitWallVelocitySquare)
				return;
			
			SoundManager.instance.PlaySound(collideWallSounds, hitPosition);
			DoExplosion(GetExplosionPrefabOnWall(), explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, hitPosition);
		}
	}
	
	/// <summary>
	/// Hits the struck boss part: the weapon's damage and coins times the strike's speed over
	/// FULL_DAMAGE_SPEED (kept between MIN_ and MAX_DAMAGE_MULTIPLIER), halved for a weapon that is
	/// not being dragged.
	/// </summary>
	protected void SendBossMeleeDamage(Collision iCollision, bool iIsBeingDragged)
	{
		float multiplier = Mathf.Clamp(iCollision.relativeVelocity.magnitude / FULL_DAMAGE_SPEED, MIN_DAMAGE_MULTIPLIER, MAX_DAMAGE_MULTIPLIER);
		
		if (!iIsBeingDragged)
		{
			multiplier *= LOOSE_HIT_MULTIPLIER;
		}
		
		// A melee hit comes from a finger, so the multitouch nerf applies (false: don't ignore it).
		SendBossDamage(iCollision.collider, multiplier, multiplier, false);
	}
	
	/// <summary>
	/// Lets the weapon hit the boss again once hitCoolDownTime has passed since the last hit.
	/// </summary>
	protected IEnumerator RunHitCoolDownTimer()
	{
		yield return new WaitForSeconds(hitCoolDownTime);
		hasCollidedBoss = false;
	}
	
	private bool IsInPlayersHand()
	{
		return dragScript != null && dragScript.isBeingDragged;
	}
	
	#endregion
}
