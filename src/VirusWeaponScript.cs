using UnityEngine;

/// <summary>
/// A virus flung out by its manager. It first wanders for wanderTime seconds, turning a little at
/// random, then homes in on a point of the boss between its body and head. Once it no longer
/// wanders, touching a boss part hits the boss (virusHitDelegate tells the manager) and ends the
/// virus. It always faces where it flies.
/// </summary>
public class VirusWeaponScript : WeaponScript
{
	public delegate void VirusHitDelegate();
	public VirusHitDelegate virusHitDelegate;
	
	public float wanderTime = 1.5f;
	public float wanderSpeed = 0.5f;
	public float wanderTurnAngle = 60.0f;
	public float homingSpeed = 1.5f;
	public float homingTurnSpeed = 3.0f;
	
	protected bool isWandering = true;
	protected BossScript boss;
	
	private float aimAlongBoss;
	private float nextWanderTurnTime;
	
	/// <summary>
	/// Wandering changes heading this often, and its time is varied by up to this share so that
	/// the viruses of one burst part ways.
	/// </summary>
	private const float WANDER_TURN_INTERVAL = 0.3f;
	private const float WANDER_TIME_VARIATION = 0.3f;
	
	/// <summary>
	/// A freshly launched virus slows to its wandering speed at this rate.
	/// </summary>
	private const float SPEED_EASING = 3.0f;
	
	protected override void Start()
	{
		base.Start();
		
		if (boss == null)
		{
			boss = PlayScene.instance.GetBoss();
		}
		
		isWandering = true;
		aimAlongBoss = Random.value;
		nextWanderTurnTime = Time.time + WANDER_TURN_INTERVAL;
		Invoke("StopWandering", wanderTime * (1.0f + Random.Range(-WANDER_TIME_VARIATION, WANDER_TIME_VARIATION)));
	}
	
	private void StopWandering()
	{
		isWandering = false;
	}
	
	/// <summary>
	/// Moves the virus: wandering, or homing in on the boss.
	/// </summary>
	protected virtual void FixedUpdate()
	{
		Rigidbody body = rigidbody;
		
		if (body == null || body.isKinematic)
			return;
		
		if (boss == null)
		{
			boss = PlayScene.instance.GetBoss();
		}
		
		Vector3 velocity = body.velocity;
		velocity.z = 0.0f;
		
		if (velocity == Vector3.zero)
		{
			velocity = Random.insideUnitCircle.normalized * wanderSpeed;
		}
		
		Vector3 heading = velocity.normalized;
		float speed = velocity.magnitude;
		
		if (isWandering || boss == null)
		{
			if (Time.time >= nextWanderTurnTime)
			{
				nextWanderTurnTime = Time.time + WANDER_TURN_INTERVAL;
				heading = Quaternion.Euler(0.0f, 0.0f, Random.Range(-wanderTurnAngle, wanderTurnAngle)) * heading;
			}
			
			speed = Mathf.Lerp(speed, wanderSpeed, Time.deltaTime * SPEED_EASING);
		}
		else
		{
			Vector3 bodyPosition = boss.body.transform.position;
			Vector3 target = bodyPosition + (boss.head.transform.position - bodyPosition) * aimAlongBoss;
			Vector3 toTarget = target - theTransform.position;
			toTarget.z = 0.0f;
			
			if (toTarget != Vector3.zero)
			{
				heading = Vector3.Slerp(heading, toTarget.normalized, Time.deltaTime * homingTurnSpeed).normalized;
			}
			
			speed = Mathf.Lerp(speed, homingSpeed, Time.deltaTime * SPEED_EASING);
		}
		
		body.velocity = heading * speed;
		
		float angle = Mathf.Atan2(-heading.x, heading.y) * Mathf.Rad2Deg;
		theTransform.rotation = Quaternion.Euler(0.0f, 0.0f, angle);
	}
	
	/// <summary>
	/// A boss part touched after wandering: the hit, and the virus is spent.
	/// </summary>
	protected virtual void OnTriggerEnter(Collider iCollider)
	{
		if (hasCollided || isWandering || iCollider.gameObject.tag != GHConst.TAG_BODY_PART)
			return;
		
		hasCollided = true;
		
		SoundManager.instance.PlaySound(collideBossSounds, theTransform.position);
		SendBossDamage(iCollider);
		DoExplosion(GetExplosionPrefabOnBoss(), explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, theTransform.position);
		
		if (virusHitDelegate != null)
		{
			virusHitDelegate();
		}
		
		DestroyWeapon();
	}
}
