/*
 * Pushes and damages any boss body part the arm's trigger touches, then ignores contacts for
 * cooldownAfterHit seconds. Because OnTriggerStay repeats the enter logic, a part held against the
 * arm is hit again each time the cooldown ends.
 */
using UnityEngine;
using System.Collections;

public class TubeManArmWeaponScript : WeaponScript
{
	private BossScript boss;

	protected bool hitCooldown = false;
	public float cooldownAfterHit = 0.5f;
	public float pushForce = 50.0f;

	protected override void Start()
	{
		base.Start();
		boss = PlayScene.instance.GetBoss();
	}

	protected void OnTriggerEnter(Collider iCollider)
	{
		if (hitCooldown) { return; }

		if (boss == null)
		{ boss = PlayScene.instance.GetBoss(); }

		if (iCollider.gameObject.tag == GHConst.TAG_BODY_PART)
		{
			// The force points from the arm to the part, so the part is pushed away.
			Vector3 pushVector = iCollider.gameObject.transform.position - transform.position;
			pushVector.Normalize();
			pushVector *= pushForce;
			iCollider.gameObject.rigidbody.AddForce(pushVector);
			SendBossDamage(iCollider);
			boss.PlayOuchAction();
			StartCoroutine(HitCooldown());
		}
	}

	protected void OnTriggerStay(Collider iCollider)
	{
		// With cooldownAfterHit 0.5, steady contact gives at most two hits per second.
		OnTriggerEnter(iCollider);
	}

	IEnumerator HitCooldown()
	{
		hitCooldown = true;
		yield return new WaitForSeconds(cooldownAfterHit);
		hitCooldown = false;
	}
}
