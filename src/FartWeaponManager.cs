/*
 * Keeps one slash weapon alive across touches. It is created on the first touch begin and moved to
 * the touch end point on each begin. Each move makes it slash, and on touch end it is parked off
 * screen rather than destroyed, so later touches reuse it.
 */
using UnityEngine;

public class FartWeaponManager : WeaponManager {
	/// <summary>
	/// Cached between touches; stays null until an OnBegan touch creates it.
	/// </summary>
	protected SlashWeaponScript slashWeaponScript;
	
	protected override WeaponScript CreateWeapon(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, float iLaunchForce, TouchType iTouchType) {
		// instantiate weapon
		WeaponScript lWeaponScript = null;
		
		// Read before instantiating so that InitWeaponScript receives the level together with the
		// start position.
		int weaponLevel = GetWeaponLevel();
		
		GameObject lWeapon = WeaponManagerHandler.InstantiateWeapon(weaponPrefab);
		
		if(lWeapon != null) {
			lWeaponScript = lWeapon.GetComponent(typeof(WeaponScript)) as WeaponScript;
		}
		
		// The new weapon starts off screen; WeaponManagerAction moves it into place afterwards.
		if(lWeaponScript != null) {
			// initialise values like position and level
			lWeaponScript.InitWeaponScript(GHConst.POS_OFF_SCREEN, weaponLevel);
		}
		// The skin is applied only when the manager is customizable.
		if(isCustomizable && lWeaponScript != null) {
			lWeaponScript.InitializeCustomization(skinID);
		}
		
		return lWeaponScript;
	}
	
	public override void WeaponManagerAction(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType) {
		
		if(iTouchType == TouchType.OnBegan) {
			
			// Created only when none is cached, so repeated touch begins reuse the same object.
			if(slashWeaponScript == null) {
				slashWeaponScript = CreateWeapon(iTouchedGO, iBeganPos, iEndedPos, launchForce, iTouchType) as SlashWeaponScript;
			}
			if(slashWeaponScript != null) {
				if(slashWeaponScript.creationSounds != null) {
					SoundManager.instance.PlaySound(slashWeaponScript.creationSounds, iEndedPos);
				}
				// Placed after the creation sound is played at that same point.
				slashWeaponScript.gameObject.transform.position = iEndedPos;
			}
		}
		else if (iTouchType == TouchType.OnMoved) {
			if(slashWeaponScript != null) {
				slashWeaponScript.DoSlash(iTouchedGO, iBeganPos, iEndedPos);
			}
		}
		else if (iTouchType == TouchType.OnEnded) {
			
			if(slashWeaponScript != null) {
				// Moved out of view instead of destroyed, keeping the cached reference valid for
				// the next touch.
				slashWeaponScript.gameObject.transform.position = GHConst.POS_OFF_SCREEN;
			}
		}
	}
}
