/*
 * Drives a lightning strike. Start spawns a particle effect on the stage floor and shakes the
 * camera. A body-part trigger damages the boss and electrifies it, once per weapon. Reaching the
 * object named "Floor" explodes and destroys the weapon. The explosion override pushes and spins
 * nearby rigidbodies, and can detonate other objects.
 */
using UnityEngine;

public class LightningWeaponScript : WeaponScript
{
	public GameObject lightningPS;
	private bool hasHitBoss;
	
	/// <summary>
	/// Indexed by weaponLevelInInt: level 0 electrifies for 0.5 s, level 1 for 0.8 s. Higher levels
	/// would need more entries.
	/// </summary>
	public float[] electrifiedTime={0.5f, 0.8f};
	
	protected override void Start()
	{	
		// The effect keeps this weapon's x and z but sits at the floor's height. When the flag is
		// set, it is moved to z = -0.7 in front of the boss.
		Vector3 psPosition = theTransform.position;
		psPosition.y = PlayScene.instance.getStageFloorY();
		if (explosionPSInFrontOfBoss)
		{
			psPosition.z = -0.7f;
		}
		
		base.Start();
		
		PlayScene.instance.InstantiateManagedGO(lightningPS, psPosition, Quaternion.identity);
		
		//shake camera
		PlayScene.instance.mainCameraScript.shakeCamera(0.115f, 0.015f);
	}
	
	public void OnTriggerEnter(Collider iCollider)
	{
		print("TriggerEnter");
		GameObject explosionPrefab=null;
		
		
		// A boss hit neither explodes nor destroys the weapon, so the strike keeps falling until
		// it meets the floor.
		if (iCollider.gameObject.tag==GHConst.TAG_BODY_PART && !hasHitBoss)
		{
			explosionPrefab=GetExplosionPrefabOnBoss();
			SoundManager.instance.PlaySound(collideBossSounds, gameObject.transform.position);
		
			SendBossDamage(iCollider);
			PlayScene.instance.GetBoss().PlayElectrifiedAction(electrifiedTime[weaponLevelInInt]);
			hasHitBoss=true;
		}
		else if (iCollider.gameObject.name=="Floor") {
			explosionPrefab=GetExplosionPrefabOnWall();
			SoundManager.instance.PlaySound(collideWallSounds, gameObject.transform.position);
			
			DoExplosion(explosionPrefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, gameObject.transform.position);
			
			if (remainPrefabs.Length>0)
			{
				CreateRemains(iCollider.gameObject, iCollider.transform.position, remainPrefabs[0]);
			}
			
			DestroyWeapon();
		}
		
		
	}
	
	/// <summary>
	/// Only the visual effect is moved in front of the boss. The sound and force still use the
	/// original position.
	/// </summary>
	protected override void DoExplosion(GameObject iExplosionPrefab, float iForce, float iTorque, float iRadius, float iUpwardMult, Vector3 iPosition)
	{
		Vector3 explosionPosition=iPosition;
		if (explosionPSInFrontOfBoss)
		{
			explosionPosition.z=-0.7f;
		}
		
		if (iExplosionPrefab!=null)
		{
			  PlayScene.instance.InstantiateManagedGO(iExplosionPrefab, explosionPosition, Quaternion.identity);
		}
		
		SoundManager.instance.PlaySound(explosionSounds, iPosition);
		AddForceAndTorqueLightning(iForce, iTorque, iRadius, iUpwardMult, iPosition);
	}
	
	protected void AddForceAndTorqueLightning(float iForce, float iTorque, float iRadius, float iUpwardMult, Vector3 iPosition)
	{
		// If both force and torque are 0.1 or less, nothing is pushed and nothing is detonated.
		if (iForce>0.1f || iTorque>0.1f)
		{
			Collider[] colliders=Physics.OverlapSphere(iPosition, iRadius);
			foreach (Collider collider in colliders)
			{
				// Skips this weapon's own collider, which OverlapSphere also returns.
				if (collider==null || collider==this.collider)
				{
					continue;
				}
				if (canDetonateOtherObject)
				{
					DetonateObject(collider.gameObject);
				}
				if (collider.rigidbody!=null)
				{
					// Torque acts only around the z axis, which spins bodies in the play plane.
					collider.rigidbody.AddTorque(0, 0, iTorque);
					collider.rigidbody.AddExplosionForce(iForce, iPosition, iRadius, iUpwardMult);
				}
			}
		}
	}
}
