/*
 * Turns a launched seed toward the reverse of its velocity each frame, and explodes with damage on
 * any trigger contact.
 */
using UnityEngine;

public class SeedBombSeedWeaponScript : GrenadeWeaponScript 
{
	public float rotationSpeed = 10.0f;
		
	protected void OnTriggerEnter(Collider iCollider)
	{
		DoExplosionWithDamage(explosionRadius, explosionForce, explosionUpwardMult, transform.position);
	}
	
	protected override void Update()
	{
		rotateSeed();
		base.Update();
	}
	
	protected virtual void rotateSeed()
	{
		Vector3 flightPath = gameObject.rigidbody.velocity;
		Vector3 headTowards = flightPath.normalized * -1.0f;
		// A seed at rest gives a zero direction that LookRotation cannot use, so the turn is
		// skipped, and the Slerp step scales with frame time.
		if(headTowards != Vector3.zero)
		{
			Quaternion newRot = Quaternion.LookRotation(headTowards, new Vector3(0f,0f,1f));
			newRot.x = 0;
			newRot.y = 0;
			gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, newRot, Time.deltaTime * rotationSpeed);
		}
	}
}
