using UnityEngine;

/// <summary>
/// A projectile that can steer itself to the boss: while homingEnabled it speeds up toward the
/// boss's body, up to homingMaximumSpeed, and turns to face where it flies at homingRotateSpeed.
/// Its hits are WeaponScript's.
/// </summary>
public class HomingWeaponScript : WeaponScript
{
	public bool homingEnabled = false;
	public float homingForce = 10.0f;
	public float homingMaximumSpeed = 4.0f;
	public float homingRotateSpeed = 5.0f;
	
	protected BossScript boss;
	
	protected override void Awake()
	{
		base.Awake();
		FindBoss();
	}
	
	protected override void Start()
	{
		base.Start();
		FindBoss();
	}
	
	/// <summary>
	/// Steers toward the boss's body.
	/// </summary>
	protected virtual void FixedUpdate()
	{
		if (!homingEnabled)
			return;
		
		FindBoss();
		
		Rigidbody body = rigidbody;
		
		if (boss == null || boss.bodyTransform == null || body == null || body.isKinematic)
			return;
		
		Vector3 toBoss = boss.bodyTransform.position - theTransform.position;
		toBoss.z = 0.0f;
		
		if (toBoss == Vector3.zero)
			return;
		
		body.AddForce(toBoss.normalized * homingForce, ForceMode.Acceleration);
		
		if (body.velocity.magnitude > homingMaximumSpeed)
		{
			body.velocity = body.velocity.normalized * homingMaximumSpeed;
		}
		
		Vector3 heading = body.velocity;
		heading.z = 0.0f;
		
		if (heading != Vector3.zero)
		{
			float angle = Mathf.Atan2(-heading.x, heading.y) * Mathf.Rad2Deg;
			theTransform.rotation = Quaternion.Slerp(theTransform.rotation, Quaternion.Euler(0.0f, 0.0f, angle), Time.deltaTime * homingRotateSpeed);
		}
	}
	
	/// <summary>
	/// The boss now in the scene (a new one comes after each kill).
	/// </summary>
	private void FindBoss()
	{
		if (boss == null && PlayScene.instance != null)
		{
			boss = PlayScene.instance.GetBoss();
		}
	}
}
