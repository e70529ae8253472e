using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of every weapon object in the play scene. A weapon knows its WeaponID and level, lives for
/// destroyTime seconds (0 or less keeps it until something removes it), tells the listeners when
/// it goes, hits the boss for damage and coins per level, blows up at a point, and wears the skin
/// the player chose.
/// </summary>
public class WeaponScript : MonoBehaviour
{
	public delegate void DestroyWeaponDelegate(WeaponScript iWeaponScript);
	public DestroyWeaponDelegate destroyWeaponDelegate;
	
	#region Identity and lifetime
	
	public WeaponID weaponID = WeaponID.None;
	
	public float destroyTime = 0.0f;
	public bool destroyFadeOut = false;
	public float destroyFadeOutTime = 0.5f;
	public GameObject destroyPSPrefab;
	
	protected Transform theTransform;
	protected int weaponLevelInInt = 0;
	
	#endregion
	
	#region Hits
	
	/// <summary>
	/// Damage and coins of one hit on the boss, per weapon level.
	/// </summary>
	public float[] damage = new float[] {1.0f, 1.5f};
	public float[] coinsPerHit = new float[] {1.0f, 1.5f};
	public WoundID woundID = WoundID.None;
	
	protected bool hasCollided = false;
	
	/// <summary>
	/// Objects that are neither the boss nor a wall get the wall effect too.
	/// </summary>
	public bool doWallExplosionOnOthers = false;
	public bool weaponInFrontOfBoss = true;
	
	public GameObject[] remainPrefabs = new GameObject[0];
	
	#endregion
	
	#region Explosions
	
	public float explosionForce = 0.0f;
	public float explosionTorque = 0.0f;
	public float explosionRadius = 0.0f;
	public float explosionUpwardMult = 0.0f;
	
	/// <summary>
	/// Impact effects per weapon level; the rated-R one replaces the boss effect when rated-R
	/// content is on.
	/// </summary>
	public GameObject[] explosionPSOnBossPrefab = new GameObject[2];
	public GameObject[] explosionPSRROnBossPrefab = new GameObject[2];
	public GameObject[] explosionPSOnWallPrefab = new GameObject[2];
	public bool explosionPSInFrontOfBoss = true;
	
	public AudioClip[] explosionSounds = new AudioClip[0];
	public AudioClip[] collideBossSounds = new AudioClip[0];
	public AudioClip[] collideWallSounds = new AudioClip[0];
	public AudioClip[] creationSounds = new AudioClip[0];
	
	/// <summary>
	/// This weapon's blasts set off the weapons in range that can be detonated, and a blast sets
	/// this one off when canBeDetonated.
	/// </summary>
	public bool canDetonateOtherObject = false;
	public bool canBeDetonated = false;
	
	#endregion
	
	#region Skins
	
	public bool isCustomizable = false;
	public SkinID currentSkin = SkinID.Default;
	public WeaponCustomizationSprite[] weaponCustomizationSprites = new WeaponCustomizationSprite[0];
	
	/// <summary>
	/// Sprites SetAlternateImage picks one of; none keeps the prefab's sprite.
	/// </summary>
	public string[] alternateImageNames = new string[0];
	
	#endregion
	
	private bool isDestroyingWeapon = false;
	private bool isDetonating = false;
	
	/// <summary>
	/// A swipe over a loose weapon pushes it this many units per second for each world unit
	/// swiped.
	/// </summary>
	private const float SWIPE_PUSH_PER_UNIT = 5.0f;
	private const float MIN_SWIPE_DISTANCE = 0.05f;
	
	private const float EFFECT_IN_FRONT_OF_BOSS_Z = -0.54f;
	
	/// <summary>
	/// A weapon set off by another's blast goes off this much later, so chains of blasts ripple.
	/// </summary>
	private const float DETONATION_DELAY = 0.1f;
	
	/// <summary>
	/// A loose weapon this far from the camera has left the play area for good.
	/// </summary>
	private const float OUT_OF_PLAY_DISTANCE = 10.0f;
	
	#region Unity Methods
	
	protected virtual void Awake()
	{
		theTransform = transform;
	}
	
	protected virtual void Start()
	{
		ResetDestroyTimer(destroyTime);
	}
	
	/// <summary>
	/// A flying weapon that left the play area (thrown off screen, fallen past the floor) goes.
	/// </summary>
	protected virtual void Update()
	{
		Rigidbody body = rigidbody;
		
		if (body == null || body.isKinematic || isDestroyingWeapon)
			return;
		
		Camera mainCamera = PlayScene.instance != null ? PlayScene.instance.mainCamera : null;
		
		if (mainCamera == null)
			return;
		
		Vector3 fromCamera = theTransform.position - mainCamera.transform.position;
		fromCamera.z = 0.0f;
		
		if (fromCamera.magnitude > OUT_OF_PLAY_DISTANCE)
		{
			DestroyWeapon();
		}
	}
	
	/// <summary>
	/// The default hit: a boss part takes the weapon's damage with the boss effect and sound, a
	/// wall (or anything, with doWallExplosionOnOthers) gets the wall effect and sound; either
	/// blows up at the weapon and may leave a remain. Only the first such hit counts.
	/// </summary>
	protected virtual void OnCollisionEnter(Collision iCollision)
	{
		if (hasCollided)
			return;
		
		GameObject explosionPrefab = null;
		Vector3 hitPosition = iCollision.contacts.Length > 0 ? iCollision.contacts[0].point : theTransform.position;
		
		if (iCollision.gameObject.tag == GHConst.TAG_BODY_PART)
		{
			explosionPrefab = GetExplosionPrefabOnBoss();
			SoundManager.instance.PlaySound(collideBossSounds, hitPosition);
			SendBossDamage(iCollision);
		}
		else if (iCollision.gameObject.tag == GHConst.TAG_WALL || doWallExplosionOnOthers)
		{
			explosionPrefab = GetExplosionPrefabOnWall();
			SoundManager.instance.PlaySound(collideWallSounds, hitPosition);
		}
		else
		{
			return;
		}
		
		hasCollided = true;
		
		DoExplosion(explosionPrefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, theTransform.position);
		
		if (remainPrefabs.Length > 0)
		{
			CreateRemains(iCollision.gameObject, hitPosition, remainPrefabs[Random.Range(0, remainPrefabs.Length)]);
		}
	}
	
	#endregion
	
	#region Setting up
	
	/// <summary>
	/// Puts the weapon where its manager made it and sets the level its per-level values use.
	/// </summary>
	public virtual void InitWeaponScript(Vector3 iWeaponPosition, int iWeaponLevel)
	{
		if (theTransform == null)
		{
			theTransform = transform;
		}
		
		theTransform.position = iWeaponPosition;
		weaponLevelInInt = Mathf.Max(0, iWeaponLevel);
	}
	
	/// <summary>
	/// Wears the chosen skin. The customization sprites are found among the active children when
	/// the prefab names none.
	/// </summary>
	public virtual void InitializeCustomization(SkinID skinID)
	{
		currentSkin = skinID;
		
		if (weaponCustomizationSprites == null || weaponCustomizationSprites.Length == 0)
		{
			weaponCustomizationSprites = GetComponentsInChildren<WeaponCustomizationSprite>();
		}
		
		ApplySkin();
	}
	
	/// <summary>
	/// A skin chosen for this weapon's ID: wear it (also used to put the skin back on after the
	/// sprites were swapped).
	/// </summary>
	public void SkinChangeHandler(WeaponID iWeaponID, SkinID iSkinID)
	{
		if (iWeaponID != weaponID)
			return;
		
		currentSkin = iSkinID;
		ApplySkin();
	}
	
	private void ApplySkin()
	{
		if (!isCustomizable || weaponCustomizationSprites == null)
			return;
		
		foreach (WeaponCustomizationSprite customizationSprite in weaponCustomizationSprites)
		{
			if (customizationSprite != null)
			{
				customizationSprite.SetSkin(currentSkin);
			}
		}
	}
	
	/// <summary>
	/// Shows one of alternateImageNames, picked at random.
	/// </summary>
	protected void SetAlternateImage()
	{
		if (alternateImageNames == null || alternateImageNames.Length == 0)
			return;
		
		GHTool.ChangeSprite(gameObject, alternateImageNames[Random.Range(0, alternateImageNames.Length)]);
		ApplySkin();
	}
	
	#endregion
	
	#region Touches
	
	/// <summary>
	/// A touch that began on this weapon (world positions). Swiping across a loose weapon that
	/// can't be dragged pushes it along the swipe.
	/// </summary>
	public virtual void WeaponAction(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType)
	{
		if (iTouchType != TouchType.OnEnded)
			return;
		
		Rigidbody body = rigidbody;
		DraggableObject draggableObject = GetComponent<DraggableObject>();
		
		if (body == null || body.isKinematic || (draggableObject != null && draggableObject.isDraggable))
			return;
		
		Vector3 swipe = iEndedPos - iBeganPos;
		swipe.z = 0.0f;
		
		if (swipe.magnitude >= MIN_SWIPE_DISTANCE)
		{
			body.AddForce(swipe * SWIPE_PUSH_PER_UNIT, ForceMode.VelocityChange);
		}
	}
	
	#endregion
	
	#region Destroying
	
	/// <summary>
	/// Tells the listeners once, leaves destroyPSPrefab behind, then removes the weapon: at the
	/// end of the frame, or after fading out for destroyFadeOutTime when destroyFadeOut is set.
	/// </summary>
	public virtual void DestroyWeapon()
	{
		if (isDestroyingWeapon)
			return;
		
		isDestroyingWeapon = true;
		CancelInvoke("DestroyWeapon");
		
		if (destroyWeaponDelegate != null)
		{
			destroyWeaponDelegate(this);
		}
		
		if (destroyPSPrefab != null)
		{
			PlayScene.instance.InstantiateManagedGO(destroyPSPrefab, GetEffectPosition(theTransform.position), Quaternion.identity);
		}
		
		if (destroyFadeOut && destroyFadeOutTime > 0.0f)
		{
			foreach (tk2dBaseSprite sprite in GetComponentsInChildren<tk2dBaseSprite>())
			{
				GHTool.FadeTo(sprite.gameObject, 0.0f, destroyFadeOutTime);
			}
			
			Invoke("DoDestroyWeapon", destroyFadeOutTime);
		}
		else
		{
			DoDestroyWeapon();
		}
	}
	
	private void DoDestroyWeapon()
	{
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Starts the lifetime again: the weapon goes iNewTime seconds from now (never, for 0 or
	/// less).
	/// </summary>
	protected void ResetDestroyTimer(float iNewTime)
	{
		CancelInvoke("DestroyWeapon");
		
		if (iNewTime > 0.0f && !isDestroyingWeapon)
		{
			Invoke("DestroyWeapon", iNewTime);
		}
	}
	
	#endregion
	
	#region Explosions
	
	/// <summary>
	/// Blows up at a point with this weapon's explosion settings and its boss effect for the
	/// current level.
	/// </summary>
	public virtual void DoExplosion(Vector3 iPosition)
	{
		DoExplosion(GetExplosionPrefabOnBoss(), explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, iPosition);
	}
	
	/// <summary>
	/// Shows the effect (when there is one; in front of the boss with explosionPSInFrontOfBoss),
	/// plays explosionSounds, and pushes and spins every other body within the radius, harder the
	/// closer it is. It deals no damage.
	/// </summary>
	protected virtual void DoExplosion(GameObject iExplosionPrefab, float iForce, float iTorque, float iRadius, float iUpwardMult, Vector3 iPosition)
	{
		if (iExplosionPrefab != null)
		{
			PlayScene.instance.InstantiateManagedGO(iExplosionPrefab, GetEffectPosition(iPosition), Quaternion.identity);
		}
		
		if (explosionSounds != null && explosionSounds.Length > 0)
		{
			SoundManager.instance.PlaySound(explosionSounds, iPosition);
		}
		
		if (iRadius <= 0.0f || (iForce == 0.0f && iTorque == 0.0f))
			return;
		
		// A body with several colliders is pushed once.
		List<Rigidbody> pushedBodies = new List<Rigidbody>();
		
		foreach (Collider hitCollider in Physics.OverlapSphere(iPosition, iRadius))
		{
			if (hitCollider == null)
				continue;
			
			Rigidbody hitBody = hitCollider.attachedRigidbody;
			
			if (hitBody == null || hitBody.isKinematic || hitBody.gameObject == gameObject || pushedBodies.Contains(hitBody))
				continue;
			
			pushedBodies.Add(hitBody);
			
			if (iForce != 0.0f)
			{
				hitBody.AddExplosionForce(iForce, iPosition, iRadius, iUpwardMult);
			}
			
			if (iTorque != 0.0f)
			{
				// Spins away from the blast about the screen's axis.
				float closeness = 1.0f - Mathf.Clamp01((hitBody.position - iPosition).magnitude / iRadius);
				float side = hitBody.position.x >= iPosition.x ? -1.0f : 1.0f;
				hitBody.AddTorque(Vector3.forward * (side * iTorque * closeness));
			}
		}
	}
	
	/// <summary>
	/// A blast reached iGO: a weapon that can be detonated goes off shortly after, where it is.
	/// </summary>
	protected void DetonateObject(GameObject iGO)
	{
		if (iGO == null || iGO == gameObject)
			return;
		
		WeaponScript otherWeapon = iGO.GetComponent<WeaponScript>();
		
		if (otherWeapon == null && iGO.rigidbody == null && iGO.transform.parent != null)
		{
			otherWeapon = iGO.transform.parent.GetComponent<WeaponScript>();
		}
		
		if (otherWeapon == null || otherWeapon == this || !otherWeapon.canBeDetonated || otherWeapon.isDetonating || otherWeapon.isDestroyingWeapon)
			return;
		
		otherWeapon.isDetonating = true;
		otherWeapon.Invoke("DetonateNow", DETONATION_DELAY);
	}
	
	private void DetonateNow()
	{
		if (isDestroyingWeapon)
			return;
		
		DoExplosion(theTransform.position);
	}
	
	/// <summary>
	/// The effect for a hit on the boss at the current level (the rated-R one when rated-R
	/// content is on and the weapon has one); null when the level has none.
	/// </summary>
	protected GameObject GetExplosionPrefabOnBoss()
	{
		if (GameModel.IsRatedR())
		{
			GameObject ratedRPrefab = GetLevelPrefab(explosionPSRROnBossPrefab);
			
			if (ratedRPrefab != null)
				return ratedRPrefab;
		}
		
		return GetLevelPrefab(explosionPSOnBossPrefab);
	}
	
	protected GameObject GetExplosionPrefabOnWall()
	{
		return GetLevelPrefab(explosionPSOnWallPrefab);
	}
	
	private GameObject GetLevelPrefab(GameObject[] iPrefabs)
	{
		if (iPrefabs == null || iPrefabs.Length == 0)
			return null;
		
		return iPrefabs[Mathf.Clamp(weaponLevelInInt, 0, iPrefabs.Length - 1)];
	}
	
	private Vector3 GetEffectPosition(Vector3 iPosition)
	{
		Vector3 effectPosition = iPosition;
		
		if (explosionPSInFrontOfBoss)
		{
			effectPosition.z = EFFECT_IN_FRONT_OF_BOSS_Z;
		}
		
		return effectPosition;
	}
	
	/// <summary>
	/// Leaves a remain (a hole, debris...) where the weapon hit. A remain without a body of its
	/// own sticks to what was hit and moves with it.
	/// </summary>
	protected void CreateRemains(GameObject iHitGO, Vector3 iPosition, GameObject iRemainPrefab)
	{
		if (iRemainPrefab == null)
			return;
		
		Vector3 remainPosition = iPosition;
		remainPosition.z = iRemainPrefab.transform.position.z;
		
		GameObject remainGO = PlayScene.instance.InstantiateManagedGO(iRemainPrefab, remainPosition, iRemainPrefab.transform.rotation);
		
		if (remainGO != null && iHitGO != null && remainGO.rigidbody == null)
		{
			remainGO.transform.parent = iHitGO.transform;
		}
	}
	
	#endregion
	
	#region Boss damage
	
	/// <summary>
	/// One hit on the boss through a part (null: the boss itself, without a wound), with the
	/// multitouch nerf.
	/// </summary>
	protected virtual void SendBossDamage(BodyPart iBodyPart)
	{
		SendBossDamage(iBodyPart, false);
	}
	
	/// <summary>
	/// One hit on the boss through a part; iIgnoreMultitouchNerf leaves the multitouch nerf out
	/// (a blast no finger sets off, a weapon with a nerf of its own).
	/// </summary>
	protected void SendBossDamage(BodyPart iBodyPart, bool iIgnoreMultitouchNerf)
	{
		AttackBoss(iBodyPart, 1.0f, 1.0f, iIgnoreMultitouchNerf);
	}
	
	/// <summary>
	/// One hit on the boss part the collider belongs to; anything else takes none.
	/// </summary>
	protected void SendBossDamage(Collider iCollider)
	{
		SendBossDamage(iCollider, 1.0f, 1.0f, false);
	}
	
	protected void SendBossDamage(Collision iCollision)
	{
		if (iCollision == null)
			return;
		
		SendBossDamage(iCollision.collider, 1.0f, 1.0f, false);
	}
	
	/// <summary>
	/// A hit of damage times iDamageMultiplier and coins times iCoinMultiplier on the boss part the
	/// collider belongs to; iIgnoreMultitouchNerf as for SendBossDamage(BodyPart, bool).
	/// </summary>
	protected void SendBossDamage(Collider iCollider, float iDamageMultiplier, float iCoinMultiplier, bool iIgnoreMultitouchNerf)
	{
		if (iCollider == null)
			return;
		
		BodyPart bodyPart = iCollider.GetComponent<BodyPart>();
		
		if (bodyPart == null && iCollider.attachedRigidbody != null)
		{
			bodyPart = iCollider.attachedRigidbody.GetComponent<BodyPart>();
		}
		
		if (bodyPart == null && iCollider.gameObject.tag != GHConst.TAG_BODY_PART)
			return;
		
		AttackBoss(bodyPart, iDamageMultiplier, iCoinMultiplier, iIgnoreMultitouchNerf);
	}
	
	/// <summary>
	/// Deals damage and coins of the weapon's level to the part's boss (the current boss when no
	/// part is given), scaled by the multipliers and, unless left out, by the multitouch nerf.
	/// </summary>
	private void AttackBoss(BodyPart iBodyPart, float iDamageMultiplier, float iCoinMultiplier, bool iIgnoreMultitouchNerf)
	{
		BossScript boss = null;
		
		if (iBodyPart != null)
		{
			boss = iBodyPart.bossScript;
		}
		
		if (boss == null && PlayScene.instance != null)
		{
			boss = PlayScene.instance.GetCurrentBoss();
		}
		
		if (boss == null)
			return;
		
		float nerf = iIgnoreMultitouchNerf ? 1.0f : GetMultitouchNerf();
		float hitDamage = GetLevelValue(damage) * iDamageMultiplier * nerf;
		float hitCoins = GetLevelValue(coinsPerHit) * iCoinMultiplier * nerf;
		
		boss.AttackBoss(hitDamage, hitCoins, woundID, weaponID, iBodyPart);
	}
	
	private float GetMultitouchNerf()
	{
		if (PlayScene.instance == null)
			return 1.0f;
		
		WeaponManagerHandler weaponManagerHandler = PlayScene.instance.GetComponent<WeaponManagerHandler>();
		
		if (weaponManagerHandler == null)
			return 1.0f;
		
		return weaponManagerHandler.GetWeaponMultitouchNerfAmount();
	}
	
	private float GetLevelValue(float[] iValues)
	{
		if (iValues == null || iValues.Length == 0)
			return 0.0f;
		
		return iValues[Mathf.Clamp(weaponLevelInInt, 0, iValues.Length - 1)];
	}
	
	#endregion
}
