/*
 * Moves a launcher sprite with the player's touch, keeps it facing the boss, and fires curving
 * projectiles from its mouth at a random point between the boss's body and head.
 * WeaponManagerAction moves and turns the launcher while the touch begins or moves, and parks it
 * off screen when the touch ends. CreateWeapon spawns a projectile at the mouth and counts it.
 * LaunchWeapon then picks the target, a punch type and the first push, and hands the punch type
 * and a sideways correction to TadPoleWeaponScript. The boss is looked up lazily, and each method
 * stops before using it while none is found.
 */
using UnityEngine;

public class TadPoleWeaponManager : WeaponManager
{
	public GameObject image;
	public Transform mouth;

	protected BossScript boss;

	public float maxArcableDistance = 15f;
	public float arcAngle = 55f;

	protected override void Start()
	{
		base.Start();
		boss = PlayScene.instance.GetBoss ();
	}
	
	public override void WeaponManagerAction(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType)
	{
		base.WeaponManagerAction (iTouchedGO, iBeganPos, iEndedPos, iTouchType);
		if (boss == null)
			boss = PlayScene.instance.GetBoss ();

		if (iTouchType == TouchType.OnBegan || iTouchType == TouchType.OnMoved)
		{
			// The launcher follows the touch before the boss check, so it tracks the finger even
			// when there is no boss.
			gameObject.gameObject.transform.position = iEndedPos;
			if(boss == null)
				return;

			// The sign of the image's y scale records its side of the boss: positive to the right
			// of the body, negative to the left. Each branch flips only when the sign is wrong, so
			// repeated calls leave it stable.
			if(transform.position.x > boss.bodyTransform.position.x)
			{
				if(image.transform.localScale.y < 0)
				{
					Vector3 scale = image.transform.localScale;
					scale.y *= -1;
					image.transform.localScale = scale;
				}
			}
			else {
				if(image.transform.localScale.y > 0)
				{
					Vector3 scale = image.transform.localScale;
					scale.y *= -1;
					image.transform.localScale = scale;
				}
			}

			// Looks toward the boss body with (0,0,-1) as up, then clears the quaternion's x and y
			// parts so only the turn in the screen plane remains. Slerp with deltaTime*8 eases
			// toward it, about 13% of the way per frame at 60 fps.
			Quaternion rot = Quaternion.LookRotation (boss.body.transform.position - gameObject.transform.position, new Vector3(0,0,-1));
			rot.x = 0;
			rot.y = 0;
			gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, rot, Time.deltaTime * 8);
		}
		else if (iTouchType == TouchType.OnEnded)
		{
			gameObject.gameObject.transform.position = GHConst.POS_OFF_SCREEN;
		}
	}

	protected override WeaponScript CreateWeapon(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, float iLaunchForce, TouchType iTouchType)
	{
		WeaponScript weaponScript = null;
		int weaponLevel = GetWeaponLevel();

		GameObject weaponGO = null;

		if (boss == null)
			boss = PlayScene.instance.GetBoss ();
		if(boss == null)
			return null;

		if (registerWeapon)
		{
			weaponGO = WeaponManagerHandler.InstantiateWeapon(weaponPrefab);
		}
		else
		{
			weaponGO = Instantiate(weaponPrefab) as GameObject;
		}

		if (weaponGO != null)
		{
			weaponScript = weaponGO.GetComponent<WeaponScript>();
			weaponScript.destroyWeaponDelegate += DestroyWeaponHandler;
			currentWeaponCount++;
			Vector3 headPosition = boss.head.transform.position;
			Vector3 mouthPosition = mouth.position;
			// The projectile starts at the mouth. headPosition is not passed on.
			weaponScript.InitWeaponScript(mouthPosition, weaponLevel);

			if (isCustomizable)
			{
				weaponScript.InitializeCustomization(skinID);
			}

			LaunchWeapon(weaponScript, iEndedPos, iLaunchForce, tapToAutoAim);
		}

		return weaponScript;
	}

	protected override void LaunchWeapon(WeaponScript iWeaponScript, Vector3 iLaunchVector, float iLaunchForce, bool iTapToAutoAim)
	{
		Vector3 toTarget = Vector3.zero;
		Vector3 launchVector = Vector3.zero;

		if (boss == null)
			boss = PlayScene.instance.GetBoss ();
		if(boss == null)
			return;

		Vector3 aimVector = boss.head.transform.position - boss.body.transform.position;


		// Random point on the body-to-head segment: body (0,0,0), head (0,2,0) and Random.value
		// 0.25 give (0,0.5,0).
		Vector3 target = aimVector * Random.value + boss.body.transform.position;

		Vector3 current = iWeaponScript.transform.position;

		toTarget = target - current;

		// Integer Random.Range excludes its upper bound, so 0, 1 and 2 are equally likely.
		int choice = Random.Range (0, 3);
		// 0 up, 1 straight, 2 down
		if(choice == 0){
			// Up and Down turn the aim line by plus or minus arcAngle (55 by default) about z. The
			// projectile's correction then bends it back toward the target.
			launchVector = Quaternion.Euler(0,0,arcAngle) * toTarget;
			(iWeaponScript as TadPoleWeaponScript).setPunchType(TadPoleWeaponScript.PunchType.Up);

		}
		else if(choice == 1){
			launchVector = toTarget;
			(iWeaponScript as TadPoleWeaponScript).setPunchType(TadPoleWeaponScript.PunchType.Straight);
		}
		else if(choice == 2){
			launchVector = Quaternion.Euler(0,0 ,arcAngle * -1) * toTarget;
			(iWeaponScript as TadPoleWeaponScript).setPunchType(TadPoleWeaponScript.PunchType.Down);
		}

		(iWeaponScript as TadPoleWeaponScript).setAdjustmentDirection (toTarget, launchVector);
		// Normalizing makes the push's size equal iLaunchForce whatever the distance, and
		// Acceleration mode ignores mass.
		iWeaponScript.GetComponent<Rigidbody>().AddForce(launchVector.normalized * iLaunchForce, ForceMode.Acceleration);

		Quaternion rot = Quaternion.LookRotation(launchVector, new Vector3(0,0,-1));
		rot.x = 0;
		rot.y = 0;
		iWeaponScript.transform.rotation = rot;
	}
}
