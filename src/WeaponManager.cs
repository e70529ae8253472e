using UnityEngine;

/// <summary>
/// Base of the per-weapon managers that WeaponManagerHandler keeps, one per WeaponID. A manager
/// turns the touches it is given (world positions) into weapons. By default a swipe throws
/// weaponPrefab from where the touch began along the swipe, and a tap drops it there (or throws it
/// at the boss when tapToAutoAim is set); tap weapons (createOnTouchBegan) make their weapon as the
/// touch begins and let go of the finger at once; with coolDownAutoFire set, a held finger keeps
/// making weapons. A manager whose weapon is a slash weapon or a held weapon keeps one such
/// weapon under the finger instead.
/// </summary>
public class WeaponManager : MonoBehaviour
{
	/// <summary>
	/// The finger this manager is following; WeaponManagerHandler writes it.
	/// </summary>
	public int currentTouchIndex = WeaponManagerHandler.NO_TOUCH_INDEX;
	
	/// <summary>
	/// When set, touches on the boss and other objects still go to this weapon instead of dragging
	/// them.
	/// </summary>
	public bool disablePlaySceneDragging = false;
	
	public WeaponID weaponID = WeaponID.None;
	
	#region Weapon settings
	
	public GameObject weaponPrefab;
	public float launchForce = 500.0f;
	public bool tapToAutoAim = false;
	public bool createOnTouchBegan = false;
	
	/// <summary>
	/// Made weapons go through WeaponManagerHandler.InstantiateWeapon, which caps how many stay.
	/// </summary>
	public bool registerWeapon = true;
	
	/// <summary>
	/// Weapons of this manager alive at once, per weapon level; a negative count is no limit. At
	/// the limit a new weapon replaces the oldest, or is not made with maxCountPreventsCreation.
	/// </summary>
	public int[] maximumCount = new int[] {10, 10};
	public bool maxCountPreventsCreation = false;
	protected int currentWeaponCount = 0;
	
	public bool isCustomizable = false;
	protected SkinID skinID = SkinID.Default;
	
	#endregion
	
	#region Auto fire
	
	/// <summary>
	/// Seconds between weapons while the finger is held, per weapon level (0: no auto fire), and
	/// before the first of them.
	/// </summary>
	public float[] coolDownAutoFire = new float[2];
	public float coolDownInitialAutoFire = 0.0f;
	protected float coolDownTimer = 0.0f;
	protected float initialAutoFireTimer = 0.0f;
	
	#endregion
	
	protected Transform theTransform;
	
	private bool hasAutoFiredThisTouch = false;
	
	/// <summary>
	/// The slash or held weapon kept under the finger, when weaponPrefab is one.
	/// </summary>
	private SlashWeaponScript slashWeaponScript;
	private HeldLWFWeaponScript heldWeaponScript;
	
	private const float MIN_SWIPE_DISTANCE = 0.05f;
	
	/// <summary>
	/// Depths of the weapons in front of and behind the boss (it stands at z = -0.5).
	/// </summary>
	private const float WEAPON_IN_FRONT_OF_BOSS_Z = -0.54f;
	private const float WEAPON_BEHIND_BOSS_Z = -0.48f;
	
	/// <summary>
	/// A held weapon moves this share of the way to the finger each time the finger moves.
	/// </summary>
	private const float HELD_WEAPON_FOLLOW_SHARE = 0.5f;
	
	/// <summary>
	/// Curving punches leave this many degrees off the line to the boss and bend back onto it.
	/// </summary>
	private const float PUNCH_ARC_ANGLE = 55.0f;
	
	/// <summary>
	/// Some meteors come down as smaller ones.
	/// </summary>
	private const float SMALL_METEOR_CHANCE = 0.3f;
	private const float SMALL_METEOR_SCALE = 0.6f;
	
	#region Unity Methods
	
	protected virtual void Start()
	{
		if (theTransform == null)
		{
			theTransform = transform;
		}
	}
	
	/// <summary>
	/// Counts the auto-fire timers down.
	/// </summary>
	protected virtual void Update()
	{
		if (coolDownTimer > 0.0f)
		{
			coolDownTimer -= Time.deltaTime;
		}
		
		if (initialAutoFireTimer > 0.0f)
		{
			initialAutoFireTimer -= Time.deltaTime;
		}
	}
	
	#endregion
	
	#region Selection
	
	/// <summary>
	/// Called once, right after the manager prefab was brought into the scene for iWeaponID.
	/// </summary>
	public virtual void InitWeaponManager(WeaponID iWeaponID)
	{
		weaponID = iWeaponID;
		theTransform = transform;
		currentTouchIndex = WeaponManagerHandler.NO_TOUCH_INDEX;
		
		if (weaponPrefab != null && (weaponPrefab.GetComponent<SlashWeaponScript>() != null || weaponPrefab.GetComponent<HeldLWFWeaponScript>() != null))
		{
			// The finger that holds the weapon may be on the boss; it must not drag the boss.
			disablePlaySceneDragging = true;
		}
		
		ReadCustomization();
	}
	
	/// <summary>
	/// The cached manager is selected again: it shows and takes the player's current skin.
	/// </summary>
	public virtual void ReselectWeaponManager()
	{
		gameObject.SetActive(true);
		currentTouchIndex = WeaponManagerHandler.NO_TOUCH_INDEX;
		ReadCustomization();
	}
	
	/// <summary>
	/// Lets go of the held weapon and the finger and hides the manager until it is selected again.
	/// </summary>
	public virtual void DeselectWeaponManager()
	{
		ReleaseHeldWeapon();
		currentTouchIndex = WeaponManagerHandler.NO_TOUCH_INDEX;
		gameObject.SetActive(false);
	}
	
	private void ReadCustomization()
	{
		if (GameModel.instance == null)
			return;
		
		WeaponInfo weaponInfo = GameModel.instance.GetWeaponInfo(weaponID);
		
		if (weaponInfo == null)
			return;
		
		skinID = weaponInfo.skinID;
		isCustomizable = isCustomizable && weaponInfo.isCustomizable;
	}
	
	#endregion
	
	#region Touches
	
	public virtual void WeaponManagerAction(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType)
	{
		if (weaponPrefab != null && weaponPrefab.GetComponent<SlashWeaponScript>() != null)
		{
			SlashWeaponAction(iTouchedGO, iBeganPos, iEndedPos, iTouchType);
			return;
		}
		
		if (weaponPrefab != null && weaponPrefab.GetComponent<HeldLWFWeaponScript>() != null)
		{
			HeldWeaponAction(iTouchedGO, iBeganPos, iEndedPos, iTouchType);
			return;
		}
		
		if (iTouchType == TouchType.OnBegan)
		{
			hasAutoFiredThisTouch = false;
			initialAutoFireTimer = coolDownInitialAutoFire;
			
			if (createOnTouchBegan)
			{
				CreateWeapon(iTouchedGO, iEndedPos, iEndedPos, launchForce, iTouchType);
			}
		}
		else if (iTouchType == TouchType.OnMoved)
		{
			if (IsAutoFiring() && initialAutoFireTimer <= 0.0f && coolDownTimer <= 0.0f)
			{
				coolDownTimer = GetAutoFireCoolDown();
				hasAutoFiredThisTouch = true;
				CreateWeapon(iTouchedGO, iEndedPos, iEndedPos, launchForce, iTouchType);
			}
		}
		else if (iTouchType == TouchType.OnEnded)
		{
			// A tap or a swipe makes one weapon, unless a held finger has already been firing.
			if (!createOnTouchBegan && !hasAutoFiredThisTouch)
			{
				CreateWeapon(iTouchedGO, iBeganPos, iEndedPos, launchForce, iTouchType);
			}
		}
	}
	
	/// <summary>
	/// Called right after this manager took a finger. A tap weapon has made its weapon already and
	/// needs no moves or end of that finger, so it gives the finger back (HACK_TOUCH_INDEX) and the
	/// next finger can tap again at once.
	/// </summary>
	public void CheckBottleHack()
	{
		if (createOnTouchBegan && !IsAutoFiring()
			&& (weaponPrefab == null || (weaponPrefab.GetComponent<SlashWeaponScript>() == null && weaponPrefab.GetComponent<HeldLWFWeaponScript>() == null)))
		{
			currentTouchIndex = WeaponManagerHandler.HACK_TOUCH_INDEX;
		}
	}
	
	private bool IsAutoFiring()
	{
		return GetAutoFireCoolDown() > 0.0f;
	}
	
	private float GetAutoFireCoolDown()
	{
		if (coolDownAutoFire == null || coolDownAutoFire.Length == 0)
			return 0.0f;
		
		return coolDownAutoFire[Mathf.Min(GetWeaponLevel(), coolDownAutoFire.Length - 1)];
	}
	
	/// <summary>
	/// A slash weapon jumps under the finger as it goes down, cuts while it moves and is put away
	/// when it lifts.
	/// </summary>
	private void SlashWeaponAction(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType)
	{
		if (iTouchType == TouchType.OnBegan)
		{
			if (slashWeaponScript == null)
			{
				slashWeaponScript = MakeHeldWeapon(GHConst.POS_OFF_SCREEN) as SlashWeaponScript;
				
				if (slashWeaponScript == null)
					return;
			}
			
			SoundManager.instance.PlaySound(slashWeaponScript.creationSounds, iEndedPos);
			slashWeaponScript.DoSlash(iTouchedGO, iBeganPos, iEndedPos);
		}
		else if (slashWeaponScript == null)
		{
			return;
		}
		else if (iTouchType == TouchType.OnMoved)
		{
			slashWeaponScript.DoSlash(iTouchedGO, iBeganPos, iEndedPos);
		}
		else if (iTouchType == TouchType.OnEnded)
		{
			slashWeaponScript.DoneSlash();
		}
	}
	
	/// <summary>
	/// A held weapon goes under the finger and swings while it is down, follows it as it moves and
	/// stops after its swing when it lifts.
	/// </summary>
	private void HeldWeaponAction(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType)
	{
		if (iTouchType == TouchType.OnBegan)
		{
			if (heldWeaponScript == null)
			{
				heldWeaponScript = MakeHeldWeapon(iEndedPos) as HeldLWFWeaponScript;
				
				if (heldWeaponScript == null)
					return;
			}
			
			heldWeaponScript.MoveWeapon(iTouchedGO, iBeganPos, iEndedPos, 1.0f);
			heldWeaponScript.StartWeapon();
		}
		else if (heldWeaponScript == null)
		{
			return;
		}
		else if (iTouchType == TouchType.OnMoved)
		{
			heldWeaponScript.MoveWeapon(iTouchedGO, iBeganPos, iEndedPos, HELD_WEAPON_FOLLOW_SHARE);
		}
		else if (iTouchType == TouchType.OnEnded)
		{
			heldWeaponScript.StopWeapon();
		}
	}
	
	private void ReleaseHeldWeapon()
	{
		if (slashWeaponScript != null)
		{
			slashWeaponScript.DoneSlash();
		}
		
		if (heldWeaponScript != null)
		{
			heldWeaponScript.StopWeapon();
		}
	}
	
	/// <summary>
	/// The one slash or held weapon of this manager, made at iPosition.
	/// </summary>
	private WeaponScript MakeHeldWeapon(Vector3 iPosition)
	{
		GameObject weaponGO = InstantiateWeaponPrefab(weaponPrefab);
		
		if (weaponGO == null)
			return null;
		
		WeaponScript weaponScript = weaponGO.GetComponent<WeaponScript>();
		
		if (weaponScript == null)
			return null;
		
		SetUpWeapon(weaponScript, iPosition);
		
		return weaponScript;
	}
	
	#endregion
	
	#region Weapons
	
	/// <summary>
	/// Makes a weapon where the touch began and launches it along the touch. At the level's maximum the oldest weapon goes first, or none is made when
	/// maxCountPreventsCreation.
	/// </summary>
	protected virtual WeaponScript CreateWeapon(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, float iLaunchForce, TouchType iTouchType)
	{
		if (weaponPrefab == null)
			return null;
		
		int weaponLevel = GetWeaponLevel();
		int maxCount = maximumCount != null && maximumCount.Length > 0 ? maximumCount[Mathf.Min(weaponLevel, maximumCount.Length - 1)] : -1;
		WeaponScript prefabScript = weaponPrefab.GetComponent<WeaponScript>();
		
		if (maxCount >= 0 && currentWeaponCount >= maxCount)
		{
			if (maxCountPreventsCreation)
				return null;
			
			// Its DestroyWeapon tells DestroyWeaponHandler, which counts it off.
			if (prefabScript != null)
			{
				WeaponManagerHandler.RemoveWeaponGO(GetWeaponIDOf(prefabScript), prefabScript.destroyTime);
			}
		}
		
		GameObject weaponGO = InstantiateWeaponPrefab(weaponPrefab);
		
		if (weaponGO == null)
			return null;
		
		WeaponScript weaponScript = weaponGO.GetComponent<WeaponScript>();
		
		if (weaponScript == null)
		{
			Vector3 startPosition = iBeganPos;
			startPosition.z = weaponPrefab.transform.position.z;
			weaponGO.transform.position = startPosition;
			return null;
		}
		
		SetUpWeapon(weaponScript, iBeganPos);
		
		MeteorWeaponScript meteor = weaponScript as MeteorWeaponScript;
		
		if (meteor != null && Random.value < SMALL_METEOR_CHANCE)
		{
			meteor.SetScale(SMALL_METEOR_SCALE);
		}
		
		LaunchWeapon(weaponScript, iEndedPos - iBeganPos, iLaunchForce, tapToAutoAim);
		
		// The kamikaze's hamster shows, and squeaks, once it is under way.
		KamikazeWeaponScript kamikaze = weaponScript as KamikazeWeaponScript;
		
		if (kamikaze != null)
		{
			kamikaze.sendHamster();
		}
		
		return weaponScript;
	}
	
	private GameObject InstantiateWeaponPrefab(GameObject iPrefab)
	{
		if (registerWeapon)
		{
			return WeaponManagerHandler.InstantiateWeapon(iPrefab);
		}
		
		return Instantiate(iPrefab) as GameObject;
	}
	
	/// <summary>
	/// Counts a new weapon of this manager and puts it at iPosition, just in front of or behind the
	/// boss as the weapon asks, with the level and skin.
	/// </summary>
	private void SetUpWeapon(WeaponScript iWeaponScript, Vector3 iPosition)
	{
		if (iWeaponScript.weaponID == WeaponID.None)
		{
			iWeaponScript.weaponID = weaponID;
		}
		
		iWeaponScript.destroyWeaponDelegate += DestroyWeaponHandler;
		currentWeaponCount++;
		
		Vector3 startPosition = iPosition;
		startPosition.z = iWeaponScript.weaponInFrontOfBoss ? WEAPON_IN_FRONT_OF_BOSS_Z : WEAPON_BEHIND_BOSS_Z;
		iWeaponScript.InitWeaponScript(startPosition, GetWeaponLevel());
		
		if (isCustomizable)
		{
			iWeaponScript.InitializeCustomization(skinID);
		}
	}
	
	private WeaponID GetWeaponIDOf(WeaponScript iPrefabScript)
	{
		return iPrefabScript.weaponID == WeaponID.None ? weaponID : iPrefabScript.weaponID;
	}
	
	/// <summary>
	/// Throws the weapon along the launch vector with iLaunchForce (an acceleration for one
	/// physics step); a projectile is turned that way. A tap (no vector) is aimed at the boss's body when
	/// iTapToAutoAim is set, and otherwise drops. A punching weapon always flies at the boss,
	/// straight or curving up or down onto it.
	/// </summary>
	protected virtual void LaunchWeapon(WeaponScript iWeaponScript, Vector3 iLaunchVector, float iLaunchForce, bool iTapToAutoAim)
	{
		if (iWeaponScript == null)
			return;
		
		SpikyGloveWeaponScript punchingWeapon = iWeaponScript as SpikyGloveWeaponScript;
		
		if (punchingWeapon != null && LaunchPunch(punchingWeapon, iLaunchForce))
			return;
		
		Rigidbody weaponBody = iWeaponScript.rigidbody;
		
		if (weaponBody == null || weaponBody.isKinematic)
			return;
		
		Vector3 direction = iLaunchVector;
		direction.z = 0.0f;
		
		if (direction.magnitude < MIN_SWIPE_DISTANCE)
		{
			Transform bossBody = PlayScene.instance.GetBossBodyTransform();
			
			if (!iTapToAutoAim || bossBody == null)
				return;
			
			direction = bossBody.position - iWeaponScript.transform.position;
			direction.z = 0.0f;
		}
		
		if (direction == Vector3.zero)
			return;
		
		weaponBody.AddForce(direction.normalized * iLaunchForce, ForceMode.Acceleration);
		
		// Arrows, rockets and missiles point where they fly; thrown things keep their turn.
		if (iWeaponScript is HomingWeaponScript)
		{
			iWeaponScript.transform.rotation = GetRotationAlong(direction);
		}
	}
	
	/// <summary>
	/// Sends a punch at a point between the boss's body and head: straight, or leaving
	/// PUNCH_ARC_ANGLE above or below the line and steered back onto it. False without a boss.
	/// </summary>
	private bool LaunchPunch(SpikyGloveWeaponScript iPunchingWeapon, float iLaunchForce)
	{
		BossScript boss = PlayScene.instance.GetBoss();
		Rigidbody weaponBody = iPunchingWeapon.rigidbody;
		
		if (boss == null || weaponBody == null)
			return false;
		
		Vector3 bodyPosition = boss.body.transform.position;
		Vector3 target = bodyPosition + (boss.head.transform.position - bodyPosition) * Random.value;
		Vector3 toTarget = target - iPunchingWeapon.transform.position;
		toTarget.z = 0.0f;
		
		if (toTarget == Vector3.zero)
			return false;
		
		Vector3 launchVector = toTarget;
		int choice = Random.Range(0, 3);
		
		if (choice == 0)
		{
			launchVector = Quaternion.Euler(0.0f, 0.0f, PUNCH_ARC_ANGLE) * toTarget;
			iPunchingWeapon.setPunchType(SpikyGloveWeaponScript.PunchType.Up);
		}
		else if (choice == 1)
		{
			iPunchingWeapon.setPunchType(SpikyGloveWeaponScript.PunchType.Straight);
		}
		else
		{
			launchVector = Quaternion.Euler(0.0f, 0.0f, -PUNCH_ARC_ANGLE) * toTarget;
			iPunchingWeapon.setPunchType(SpikyGloveWeaponScript.PunchType.Down);
		}
		
		iPunchingWeapon.setAdjustmentDirection(toTarget, launchVector);
		weaponBody.AddForce(launchVector.normalized * iLaunchForce, ForceMode.Acceleration);
		iPunchingWeapon.transform.rotation = GetRotationAlong(launchVector);
		
		return true;
	}
	
	/// <summary>
	/// The turn about the screen's axis that points a weapon's up (its sprite's top) along
	/// iDirection.
	/// </summary>
	protected static Quaternion GetRotationAlong(Vector3 iDirection)
	{
		float angle = Mathf.Atan2(-iDirection.x, iDirection.y) * Mathf.Rad2Deg;
		
		return Quaternion.Euler(0.0f, 0.0f, angle);
	}
	
	/// <summary>
	/// A weapon of this manager went.
	/// </summary>
	protected virtual void DestroyWeaponHandler(WeaponScript iWeaponScript)
	{
		currentWeaponCount = Mathf.Max(0, currentWeaponCount - 1);
	}
	
	/// <summary>
	/// The level of this manager's weapon, as the index of the per-level arrays.
	/// </summary>
	protected int GetWeaponLevel()
	{
		if (GameModel.instance == null)
			return 0;
		
		return (int)GameModel.instance.GetWeaponLevel(weaponID);
	}
	
	/// <summary>
	/// The weapons of this manager alive now.
	/// </summary>
	protected int GetWeaponCount()
	{
		return currentWeaponCount;
	}
	
	#endregion
}
