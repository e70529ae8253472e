using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A sand worm that bursts out of the floor where it was made and punches upward (doPunch): it
/// rises punchHeight above the floor in riseTime, stays up for stayTime and sinks back in
/// riseTime, then goes. The punch hits the boss once, at the first boss part its (trigger) collider
/// meets on the way up, and throws every boss part it meets up at punchSpeed.
/// </summary>
public class SandWormWeaponScript : WeaponScript
{
	public float punchHeight = 1.0f;
	public float riseTime = 0.25f;
	public float stayTime = 0.5f;
	public float punchSpeed = 6.0f;
	
	private bool isPunching = false;
	private bool hasPunched = false;
	private float hiddenY;
	private float topY;
	private List<GameObject> hitBodyParts = new List<GameObject>();
	
	#region Punching
	
	public void doPunch()
	{
		if (hasPunched)
			return;
		
		hasPunched = true;
		hasCollided = false;
		
		if (rigidbody != null)
		{
			rigidbody.isKinematic = true;
		}
		
		float floorY = PlayScene.instance.getStageFloorY();
		hiddenY = floorY - GetWormHeight();
		topY = floorY + punchHeight - GetWormHeight() * 0.5f;
		
		Vector3 position = theTransform.position;
		position.y = hiddenY;
		theTransform.position = position;
		theTransform.rotation = Quaternion.identity;
		
		// The sand bursts where the worm breaks through.
		Vector3 burstPosition = position;
		burstPosition.y = floorY;
		SoundManager.instance.PlaySound(creationSounds, burstPosition);
		DoExplosion(GetExplosionPrefabOnWall(), explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, burstPosition);
		
		StartCoroutine(Punch());
	}
	
	private IEnumerator Punch()
	{
		isPunching = true;
		yield return StartCoroutine(MoveWorm(hiddenY, topY, riseTime));
		isPunching = false;
		
		yield return new WaitForSeconds(stayTime);
		
		yield return StartCoroutine(MoveWorm(topY, hiddenY, riseTime));
		DestroyWeapon();
	}
	
	private IEnumerator MoveWorm(float iFromY, float iToY, float iTime)
	{
		float elapsed = 0.0f;
		
		while (elapsed < iTime)
		{
			elapsed += Time.deltaTime;
			SetWormY(Mathf.Lerp(iFromY, iToY, Mathf.Clamp01(elapsed / iTime)));
			yield return null;
		}
		
		SetWormY(iToY);
	}
	
	private void SetWormY(float iY)
	{
		Vector3 position = theTransform.position;
		position.y = iY;
		theTransform.position = position;
	}
	
	private float GetWormHeight()
	{
		return collider != null ? collider.bounds.size.y : punchHeight;
	}
	
	#endregion
	
	#region Hits
	
	private void OnTriggerEnter(Collider iCollider)
	{
		if (!isPunching || iCollider.gameObject.tag != GHConst.TAG_BODY_PART || hitBodyParts.Contains(iCollider.gameObject))
			return;
		
		hitBodyParts.Add(iCollider.gameObject);
		
		if (!hasCollided)
		{
			hasCollided = true;
			SendBossDamage(iCollider);
			SoundManager.instance.PlaySound(collideBossSounds, iCollider.transform.position);
			DoExplosion(GetExplosionPrefabOnBoss(), explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, iCollider.transform.position);
		}
		
		Rigidbody partBody = iCollider.attachedRigidbody;
		
		if (partBody != null && !partBody.isKinematic)
		{
			Vector3 velocity = partBody.velocity;
			velocity.y = Mathf.Max(velocity.y, punchSpeed);
			partBody.velocity = velocity;
		}
	}
	
	#endregion
}
