using UnityEngine;

/// <summary>
/// A dragged axe. It chops the boss only when both its own speed and its speed against the struck
/// part reach hitBossVelocitySquare, and a contact on its collider named "NoCut" (the handle) does
/// not chop. Chops come in rounds of three: the third chop of a round swings with twice the force.
/// </summary>
public class HandAxeWeaponScript : MeleeWeaponScript
{
	protected int hitCount = 0;
	
	private const int CHOPS_PER_ROUND = 3;
	private const float LAST_CHOP_FORCE_MULTIPLIER = 2.0f;
	
	protected override void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag != GHConst.TAG_BODY_PART)
		{
			base.OnCollisionEnter(collision);
			return;
		}
		
		if (hasCollidedBoss || rigidbody == null)
			return;
		
		if (rigidbody.velocity.sqrMagnitude < hitBossVelocitySquare || collision.relativeVelocity.sqrMagnitude < hitBossVelocitySquare)
			return;
		
		hasCollidedBoss = true;
		StopCoroutine("RunHitCoolDownTimer");
		StartCoroutine("RunHitCoolDownTimer");
		
		foreach (ContactPoint contact in collision.contacts)
		{
			if (contact.thisCollider.name == "NoCut")
				return;
		}
		
		SendBossMeleeDamage(collision, dragScript != null && dragScript.isBeingDragged);
		SoundManager.instance.PlaySound(collideBossSounds, theTransform.position);
		
		float force = explosionForce;
		
		if (hitCount == CHOPS_PER_ROUND - 1)
		{
			force *= LAST_CHOP_FORCE_MULTIPLIER;
		}
		
		DoExplosion(GetExplosionPrefabOnBoss(), force, explosionTorque, explosionRadius, explosionUpwardMult, collision.transform.position);
		
		hitCount = (hitCount + 1) % CHOPS_PER_ROUND;
	}
}
