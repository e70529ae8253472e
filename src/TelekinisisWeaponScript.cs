/*
 * Lets the player drag the boss by its body and damages the head once per second while the drag
 * lasts. The first DoSlash of a drag records the finger position. Later calls snap the weapon onto
 * the boss body and, once it is within 0.1, tie the body to it with a stiff SpringJoint. From then
 * on the weapon follows twice the finger's movement. DoneSlash breaks the joint and removes the
 * particle effects.
 */
using UnityEngine;

public class TelekinisisWeaponScript : SlashWeaponScript
{
	bool isBeingDragged = false;
	BossScript			boss;
	bool				targetBoss = false;
	SpringJoint			bossJoint;
	
	public GameObject	energyPSPrefab;
	GameObject			fingerPS;
	GameObject			bodyPS;
	GameObject			headPS;
	
	Vector3 fingerStartPosition = new Vector3();
	/// <summary>
	/// Stays zero, so the following position is measured from the origin: a finger move of (1,0.5)
	/// puts the weapon at (2,1,-0.54).
	/// </summary>
	Vector3 bossStartPosition = new Vector3(0,0,0);
	
	public float multiplier = 2;
	
	float attackTime = 1;
	float currentAttackTime;
	
	protected override void Start()
	{
		base.Start();
		boss = PlayScene.instance.GetCurrentBoss();
		currentAttackTime = attackTime;
	}

	protected override void Update()
	{
		base.Update();
		if(isBeingDragged && !boss.IsBossDead())
		{
			
			// With attackTime 1, a 2.5 s drag deals two head hits.
			currentAttackTime -= Time.deltaTime;
			
			if(currentAttackTime <= 0)
			{
				currentAttackTime = attackTime;
				SendBossDamage(boss.head);			
			}
		}
	}

	protected override void OnCollisionEnter(Collision iCollision)
	{		
	}

	protected override void OnTriggerEnter(Collider icollider)
	{		
	}
	
	public override void DoSlash(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos)
	{
		if(!isBeingDragged)
		{
			isBeingDragged = true;
			targetBoss = true;
			fingerStartPosition = iEndedPos;
			fingerPS = Instantiate(energyPSPrefab) as GameObject;
		}
		else
		{
			
			if(!boss)
			{
				boss = PlayScene.instance.GetCurrentBoss();
			}
			
			if(targetBoss)
			{
				Vector3 bossPos = boss.bodyTransform.position;
				Vector3 weaponPos = gameObject.transform.position;
				bossPos.z = -0.54f;
				
				// The previous call placed the weapon on the body, so unless the body moved, the
				// joint attaches on the next call.
				if(Vector3.Distance(weaponPos, bossPos) < 0.1f)
				{
					targetBoss = false;
					bossJoint = gameObject.AddComponent<SpringJoint>();
					if(bossJoint)
					{
						bossJoint.connectedBody = boss.bodyTransform.GetComponent<Rigidbody>();
					}
					if(bossJoint)
					{
						// Spring 500 with maxDistance 0.001 holds the body almost exactly at the
						// weapon.
						bossJoint.spring = 500;
					}
					if(bossJoint)
					{
						bossJoint.maxDistance = 0.001f;
					}
				}
				else
				{
					gameObject.transform.position = bossPos;
				}
			}
			else
			{
				//MOVE WEAPON TO FINGER POSITION
				Vector3 positionChange = iEndedPos - fingerStartPosition;
				Vector3 weaponPos = bossStartPosition;
				weaponPos.x += positionChange.x * multiplier;
				weaponPos.y += positionChange.y * multiplier;
				weaponPos.z = -0.54f;
				gameObject.transform.position = weaponPos;
				
				if(!bodyPS)
				{
					bodyPS = Instantiate(energyPSPrefab) as GameObject;
					bodyPS.transform.parent = boss.bodyTransform;
					bodyPS.transform.localPosition = Vector3.forward * 0.1f;
				}
				if(!headPS)
				{
					headPS = Instantiate(energyPSPrefab) as GameObject;
					headPS.transform.parent = boss.headTransform;
					headPS.transform.localPosition = Vector3.forward * 0.1f;
				}
			}
			
			Vector3 pos = iEndedPos;		
			pos.z = -0.7f;
			fingerPS.transform.position = pos;
		}
	}
	
	public override void DoneSlash()
	{
		isBeingDragged = false;
		if(bossJoint)
		{
			// A break force of 0.001 makes the physics engine break and remove the joint on its
			// next step, releasing the boss.
			bossJoint.breakForce = 0.001f;
		}
		rigidbody.velocity = Vector3.zero;
		
		Destroy(fingerPS);
		Destroy(bodyPS);
		Destroy(headPS);
	}
}
