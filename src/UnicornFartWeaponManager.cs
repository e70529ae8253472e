/*
 * Handles touch input for a unicorn weapon that charges up before it can fire. A touch start
 * places the unicorn near the touch, facing the boss, and starts ChargeUpFart by name. About 3.3 s
 * later that coroutine sets pooping and starts a shake that keeps restarting itself. While pooping
 * is set and the cooldown is over, any touch event fires. Touch end stops the charge, may fire
 * once if manual firing is allowed, and hides the weapon. CompleteSuperFartAnimation ends the
 * shake loop and does the same cleanup once weaponActive is false.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnicornFartWeaponManager : GunWeaponManager 
{
	public GameObject unicornImage;

	public ParticleSystem rainbowPooPS;
	public GameObject rainbowFartPS;

	public AudioClip[] fartSounds;
	public AudioClip pooSound;

	private bool			pooping;

	public float[] cooldownDivisorPerLevel = new float[2];

	void Start() {
		rainbowPooPS.enableEmission = false;
	}

	public override void WeaponManagerAction(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType)
	{
		// Decided before the phase branches, so a move event during pooping fires as well; OnEnded
		// can also enable it below.
		bool fire = pooping && (coolDownTimer <= 0);

		if (!boss)
		{ boss = PlayScene.instance.GetBoss(); }
		
		if (iTouchType == TouchType.OnBegan)
		{
			weaponActive = true;

			Vector3 dirVector = Vector3.zero;
			if (boss != null)
			{ dirVector = (boss.head.transform.position - iBeganPos).normalized; }

			// Shifts the unicorn 0.3 units from the touch toward the boss head; with no boss the
			// touch point is used.
			Vector3 newPos = iBeganPos + (dirVector*0.3f);
			if (isGunInFrontOfBoss)
			{
				newPos.z = -0.54f;
			}
			else
			{
				newPos.z = -0.48f;
			}
			theTransform.position = newPos;

			recoilOrigin = theTransform.localPosition;

			// Started by name so that StopCoroutine with the same string can cancel it on touch
			// end.
			StartCoroutine("ChargeUpFart");

			if (boss != null)
			{
				RotateLauncher(theTransform.position - boss.head.transform.position);

				flipScale = 1.0f;
				// flipScale is mirrored when the boss is to the left, and
				// CompleteSuperFartAnimation reuses it to rotate the trigger back.
				if (boss.head.transform.position.x < theTransform.position.x)
				{ flipScale = -1.0f; }
				Vector3 currentScale = theTransform.localScale;
				theTransform.localScale = new Vector3(flipScale*Mathf.Abs(currentScale.x), currentScale.y, currentScale.z);
			}

			initialAutoFireTimer = coolDownInitialAutoFire;
		}
		else if ((iTouchType == TouchType.OnMoved))
		{
			Vector3 aimAt = (iEndedPos) - theTransform.position;
			RotateLauncher(aimAt);
		}
		else if ((iTouchType == TouchType.OnEnded))
		{
			StopCoroutine("ChargeUpFart");

			if (allowManualFiring && (coolDownTimer <= 0))
			{ fire = true; }
		}

		if (fire) 
		{
			ammoRemain--;
			WeaponScript newWeaponScript = CreateWeapon(iTouchedGO, theTransform.position, iEndedPos, launchForce, iTouchType);
			// Returning here also skips the end-of-touch reset below, after ammo was already
			// decremented.
			if (newWeaponScript == null)
			{ return; }
			
			SoundManager.instance.PlaySound(fartSounds[UnityEngine.Random.Range(0, fartSounds.Length)]);
			
			// Integer Random.Range(1, 3) yields 1 or 2; with divisor 2 the cooldown is 0.5 or 1 s.
			// The maxed level uses index 1.
			coolDownTimer = UnityEngine.Random.Range(1, 3) / cooldownDivisorPerLevel[(weaponLevel == WeaponLevel.Maxed) ? 1 : 0];
		}

		if ((iTouchType == TouchType.OnEnded))
		{
			recoilStart = -1;
			theTransform.position = GHConst.POS_OFF_SCREEN;
			rainbowPooPS.enableEmission = false;
			pooping = false;
			weaponActive = false;
		}
	}

	private IEnumerator ChargeUpFart()
	{
		tk2dSprite unicornSprite = unicornImage.GetComponent<tk2dSprite>();
		unicornSprite.SetSprite("UnicornIdle");
		yield return new WaitForSeconds(0.5f);

		Shake.Do(unicornImage, new Vector3(0.02f, 0.03f, 0.0f), 17.0f, 1.6f, 0.0f, null, null);

		Debug.Log ("Shake Unicorn");
		// After the 0.5 s idle, this wait lets the 1.6 s shake play out before the first small
		// fart.
		yield return new WaitForSeconds(1.8f);


		unicornSprite.SetSprite("UnicornPooping");

		Shake.Do(unicornImage, new Vector3(0.02f, 0.0f, 0.0f), 1.0f, 0.5f, 0.0f, null, null);

		SoundManager.instance.PlaySound(fartSounds[UnityEngine.Random.Range(0, fartSounds.Length)]);

		GameObject thePS = Instantiate(rainbowFartPS) as GameObject;
		thePS.transform.position = muzzleTransform.position;
		thePS.transform.eulerAngles = muzzleTransform.eulerAngles;
		// Parented to this object so the effect follows the weapon.
		thePS.transform.parent = this.gameObject.transform;

		Debug.Log ("Tiny fart");
		yield return new WaitForSeconds(0.3f);
		unicornSprite.SetSprite("UnicornIdle");
		yield return new WaitForSeconds(0.7f);
		unicornSprite.SetSprite("UnicornPooping");

		// This shake's completion callback re-arms itself, so the shake loops until the touch
		// ends.
		Shake.Do(unicornImage, new Vector3(0.02f, 0.0f, 0.0f), 1.0f, 0.5f, 0.0f, null, CompleteSuperFartAnimation);
		
		rainbowPooPS.enableEmission = true;

		SoundManager.instance.PlaySound(pooSound);
		
		// Set last, so firing becomes possible only after the whole 3.3 s charge-up.
		pooping = true;
		Debug.Log ("Super fart");
	}

	private void CompleteSuperFartAnimation(EZAnimation iAnimation)
	{
		if (weaponActive == true)
		{
			// Restarting with the same callback keeps the loop going while the touch is held.
			Shake.Do(unicornImage, new Vector3(0.02f, 0.0f, 0.0f), 1.0f, 0.5f, 0.0f, null, CompleteSuperFartAnimation);
		}
		else
		{
			recoilStart = -1;
			theTransform.position = GHConst.POS_OFF_SCREEN;

			if (WeaponTrigger != null && TriggerRotated == true)
			{
				// Undoes the trigger rotation, signed by the facing from the last touch start, and
				// clears the flag so it is not applied twice.
				WeaponTrigger.transform.Rotate(0, 0, flipScale * Mathf.Abs(TriggerRotation));
				TriggerRotated = false;
			}

			rainbowPooPS.enableEmission = false;
			pooping = false;
			weaponActive = false;
		}
	}
}
