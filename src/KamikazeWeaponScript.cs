/*
 * Drives a thrown weapon that explodes when it strikes the boss or, after a short delay, a wall.
 * The boss path explodes on the first body-part trigger. The wall path needs a wall trigger to
 * start a timer, then a later wall trigger to explode. Each explosion stops the looping hamster
 * sound that sendHamster started, shakes the camera and destroys the weapon.
 */
using UnityEngine;
using System.Collections;

public class KamikazeWeaponScript : WeaponScript
{
	/// <summary>
	/// Seconds after the first wall contact before a wall trigger can make it explode.
	/// </summary>
	private const float WALL_COLLIDE_TIMER=0.2f;
	public GameObject hamster;
	public AudioClip hamsterSound;
	protected AudioSource hamsterSoundSource;
	private bool hasHitBoss;
	private bool hasHitWall;
	private bool collideOnWall;
	private bool timerStarted;
	
	/// <summary>
	/// Shows the hamster object and keeps the returned AudioSource, so OnTriggerEnter can stop that
	/// sound later.
	/// </summary>
	public virtual void sendHamster()
	{
		if (hamster!=null)
		{
			hamster.SetActive(true);
			hamsterSoundSource=SoundManager.instance.PlaySound(hamsterSound, gameObject.transform.position);
		}
	}
	
	public void OnTriggerEnter(Collider iCollider)
	{
		GameObject explosionPrefab=null;
		bool doExplosion=false;
		
		
		if (iCollider.gameObject.tag==GHConst.TAG_BODY_PART && !hasHitBoss)
		{
			explosionPrefab=GetExplosionPrefabOnBoss();
			SoundManager.instance.PlaySound(collideBossSounds, gameObject.transform.position);
			
			SendBossDamage(iCollider);
			
			doExplosion=true;
			
			hasHitBoss=true;
		}
		else if (iCollider.gameObject.tag==GHConst.TAG_WALL && !hasHitWall)
		{
			// The first wall trigger only starts the timer and never explodes, because
			// collideOnWall is still false at that point.
			if (!collideOnWall)
			{
				if (!timerStarted)
				{
					timerStarted=true;
					StartCoroutine(StartWallCollideTimer());
				}
			}
			
			// Becomes true only for wall triggers that arrive at least 0.2 s after the first one.
			if (collideOnWall)
			{
				explosionPrefab=GetExplosionPrefabOnWall();
				SoundManager.instance.PlaySound(collideWallSounds, gameObject.transform.position);
				
				doExplosion=true;
				
				hasHitWall=true;
			}
		}
		
		if (doExplosion)
		{
			DoExplosion(explosionPrefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, gameObject.transform.position);
			
			if (remainPrefabs.Length>0)
			{
				CreateRemains(iCollider.gameObject, iCollider.transform.position, remainPrefabs[0]);
			}
			
			if (hamsterSoundSource!=null)
			{
				hamsterSoundSource.Stop();
			}
			
			PlayScene.instance.mainCameraScript.shakeCamera(0.115f, 0.015f);

			DestroyWeapon();
		}
	}
	
	/// <summary>
	/// timerStarted stops a second coroutine from starting while this one waits.
	/// </summary>
	protected IEnumerator StartWallCollideTimer()
	{
		yield return new WaitForSeconds(WALL_COLLIDE_TIMER);
		collideOnWall=true;
	}
}
