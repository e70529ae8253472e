/*
 * Drives a fired projectile. On its first collision it picks a boss or wall explosion and sound,
 * damages the boss if a body part was hit, and may spawn a remains prefab. In R-rated mode, every
 * hit on a body part can also add a bullet hole and sever a limb. A trail created in Start follows
 * the projectile until DestroyWeapon detaches it.
 */
using UnityEngine;

public class GunWeaponScript : WeaponScript {
	public bool destroyOnCollision = false;
	public bool bloodOnCamera = false;
	public GameObject trailPS;
	protected GameObject trailPSGO;
	protected Rigidbody thePhysics;
	public bool bulletHoles = true;
	public float bulletChance = 0.3f;
	/// <summary>
	/// Indexed by weaponLevelInInt when rolling a sever, so it needs one entry for each weapon
	/// level; the default array has two.
	/// </summary>
	public float[] chanceToSeverLimbsOnHit = new float[2];
	
	protected override void Start() {
		base.Start();
		thePhysics = rigidbody;
		
		if (trailPS != null) {
			// The trail is spawned at the projectile's position and then parented to it, so it
			// moves with the shot.
			trailPSGO = Instantiate(trailPS, theTransform.position, theTransform.localRotation) as GameObject;
			if(trailPSGO != null)
				trailPSGO.transform.parent = theTransform;
		}
		
		
	}
	
	protected override void OnCollisionEnter(Collision iCollision) {
		
		
		// hasCollided is only set after this block, so the explosion, sound, damage and remains
		// happen once per projectile, while the R-rated part below runs on every hit.
		if(!hasCollided) {
			GameObject explosionPrefab = null;
			
			if(iCollision.gameObject.tag == GHConst.TAG_BODY_PART) {
				
				explosionPrefab = GetExplosionPrefabOnBoss();
				SoundManager.instance.PlaySound(collideBossSounds, iCollision.transform.position, 0.35f);
				SendBossDamage(iCollision);
				
			} else if (iCollision.gameObject.tag == GHConst.TAG_WALL || doWallExplosionOnOthers) {
				explosionPrefab = GetExplosionPrefabOnWall();
				SoundManager.instance.PlaySound(collideWallSounds, iCollision.transform.position, 0.35f);
			} else {
				explosionPrefab = GetExplosionPrefabOnWall();
				SoundManager.instance.PlaySound(collideWallSounds, iCollision.transform.position, 0.35f);
			}
			
			
			DoExplosion(explosionPrefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, theTransform.position);
			
			// With integer arguments, Random.Range excludes its upper bound, so every remains
			// prefab is equally likely.
			if(remainPrefabs.Length > 0)
				CreateRemains(iCollision.gameObject, iCollision.transform.position, remainPrefabs[UnityEngine.Random.Range(0, remainPrefabs.Length)]);
			
		}
		
		hasCollided = true;
		
		if(GameModel.IsRatedR() && iCollision.gameObject.tag == GHConst.TAG_BODY_PART) {
			BossScript boss = PlayScene.instance.GetCurrentBoss();
			if(GameModel.IsRatedR() && boss != null && !boss.IsBossDead() && bulletHoles && UnityEngine.Random.value < bulletChance) {
				boss.addBulletHole(iCollision.gameObject);
			}
			
			// If not the head      and      randVal < chance of severing our current weapon
			if(!iCollision.gameObject.name.Contains("head") && UnityEngine.Random.value < this.chanceToSeverLimbsOnHit[this.weaponLevelInInt]) {
				// If the object we hit is generic body, choose a random limb to sever
				if(iCollision.gameObject.name.Contains("body")) {
					// decide which limb to sever
					float randVal = UnityEngine.Random.value;
					// LeftFoot is the default and covers randVal from 0.75 up. For example, 0.6
					// fails the first two tests and selects RightHand, so each limb gets a quarter
					// of the range.
					BodyPartType severedLimb = BodyPartType.LeftFoot;
					if(randVal < 0.25f) {
						severedLimb = BodyPartType.LeftHand;
					}
					else if(randVal < 0.5f) {
						severedLimb = BodyPartType.RightFoot;
					}
					else if(randVal < 0.75f) {
						severedLimb = BodyPartType.RightHand;
					}
					// Sever the limb
					boss.SeverBossLimb(severedLimb);					
				}
				// Else the object we collided with is already a valid sever-able body part
				else {
					boss.SeverBossLimb(iCollision.gameObject);
				}
			}

		}
		
		if(destroyOnCollision) {
			DestroyWeapon();
		}
	}
	
	
	public override void DestroyWeapon() {
		// The trail is unparented before base.DestroyWeapon runs, so it is no longer part of the
		// weapon's hierarchy.
		if(trailPSGO != null)
			trailPSGO.transform.parent = null;
		
		base.DestroyWeapon();
	}
}
