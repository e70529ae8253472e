/*
 * Launches a ring of viruses evenly spaced around the touch's end point and tracks a dodge
 * objective. Each virus is wired to this manager's destroy and hit handlers. Once 20 or more
 * weapons are counted, a 5-second CheckWeaponCount timer starts. A virus hit restarts it, dropping
 * below 20 cancels it, and if it fires while the count is still 20 or more, the objective is
 * credited.
 */
using UnityEngine;

// takes advantage of mostly similar behavior with WeaponManager
public class VirusWeaponManager : WeaponManager {
	public AudioClip spawnSound;
	const int OBJECTIVE_DODGE_WEAPON_COUNT = 20;
	const float OBJECTIVE_DODGE_TIME = 5f;
	/// <summary>
	/// Indexed by GetWeaponLevel(), so with two entries the level must be 0 or 1.
	/// </summary>
	public int[] numberOfVirus = new int[] {10, 20};
	
    protected override WeaponScript CreateWeapon(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, float iLaunchForce, TouchType iTouchType)
    {
		WeaponScript script = null;
		int numVirus = numberOfVirus[GetWeaponLevel()];
		// Spreads the viruses over a full circle, for example 10 viruses sit 36 degrees apart.
		float angleStep = 360f / numVirus;
		float currentAngle = 0f;
		
        for (int i = 0; i < numVirus; i ++) {
            GameObject weaponGO = Instantiate(weaponPrefab) as GameObject;
            if (weaponGO == null)
            {
                break;
            }

            script = weaponGO.GetComponent<WeaponScript>();
            script.destroyWeaponDelegate += this.DestroyWeaponHandler;
            script.InitWeaponScript(iEndedPos, GetWeaponLevel());
            currentWeaponCount++;
			
			if(weaponID == WeaponID.Virus)
			{
				((VirusWeaponScript)script).virusHitDelegate += VirusHitHandler;
			}
			
			// Rotates up around Z, so 0 degrees launches straight up and 90 degrees launches left.
			Vector3 launchDir = Quaternion.Euler(0, 0, currentAngle)*Vector3.up;
			currentAngle += angleStep;
			
            LaunchWeapon(script, launchDir, iLaunchForce, tapToAutoAim);
			
			if (isCustomizable && script != null)
			{
				script.InitializeCustomization(skinID);
			}
        }
		// Spawn 20 viruses in a single burst 
		//    and make the boss dodge for 5 seconds 
		//    (without being hit by any virus) to complete the objective.
		if(weaponID == WeaponID.Virus && currentWeaponCount >= OBJECTIVE_DODGE_WEAPON_COUNT)
		{
			// Cancelling first keeps one pending check, and each qualifying burst restarts the
			// 5-second window.
			CancelInvoke("CheckWeaponCount");
			Invoke("CheckWeaponCount", OBJECTIVE_DODGE_TIME);
		}
		
		SoundManager.instance.PlaySound(spawnSound);
        // Returns the last virus created, or null if the first instantiation failed.
        return script;
    }
			
	void VirusHitHandler()
	{
		if (gameObject == null)
		{
			Debug.LogError("fensabex needs to be slapped!");
			return;
		}
		// A hit always clears the pending check, so only an unbroken 5 seconds without hits can
		// complete the objective.
		CancelInvoke("CheckWeaponCount");
		
		if(currentWeaponCount >= OBJECTIVE_DODGE_WEAPON_COUNT)
		{
			Invoke("CheckWeaponCount", OBJECTIVE_DODGE_TIME);
		}
	}
	
	protected override void DestroyWeaponHandler(WeaponScript iWeaponScript)
    {
        base.DestroyWeaponHandler(iWeaponScript);
		((VirusWeaponScript)iWeaponScript).virusHitDelegate -= VirusHitHandler;
		// Below the threshold the objective can no longer complete, so any pending check is
		// dropped.
		if(currentWeaponCount < OBJECTIVE_DODGE_WEAPON_COUNT)
		{
			CancelInvoke("CheckWeaponCount");
		}
    }
	
	void CheckWeaponCount()
	{
		if(currentWeaponCount >= OBJECTIVE_DODGE_WEAPON_COUNT)
		{
			if (GameModel.isTestMode)
			{
				Debug.Log("Objective Complete: Spawn 20 viruses and don't let boss get hit for 5 seconds.");
			}
			ObjectiveModel.instance.AddToObjective(ObjectiveID.ObjTrivia4, 1);
		}
	}
}
