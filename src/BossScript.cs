using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The boss: a ragdoll of body parts (head, body, hands and feet) held to the body by spring joints.
/// It keeps the boss's health, takes the hits (wounds, torn clothes, coins and XP for the player),
/// dies once and tells the listeners, shows expressions, speech and voice, plays the reaction
/// actions, and carries the weapons that stick to it.
/// </summary>
public class BossScript : MonoBehaviour
{
	#region Static
	
	public delegate void BossDeathDelegate(bool iIsDramaticKill, WeaponID iWeaponID, BodyPart iBodyPart, bool iHadCrown);
	public static BossDeathDelegate bossDeathDelegate;
	
	/// <summary>
	/// Whether the office intro has been shown in this session.
	/// </summary>
	public static bool alreadyPlayedIntro = false;
	
	/// <summary>
	/// Seconds an expression (and a line of speech) stays before the boss goes back to normal.
	/// </summary>
	public const float DEFAULT_EXPRESSION_DUR = 2.0f;
	
	#endregion
	
	#region Body parts
	
	public BodyPartHead head;
	public BodyPart body;
	public Transform headTransform;
	public Transform bodyTransform;
	
	public bool isBossDrasticEffect = false;
	public bool isHopping = false;
	
	/// <summary>
	/// Stiffness and damping of the joints that hold the head and limbs to the body.
	/// </summary>
	public float jointSpring = 5000.0f;
	public float jointDamper = 20.0f;
	
	private BodyPart[] bodyParts = new BodyPart[0];
	private Dictionary<BodyPart, Vector3> restOffsets = new Dictionary<BodyPart, Vector3>();
	private Dictionary<BodyPart, Quaternion> restRotations = new Dictionary<BodyPart, Quaternion>();
	private Dictionary<BodyPart, SpringJoint> partJoints = new Dictionary<BodyPart, SpringJoint>();
	private Quaternion bodyRestRotation = Quaternion.identity;
	private List<BodyPart> severedParts = new List<BodyPart>();
	private int draggedPartCount = 0;
	
	#endregion
	
	#region Health
	
	public float maxHP = 100.0f;
	
	/// <summary>
	/// A killing blow of at least this share of the maximum health is a dramatic kill.
	/// </summary>
	public float dramaticKillShare = 0.25f;
	
	/// <summary>
	/// Whether this boss wears the crown of a crown battle (the crown shows on its head); passed on
	/// with its death, after which the crown is gone.
	/// </summary>
	public bool hasCrown = false;
	public GameObject crownGO;
	
	private float currentHP;
	private bool isDead = false;
	
	/// <summary>
	/// Clothes tear in this many steps as the health goes down.
	/// </summary>
	private const int CLOTHES_DAMAGE_LEVELS = 3;
	private int clothesDamageLevel = 0;
	
	#endregion
	
	#region Looks, voice and speech
	
	public BubbleScript bubble;
	public AudioClip[] hurtSounds = new AudioClip[0];
	public AudioClip[] laughSounds = new AudioClip[0];
	public AudioClip[] pukeSounds = new AudioClip[0];
	public GameObject bulletHolePrefab;
	
	/// <summary>
	/// The voice is not repeated faster than this, so rapid hits don't pile up cries.
	/// </summary>
	private const float MIN_VOICE_INTERVAL = 0.6f;
	private float lastVoiceTime = -100.0f;
	
	private const int MAX_BULLET_HOLE_COUNT = 30;
	private List<GameObject> bulletHoles = new List<GameObject>();
	private List<GameObject> attachedObjects = new List<GameObject>();
	
	#endregion
	
	#region Actions
	
	private const float JUMP_UP_SPEED = 4.0f;
	private const float JUMP_SIDE_SPEED = 1.5f;
	private const float HOP_TIMEOUT = 3.0f;
	private const float TWITCH_SPEED = 1.5f;
	private const float TWITCH_INTERVAL = 0.08f;
	private const float TWITCH_DURATION = 0.5f;
	private const float HYPNOTISED_RISE_SPEED = 0.3f;
	private const float SURPRISE_HOP_SPEED = 1.5f;
	private const float SEVER_SPEED = 3.0f;
	
	#endregion
	
	#region Unity Methods
	
	private void Awake()
	{
		bodyParts = GetComponentsInChildren<BodyPart>();
		
		foreach (BodyPart part in bodyParts)
		{
			part.bossScript = this;
			
			if (head == null && part.bodyPartType == BodyPartType.Head)
				head = part as BodyPartHead;
			if (body == null && part.bodyPartType == BodyPartType.Body)
				body = part;
		}
		
		headTransform = head.transform;
		bodyTransform = body.transform;
		
		// The prefab's pose is the rest pose; every part keeps its place and turn relative to the body.
		bodyRestRotation = Quaternion.Inverse(transform.rotation) * bodyTransform.rotation;
		
		foreach (BodyPart part in bodyParts)
		{
			restOffsets[part] = bodyTransform.InverseTransformPoint(part.transform.position);
			restRotations[part] = Quaternion.Inverse(bodyTransform.rotation) * part.transform.rotation;
			
			if (part != body)
			{
				ConnectPart(part);
			}
		}
		
		currentHP = maxHP;
	}
	
	private void Update()
	{
		if (crownGO != null && crownGO.activeSelf != hasCrown)
		{
			crownGO.SetActive(hasCrown);
		}
	}
	
	#endregion
	
	#region Health
	
	public bool IsBossDead()
	{
		return isDead;
	}
	
	public float GetBossMaxHP()
	{
		return maxHP;
	}
	
	public float GetBossHP()
	{
		return currentHP;
	}
	
	/// <summary>
	/// A hit on the boss: iDamage health, iCoins coins for the player (times the player's
	/// multiplier), a wound on the part that was hit, and the boss's reaction. A dead boss takes no
	/// more hits.
	/// </summary>
	public void AttackBoss(float iDamage, float iCoins, WoundID iWoundID, WeaponID iWeaponID, BodyPart iBodyPart)
	{
		if (isDead)
			return;
		
		if (iBodyPart != null && iWoundID != WoundID.None)
		{
			iBodyPart.ApplyWound(iWoundID);
		}
		
		float damageDealt = Mathf.Clamp(iDamage, 0.0f, currentHP);
		currentHP -= damageDealt;
		
		if (iCoins > 0.0f)
		{
			GameModel.instance.AddCoinsViaWeapon(iCoins * GameModel.instance.playerModel.playerInfo.multiplier);
		}
		
		if (damageDealt > 0.0f)
		{
			GameModel.instance.AddXP(damageDealt);
		}
		
		UpdateClothesDamage();
		
		if (currentHP <= 0.0f)
		{
			bool isDramaticKill = iDamage >= maxHP * dramaticKillShare || isBossDrasticEffect;
			Die(isDramaticKill, iWeaponID, iBodyPart);
		}
		else
		{
			SetExpression(BossExpression.Ouch, DEFAULT_EXPRESSION_DUR);
			PlayVoice(BossSound.Hurt, false);
		}
	}
	
	/// <summary>
	/// Kills the boss at once, as if by a hit from no weapon.
	/// </summary>
	public void KillBoss(bool iIsDramatic)
	{
		if (isDead)
			return;
		
		currentHP = 0.0f;
		UpdateClothesDamage();
		Die(iIsDramatic, WeaponID.None, null);
	}
	
	/// <summary>
	/// Sets the health; some health brings a dead boss back without a word, none leaves it dead.
	/// </summary>
	public void SetBossHeathTo(float iHP)
	{
		currentHP = Mathf.Clamp(iHP, 0.0f, maxHP);
		
		if (currentHP > 0.0f)
		{
			UpdateClothesDamage();
			
			if (isDead)
			{
				isDead = false;
				SetExpression(BossExpression.Normal, 0.0f);
			}
		}
		else
		{
			SetBossStateToDead();
		}
	}
	
	/// <summary>
	/// Puts the boss in the dead state without a death: nobody is told and nobody is paid.
	/// </summary>
	public void SetBossStateToDead()
	{
		isDead = true;
		currentHP = 0.0f;
		UpdateClothesDamage();
		SetExpression(BossExpression.Dead, 0.0f);
	}
	
	/// <summary>
	/// Back to full health, whole and clean, and laughing at the player again.
	/// </summary>
	public void Revive()
	{
		isDead = false;
		currentHP = maxHP;
		RestoreBody();
		SetExpression(BossExpression.Laugh, DEFAULT_EXPRESSION_DUR);
		PlayVoice(BossSound.Laugh, true);
	}
	
	private void Die(bool iIsDramaticKill, WeaponID iWeaponID, BodyPart iBodyPart)
	{
		isDead = true;
		currentHP = 0.0f;
		SetExpression(BossExpression.Dead, 0.0f);
		PlayVoice(BossSound.Hurt, true);
		
		bool hadCrown = hasCrown;
		hasCrown = false;
		
		if (bossDeathDelegate != null)
		{
			bossDeathDelegate(iIsDramaticKill, iWeaponID, iBodyPart, hadCrown);
		}
	}
	
	/// <summary>
	/// Level 0 is whole clothes; each CLOTHES_DAMAGE_LEVELS-th of the health lost tears them more.
	/// </summary>
	private void UpdateClothesDamage()
	{
		int level = Mathf.Clamp(Mathf.FloorToInt((1.0f - currentHP / maxHP) * CLOTHES_DAMAGE_LEVELS), 0, CLOTHES_DAMAGE_LEVELS);
		
		if (level == clothesDamageLevel)
			return;
		
		clothesDamageLevel = level;
		
		foreach (BodyPart part in bodyParts)
		{
			part.SetWoundSequence(level);
		}
	}
	
	#endregion
	
	#region Looks
	
	/// <summary>
	/// Dresses the boss in a saved look and makes it whole again: limbs back on, no wounds, no bullet
	/// holes. The health is kept.
	/// </summary>
	public void SetBossCustomization(BossCustomizationProfile iProfile)
	{
		RestoreBody();
		
		if (iProfile == null)
			return;
		
		foreach (BodyPart part in bodyParts)
		{
			part.SetBase(iProfile.bossBaseID);
			part.SetClothes(iProfile.clothingID);
			part.SetShoes(iProfile.shoeID);
		}
		
		// The clothes were loaded undamaged; the current health tears them again.
		clothesDamageLevel = 0;
		UpdateClothesDamage();
		
		head.SetBeardCustomization(iProfile.beardID);
		head.SetEyeCustomization(iProfile.eyeID);
		head.SetEyeBrowCustomization(iProfile.eyeID);
		head.SetHairCustomization(iProfile.hairID);
		head.SetMouthCustomization(iProfile.mouthID);
		head.SetNoseCustomization(iProfile.noseID);
		head.SetHatCustomization(iProfile.hatID);
		head.SetGlassesCustomization(iProfile.glassesID);
	}
	
	private void RestoreBody()
	{
		foreach (BodyPart part in severedParts.ToArray())
		{
			ReattachPart(part);
		}
		
		foreach (BodyPart part in bodyParts)
		{
			part.RemoveAllWounds();
		}
		
		foreach (GameObject bulletHole in bulletHoles)
		{
			if (bulletHole != null)
				Destroy(bulletHole);
		}
		bulletHoles.Clear();
		
		UpdateClothesDamage();
	}
	
	/// <summary>
	/// Rated R: a bullet hole decal at a random spot on the part that was shot.
	/// </summary>
	public void addBulletHole(GameObject iBodyPartGO)
	{
		if (bulletHolePrefab == null || iBodyPartGO == null)
			return;
		
		BodyPart part = iBodyPartGO.GetComponent<BodyPart>();
		
		if (part == null || part.bossScript != this || part.collider == null)
			return;
		
		Bounds bounds = part.collider.bounds;
		Vector3 position = new Vector3(
			Random.Range(bounds.min.x, bounds.max.x),
			Random.Range(bounds.min.y, bounds.max.y),
			bounds.min.z);
		
		GameObject bulletHole = Instantiate(bulletHolePrefab, position, Quaternion.identity) as GameObject;
		bulletHole.transform.parent = part.transform;
		
		bulletHoles.Add(bulletHole);
		
		if (bulletHoles.Count > MAX_BULLET_HOLE_COUNT)
		{
			if (bulletHoles[0] != null)
				Destroy(bulletHoles[0]);
			bulletHoles.RemoveAt(0);
		}
	}
	
	#endregion
	
	#region Expressions, voice and speech
	
	public void SetBossExpressionWithText(BossExpression iExpression, string iText, float iDuration)
	{
		SetExpression(iExpression, iDuration > 0.0f ? iDuration : DEFAULT_EXPRESSION_DUR);
		
		if (bubble != null && GameModel.bossTalkBubbleIsOn)
		{
			bubble.SetBossTransform(headTransform);
			bubble.SetText(iText);
			bubble.FadeInText();
			
			// The bubble goes when it stops following the head.
			StopCoroutine("HideBubbleSoon");
			StartCoroutine("HideBubbleSoon");
		}
	}
	
	public void SetBossExpressionWithSound(BossExpression iExpression, BossSound iSound)
	{
		SetExpression(iExpression, DEFAULT_EXPRESSION_DUR);
		PlayVoice(iSound, true);
	}
	
	private IEnumerator HideBubbleSoon()
	{
		yield return new WaitForSeconds(DEFAULT_EXPRESSION_DUR + 2.0f);
		bubble.FadeOutText();
	}
	
	/// <summary>
	/// Shows an expression; after iDuration seconds (if above zero) the boss goes back to normal.
	/// </summary>
	private void SetExpression(BossExpression iExpression, float iDuration)
	{
		// A dead boss keeps its dead face whatever is done to it.
		if (isDead && iExpression != BossExpression.Dead)
			return;
		
		StopCoroutine("ReturnToNormalExpression");
		head.SetExpression(iExpression, 0);
		
		if (iDuration > 0.0f)
		{
			StartCoroutine("ReturnToNormalExpression", iDuration);
		}
	}
	
	private IEnumerator ReturnToNormalExpression(float iDelay)
	{
		yield return new WaitForSeconds(iDelay);
		
		if (!isDead)
		{
			head.SetExpression(BossExpression.Normal, 0);
		}
	}
	
	/// <summary>
	/// One of the voice clips for the sound, at the boss voice volume. Unless iAlways, the voice
	/// keeps quiet when it spoke a moment ago.
	/// </summary>
	private void PlayVoice(BossSound iSound, bool iAlways)
	{
		AudioClip[] clips = null;
		
		if (iSound == BossSound.Hurt)
			clips = hurtSounds;
		else if (iSound == BossSound.Laugh)
			clips = laughSounds;
		else if (iSound == BossSound.Puke)
			clips = pukeSounds;
		
		if (clips == null || clips.Length == 0)
			return;
		
		if (!iAlways && Time.time - lastVoiceTime < MIN_VOICE_INTERVAL)
			return;
		
		lastVoiceTime = Time.time;
		AudioClip clip = clips[Random.Range(0, clips.Length)];
		SoundManager.instance.PlaySound(clip, headTransform.position, GameModel.bossVoiceVolume);
	}
	
	#endregion
	
	#region Actions
	
	public void PlayOuchAction()
	{
		SetExpression(BossExpression.Ouch, DEFAULT_EXPRESSION_DUR);
		PlayVoice(BossSound.Hurt, true);
	}
	
	public void PlayDizzyAction()
	{
		SetExpression(BossExpression.Dizzy, DEFAULT_EXPRESSION_DUR * 2.0f);
	}
	
	public void PlaySurpriseAction()
	{
		SetExpression(BossExpression.Surprised, DEFAULT_EXPRESSION_DUR);
		AddVelocityToAllParts(Vector3.up * SURPRISE_HOP_SPEED);
	}
	
	public void PlayBossCryAction()
	{
		SetExpression(BossExpression.Sad, DEFAULT_EXPRESSION_DUR * 2.0f);
		PlayVoice(BossSound.Hurt, true);
	}
	
	public void PlayLaughLongAction()
	{
		SetExpression(BossExpression.Laugh, DEFAULT_EXPRESSION_DUR * 2.0f);
		PlayVoice(BossSound.Laugh, true);
	}
	
	/// <summary>
	/// The boss jumps up and to the right (or left); the hop ends when a part lands on the floor.
	/// </summary>
	public void PlayJumpAction(bool iJumpRight)
	{
		if (isDead)
			return;
		
		isHopping = true;
		isBossDrasticEffect = true;
		
		float side = iJumpRight ? JUMP_SIDE_SPEED : -JUMP_SIDE_SPEED;
		AddVelocityToAllParts(new Vector3(side, JUMP_UP_SPEED, 0.0f));
		
		StopCoroutine("EndHopSoon");
		StartCoroutine("EndHopSoon");
	}
	
	public void HoppingLanded(BodyPart iBodyPart)
	{
		if (!isHopping)
			return;
		
		StopCoroutine("EndHopSoon");
		EndHop();
	}
	
	private IEnumerator EndHopSoon()
	{
		// A hop that never lands (the boss was caught) still ends.
		yield return new WaitForSeconds(HOP_TIMEOUT);
		EndHop();
	}
	
	private void EndHop()
	{
		isHopping = false;
		isBossDrasticEffect = false;
	}
	
	public void PlayTwitchingAction()
	{
		SetExpression(BossExpression.Ouch, DEFAULT_EXPRESSION_DUR);
		StopCoroutine("Twitch");
		StartCoroutine("Twitch", TWITCH_DURATION);
	}
	
	public void PlayElectrifiedAction(float iDuration)
	{
		SetExpression(BossExpression.Dazzled, Mathf.Max(iDuration, DEFAULT_EXPRESSION_DUR));
		PlayVoice(BossSound.Hurt, true);
		StopCoroutine("Twitch");
		StartCoroutine("Twitch", iDuration);
	}
	
	/// <summary>
	/// Every part jerks in a random direction every TWITCH_INTERVAL seconds for the duration.
	/// </summary>
	private IEnumerator Twitch(float iDuration)
	{
		float timeLeft = iDuration;
		
		while (timeLeft > 0.0f)
		{
			foreach (BodyPart part in bodyParts)
			{
				Rigidbody partBody = part.rigidbody;
				if (partBody != null && !partBody.isKinematic)
				{
					Vector2 kick = Random.insideUnitCircle * TWITCH_SPEED;
					partBody.AddForce(new Vector3(kick.x, kick.y, 0.0f), ForceMode.VelocityChange);
				}
			}
			
			yield return new WaitForSeconds(TWITCH_INTERVAL);
			timeLeft -= TWITCH_INTERVAL;
		}
	}
	
	/// <summary>
	/// The boss floats slowly upwards, weightless, for the duration.
	/// </summary>
	public void PlayHypnotisedAction(float iDuration)
	{
		SetExpression(BossExpression.Possessed, iDuration);
		StopCoroutine("Hypnotised");
		StartCoroutine("Hypnotised", iDuration);
	}
	
	private IEnumerator Hypnotised(float iDuration)
	{
		isBossDrasticEffect = true;
		SetGravityOnAllParts(false);
		AddVelocityToAllParts(Vector3.up * HYPNOTISED_RISE_SPEED);
		
		yield return new WaitForSeconds(iDuration);
		
		SetGravityOnAllParts(true);
		isBossDrasticEffect = false;
	}
	
	private void AddVelocityToAllParts(Vector3 iVelocity)
	{
		foreach (BodyPart part in bodyParts)
		{
			if (severedParts.Contains(part))
				continue;
			
			Rigidbody partBody = part.rigidbody;
			if (partBody != null && !partBody.isKinematic)
			{
				partBody.AddForce(iVelocity, ForceMode.VelocityChange);
			}
		}
	}
	
	private void SetGravityOnAllParts(bool iUseGravity)
	{
		foreach (BodyPart part in bodyParts)
		{
			if (part.rigidbody != null)
			{
				part.rigidbody.useGravity = iUseGravity;
			}
		}
	}
	
	#endregion
	
	#region Moving and dragging
	
	public bool IsBeingDragged()
	{
		return draggedPartCount > 0;
	}
	
	/// <summary>
	/// Each part tells when a finger takes or lets go of it; the boss is dragged while any part is.
	/// </summary>
	public void SetBeingDragged(bool iIsBeingDragged)
	{
		if (iIsBeingDragged)
			draggedPartCount++;
		else
			draggedPartCount = Mathf.Max(draggedPartCount - 1, 0);
	}
	
	/// <summary>
	/// Puts the whole boss back in its rest pose with the body at iPosition, standing still.
	/// Severed limbs stay where they are.
	/// </summary>
	public void MoveBossTo(Vector3 iPosition)
	{
		bodyTransform.position = iPosition;
		bodyTransform.rotation = transform.rotation * bodyRestRotation;
		StopPart(body);
		
		foreach (BodyPart part in bodyParts)
		{
			if (part == body || severedParts.Contains(part))
				continue;
			
			PutPartAtRest(part);
		}
	}
	
	public void MakeBossKinematic(bool iIsKinematic)
	{
		foreach (BodyPart part in bodyParts)
		{
			if (severedParts.Contains(part))
				continue;
			
			Rigidbody partBody = part.rigidbody;
			if (partBody != null)
			{
				partBody.isKinematic = iIsKinematic;
				StopPart(part);
			}
		}
	}
	
	private void PutPartAtRest(BodyPart iPart)
	{
		iPart.transform.position = bodyTransform.TransformPoint(restOffsets[iPart]);
		iPart.transform.rotation = bodyTransform.rotation * restRotations[iPart];
		StopPart(iPart);
	}
	
	private void StopPart(BodyPart iPart)
	{
		Rigidbody partBody = iPart.rigidbody;
		if (partBody != null)
		{
			partBody.velocity = Vector3.zero;
			partBody.angularVelocity = Vector3.zero;
		}
	}
	
	#endregion
	
	#region Joints and severing
	
	/// <summary>
	/// A spring on the body pulls the part to its rest place next to the body.
	/// </summary>
	private void ConnectPart(BodyPart iPart)
	{
		SpringJoint joint = body.gameObject.AddComponent<SpringJoint>();
		joint.connectedBody = iPart.rigidbody;
		joint.anchor = restOffsets[iPart];
		joint.connectedAnchor = Vector3.zero;
		joint.spring = jointSpring;
		joint.damper = jointDamper;
		joint.minDistance = 0.0f;
		joint.maxDistance = 0.0f;
		partJoints[iPart] = joint;
	}
	
	public void SeverBossLimb(BodyPartType iBodyPartType)
	{
		foreach (BodyPart part in bodyParts)
		{
			if (part.bodyPartType == iBodyPartType)
			{
				SeverBossLimb(part.gameObject);
				return;
			}
		}
	}
	
	/// <summary>
	/// Rated R: a hand or foot comes off and flies away. The head and body stay on.
	/// </summary>
	public void SeverBossLimb(GameObject iBodyPartGO)
	{
		if (iBodyPartGO == null)
			return;
		
		BodyPart part = iBodyPartGO.GetComponent<BodyPart>();
		
		if (part == null || part.bossScript != this || part == head || part == body || severedParts.Contains(part))
			return;
		
		SpringJoint joint;
		if (partJoints.TryGetValue(part, out joint))
		{
			Destroy(joint);
			partJoints.Remove(part);
		}
		
		severedParts.Add(part);
		
		Rigidbody partBody = part.rigidbody;
		if (partBody != null && !partBody.isKinematic)
		{
			Vector3 away = part.transform.position - bodyTransform.position;
			away.z = 0.0f;
			partBody.AddForce((away.normalized + Vector3.up) * SEVER_SPEED, ForceMode.VelocityChange);
		}
	}
	
	private void ReattachPart(BodyPart iPart)
	{
		severedParts.Remove(iPart);
		PutPartAtRest(iPart);
		iPart.rigidbody.isKinematic = body.rigidbody.isKinematic;
		ConnectPart(iPart);
	}
	
	#endregion
	
	#region Stuck weapons
	
	/// <summary>
	/// A weapon that hit a part sticks in it: it moves with the part and no longer collides with the
	/// boss.
	/// </summary>
	public void AttachToBoss(GameObject iWeaponGO, GameObject iBodyPartGO)
	{
		if (iWeaponGO == null || iBodyPartGO == null || attachedObjects.Contains(iWeaponGO))
			return;
		
		BodyPart part = iBodyPartGO.GetComponent<BodyPart>();
		
		if (part == null || part.bossScript != this)
			return;
		
		Rigidbody weaponBody = iWeaponGO.rigidbody;
		if (weaponBody != null)
		{
			weaponBody.velocity = Vector3.zero;
			weaponBody.angularVelocity = Vector3.zero;
			weaponBody.isKinematic = true;
		}
		
		SetCollisionsWithBoss(iWeaponGO, false);
		iWeaponGO.transform.parent = part.transform;
		attachedObjects.Add(iWeaponGO);
	}
	
	public void DetachFromBoss(GameObject iWeaponGO)
	{
		if (iWeaponGO == null || !attachedObjects.Contains(iWeaponGO))
			return;
		
		attachedObjects.Remove(iWeaponGO);
		iWeaponGO.transform.parent = null;
		
		Rigidbody weaponBody = iWeaponGO.rigidbody;
		if (weaponBody != null)
		{
			weaponBody.isKinematic = false;
		}
		
		SetCollisionsWithBoss(iWeaponGO, true);
	}
	
	private void SetCollisionsWithBoss(GameObject iGO, bool iCollide)
	{
		foreach (Collider weaponCollider in iGO.GetComponentsInChildren<Collider>())
		{
			foreach (BodyPart part in bodyParts)
			{
				if (part.collider != null)
				{
					Physics.IgnoreCollision(weaponCollider, part.collider, !iCollide);
				}
			}
		}
	}
	
	#endregion
}
