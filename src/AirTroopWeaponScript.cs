/*
 * Drops an airborne trooper in from above the play area, sways it from side to side as it sinks,
 * and keeps its gun aimed at the current boss's head while it fires on a timer. Start places the
 * trooper and launches two coroutines: FloatDown moves it and Shoot fires. Update re-aims the gun
 * every frame, and Shoot reuses the gun rotation that Update last set. Both fetch the boss from
 * PlayScene whenever their shared cached reference is missing.
 */
using UnityEngine;
using System.Collections;

public class AirTroopWeaponScript : WeaponScript {
	public float downForce;
	public float sideForce;
	public float betweenPush;
	public GameObject gunJoint;
	public float shotRate;
	public AudioClip shotSound;
	public GameObject firePS;
	public Transform muzzle;
	public float bulletForce;
	public float fireRate;
	private float wallBuffer = .5f;
	/// <summary>
	/// Direction of the next sway torque. It is picked at random in Start and flipped after every
	/// push.
	/// </summary>
	private bool pushRight;
	private BossScript boss;
	
	protected override void Start () {
		base.Start();
		
        // Spawns just above the play area at y = screenScale + 0.5, which is 1.5, or about 1.83 on
        // iPad.
        float screenScale = GameModel.IsIPad() ? 1.3333334f : 1.0f;
		Vector3 tPos = transform.position;
		tPos.y = screenScale+wallBuffer;
		transform.position = tPos;
		transform.rotation = Quaternion.identity;
		
		if(Random.value > .5)
		{
			pushRight = true;			
		}
		else
		{
			pushRight = false;	
		}
		
		StartCoroutine(FloatDown());
		StartCoroutine(Shoot());
	}
	
	protected override void Update () {
		base.Update();
		
		if(!boss)
		{
			boss = PlayScene.instance.GetCurrentBoss();
		}
		
		Vector3 gunPos = gunJoint.transform.position;
		Vector3 targetPos = boss.headTransform.position;
		
		// Scale x goes back to 1 every frame, so the trooper faces its default way unless the
		// branch below flips it to -1 for a boss on the right.
		Vector3 scale = transform.localScale;
		scale.x = 1.0f;
		transform.localScale = scale;
		
		Vector3 toTarget = targetPos - gunPos;
		// Looks from the gun to the head with -z as up. Zeroing x and y then keeps only the z and
		// w parts, which is a rotation about the z axis in the 2D plane.
		Quaternion aimRotation = Quaternion.LookRotation(toTarget, new Vector3(0, 0, -1));
		
		aimRotation.x = 0.0f;
		aimRotation.y = 0.0f;
		Vector3 aimAngles = aimRotation.eulerAngles;

		if(targetPos.x > gunPos.x)
		{
			// Mirrors the angle to match the flipped scale. For example, z = 30 becomes 330.
			aimAngles.z = 360.0f-aimAngles.z;						
			aimRotation.eulerAngles = aimAngles;
			gunJoint.transform.rotation = aimRotation;
			
			scale = transform.localScale;
			scale.x = -1.0f;
			transform.localScale = scale;
		}
		else
		{
			gunJoint.transform.rotation = aimRotation;
		}
	}
	
	protected IEnumerator FloatDown()
	{
		// The first push is half strength, so the sway starts from the middle. The full pushes
		// that follow alternate direction and swing it equally to each side.
		if(pushRight)
		{
			rigidbody.AddTorque(Vector3.forward*sideForce/2);
		}
		else
		{
			rigidbody.AddTorque(Vector3.back*sideForce/2);
		}		
		
		pushRight = !pushRight;		
		
		while(true)
		{
			// Clears the spin left from the previous push, so each swing starts from rest instead
			// of adding up.
			rigidbody.angularVelocity = Vector3.zero;
			
			if(pushRight)
			{
				rigidbody.AddTorque(Vector3.forward*sideForce);
			}
			else
			{
				rigidbody.AddTorque(Vector3.back*sideForce);
			}
			
			pushRight = !pushRight;			
			
			rigidbody.AddForce(Vector3.down*downForce);		
		
			yield return new WaitForSeconds(betweenPush);
		}
	}
	
	protected IEnumerator Shoot()
	{
		// fireRate is only a one-time delay before the first shot. shotRate spaces every shot
		// after it.
		yield return new WaitForSeconds(fireRate);
		while(true)
		{
			if(!boss)
			{
				boss = PlayScene.instance.GetCurrentBoss();
			}
			yield return new WaitForSeconds(shotRate);
			
			if(!boss.IsBossDead())
			{
				Vector3 aimPosition = boss.headTransform.position- gunJoint.transform.position;
				aimPosition.z = 0;
				
				Quaternion theRotation = gunJoint.transform.rotation;
				
				// Uses the same mirroring as Update, so the muzzle flash points at a boss on the
				// right. At x of exactly 0, the rotation is left as it is and direction stays 1.
				if(aimPosition.x > 0)
				{
					Vector3 aimAngles = theRotation.eulerAngles;
					aimAngles.z = 360.0f-aimAngles.z;						
					theRotation.eulerAngles = aimAngles;
				}
				
				SoundManager.instance.PlaySound(shotSound,muzzle.position, 0.5f);
				
				GameObject fireEffect = Instantiate(firePS, muzzle.position, Quaternion.identity) as GameObject;
				fireEffect.transform.parent = muzzle;
				fireEffect.transform.rotation = theRotation;
				float direction = 1;
				
				if(aimPosition.x < 0)
				{
					direction = -1;
				}
				
				// Each hit knocks back either the body or the head at even odds, pushing away from
				// the trooper along x.
				if(Random.value > .5f)
				{
					boss.bodyTransform.rigidbody.AddForce(direction*Vector3.right*bulletForce);
				}
				else
				{
					boss.headTransform.rigidbody.AddForce(direction*Vector3.right*bulletForce);
				}
				
				SendBossDamage(boss.head);				
				
				// Blood appears at a random offset of up to 0.3 on each axis around the body's
				// position.
				Vector3 bloodPos = boss.body.transform.position;
				bloodPos.x -= Random.Range(-.3f, .3f);
				bloodPos.y -= Random.Range(-.3f, .3f);
				
				DoExplosion(bloodPos);
			}
		}
	}	
}
