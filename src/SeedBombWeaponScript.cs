/*
 * Flies a seed bomb toward the boss and breaks it apart once it comes within a set horizontal
 * distance of the boss head. The whole sprite is hidden, five part objects are detached and pushed
 * with force and spin, and seeds are spawned at launcher points and thrown along the flight
 * direction. The bomb itself is destroyed movePartTime seconds after the break starts. Start reads
 * the stage, so the Aquarium gets no lift, a weaker seed throw and a wider trigger distance, and
 * Start also hides the parts until the break.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SeedBombWeaponScript : GrenadeWeaponScript 
{
	public GameObject SeedBombSeeds;
	
	public GameObject SeedBombLeft;
	public GameObject SeedBombRight;
	public GameObject SeedBombTop;
	public GameObject SeedBombBottom;
	public GameObject SeedBombCenter;
	public GameObject SeedBombFull;
	
	/// <summary>
	/// The world positions of these targets set each part's push direction, and a null target adds
	/// no push toward it.
	/// </summary>
	public Transform SeedBombLeftPosition;
	public Transform SeedBombRightPosition;
	public Transform SeedBombTopPosition;
	public Transform SeedBombBottomPosition;
	public Transform SeedBombCenterPosition;
	
	public float SeedBombLeftRotation;
	public float SeedBombRightRotation;
	public float SeedBombTopRotation;
	public float SeedBombBottomRotation;
	public float SeedBombCenterRotation;
	
	public float moveForce = 100f;
	public float movePartForce = 25f;
	public float antiGravityForce = 1f;
	public float torqueMultiplier = 0.1f;
	public float seedLaunchForce = 200f;
	public float seedLaunchForceAqua = 75f;
	public float seedSideForce = 50f;

	public float preExplosionTime = 1;
	public float movePartTime  = 0.25f;
	public float minBossDistance = 0.3f;
	public float minBossDistanceAqua = 0.5f;

	/// <summary>
	/// These are the seed spawn points; at weapon level 0 only the first baseLaunchers of them are
	/// used.
	/// </summary>
	public Transform[] launcherPositions;
	public int baseLaunchers;

    protected BossScript boss = null;
    protected bool moveBombStarted = false;

    protected float separateHeight = 1.0f;
    public float seedSpreadTime = 0.1f;

	protected override void Start()
	{
		base.Start();
		separateHeight = PlayScene.instance.mainCamera.orthographicSize * 0.7f;
		boss = PlayScene.instance.GetBoss();

		if(PlayScene.instance.GetCurrentStageID() == StageID.Aquarium)
		{
			antiGravityForce = 0;
			seedLaunchForce = seedLaunchForceAqua;
			minBossDistance = minBossDistanceAqua;
		}

		// The parts are hidden only when all five are assigned; if any one is missing, none are
		// hidden here or detached later.
		if(SeedBombLeft != null && SeedBombRight != null && SeedBombTop != null && SeedBombBottom != null && SeedBombCenter != null)
		{
			SeedBombLeft.SetActive(false);
			SeedBombRight.SetActive(false);
			SeedBombTop.SetActive(false);
			SeedBombBottom.SetActive(false);
			SeedBombCenter.SetActive(false);
		}
	}

	protected override void Update()
	{
		base.Update();

		if(boss == null)
		{
			boss = PlayScene.instance.GetBoss();
		}
		
		// Only horizontal distance to the boss head counts, or to the world origin, where the
		// manager aims without a boss; the flag makes the break start once.
		float tempBossX = 0;
		if(boss != null)
		{
			tempBossX = boss.head.transform.position.x;
		}
		if(Mathf.Abs(theTransform.position.x - tempBossX) <= minBossDistance && !moveBombStarted)
		{
			moveBombStarted = true;
			StartCoroutine(MoveBomb());
		}
	}
	
	protected virtual IEnumerator MoveBomb()
	{
		// The break follows the bomb's horizontal travel: leftward velocity sends parts and seeds
		// left, and anything else sends them right.
		Rigidbody bombRB = gameObject.rigidbody;
		Vector3 bombAim = Vector3.right;
		if(bombRB != null)
		{
			if(bombRB.velocity.x < 0)
			{
				bombAim = Vector3.left;
			}
		}

		if(SeedBombFull != null)
		{
			SeedBombFull.SetActive(false);
		}

		if(SeedBombLeft != null && SeedBombRight != null && SeedBombTop != null && SeedBombBottom != null && SeedBombCenter != null)
		{
			SeedBombLeft.SetActive(true);
			SeedBombRight.SetActive(true);
			SeedBombTop.SetActive(true);
			SeedBombBottom.SetActive(true);
			SeedBombCenter.SetActive(true);
			StartCoroutine(MoveBombPart(SeedBombLeft, SeedBombLeftPosition, SeedBombLeftRotation, movePartTime, bombAim));
			StartCoroutine(MoveBombPart(SeedBombRight, SeedBombRightPosition, SeedBombRightRotation, movePartTime, bombAim));
			StartCoroutine(MoveBombPart(SeedBombTop, SeedBombTopPosition, SeedBombTopRotation, movePartTime, bombAim));
			StartCoroutine(MoveBombPart(SeedBombBottom, SeedBombBottomPosition, SeedBombBottomRotation, movePartTime, bombAim));
			StartCoroutine(MoveBombPart(SeedBombCenter, SeedBombCenterPosition, SeedBombCenterRotation, movePartTime, bombAim));
		}

		StartCoroutine(SpreadSeeds(bombAim));

		// The part and seed coroutines have already unparented the parts and spawned the seeds
		// before their first wait, so destroying the bomb here leaves them flying.
		yield return new WaitForSeconds(movePartTime);

		DestroyWeapon();
	}
	
	protected virtual IEnumerator MoveBombPart(GameObject bombPart, Transform newPosTransform, float newRotationDegree, float moveTime, Vector3 bombAim)
	{
		if(bombPart != null)
		{
			Vector3 moveAmount = Vector3.zero;
			if(newPosTransform != null)
			{
				Vector3 newPosition = newPosTransform.localPosition;
				moveAmount = newPosition - bombPart.transform.localPosition;
				newPosition = newPosTransform.position;
				moveAmount = newPosition - bombPart.transform.position;
			}
			// The local x is read before unparenting, because afterwards it would be a world x; it
			// sets both the strength and the sign of the spin.
			float xposition = bombPart.transform.localPosition.x;
			bombPart.transform.parent = null;
			
			Rigidbody partRB = bombPart.rigidbody;
			if(partRB != null)
			{
				partRB.isKinematic = false;
				// Three accelerations add up: one toward the target, one along the flight side,
				// and an upward lift that is zero in the Aquarium.
				partRB.AddForce(moveAmount.normalized * movePartForce, ForceMode.Acceleration);
				partRB.AddForce(bombAim.normalized * moveForce, ForceMode.Acceleration);
				partRB.AddForce(Vector3.up * antiGravityForce, ForceMode.Acceleration);
				// With moveForce 100, torqueMultiplier 0.1 and x 0.5, the torque is 5 about
				// forward when flying right and about back when flying left, so parts on opposite
				// sides spin opposite ways. A centred part gets a spin of 0.1 in a random
				// direction.
				if(xposition != 0)
				{
					if(bombAim.x > 0)
					{
						partRB.AddTorque(Vector3.forward * moveForce * torqueMultiplier * xposition, ForceMode.Acceleration);
					}
					else
					{
						partRB.AddTorque(Vector3.back * moveForce * torqueMultiplier * xposition, ForceMode.Acceleration);
					}
				}
				else
				{
					if(Random.value <= 0.5f)
					{
						partRB.AddTorque(Vector3.back * moveForce * torqueMultiplier * 0.01f, ForceMode.Acceleration);
					}
					else
					{
						partRB.AddTorque(Vector3.forward * moveForce * torqueMultiplier * 0.01f, ForceMode.Acceleration);
					}
				}
			}
		}
		
		yield return new WaitForSeconds(moveTime);
	}

	public IEnumerator SpreadSeeds(Vector3 bombAim)
	{
		if(SeedBombSeeds != null)
		{
			int numPositions = launcherPositions.Length;
			// When baseLaunchers is at or above the point count, or the level is above 0, every
			// point is used.
			if(baseLaunchers < numPositions && weaponLevelInInt == 0)
			{
				numPositions = baseLaunchers;
			}
			for(int i = 0; i <numPositions ; i++)
			{
				Vector3 seedPos = launcherPositions[i].position;
				seedPos.z = -0.541f;
				GameObject bombSeed = WeaponManagerHandler.InstantiateWeapon(SeedBombSeeds, false);
				if(bombSeed != null)
				{
					WeaponScript tempWS = bombSeed.GetComponent<WeaponScript>();
					if(tempWS != null)
					{	
						tempWS.InitWeaponScript(seedPos, weaponLevelInInt);
						tempWS.InitializeCustomization(currentSkin);
					}
					bombSeed.transform.rotation = theTransform.rotation;
					bombSeed.rigidbody.AddForce(bombAim.normalized * seedLaunchForce, ForceMode.Acceleration);
					// The cross product points up or down in the screen plane, and after
					// normalising the push is seedSideForce times the absolute launcher x. With
					// aim right, x 0.3 and seedSideForce 50, cross(right, back*0.3) is up, so the
					// seed gets 15 upward. Aiming left gives the same result, so positive x always
					// pushes up and negative x down, and x 0 gives no side push.
					Vector3 sideForce = Vector3.Cross(bombAim, Vector3.back * launcherPositions[i].localPosition.x * bombAim.x).normalized * seedSideForce;
					sideForce *= Mathf.Abs(launcherPositions[i].localPosition.x);
					bombSeed.rigidbody.AddForce(sideForce, ForceMode.Acceleration);
				}
			}
		}
		yield return new WaitForSeconds(seedSpreadTime);
	}
}
