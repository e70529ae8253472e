/*
 * Animates a tube man's two arms with physics forces. Update pushes each arm every frame, either
 * by a random upward force or toward the boss's head. The choice depends on attackTowardsBoss,
 * which WaitAndAttackTowardsBoss toggles on a fixed cycle. FlingArmsRandom adds separate random
 * kicks at short intervals. Null checks on each rigidbody let a missing arm be skipped.
 */
using UnityEngine;
using System.Collections;

public class TubeManWeaponScript : WeaponScript
{
	public GameObject leftArm;
	public GameObject rightArm;

	public float armFlingDelay = 0.2f;
	public Vector3 armFlingPower = new Vector3(0.0f, 1.0f, 0.0f);

	private Rigidbody leftRB;
	private Rigidbody rightRB;

	public float armUpwardsForce = 30.0f;

	public float armAttackDelay = 5.0f;
	public float armAttackTime = 2.0f;
	private bool attackTowardsBoss;

	private BossScript boss;

	public AudioClip destroySound;

	protected void Start()
	{
		base.Start();
		transform.rotation = Quaternion.identity;

		if (leftArm != null)
		{ leftRB = leftArm.GetComponent<Rigidbody>(); }

		if (rightArm != null)
		{ rightRB = rightArm.GetComponent<Rigidbody>(); }

		boss = PlayScene.instance.GetBoss();

		StartCoroutine(FlingArmsRandom());
		StartCoroutine(WaitAndAttackTowardsBoss());
	}

	// Update is called once per frame
	protected void Update()
	{
		if (boss == null)
		{ boss = PlayScene.instance.GetBoss(); }

		if (boss == null)
		{ return; }

		// apply a little force upwards
		if (!attackTowardsBoss)
		{
			// One random scale is shared by both arms this frame, between 0 and armUpwardsForce.
			Vector3 upVector = new Vector3(0.0f, armUpwardsForce * UnityEngine.Random.value, 0.0f);

			if (leftRB != null)
			{ leftRB.AddForce(upVector); }

			if (rightRB != null)
			{ rightRB.AddForce(upVector); }
		}
		else
		{
			// Normalizing before scaling keeps the attack force at armUpwardsForce, however far
			// away the boss is.
			Vector3 toBossVector = PlayScene.instance.GetBoss().headTransform.position - this.gameObject.transform.position;
			toBossVector.Normalize();
			toBossVector *= armUpwardsForce;

			if (leftRB != null)
			{ leftRB.AddForce(toBossVector); }

			if (rightRB != null)
			{ rightRB.AddForce(toBossVector); }
		}
	}

	IEnumerator FlingArmsRandom()
	{
		while (true)
		{
			yield return new WaitForSeconds(armFlingDelay);

			if (leftRB != null)
			{ leftRB.AddForce(armFlingPower * ((Random.value > 0.5f) ? 1.0f : -1.0f)); }

			if (rightRB != null)
			{ rightRB.AddForce(armFlingPower * ((Random.value > 0.5f) ? 1.0f : -1.0f)); }
		}
	}

	IEnumerator WaitAndAttackTowardsBoss()
	{
		while (true)
		{
			// With defaults the cycle is 5 s idle then 2 s attacking, repeating every 7 s.
			yield return new WaitForSeconds(armAttackDelay);

			Debug.Log("Attacking boss!");

			attackTowardsBoss = true;

			yield return new WaitForSeconds(armAttackTime);

			Debug.Log("Done attacking boss!");

			attackTowardsBoss = false;
		}
	}
}
