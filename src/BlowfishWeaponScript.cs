/*
 * Runs a thrown blowfish. When its spike strikes the boss head or body fast enough, it attaches
 * with a spring joint, inflates after a random delay and explodes. If still unattached after
 * endInflateTime, it inflates and floats upward. A gun hit then shrinks it and sends it homing
 * between the screen sides until it explodes, and hitting a wall near the screen top also sets it
 * off. A deflated, unattached fish near the floor flops at random. The flags inflated, attached,
 * endInflated, fishShot and floppable choose which of these paths Update and OnCollisionEnter
 * take.
 */
using UnityEngine;
using System.Collections;

public class BlowfishWeaponScript : MeleeWeaponScript {
	
	public float breakForce = Mathf.Infinity;
	
	protected float positionZOffset = -0.54f;
	
	protected bool attached = false;
	protected bool inflated = false;

	public float minInflateTime = 1f;
	public float maxInflateTime = 5f;
	public float puffingTime = 0.5f;
	public float endInflateTime = 10f;
	
	public AudioClip hitSound;
	
	public AudioClip[] InflateSound;
	public AudioClip[] DeflateSound;
	public AudioClip[] killFishSound;


	public float inflatedUpForceMin = 100;
	public float inflatedUpForceMax = 200;	
	protected float inflatedUpForce = 15;
	
	public float inflatedAttachForce = 10;
	
	public float flopCoolTime = 2;
	protected bool floppable = true;
	
	protected Vector3 eyeInitPosition = Vector3.zero;
    protected Vector3 eyePosition = Vector3.zero;
	public GameObject eye;
	public float eyemovement = 0.05f;
	protected float eyeRadius;

	public GameObject[] explosionPrefab = new GameObject[2];
	public string inflatedSprite = "BlowfishInflated";
	public string deflatedSprite = "BlowfishDeflated";

	public float deflateHeight =.54f;
	public float deflateRadius = 0.1f;
	public float inflateHeight = .66f;
	public float inflateRadius = 0.24f;

	tk2dSprite mySprite;
	CapsuleCollider fishCollider;
	
	public GameObject customizableObject;
	public bool fishCustomizable = true;
	protected tk2dSprite customSprite;

	private BossScript BS;

	public float shotFishForce;
	public float homingRotateSpeed;
	public float homingMaximumSpeed;
	public float shotFishExplodeTime = 1.8f;
	public float fishDeflateScale = 0.5f;
	
	public Vector3 homingPosition;
	public float MaxHomingDistance = 0.1f;
	
	protected bool endInflated = false;
	protected float screenHeight;
	protected float screenWidth;
	
	public AudioClip fishShotSound;
	protected bool fishShot = false;
	
	protected bool homingRight = false;
	
	/// <summary>
	/// Shared by every fish; it cycles 0 to 9 to stagger their depths.
	/// </summary>
	protected static int fishCount = 0;

	// Use this for initialization
	protected override void Start() {
		base.Start();
		BS = PlayScene.instance.GetBoss();

        mySprite = GetComponent<tk2dSprite>();

		fishCollider = gameObject.GetComponent<CapsuleCollider>();

		StartCoroutine(inflateFishEnd(endInflateTime));
		
		SphereCollider eyeCollider = eye.GetComponent<SphereCollider>();
		eyeRadius = eyeCollider.radius;
		eyeInitPosition = eye.transform.localPosition;
        eyePosition = eyeInitPosition;
		
		if(fishCustomizable && customizableObject != null){
			customSprite = customizableObject.GetComponent<tk2dSprite>();
		}
		
		screenHeight = PlayScene.instance.mainCamera.orthographicSize;
		screenWidth = screenHeight * PlayScene.instance.mainCamera.aspect;
		
		fishCount = (fishCount+1)% 10;
		Vector3 pos = theTransform.position;
		// The third fish spawned gets fishCount 3 and sits 0.0003 nearer than its spawn z, giving
		// ten distinct layers.
		positionZOffset = pos.z - 0.0001f * fishCount;
		pos.z = positionZOffset;
		gameObject.transform.position = pos;
	}
	
	// Update is called once per frame
	protected override void Update() {
		base.Update();
		
		if(inflated) {
			// inflatedUpForce is picked at random each time the fish inflates, so floating speed
			// varies per fish.
			gameObject.rigidbody.AddForce(Vector3.up * inflatedUpForce*Time.deltaTime , ForceMode.Acceleration);
			MoveEye();
		} else if (fishShot) {
			MoveShotFish();
		}
		
		if(attached) {
			// While attached, z is restored each frame so the joint cannot pull the fish off its
			// depth layer.
			Vector3 pos = theTransform.position;
			pos.z = positionZOffset;
			gameObject.transform.position = pos;
		} else if (floppable){
			FlopFish();
		}
	}
	
	
	protected override void OnCollisionEnter(Collision iCollision) {
		if(floppable){
			// Any collision pauses flopping for flopCoolTime.
			floppable = false;
		 	StartCoroutine(flopCoolDown());
		}
		
		if(endInflated){
			if(iCollision.gameObject.GetComponent<GunWeaponScript>() != null)
			{
				ObjectiveModel.instance.AddToObjective(ObjectiveID.ObjTrivia6, 1);
				
				GHTool.ScaleTo(gameObject, new Vector3(fishDeflateScale, fishDeflateScale, 1), shotFishExplodeTime);
				
				inflated = false;
				endInflated = false;
				fishShot = true;
				
				// Choosing homingRight here decides the first target's side: true sends it right
				// first, because resetHomingPosition flips the flag after each pick.
				if(Random.value >=0.5) {
					homingRight = true; 
				} 
				
					resetHomingPosition();
					
					SoundManager.instance.PlaySound(fishShotSound, transform.position);
					
					StartCoroutine(DoExplosion(shotFishExplodeTime));
			} else if(iCollision.gameObject.tag == GHConst.TAG_WALL){
				// A wall hit explodes the fish only within 1.5 × inflateRadius of screenHeight,
				// for example within 0.36 of it at the default 0.24.
				if(Mathf.Abs(screenHeight - theTransform.position.y) < inflateRadius*1.5){
					DoExplosion (iCollision.transform.position);
				}
			}
		} else if (!inflated && !fishShot) {
			// Deflated, unshot fish get the inherited melee handling first.
			base.OnCollisionEnter(iCollision);
			
			bool spikeHit = false;
			
			foreach(ContactPoint contact in iCollision.contacts) {
				if(contact.thisCollider.name == "spike") {
					 spikeHit = true;
				}
			}
			
			// A squared speed above 0.1 is needed for the hit effect and sound, and above 1 to
			// attach: at speed 0.5 (squared 0.25) the effect plays but the fish does not stick.
			float speedSquare = rigidbody.velocity.sqrMagnitude;
			
			if(spikeHit && 
				!attached && iCollision.gameObject.tag == GHConst.TAG_BODY_PART && speedSquare > 0.1f) {
				BossScript boss = PlayScene.instance.GetBoss();
				if(boss != null) {
					if(iCollision.gameObject == boss.head.gameObject || iCollision.gameObject == boss.body.gameObject) {
						if(GetExplosionPrefabOnBoss() != null) {
							PlayScene.instance.InstantiateManagedGO(GetExplosionPrefabOnBoss(), transform.position, transform.rotation);
						}
						
						if(hitSound != null) {
							SoundManager.instance.PlaySound(hitSound, transform.position);
						}
						
						if(!attached && speedSquare > 1f) {
							attached = true;
							SpringJoint spring = gameObject.AddComponent<SpringJoint>();
							if(spring != null) {
								// spring.transform is the fish's own transform, so this moves the
								// fish onto the boss part's position.
								spring.transform.position = iCollision.gameObject.transform.position;
								spring.connectedBody = iCollision.gameObject.rigidbody;
								spring.breakForce = breakForce;
								// Equal min and max distance leaves no slack range for the spring.
								spring.maxDistance = spring.minDistance;	
								spring.spring = 1000;
							}
							// With the defaults 1 and 5 and Random.value 0.5, it inflates after 3
							// s and explodes puffingTime later, at 3.5 s; one time in five it
							// inflates at once and explodes after 0.5 s.
							float inflateDelay = minInflateTime + (maxInflateTime-minInflateTime)*Random.value;
							float explosionDelay = puffingTime;
							if(Random.value < 0.2f) {
								inflateDelay = 0;
								explosionDelay = 0.5f;
							}
							StartCoroutine(inflateFish(inflateDelay));
							StartCoroutine(DoExplosion(inflateDelay + explosionDelay));
						}
					}
				}
			}
		}
	}
	
	protected virtual IEnumerator inflateFishEnd(float inflateTime) {
		yield return new WaitForSeconds(inflateTime);
		
		// Only an unattached fish takes this path, and endInflated then sends later collisions to
		// the gun and wall branch.
		if(!attached) {
			inflateFish();
			endInflated=true;
		}
	}
	
	protected virtual IEnumerator inflateFish(float inflateTime) {
		yield return new WaitForSeconds(inflateTime);

		inflateFish();
	}
	
	protected virtual IEnumerator deflateFish(float deflateTime) {
		yield return new WaitForSeconds(deflateTime);
		
		deflateFish();
	}
	
	protected virtual void inflateFish() {
		SoundManager.instance.PlaySound(InflateSound, transform.position);
		// The gradient overlay sprite is looked up by the same name plus "_gradient" and doubled
		// in scale so it matches the inflated body.
		int spriteId = mySprite.GetSpriteIdByName(inflatedSprite);
		mySprite.spriteId = spriteId;
		if(fishCustomizable && customSprite != null){
			spriteId = customSprite.GetSpriteIdByName(inflatedSprite+"_gradient");
		
			customSprite.spriteId = spriteId;
			SkinChangeHandler(weaponID, currentSkin);
			customizableObject.transform.localScale = new Vector3(2,2,1);
		}
		fishCollider.radius = inflateRadius;
		fishCollider.height = inflateHeight;
			
		inflated = true;
			
			// add lift force work out based on direction from boss
		if(attached && BS != null) {
			Vector3 direction = (transform.position - BS.transform.position).normalized;
			gameObject.rigidbody.AddForce( inflatedAttachForce*direction , ForceMode.Impulse);
		}
		eye.SetActive(true);
		inflatedUpForce = Random.Range(inflatedUpForceMin, inflatedUpForceMax);
	}

	protected virtual void deflateFish() {
		SoundManager.instance.PlaySound(DeflateSound, transform.position);
		int spriteId = mySprite.GetSpriteIdByName(deflatedSprite);
		mySprite.spriteId = spriteId;
		if(fishCustomizable && customSprite != null){
			spriteId = customSprite.GetSpriteIdByName(deflatedSprite+"_gradient");
		
			customSprite.spriteId = spriteId;
			SkinChangeHandler(weaponID, currentSkin);
			customizableObject.transform.localScale = new Vector3(1, 1, 1);
		}
		fishCollider.radius = deflateRadius;
		fishCollider.height = deflateHeight;
		
		inflated = false;
		
		eye.SetActive(false);
	}
	
	
	public IEnumerator DoExplosion(float explosionDelay) {
		
		yield return new WaitForSeconds(explosionDelay);
		
		DoExplosion(theTransform.position);
	}
	
	
	/// <summary>
	/// iPosition is ignored; the explosion always centers on the fish's current position.
	/// </summary>
	public override void DoExplosion(Vector3 iPosition) {
		
		DoExplosionWithDamage(explosionRadius, explosionForce, explosionUpwardMult, gameObject.transform.position);

	}
	
	public virtual void DoExplosionWithDamage(float iRadius, float iPower, float iUpwardMult, Vector3 iPosition) {
		Vector3 explosionPosition = iPosition;
		if(explosionPSInFrontOfBoss) {
			explosionPosition.z = -0.54f;
		}
		
		// Effect, sound, damage and force all need a prefab for the current level; without one the
		// fish is only destroyed.
		if(explosionPrefab[weaponLevelInInt] != null) {
			Instantiate(explosionPrefab[weaponLevelInInt], explosionPosition, Quaternion.identity);
			
			if(explosionSounds.Length > 0)
			{
				SoundManager.instance.PlaySound(killFishSound, transform.position);
			}
		
			// The check reads the explosionForce field, not iPower, so a force of 1 or less skips
			// damage and pushing.
			if(explosionForce > 1) {
				Collider[] objectsAffected = Physics.OverlapSphere(iPosition, iRadius);
				
				foreach(Collider hitCollider in objectsAffected) {
					// Skips colliders already destroyed, since Unity objects test false once
					// destroyed.
					if(!hitCollider) continue;
					
					BodyPart bodyPart = hitCollider.gameObject.GetComponent<BodyPart>();

					if(bodyPart != null) {
						if(bodyPart.bodyPartType == BodyPartType.BOSS) {
							SendBossDamage(bodyPart);
						}
					}
					
					if(hitCollider.rigidbody) {
						hitCollider.rigidbody.AddExplosionForce(iPower, iPosition, iRadius, iUpwardMult);
					}
					
					if(canDetonateOtherObject) {
						DetonateObject(hitCollider.gameObject);
					}
				}
			}
		}
		
		DestroyWeapon();
	}
	
	protected virtual void FlopFish() {

		float distanceFromFloor =Mathf.Abs( PlayScene.instance.getStageFloorY() - theTransform.position.y);
		
		// Each frame near the floor has a 10% chance to flop, after which flopCoolDown blocks
		// flopping for flopCoolTime.
		if(distanceFromFloor <= deflateRadius && Random.value < 0.1f) {
			
			GameObject explosionPS = null;
			explosionPS = explosionPSOnWallPrefab[weaponLevelInInt];
			
			DoExplosion(explosionPS, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, theTransform.position);			
			floppable = false;
			StartCoroutine(flopCoolDown());
			
		}
	}
	
	protected virtual IEnumerator flopCoolDown() {
		yield return new WaitForSeconds(flopCoolTime);
		floppable = true;
	}
	
	protected virtual void MoveEye() {
		if(inflated && eye != null) {
			Vector3 velocity = new Vector3(Random.value, Random.value, 0);
			
			if(Random.value >=0.5) {
				velocity.x *= -1;
			}
			if(Random.value >=0.5) {
				velocity.y *= -1;
			}
			
			// Each frame the eye moves eyemovement in a random direction and is clamped to a
			// square of half-width eyeRadius around its starting local position.
			velocity = velocity.normalized*eyemovement;
			
			eyePosition += velocity;
			
			if(eyePosition.x > eyeInitPosition.x + eyeRadius) {
				eyePosition.x = eyeInitPosition.x + eyeRadius;
			}
			
			if(eyePosition.x < eyeInitPosition.x - eyeRadius) {
				eyePosition.x = eyeInitPosition.x - eyeRadius;
			}
						
			if(eyePosition.y > eyeInitPosition.y + eyeRadius) {
				eyePosition.y = eyeInitPosition.y + eyeRadius;
			}
			
			if(eyePosition.y < eyeInitPosition.y - eyeRadius) {
				eyePosition.y = eyeInitPosition.y - eyeRadius;
			}
			
			eye.transform.localPosition = eyePosition;
		}
	}
	
	protected virtual void MoveShotFish() {
		// MaxHomingDistance is compared with a squared distance, so 0.1 means a new target is
		// picked within about 0.32 units.
		if((theTransform.position - homingPosition).sqrMagnitude < MaxHomingDistance) {
			resetHomingPosition();
		}
		
		if(gameObject.rigidbody != null && BS != null) {
			float shotFishSpeed = shotFishForce*Time.deltaTime;
			// Acceleration toward the target is scaled by deltaTime, and the fish then turns
			// toward its velocity with speed capped at homingMaximumSpeed.
			gameObject.rigidbody.AddForce((homingPosition-(gameObject.transform.position)).normalized * shotFishSpeed , ForceMode.Acceleration);
			
			if(gameObject.rigidbody.velocity != Vector3.zero) {
				Quaternion targetRotation = Quaternion.LookRotation(gameObject.rigidbody.velocity, new Vector3(0, 0, -1));
				targetRotation.x = 0;
				targetRotation.y = 0;
				gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, 
					targetRotation, Time.deltaTime * homingRotateSpeed);
			}
			if(gameObject.rigidbody.velocity.magnitude > homingMaximumSpeed) {
				gameObject.rigidbody.velocity = gameObject.rigidbody.velocity.normalized * homingMaximumSpeed;
			}
		}
	}
	
	protected virtual void resetHomingPosition() {
		// The target y is random between 0 and screenHeight, and x alternates between
		// ±(screenWidth − 0.5), keeping the current depth.
		float height = screenHeight*Random.value;
		float screenLine = screenWidth - 0.5f;
		
		if(homingRight) {
			homingPosition = new Vector3(screenLine, height, theTransform.position.z);
			homingRight = false;
		} else {
			homingPosition = new Vector3(-screenLine, height, theTransform.position.z);
			homingRight = true;
		}
	}
}
