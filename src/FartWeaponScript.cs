/*
 * A weapon that hits only once. Hits are blocked for waitTime seconds after Start. The first
 * body-part trigger contact after that damages the boss head and pushes its body away.
 */
using UnityEngine;
using System.Collections;

public class FartWeaponScript : WeaponScript {
	/// <summary>
	/// Starts true so that no contact counts during the Wait delay.
	/// </summary>
	private bool hasHit = true;
	private float waitTime = 1f;
	
	protected override void Start() {
		base.Start();
		StartCoroutine(Wait());
	}
	
	protected IEnumerator Wait() {
		yield return new WaitForSeconds(waitTime);
		hasHit = false;
	}
	
	protected void OnTriggerStay(Collider iCollider) {
		if(!hasHit && iCollider.gameObject.tag == GHConst.TAG_BODY_PART) {
			// Set before dealing damage so that trigger stays in later physics steps do not hit
			// again.
			hasHit = true;
			
			BossScript lBoss = PlayScene.instance.GetCurrentBoss() as BossScript;
			if(lBoss) {
				SendBossDamage(lBoss.head);
				
				Vector3 forceDirection = (lBoss.bodyTransform.position - transform.position).normalized;
				lBoss.bodyTransform.rigidbody.AddForce(forceDirection * explosionForce);
			}
		}
	}
}
