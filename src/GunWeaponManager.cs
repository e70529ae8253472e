using UnityEngine;

/// <summary>
/// A gun (the manager object is the gun). When a finger goes down the gun appears beside it,
/// turned to the boss's head; dragging the finger aims it like a slingshot (it fires away from the
/// finger). While the finger is held it fires weaponPrefab from its muzzle every coolDownAutoFire
/// seconds after coolDownInitialAutoFire, each shot with a recoil kick and the trigger pulled;
/// lifting the finger may fire once more (allowManualFiring) and hides the gun. Each shot uses a
/// round; an empty gun reloads for reloadTime seconds.
/// </summary>
public class GunWeaponManager : WeaponManager
{
	/// <summary>
	/// A finger lifted faster than this (world units per second) was flicked off, not lifted to
	/// fire.
	/// </summary>
	protected const float MIN_SWIPE_SPEED = 0.5f;
	
	#region Gun settings
	
	public Transform muzzleTransform;
	public bool isGunInFrontOfBoss = true;
	public bool allowManualFiring = true;
	
	/// <summary>
	/// Rounds in a full gun and seconds a reload takes, per weapon level.
	/// </summary>
	public int[] ammoCapacity = new int[] {30, 30};
	public float[] reloadTime = new float[] {1.0f, 0.8f};
	public AudioClip[] fireSounds = new AudioClip[0];
	
	/// <summary>
	/// The trigger sprite, turned by TriggerRotation degrees while a shot is fired.
	/// </summary>
	public GameObject WeaponTrigger;
	public float TriggerRotation = 20.0f;
	protected bool TriggerRotated = false;
	
	#endregion
	
	#region State
	
	protected BossScript boss;
	protected WeaponLevel weaponLevel = WeaponLevel.Basic;
	protected int ammoRemain = 0;
	protected bool weaponActive = false;
	
	/// <summary>
	/// 1, or -1 while the gun is mirrored to face a boss on its left.
	/// </summary>
	protected float flipScale = 1.0f;
	
	/// <summary>
	/// Where the gun rests between kicks, and when the last kick started (-1: none).
	/// </summary>
	protected Vector3 recoilOrigin = Vector3.zero;
	protected float recoilStart = -1.0f;
	
	private bool isReloading = false;
	private Vector3 fireDirection = Vector3.right;
	private Vector3 lastFingerPosition;
	private float lastFingerTime;
	private float fingerSpeed;
	
	#endregion
	
	/// <summary>
	/// How far from the finger the gun appears, toward the boss's head.
	/// </summary>
	private const float GUN_DISTANCE_FROM_FINGER = 0.3f;
	private const float GUN_IN_FRONT_OF_BOSS_Z = -0.54f;
	private const float GUN_BEHIND_BOSS_Z = -0.48f;
	
	private const float RECOIL_DISTANCE = 0.03f;
	private const float RECOIL_TIME = 0.08f;
	
	#region Unity Methods
	
	/// <summary>
	/// The auto-fire timers, and the recoil easing the gun back to where it rests.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		
		if (recoilStart < 0.0f)
			return;
		
		float recoilProgress = (Time.time - recoilStart) / RECOIL_TIME;
		
		if (recoilProgress >= 1.0f)
		{
			theTransform.localPosition = recoilOrigin;
			recoilStart = -1.0f;
		}
		else
		{
			theTransform.localPosition = recoilOrigin - fireDirection * (RECOIL_DISTANCE * (1.0f - recoilProgress));
		}
	}
	
	#endregion
	
	#region Selection
	
	/// <summary>
	/// The gun comes loaded and waits off screen for a finger. Set up here, not in Start, which
	/// some guns hide (UnicornFartWeaponManager).
	/// </summary>
	public override void InitWeaponManager(WeaponID iWeaponID)
	{
		base.InitWeaponManager(iWeaponID);
		weaponLevel = GetWeaponLevelOfGun();
		ammoRemain = GetAmmoCapacity();
		theTransform.position = GHConst.POS_OFF_SCREEN;
	}
	
	/// <summary>
	/// A gun selected again may have been upgraded meanwhile; it comes back loaded.
	/// </summary>
	public override void ReselectWeaponManager()
	{
		base.ReselectWeaponManager();
		
		weaponLevel = GetWeaponLevelOfGun();
		
		if (!isReloading)
		{
			ammoRemain = GetAmmoCapacity();
		}
	}
	
	public override void DeselectWeaponManager()
	{
		HideGun();
		base.DeselectWeaponManager();
	}
	
	private WeaponLevel GetWeaponLevelOfGun()
	{
		return (WeaponLevel)GetWeaponLevel();
	}
	
	#endregion
	
	#region Touches
	
	public override void WeaponManagerAction(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType)
	{
		if (boss == null)
		{
			boss = PlayScene.instance.GetBoss();
		}
		
		if (iTouchType == TouchType.OnBegan)
		{
			weaponActive = true;
			ShowGunAt(iBeganPos);
			initialAutoFireTimer = coolDownInitialAutoFire;
			
			lastFingerPosition = iEndedPos;
			lastFingerTime = Time.time;
			fingerSpeed = 0.0f;
		}
		else if (iTouchType == TouchType.OnMoved)
		{
			TrackFinger(iEndedPos);
			RotateLauncher(iEndedPos - theTransform.position);
			
			if (initialAutoFireTimer <= 0.0f && coolDownTimer <= 0.0f)
			{
				FireGun(iTouchedGO, iEndedPos, iTouchType);
			}
		}
		else if (iTouchType == TouchType.OnEnded)
		{
			TrackFinger(iEndedPos);
			
			if (allowManualFiring && coolDownTimer <= 0.0f && fingerSpeed < MIN_SWIPE_SPEED)
			{
				FireGun(iTouchedGO, iEndedPos, iTouchType);
			}
			
			HideGun();
		}
	}
	
	/// <summary>
	/// Puts the gun GUN_DISTANCE_FROM_FINGER from the finger toward the boss's head, in front of
	/// or behind the boss, turned and mirrored to face the head.
	/// </summary>
	private void ShowGunAt(Vector3 iFingerPosition)
	{
		Vector3 toHead = Vector3.zero;
		
		if (boss != null)
		{
			toHead = boss.head.transform.position - iFingerPosition;
			toHead.z = 0.0f;
			toHead.Normalize();
		}
		
		Vector3 gunPosition = iFingerPosition + toHead * GUN_DISTANCE_FROM_FINGER;
		gunPosition.z = isGunInFrontOfBoss ? GUN_IN_FRONT_OF_BOSS_Z : GUN_BEHIND_BOSS_Z;
		theTransform.position = gunPosition;
		
		recoilOrigin = theTransform.localPosition;
		recoilStart = -1.0f;
		
		if (boss != null)
		{
			RotateLauncher(theTransform.position - boss.head.transform.position);
			
			flipScale = boss.head.transform.position.x < theTransform.position.x ? -1.0f : 1.0f;
			Vector3 gunScale = theTransform.localScale;
			theTransform.localScale = new Vector3(flipScale * Mathf.Abs(gunScale.x), gunScale.y, gunScale.z);
		}
	}
	
	private void HideGun()
	{
		weaponActive = false;
		recoilStart = -1.0f;
		ReleaseTrigger();
		theTransform.position = GHConst.POS_OFF_SCREEN;
	}
	
	private void TrackFinger(Vector3 iFingerPosition)
	{
		float elapsed = Time.time - lastFingerTime;
		
		if (elapsed > 0.0f)
		{
			Vector3 moved = iFingerPosition - lastFingerPosition;
			moved.z = 0.0f;
			fingerSpeed = moved.magnitude / elapsed;
		}
		
		lastFingerPosition = iFingerPosition;
		lastFingerTime = Time.time;
	}
	
	/// <summary>
	/// Turns the gun so that it fires away from iAimVector (the aim points from the target side
	/// back to the finger, as a slingshot is drawn).
	/// </summary>
	protected void RotateLauncher(Vector3 iAimVector)
	{
		Vector3 aim = iAimVector;
		aim.z = 0.0f;
		
		if (aim == Vector3.zero)
			return;
		
		fireDirection = -aim.normalized;
		theTransform.rotation = GetRotationAlong(fireDirection);
	}
	
	#endregion
	
	#region Firing
	
	/// <summary>
	/// One shot, when the gun is loaded: a round is used, the next shot waits coolDownAutoFire,
	/// and an emptied gun reloads.
	/// </summary>
	private void FireGun(GameObject iTouchedGO, Vector3 iFingerPosition, TouchType iTouchType)
	{
		if (isReloading || ammoRemain <= 0)
			return;
		
		ammoRemain--;
		coolDownTimer = GetLevelValue(coolDownAutoFire);
		
		if (CreateWeapon(iTouchedGO, theTransform.position, iFingerPosition, launchForce, iTouchType) != null)
		{
			SoundManager.instance.PlaySound(fireSounds, theTransform.position);
		}
		
		if (ammoRemain <= 0)
		{
			ReloadGun();
		}
	}
	
	/// <summary>
	/// The bullet leaves the muzzle along the gun's aim; the gun kicks back and its trigger is
	/// pulled.
	/// </summary>
	protected override WeaponScript CreateWeapon(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, float iLaunchForce, TouchType iTouchType)
	{
		if (weaponPrefab == null)
			return null;
		
		Vector3 muzzlePosition = muzzleTransform != null ? muzzleTransform.position : iBeganPos;
		GameObject bulletGO = registerWeapon ? WeaponManagerHandler.InstantiateWeapon(weaponPrefab, muzzlePosition) : Instantiate(weaponPrefab, muzzlePosition, Quaternion.identity) as GameObject;
		
		if (bulletGO == null)
			return null;
		
		WeaponScript bulletScript = bulletGO.GetComponent<WeaponScript>();
		
		if (bulletScript == null)
			return null;
		
		if (bulletScript.weaponID == WeaponID.None)
		{
			bulletScript.weaponID = weaponID;
		}
		
		bulletScript.destroyWeaponDelegate += DestroyWeaponHandler;
		currentWeaponCount++;
		bulletScript.InitWeaponScript(muzzlePosition, GetWeaponLevel());
		
		if (isCustomizable)
		{
			bulletScript.InitializeCustomization(skinID);
		}
		
		LaunchWeapon(bulletScript, fireDirection, iLaunchForce, false);
		bulletScript.transform.rotation = GetRotationAlong(fireDirection);
		
		recoilOrigin = recoilStart < 0.0f ? theTransform.localPosition : recoilOrigin;
		recoilStart = Time.time;
		PullTrigger();
		
		return bulletScript;
	}
	
	protected virtual void ReloadGun()
	{
		isReloading = true;
		ReleaseTrigger();
		Invoke("FinishReloading", GetLevelValue(reloadTime));
	}
	
	private void FinishReloading()
	{
		ammoRemain = GetAmmoCapacity();
		isReloading = false;
	}
	
	private float GetLevelValue(float[] iValues)
	{
		if (iValues == null || iValues.Length == 0)
			return 0.0f;
		
		return iValues[Mathf.Min(GetWeaponLevel(), iValues.Length - 1)];
	}
	
	private int GetAmmoCapacity()
	{
		if (ammoCapacity == null || ammoCapacity.Length == 0)
			return 0;
		
		return ammoCapacity[Mathf.Min(GetWeaponLevel(), ammoCapacity.Length - 1)];
	}
	
	private void PullTrigger()
	{
		if (WeaponTrigger != null && !TriggerRotated)
		{
			WeaponTrigger.transform.Rotate(0, 0, -flipScale * Mathf.Abs(TriggerRotation));
			TriggerRotated = true;
		}
	}
	
	private void ReleaseTrigger()
	{
		if (WeaponTrigger != null && TriggerRotated)
		{
			WeaponTrigger.transform.Rotate(0, 0, flipScale * Mathf.Abs(TriggerRotation));
			TriggerRotated = false;
		}
	}
	
	#endregion
}
