/*
 * Creates a seed bomb on touch under a per-level count limit and launches it from high on the side
 * away from the boss. Creation goes ahead when the count is under the limit, when the limit is
 * negative, or when the limit does not block creation, and in that last case the oldest weapon is
 * removed first. The spawn point and launch direction come from the boss head, the camera size and
 * the stage, and LaunchWeapon then pushes the bomb and turns it along its path.
 */
using UnityEngine;

public class SeedBombWeaponManager : WeaponManager 
{
	protected override WeaponScript CreateWeapon(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, float iLaunchForce, TouchType iTouchType)
	{
		if(iTouchedGO != null)
		{
			Debug.Log(iTouchedGO.gameObject.name);
		}
		
		WeaponScript tempWeaponScript = null;
		int tempWeaponLevel = GetWeaponLevel();
		
		bool tempCreate = false;
		// A negative limit means no limit, and maximumCount is indexed by weapon level, so it
		// needs an entry for every level.
		if(currentWeaponCount < maximumCount[tempWeaponLevel] || maximumCount[tempWeaponLevel] < 0 || !maxCountPreventsCreation)
		{
			tempCreate = true;
		}
		
		//if a max weapon limit exist, and we are not preventing creation, then remove the oldest weapon
		if(tempCreate && maximumCount[tempWeaponLevel] > 0 && currentWeaponCount >= maximumCount[tempWeaponLevel] && !maxCountPreventsCreation && weaponPrefab.GetComponent<WeaponScript>() != null)
		{
			WeaponManagerHandler.RemoveWeaponGO(weaponID , weaponPrefab.GetComponent<WeaponScript>().destroyTime);
		}
		
		if(tempCreate)
		{
			GameObject tempWeapon = null;
			if(registerWeapon)//use the WeaponManagerHandler
			{
				tempWeapon = WeaponManagerHandler.InstantiateWeapon(weaponPrefab);
			}
			else//just instantiate it and let your script take care of it
			{
				tempWeapon = Instantiate(weaponPrefab) as GameObject;
			}
			
			if(tempWeapon != null)
			{
				tempWeaponScript = tempWeapon.GetComponent<WeaponScript>();
				// Subscribing here means DestroyWeaponHandler on this manager is reached when the
				// new weapon is destroyed.
				tempWeaponScript.destroyWeaponDelegate += DestroyWeaponHandler;
				
				currentWeaponCount++;
				
				Vector3 tempLaunchVector = Vector3.zero;
				Vector3 tempSpawnPositionVector = Vector3.zero;

				BossScript tempBoss = PlayScene.instance.GetBoss();
				Vector3 tempBossPosition = Vector3.zero;
				if(tempBoss != null)
				{
					tempBossPosition = tempBoss.head.transform.position;
				}
				
				float tempCameraOrthographicSize = PlayScene.instance.mainCamera.orthographicSize;
				float tempScreenWidth = tempCameraOrthographicSize * PlayScene.instance.mainCamera.aspect;
				
				Vector3 tempSwipeVector = iEndedPos - tempBossPosition;
				float tempCorrectSwipeX = tempSwipeVector.x * (tempCameraOrthographicSize / tempSwipeVector.y) + tempBossPosition.x;
				
				if(tempCorrectSwipeX > tempScreenWidth)
				{
					tempCorrectSwipeX = tempScreenWidth;
				}
				else if(tempCorrectSwipeX < -tempScreenWidth)
				{
					tempCorrectSwipeX = -tempScreenWidth;
				}
				tempCorrectSwipeX = tempScreenWidth;
				
				tempCameraOrthographicSize *= 0.8f;
				
				Vector3 tempBackFromBossVector = new Vector3(tempCorrectSwipeX, tempCameraOrthographicSize, 0);
				// For example, a boss head at x 2 with a half-width of 5 gives a spawn x of -5, on
				// the far side from the boss, at 80% of the camera's half-height.
				if(tempBossPosition.x > 0)
				{
					tempBackFromBossVector.x *= -1;
				}
				
				// In the Aquarium the bomb is aimed from the spawn point at the boss head.
				// Elsewhere it flies straight sideways toward the boss: right when the boss is
				// right of zero and left otherwise.
				if(PlayScene.instance.GetCurrentStageID() == StageID.Aquarium)
				{
					tempLaunchVector = tempBossPosition - tempBackFromBossVector;
				}
				else
				{
					tempLaunchVector = Vector3.right;
					if(tempBossPosition.x <= 0)
					{
						tempLaunchVector = Vector3.left;
					}
				}
				tempSpawnPositionVector = tempBackFromBossVector;
				
				tempWeaponScript.InitWeaponScript(tempSpawnPositionVector, GetWeaponLevel());
				
				LaunchWeapon(tempWeaponScript, tempLaunchVector, launchForce, tapToAutoAim);
			}
		}
		
		if(isCustomizable && tempWeaponScript != null)
		{
			tempWeaponScript.InitializeCustomization(skinID);
		}
		
		return tempWeaponScript;
	}
	
	protected override void LaunchWeapon(WeaponScript iWeaponScript, Vector3 iLaunchVector, float iLaunchForce, bool iTapToAutoAim)
	{
		iWeaponScript.rigidbody.AddForce(iLaunchVector.normalized * iLaunchForce, ForceMode.Acceleration);
		
		// Using back as the up vector and zeroing x and y keeps only the screen-plane turn toward
		// the launch direction.
		Quaternion lookRotation = Quaternion.LookRotation(iLaunchVector, new Vector3(0f,0f,-1f));
		lookRotation.x = 0;
		lookRotation.y = 0;
		iWeaponScript.transform.rotation = lookRotation;
	}
}
