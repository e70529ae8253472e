/*
 * Spawns the defibrillator weapon at a fixed spot just below the camera centre instead of at the
 * touch point, and launches it with no force. The weapon then moves by itself. The destroy handler
 * is subscribed so the manager is notified when the weapon is removed.
 */
using UnityEngine;

public class DefibWeaponManager : WeaponManager {
	
	protected override WeaponScript CreateWeapon(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, float iLaunchForce, TouchType iTouchType)
	{
		int weaponLevel = GetWeaponLevel();
		
		Vector3 cameraPos = PlayScene.instance.mainCamera.transform.position;
		GameObject weapon = Instantiate(weaponPrefab) as GameObject;
		
		WeaponScript weaponScript = weapon.GetComponent<WeaponScript>();
		weaponScript.destroyWeaponDelegate += DestroyWeaponHandler;
		if (isCustomizable)
		{
            weaponScript.InitializeCustomization(skinID);
		}
		// The spawn point is 1.75 units below the camera's centre, at a fixed depth of -0.54.
		Vector3 pos = new Vector3(cameraPos.x, cameraPos.y - 1.75f, -0.54f);
		
		weaponScript.InitWeaponScript(pos, weaponLevel);
		
		LaunchWeapon(weaponScript, Vector3.zero, 0, tapToAutoAim);
		
		return weaponScript;
	}
}
