/*
 * Runs a held slapping hand. Each StartWeapon call plays one slap animation, and normal slaps that
 * connect raise slapCounter. Once the counter reaches slapsToFinish for the weapon level (10 at
 * level 0, 8 at level 1), the next start picks a random finishing move. Finishers hit with four
 * times the damage and coins, plus a stronger push and a higher chance to knock out a tooth. A
 * slap whose animation ends without a hit resets the counter. WeaponActiveHandler alternates the
 * hand's depth, fires the gun finisher and handles the floor pound, and MoveWeapon and rotation
 * stay frozen after a pound.
 */
using UnityEngine;

public class HandSlapWeaponScript : HeldLWFWeaponScript {
	public AudioClip finishingSound;
	public AudioClip gunshotSound;
	public AudioClip poundSound;
	public GameObject bigHitPS;
	public GameObject ToothPrefab;
	public GameObject poundCollider;
	
	protected int slapCounter;
	protected int[] slapsToFinish = new int[2]{10, 8};
	protected bool didLastSlapHit;

	protected float chanceToGetTooth = 0.05f;
	protected WeaponLWFSprite.Animations lastAnimation = WeaponLWFSprite.Animations.None;
	
	protected override void Awake() {
		base.Awake();
		
		if(lwfScript == null) {
			Debug.LogError("lwfScript doesn't exist!");
			DestroyWeapon();
		}
		
		if( poundCollider != null) {
			poundCollider.SetActive(false);
		}
	}
	
	public override void StartWeapon() {
		isStoppingAnimation = false;
		// After a pound (Anim5) the hand has placed itself on the floor, so it is not re-aimed at
		// the boss.
		if(lastAnimation != WeaponLWFSprite.Animations.Anim5) {
			RotateWeaponTowardsBoss();
		}
		
		// A call made while the weapon is already active starts no new slap.
		if(!isWeaponActive) {
			isWeaponActive = true;
			didLastSlapHit = false;
			
			WeaponLWFSprite.Animations animation = WeaponLWFSprite.Animations.Anim0;
			if(slapCounter >= slapsToFinish[weaponLevelInInt]) {
				slapCounter = 0;
				
				// At level 0, rand below 0.5 gives Anim2 and the rest gives Anim6; at level 1 the
				// four quarters give Anim2, Anim3, Anim5 and Anim6. For example, 0.6 at level 0
				// selects Anim6.
				float rand = UnityEngine.Random.value;
				if(rand < 0.25f) {
					animation = WeaponLWFSprite.Animations.Anim2;
					weaponInFrontOfBoss = false;
				} else if(rand < 0.5f) {
					if(weaponLevelInInt == 1) {
						animation = WeaponLWFSprite.Animations.Anim3;
						weaponInFrontOfBoss = true;
					} else {
						animation = WeaponLWFSprite.Animations.Anim2;
						weaponInFrontOfBoss = false;
					}
				} else if(rand < 0.75f) {
					if(weaponLevelInInt == 1) {
						animation = WeaponLWFSprite.Animations.Anim5;
						weaponInFrontOfBoss = false;
						SetColliderActive(false);
						// Casts thisCollider to BoxCollider, so it must be one or the cast throws.
						// The hand is dropped to the stage floor below the collider's centre and
						// turned 90 degrees, mirrored by its x scale.
						Vector3 fingerPos = theTransform.TransformPoint(((BoxCollider)thisCollider).center);
						fingerPos.y = PlayScene.instance.getStageFloorY();
						theTransform.position = fingerPos;
						theTransform.rotation = Quaternion.Euler(0,0,-90 * theTransform.localScale.x);

						if( poundCollider != null) {
							// The pound collider starts three units above the hand and is moved
							// three units to the right over 0.7 s.
							poundCollider.transform.position = theTransform.position + (Vector3.up * 3);
							poundCollider.SetActive(true);
							GHTool.MoveBy(poundCollider, Vector3.right * 3, 0.7f);
						}
					} else {
						animation = WeaponLWFSprite.Animations.Anim6;
						weaponInFrontOfBoss = false;
					}
				} else {
					animation = WeaponLWFSprite.Animations.Anim6;
					weaponInFrontOfBoss = false;
				}
			} else if(lastAnimation == WeaponLWFSprite.Animations.None) {
				// Only the very first slap of this weapon uses Anim1.
				animation = WeaponLWFSprite.Animations.Anim1;
				weaponInFrontOfBoss = true;
			} else {
				animation = WeaponLWFSprite.Animations.Anim0;
				weaponInFrontOfBoss = false;
			}
			
			// The weaponInFrontOfBoss value chosen above is flipped again whenever
			// WeaponActiveHandler receives isActive true.
			lastAnimation = animation;
			lwfScript.PlayAnimation(animation, false);
			SoundManager.instance.PlaySound(creationSounds, gameObject);
		}
	}
	
	protected override void OnTriggerEnter(Collider collider) {
		if(alreadyHit) {
			return;
		}
		
		if(collider.gameObject.tag == GHConst.TAG_BODY_PART) {
			alreadyHit = true;
			didLastSlapHit = true;
			GameObject explosionPrefab = null;
			
			
			float multiplier = 1;
			if(lwfScript.currentAnimation == WeaponLWFSprite.Animations.Anim2 ) {
				multiplier = 4;
				SoundManager.instance.PlaySound(finishingSound, collider.gameObject);
				explosionPrefab = bigHitPS;
				PlayScene.instance.GetBoss().PlayDizzyAction();
				ObjectiveModel.instance.AddToObjective(ObjectiveID.ObjTrivia17, 1);
			} else if(lwfScript.currentAnimation == WeaponLWFSprite.Animations.Anim3) {
				multiplier = 4;
				SoundManager.instance.PlaySound(finishingSound, collider.gameObject);
				explosionPrefab = bigHitPS;
				PlayScene.instance.GetBoss().PlaySurpriseAction();
			} else if(lwfScript.currentAnimation == WeaponLWFSprite.Animations.Anim5) {
				multiplier = 4;
				SoundManager.instance.PlaySound(finishingSound, collider.gameObject);
				explosionPrefab = bigHitPS;
				PlayScene.instance.GetBoss().PlayDizzyAction();
			} else if(lwfScript.currentAnimation == WeaponLWFSprite.Animations.Anim6) {
				multiplier = 4;
				SoundManager.instance.PlaySound(finishingSound, collider.gameObject);
				explosionPrefab = bigHitPS;
				PlayScene.instance.GetBoss().PlayBossCryAction();
				ObjectiveModel.instance.AddToObjective(ObjectiveID.ObjTrivia18, 1);
			} else {
				SoundManager.instance.PlaySound(collideBossSounds, collider.gameObject);
				explosionPrefab = GetExplosionPrefabOnBoss();
				// Only normal slaps that connect move toward a finisher.
				slapCounter++;
			}
			float previousBossDamage = damage[weaponLevelInInt];
			float previousMoneyValue = coinsPerHit[weaponLevelInInt];
			// The damage and coin entries for the current level are scaled only around
			// SendBossDamage and DoExplosion, then restored. For example, a damage of 5 becomes 20
			// for a finisher and then returns to 5. Restoring them earlier would drop the bonus.
			damage[weaponLevelInInt] *= multiplier;
			coinsPerHit[weaponLevelInInt] *= multiplier;
			SendBossDamage(collider);
			DoExplosion(explosionPrefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, collider.transform.position);
			damage[weaponLevelInInt] = previousBossDamage;
			coinsPerHit[weaponLevelInInt] = previousMoneyValue;
			Vector3 pushForce = (collider.transform.position - transform.position).normalized;
			pushForce *= explosionForce * multiplier;
			if(collider.rigidbody != null) {
				collider.rigidbody.AddForce(pushForce, ForceMode.VelocityChange);
			}
			
			// The chance is 0.05 for a normal slap and 0.2 for a finisher. boss is the field
			// filled in by RotateWeaponTowardsBoss, so no teeth drop until that has run.
			if(GameModel.isRatedR && boss != null && !boss.IsBossDead() && ToothPrefab != null && UnityEngine.Random.value < this.chanceToGetTooth*multiplier) {
				boss.PlayOuchAction();
				GameObject theTooth = PlayScene.instance.InstantiateManagedGO(ToothPrefab, PlayScene.instance.GetBossHeadTransform ().position, Quaternion.identity);
				if(theTooth != null) theTooth.rigidbody.AddForce(pushForce, ForceMode.VelocityChange);
				
			}
			
		}
	}
	
	public override void MoveWeapon(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, float iLerpShare) {
		// lastAnimation stays Anim5 until the next StartWeapon, so the hand stays fixed at the
		// pound position until then.
		if(lastAnimation == WeaponLWFSprite.Animations.Anim5) {
			return;
		}
		base.MoveWeapon(iTouchedGO, iBeganPos, iEndedPos, iLerpShare);
		
		RotateWeaponTowardsBoss();
	}
	
	protected void RotateWeaponTowardsBoss() {
		if(boss == null) {
			boss = PlayScene.instance.GetBoss();
		}
		
		if(boss != null) {
			// The hand points away from the boss's head. Zeroing the x and y quaternion components
			// leaves only the turn about z, and the scale mirrors the sprite when that angle
			// passes 180 degrees.
			Vector3 direction = theTransform.position - boss.head.transform.position;
			Quaternion rot = Quaternion.LookRotation(direction, Vector3.forward);
			rot.x = 0;
			rot.y = 0;
			theTransform.rotation = rot;
			
			if(rot.eulerAngles.z > 180) {
				theTransform.localScale = Vector3.one;
			} else {
				theTransform.localScale = new Vector3(-1, 1, 1);
			}
		}
	}

	
	protected override void WeaponActiveHandler(bool isActive) {
		base.WeaponActiveHandler(isActive);
		
		// When the weapon first activates, everything toggles to on. Turning this boolean on and off alternates what will be in front of the boss and what will be behind
		if(isActive) {
			weaponInFrontOfBoss = !weaponInFrontOfBoss;
			Vector3 position = theTransform.position;
			position.z = weaponInFrontOfBoss ? -0.54f : -0.48f;
			theTransform.position = position;
		}
		// The weapon is active, and we used the gun
		if(isActive && lastAnimation == WeaponLWFSprite.Animations.Anim3) {
			// The gun finisher hits without any physical contact by passing the boss head's
			// collider to OnTriggerEnter directly, so the alreadyHit guard still applies.
			OnTriggerEnter(PlayScene.instance.GetBossHeadTransform().collider);
			SoundManager.instance.PlaySound(gunshotSound, gameObject);
		}
		// Pounding the floor
		if(lastAnimation == WeaponLWFSprite.Animations.Anim5) {
			if(isActive) {
				SoundManager.instance.PlaySound(poundSound, gameObject);
				PlayScene.instance.mainCameraScript.shakeCamera(0.2f, 0.025f);
			} else if( poundCollider != null){
				// When the pound goes inactive, its collider is turned off again.
				poundCollider.SetActive(false);
			}
		}
	}
	
	protected override void AnimationCompleteHandler(int startFrame, int endFrame) {
		// didLastSlapHit is cleared at each slap start, so a miss resets the count and a finisher
		// needs an unbroken run of hits.
		if(!didLastSlapHit) {
			slapCounter = 0;
		}
		base.AnimationCompleteHandler(startFrame, endFrame);
	}
}
