/*
 * Runs a hamster that wanders the stage, idles, growls at the boss, and attacks only while it is
 * being dragged. The drag delegate hooked up in Awake toggles the attack state: it swaps between
 * the attack and proximity colliders and keeps a static count of held hamsters. OnTriggerStay uses
 * that count to split damage between them. Timed Invoke calls link walking, idling, growling and
 * cooldowns, so animation and movement change through these callbacks rather than every frame.
 * After hamsterLifetime, or on contact with a gun projectile, the hamster jumps away and is
 * destroyed two seconds later.
 */
using UnityEngine;
using System.Collections;

public class HamsterWeaponScript : LWFWeaponScript {
	protected BossScript boss;
	protected int direction = 1;
	protected bool isMoving;
	protected bool canAttack;
	protected bool canChangeDirection = true;
	protected StageScript stage;
	protected Transform bossBody;
	public ParticleSystem hamsterAttackPS;
	protected float maxWalkSpeed = 0.5f;
	protected float attackCooldown = 0.3f;
	protected bool canGrowl = true;
	protected float growlTime = 0.8f;
	protected float growlCooldown = 6f;
	public AudioClip growlSound;
	protected AudioSource growlSoundAS;
	public GameObject attackCollider;
	public GameObject proximityCollider;
	public DraggableObject dragScript;
	public Collider dragCollider;
	protected float hamsterLifetime = 60f;
	protected bool wasCloseToBoss;
	public GameObject poopPrefab;
	protected bool makingPoop = false;
	/*
	 * 
	 * 
	 *      Initialization
	 * 
	 * 
	 * */
	
	protected static int hamstersDragged = 0;
	/// <summary>
	/// The count is static, so it is shared by every hamster. It goes up and down in
	/// DraggingObjectHandler, once for each hamster that is being dragged (canAttack).
	/// </summary>
	protected override void Awake() {
		base.Awake();
		
		// Each missing reference is logged and leads to DestroyWeapon, but Awake still runs to the
		// end, which is why the colliders are null-checked again below.
		if(lwfScript == null) {
			Debug.LogError("lwfScript doesn't exist!");
			DestroyWeapon();
		}
		if(attackCollider == null) {
			Debug.LogError("attack collider doesn't exist!");
			DestroyWeapon();
		}
		if(proximityCollider == null) {
			Debug.LogError("proximity collider doesn't exist!");
			DestroyWeapon();
		}
		
		
		
		// The hamster starts out not attacking, so only the proximity trigger is live for sensing
		// the boss.
		if(attackCollider != null) {
			attackCollider.SetActive(false);
		}
		if(proximityCollider != null) {
			proximityCollider.SetActive(true);
		}
		
		if(hamsterAttackPS != null) {
			hamsterAttackPS.enableEmission = false;
		}
		if(dragScript != null) {
			dragScript.draggingObjectDelegate += DraggingObjectHandler;
		}
	}
	
	protected override void Start() {
		theTransform.rotation = Quaternion.identity;
		
		SetColliderActive(true);
		
		PlayWalkingAnimation();
		
		// Invoke can only call a parameterless method by name, so the lifetime timer goes through
		// CallJumpOffScreen rather than JumpOffScreen(bool).
		Invoke("CallJumpOffScreen", hamsterLifetime);
	}
	
	public void CallJumpOffScreen() {
		this.JumpOffScreen(false);
	}
	
	public void JumpOffScreen(bool fromGunShot) {
		// Ending the drag here also takes this hamster off the shared dragged count if it was
		// attacking.
		thisCollider.enabled = false;
		DraggingObjectHandler(false);
		if(fromGunShot) {
			// makingPoop stops repeated gun contacts in OnTriggerStay from giving the objective,
			// the launch and the poops more than once.
			if(!this.makingPoop) {
				ObjectiveModel.instance.AddToObjective(ObjectiveID.ObjTrivia11, 1);
				this.rigidbody.AddForce(new Vector3(direction * 20, 250, 0), ForceMode.VelocityChange);
				if(poopPrefab != null) StartCoroutine(this.CreatePoops(5));
				this.makingPoop = true;
				SoundManager.instance.PlaySound(this.growlSound,this.gameObject);
				this.lwfScript.PlayAnimation(WeaponLWFSprite.Animations.Anim2, true);
			}
		} else {
			this.rigidbody.AddForce(new Vector3(direction * 20, 200, 0), ForceMode.VelocityChange);
		}
		this.Invoke("DestroyWeapon", 2);
		// Removing the drag collider and drag script means the hamster can no longer be picked up
		// while it leaves.
		if(dragCollider != null)
			Destroy(dragCollider.gameObject);
		Destroy(dragScript);
	}
	
	
	protected IEnumerator CreatePoops(int numToCreate) {
		for(int i=0; i<numToCreate; i++) {
			// Vector3.left times direction places each poop behind the hamster. For direction 1 at
			// x = 2, it appears at x = 1.75, slightly further along z. Five poops at 0.1 s spacing
			// finish well within the two seconds before DestroyWeapon.
			PlayScene.instance.InstantiateManagedGO(poopPrefab, this.transform.position + (Vector3.forward * 0.1f) + (Vector3.left * this.direction * 0.25f), Quaternion.identity);
			this.lwfScript.PlayAnimation(WeaponLWFSprite.Animations.Anim2, true);
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	
	/*
	 * 
	 * 
	 *      MonoBehaviour methods
	 * 
	 * 
	 * */
	
	protected override void Update() {
		base.Update();
		
		if(isMoving) {
			// The push is scaled by Time.deltaTime. At 60 fps it adds about 16.7 per frame, far
			// above maxWalkSpeed, so in practice the cap below sets the walking speed.
			rigidbody.AddForce(Vector3.right * 1000f * direction * Time.deltaTime, ForceMode.VelocityChange);
			Vector3 vel = rigidbody.velocity;
			// This caps x at maxWalkSpeed and leaves the vertical speed as it is: vel (3, 4, 0)
			// gives x = 0.5.
			if(Mathf.Abs(vel.x) > maxWalkSpeed) {
				Vector3 capped = vel;
				capped.x = Mathf.Sign(vel.x) * maxWalkSpeed;
				vel = capped;
			}
			rigidbody.velocity = vel;
		}
		
		// The looped growl sound is kept only while the growl animation (Anim2) plays.
		if(this.lwfScript.currentAnimation != WeaponLWFSprite.Animations.Anim2 && this.growlSoundAS != null) {
			Destroy(this.growlSoundAS);
		}
	}
	
	/// <summary>
	/// Left empty so the base trigger handling is skipped; contact is handled in OnTriggerStay
	/// instead.
	/// </summary>
	protected override void OnTriggerEnter(Collider collider) {
		
	}
	
	protected void OnTriggerStay(Collider collider) {
		if(collider.GetComponent<GunWeaponScript>() != null) {
			JumpOffScreen(true);
		}
		
		if(collider.tag != GHConst.TAG_BODY_PART) return;
		
		// While dragged, alreadyHit plus ResetAlreadyHit limit damage to one hit per
		// attackCooldown (0.3 s) for as long as the hamster stays in contact.
		if(canAttack) {
			if(!alreadyHit) {
				alreadyHit = true;
				// A copy clamped to 1..3, which also keeps the division below off zero.
				int dragged = hamstersDragged;
				if(dragged <= 0) dragged = 1;
				else if(dragged > 3) dragged = 3;
				// Worked values: one dragged hamster gives 1, two give 0.5 + 0.05 = 0.55 each, and
				// three or more give about 0.433 each.
				float multMult = 1f/dragged + (dragged - 1)*0.05f; // multiplier to multiply the multipliers so one hamster gets 100% damage and less if more hamsters get dragged
				SendBossDamage(collider, multMult, multMult, true);
				DoExplosion(null, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, collider.transform.position);
				if(collider.rigidbody != null) {
					// Knocks the hit body part along the hamster's walking direction.
					collider.rigidbody.AddForce(Vector3.right * direction * explosionForce, ForceMode.VelocityChange);
				}
				SoundManager.instance.PlaySound(collideBossSounds, collider.transform.position);
				
				Invoke("ResetAlreadyHit", attackCooldown);
			}
		} else if(canGrowl) {
			
			if(lwfScript.currentAnimation == WeaponLWFSprite.Animations.Anim0 || lwfScript.currentAnimation == WeaponLWFSprite.Animations.Anim1) {
				lwfScript.PlayAnimation(WeaponLWFSprite.Animations.Anim2, true);
				isMoving = false;
				wasCloseToBoss = true;
				
				CancelInvoke("DisableGrowling");
				CancelInvoke("EnableGrowling");
				
				// The growl lasts growlTime (0.8 s), and growling becomes possible again 6.8 s
				// after it started. The earlier CancelInvoke calls stop older timers from cutting
				// this cycle short.
				Invoke("DisableGrowling", growlTime);
				Invoke("EnableGrowling", growlTime + growlCooldown);
				
				if(growlSoundAS == null) {
					growlSoundAS = SoundManager.instance.PlaySound(growlSound, gameObject);
					if(growlSoundAS != null) {
						growlSoundAS.loop = true;
					}
				}
			}
			
			// Turning to face the boss keeps the convention localScale.x = -direction. Because
			// wasCloseToBoss is set, the next PlayWalkingAnimation reverses direction, so the
			// hamster walks away after growling.
			if(bossBody == null) {
				bossBody = PlayScene.instance.GetBossBodyTransform();
			}
			if(bossBody != null) {
				float dist = bossBody.position.x - theTransform.position.x;
				if(dist > 0 && direction == -1) {
					direction *= -1;
					theTransform.localScale = new Vector3(-1, 1, 1);
				} else if(dist < 0 && direction == 1) {
					direction *= -1;
					theTransform.localScale = Vector3.one;
				}
			}
			
			// Staying in contact cancels a ResetAfterGrowl that an earlier OnTriggerExit
			// scheduled.
			CancelInvoke("ResetAfterGrowl");
		}
		
	}
	
	protected void EnableGrowling() {
		canGrowl = true;
	}
	
	protected void DisableGrowling() {
		canGrowl = false;
		// Anim3 is the dragged attack animation, so ending a growl does not interrupt an attack.
		if(lwfScript.currentAnimation != WeaponLWFSprite.Animations.Anim3) {
			PlayWalkingAnimation();
		}
	}
	
	protected void OnTriggerExit(Collider collider) {
		if(collider.tag == GHConst.TAG_BODY_PART && !canAttack) {
			CancelInvoke("ResetAfterGrowl");
			// One second after an undragged hamster leaves a body part, it goes back to walking if
			// it is still growling.
			Invoke("ResetAfterGrowl", 1);
		}
	}
	
	protected void ResetAfterGrowl() {
		if(lwfScript.currentAnimation == WeaponLWFSprite.Animations.Anim2) {
			PlayWalkingAnimation();
		}
	}
	
	protected void ResetAlreadyHit() {
		alreadyHit = false;
	}
	
	protected override void OnCollisionEnter(Collision iCollision) {
		
	}
	
	protected void OnCollisionStay(Collision iCollision) {
		if(iCollision.gameObject.tag == GHConst.TAG_WALL) {
			// Direction changes only while walking (Anim0), with a one-second lockout so that
			// staying against the wall does not flip the hamster repeatedly. Wall-tagged objects
			// other than the stage's two side walls are ignored.
			if(canChangeDirection && lwfScript.currentAnimation == WeaponLWFSprite.Animations.Anim0) {
				if(stage == null) {
					stage = PlayScene.instance.GetCurrentStage();
				}
				if(iCollision.gameObject == stage.leftWall || iCollision.gameObject == stage.rightWall) {
					if(iCollision.gameObject == stage.leftWall) {
						direction = 1;
					} else {
						direction = -1;
					}
					
					canChangeDirection = false;
					theTransform.localScale = new Vector3(-direction, 1, 1);
						
					Invoke("ResetCanChangeDirection", 1);
				}
			}
		}
	}
	
	protected void ResetCanChangeDirection() {
		canChangeDirection = true;
	}
	
	protected void DraggingObjectHandler(bool iIsBeingDragged) {
		if(iIsBeingDragged) {
			// The count changes only when canAttack actually flips, so repeated true or false
			// calls cannot count the same hamster twice.
			if(!canAttack) hamstersDragged++;
			
			attackCollider.SetActive(true);
			proximityCollider.SetActive(false);
			isMoving = false;
			canAttack = true;
			lwfScript.PlayAnimation(WeaponLWFSprite.Animations.Anim3, true);
			// The attack sound plays at once and then every attackCooldown until the drag ends.
			InvokeRepeating("PlayAttackSound", 0, attackCooldown);
			
			if(hamsterAttackPS != null) {
				hamsterAttackPS.enableEmission = true;
			}
			
		} else {
			if(canAttack) hamstersDragged--;
			
			attackCollider.SetActive(false);
			proximityCollider.SetActive(true);
			canAttack = false;
			PlayWalkingAnimation();
			CancelInvoke("PlayAttackSound");
			
			if(hamsterAttackPS != null) {
				hamsterAttackPS.enableEmission = false;
			}
		}
	}
	
	/// <summary>
	/// A hamster destroyed while held (replaced by a newer one, say) is counted off as well.
	/// </summary>
	protected void OnDestroy() {
		if(canAttack) hamstersDragged--;
	}
	
	protected void PlayAttackSound() {
		SoundManager.instance.PlaySound(creationSounds, gameObject);
	}
	
	protected override void WeaponActiveHandler(bool isActive) {
		attackCollider.SetActive(isActive);
	}
	
	protected override void AnimationCompleteHandler(int startFrame, int endFrame) {
		// Any finished animation, such as the non-looping idle (Anim1), hands control back to
		// walking.
		PlayWalkingAnimation();
	}
	
	protected void PlayWalkingAnimation() {
		
		lwfScript.PlayAnimation(WeaponLWFSprite.Animations.Anim0, true);
		
		if(wasCloseToBoss) {
			direction *= -1;
		} else {
			// Random.Range(0, 2) returns 0 or 1, so direction becomes 1 or -1 with equal chance.
			direction = 1 - UnityEngine.Random.Range(0, 2) * 2;
		}
		wasCloseToBoss = false;
		
		theTransform.localScale = new Vector3(-direction, 1, 1);
		isMoving = true;
		CancelInvoke("PlayIdleAnimation");
		// The idle is rescheduled on every walk start, and PlayIdleAnimation only acts if the
		// hamster is still walking when it fires.
		Invoke("PlayIdleAnimation", UnityEngine.Random.Range(1f, 3f));
	}
	
	protected void PlayIdleAnimation() {
		if(lwfScript.currentAnimation == WeaponLWFSprite.Animations.Anim0) {
			lwfScript.PlayAnimation(WeaponLWFSprite.Animations.Anim1, false);
			isMoving = false;
		}
	}
}
