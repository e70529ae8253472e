/*
 * Swung tennis racket that spins with sideways motion, hits the boss head, launches tennis balls
 * and can trap the head in its net. Update turns the racket by its sideways speed and detects drag
 * start and end from dragScript. It also records spin direction and restores the net after an
 * attached joint breaks. OnCollisionEnter counts hard head hits. From three hits it may launch a
 * ball, and past ten it may shrink the net collider. Once the net is shrunk, a slow head hit
 * through the net locks the head to the racket with a joint that becomes breakable after 3
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class TennisRacketWeaponScript : MeleeWeaponScript
{

	public AudioClip hitSound;
	public AudioClip tennisBallHitSound;
	public AudioClip tennisRacketTearingSound;
	public GameObject TennisBall;
	public GameObject Net;
	public GameObject NetImage;
	private BossScript BS;
	protected float sphereColliderRadius;

	protected bool hasShrinkCollider;
	protected float defaultZpos;	
	protected float defaultNetImageZ;

	/// <summary>
	/// Caps the degrees turned per frame from sideways speed; it is not a limit on the racket's
	/// angle.
	/// </summary>
	protected float MAX_ANGLE = 50f;
	protected ConfigurableJoint joint;
	protected bool isBossAttached;
	protected bool attached;
	protected bool isClockwise;
	protected bool isAntiClockwise;
	protected bool IsBeingDragged;

	protected int HitCounter;

	public float MIN_VELOCITY_TO_FLIP = 4f;
	public GameObject tennisRacketExplodePs;
	public GameObject tennisRacketHitPs;
	protected float angularVelocity;
	/// <summary>
	/// Squared speed from the previous Update; OnCollisionEnter uses it to refuse attaching during
	/// fast swings.
	/// </summary>
	protected float lastSqrSpeed;

	protected bool canThrowTennisBall = true;
	protected float lastX;
	protected float velocity;

	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();
		TennisBall.collider.enabled = true;
		HitCounter = 0;
		isBossAttached = false;
		defaultNetImageZ = NetImage.transform.localPosition.z;
		BS = PlayScene.instance.GetBoss();
		SphereCollider sc = Net.transform.GetComponent<SphereCollider>();
		sphereColliderRadius = sc.radius;
		transform.position = new Vector3(transform.position.x, transform.position.y, -0.49f);
	}
	
	protected virtual void OnDragEnd()
	{
		IsBeingDragged = false;
		
		rigidbody.constraints = RigidbodyConstraints.FreezePositionZ |
													 RigidbodyConstraints.FreezeRotationX |
													 RigidbodyConstraints.FreezeRotationY;
		
		// Freeing z rotation and adding torque 25 about z sets the racket spinning after release.
		rigidbody.AddTorque(Vector3.forward * 25);
	}
	
	protected virtual void OnDragMoved()
	{
	}
	
	protected virtual void OnDragBegin()
	{
		IsBeingDragged = true;
		
		rigidbody.constraints = RigidbodyConstraints.FreezePositionZ |
				RigidbodyConstraints.FreezeRotation;
		
		//snap weapon to forehand or backhand position
		if(PlayScene.instance.GetBoss().head.transform.localPosition.x >  gameObject.transform.localPosition.x)
		{
			// Compared in local positions: 30° when the head is right of the racket, otherwise
			// 330°.
			theTransform.rotation = Quaternion.Euler(0, 0, 30);
		}
		else
		{
			theTransform.rotation = Quaternion.Euler(0, 0, 330);
		}
	}

	protected override void Update ()
	{
		// lastX advances only past the threshold, so slow drift adds up. For example, 0.1 units
		// over a 0.02 s frame gives 5 > 4 and turns 5°, while 1.2 units gives 60, clamped to 50°.
		float sidewaysSpeed = (lastX - transform.position.x) / Time.deltaTime;
		
		velocity = sidewaysSpeed;
		if(velocity > MAX_ANGLE)
		{
			velocity = MAX_ANGLE;			
		}
		else if(velocity < -MAX_ANGLE)
		{
			velocity = -MAX_ANGLE;
		}
		
		if(Mathf.Abs(sidewaysSpeed) > MIN_VELOCITY_TO_FLIP)
		{
			lastX = transform.position.x;
			transform.Rotate(new Vector3(0,0,1), velocity);
		}
		
		base.Update();
		
		if(dragScript == null)
		{
			Debug.Log("The DragScript is Null");			
		}
		// Comparing the stored flag with dragScript's runs OnDragBegin or OnDragEnd once per
		// change, and OnDragMoved on the frames between.
		if(IsBeingDragged)
		{
			if(dragScript.isBeingDragged == true)
			{
				OnDragMoved();
			}
			else
			{
				OnDragEnd();
			}
		}
		else
		{
			if(dragScript.isBeingDragged == true)
			{
				OnDragBegin();
			}
		}
		
		float currentVelocity =rigidbody.velocity.sqrMagnitude;
		angularVelocity = rigidbody.angularVelocity.z;
		lastSqrSpeed = currentVelocity;
		// Positive z spin marks the racket anticlockwise, zero or negative clockwise. This picks
		// the angle used when attaching.
		if(angularVelocity < 0)
		{
			angularVelocity = angularVelocity * -1;
		}
		if(rigidbody.angularVelocity.z > 0)
		{
			isClockwise = false;
			isAntiClockwise = true;
		}
		else
		{
			isClockwise = true;
			isAntiClockwise = false;
		}
		
		// Unity removes a broken joint, so a null joint while attached means the boss broke free.
		// The counter, shrink flag, intact net image, z depths and net radius are then restored.
		if(isBossAttached == true && joint == null)
		{
			isBossAttached = false;
			HitCounter = 0;
			hasShrinkCollider = false;
			GHTool.SwitchImageTo(NetImage, "TennisRacketFront_tmp");
			
			Vector3 netpos = NetImage.transform.localPosition;
			netpos.z = defaultNetImageZ;
			NetImage.transform.localPosition = netpos;
			
			Vector3 temppos = gameObject.transform.localPosition;
			temppos.z = defaultZpos;
			gameObject.transform.localPosition = temppos;
			
			SphereCollider sc = Net.transform.GetComponent<SphereCollider>();
			sc.radius = sphereColliderRadius;
		}
	}
	protected override void OnCollisionEnter(Collision iCollision)
	{
		// Speeds are read before base.OnCollisionEnter. The thresholds below apply to squared
		// speed: speed 3 gives 9, which passes the >7 check but is not counted (>10).
		float hitVelocity =rigidbody.velocity.sqrMagnitude;
		float angularVel = rigidbody.angularVelocity.magnitude;
		base.OnCollisionEnter(iCollision);
		
		bool hasHitNet = false;
		// Contacts are matched by collider name, so the net collider must be named "Net".
		foreach (ContactPoint contact in iCollision.contacts)
		{
			if(contact.thisCollider.name == "Net")
			{
				hasHitNet = true;
			}
		}
		
		
		bool hitHandle = false;
		foreach (ContactPoint contact in iCollision.contacts)
		{
			if(contact.thisCollider.name  == "Handle")
			{
				hitHandle = true;
			}
		}

		if(iCollision.gameObject.name == "head" &&  hitVelocity > 7)
		{
			if(hitVelocity > 10)
			{
				if(tennisRacketHitPs != null && !PlayScene.instance.GetBoss().IsBossDead())
				{
					DoExplosion(tennisRacketHitPs, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, theTransform.position);
				}
				if(hitSound != null)
				{
					SoundManager.instance.PlaySound(hitSound, transform.position);
				}
				HitCounter++;
			}
			
			

			// Needs at least three counted hits, a passed 80% roll and no ball cooling down. The
			// flag clears at once so overlapping hits cannot start two balls.
			if(iCollision.gameObject.name == "head" && HitCounter > 2 && Random.value > 0.2f && canThrowTennisBall && rigidbody != null)
			{
				canThrowTennisBall = false;
				StartCoroutine(spurtBall(rigidbody.position, rigidbody.velocity, .15f));
			}

		}

		
		// The shrunk net is required by the attach step below.
		if(HitCounter > 10 && hasHitNet && Random.value < 0.4f)
		{
			shrinkNetCollider();
		}
		
		// Attaching also needs squared speed above 1 now and under 300 on the last frame, so only
		// slower net hits trap the head.
		if(hasHitNet &&
			!isBossAttached &&
			iCollision.gameObject.name == "head" &&
			hitVelocity > 1 && lastSqrSpeed < 300 &&
			BS.head != null)
		{
			BossScript boss = PlayScene.instance.GetBoss();
			if(boss != null && hasShrinkCollider && !PlayScene.instance.GetBoss().IsBossDead())
			{
				if(GetExplosionPrefabOnBoss() != null)
				{
					PlayScene.instance.InstantiateManagedGO(GetExplosionPrefabOnBoss(), transform.position, transform.rotation);
				}
				gameObject.rigidbody.isKinematic = true;
				GHTool.SwitchImageTo(NetImage, "TennisRacketFrontTorn_tmp");
				
				// Saved so Update can restore the racket's z after the boss breaks free.
				defaultZpos = gameObject.transform.localPosition.z;
				
				Vector3 headpos = boss.head.transform.localPosition;
				Quaternion rot = Quaternion.identity;
				if(isClockwise)
				{
					headpos.y += 0.02f;
					headpos.x += -0.25f;
					// Clockwise spin sets the racket to the head's angle plus 270°; otherwise it
					// uses the head's angle.
					rot.eulerAngles = new Vector3(PlayScene.instance.GetBoss().head.transform.localEulerAngles.x, PlayScene.instance.GetBoss().head.transform.localEulerAngles.y, PlayScene.instance.GetBoss().head.transform.localEulerAngles.z + 270);
				}
				else
				{
					headpos.y += 0.05f;
					headpos.x += 0.25f;
					rot.eulerAngles = new Vector3(PlayScene.instance.GetBoss().head.transform.localEulerAngles.x, PlayScene.instance.GetBoss().head.transform.localEulerAngles.y, PlayScene.instance.GetBoss().head.transform.localEulerAngles.z);
				}
				HitCounter = 0;
				gameObject.transform.rotation = rot;
				// Moves the head to a fixed offset below the net, keeping the head's own z.
				Vector3 newPos = Net.transform.position;
				newPos.y +=-0.19f;
				newPos.x +=0.013f;
				newPos.z = boss.head.transform.position.z;
				boss.head.transform.position = newPos;
				
				// All six axes are locked. With Unity's default infinite break limits, the joint
				// cannot break until CanAttachAgainSoon sets them.
				joint = gameObject.AddComponent<ConfigurableJoint>();
				
				joint.xMotion = ConfigurableJointMotion.Locked;
				joint.yMotion = ConfigurableJointMotion.Locked;
				joint.zMotion = ConfigurableJointMotion.Locked;
				joint.angularXMotion = ConfigurableJointMotion.Locked;
				joint.angularYMotion = ConfigurableJointMotion.Locked;
				joint.angularZMotion = ConfigurableJointMotion.Locked;
				
				if(tennisRacketExplodePs != null)
				{
					DoExplosion(tennisRacketExplodePs, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, theTransform.position);
				}
				if(BS.head != null)
				{
					joint.connectedBody = BS.head.rigidbody;
				}
				
				Vector3 netImagePos = NetImage.transform.localPosition;
				netImagePos.z =  -0.02f;
				NetImage.transform.localPosition = netImagePos;
				
				if(tennisRacketTearingSound != null)
				{
					SoundManager.instance.PlaySound(tennisRacketTearingSound, transform.position);
				}
				StartCoroutine(CanAttachAgainSoon());
			}
		}
	}
	
	private void shrinkNetCollider()
	{
		hasShrinkCollider = true;
		SphereCollider sc = Net.transform.GetComponent<SphereCollider>();
		sc.radius = 0.01f;
	}

	IEnumerator CanAttachAgainSoon()
	{
		rigidbody.isKinematic = false;
		// For these 3 seconds isBossAttached stays false, so Update does not check for a broken
		// joint. After that, limits of 300 force and 100 torque make the joint breakable.
		yield return new WaitForSeconds(3f);
		if(joint != null)
		{
			joint.breakForce = 300;
			joint.breakTorque = 100;			
		}
		if(joint != null)
		{
			isBossAttached = true;
		}
	}

	IEnumerator SetAttachedToFalse()
	{
		yield return new WaitForSeconds(1f);
	}

	IEnumerator spurtBall(Vector3 position, Vector3 velocity, float delay)
	{
		yield return new WaitForSeconds(delay);
		float height = PlayScene.instance.mainCamera.orthographicSize;
		float width = PlayScene.instance.mainCamera.aspect * height;

		// x is -aspect × orthographicSize and y is orthographicSize; a 50% roll mirrors x.
		Vector3 tempPos = new Vector3(-width, height, gameObject.transform.localPosition.z);

		if(Random.value > .5f)
		{
			tempPos = new Vector3(width, height, gameObject.transform.localPosition.z);
		}

		GameObject ballGO = PlayScene.instance.InstantiateManagedGO(TennisBall, tempPos, Quaternion.identity);

		if(ballGO != null && BS.body != null)
		{
			// The force grows with distance to the boss body, 300 per unit, applied once.
			ballGO.rigidbody.AddForce((BS.body.transform.position - ballGO.transform.position) * 300, ForceMode.Force);
		}
		ballGO.rigidbody.AddTorque(Vector3.forward * 5);
		// Allows another ball 2 seconds later.
		StartCoroutine (tennisBallCoolDown ());
	}

	IEnumerator tennisBallCoolDown(){
		yield return new WaitForSeconds (2f);
		canThrowTennisBall = true;
		TennisBall.rigidbody.collider.enabled = true;
	}
}
