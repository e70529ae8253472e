using UnityEngine;

/// <summary>
/// A weapon that follows the finger while it is down (DoSlash) and goes away when it lifts
/// (DoneSlash). Moving the finger fast enough slashes: the slashing trail shows, and the boss
/// parts the weapon cuts through take a hit, at most one every explosionCoolDown seconds.
/// </summary>
public class SlashWeaponScript : WeaponScript
{
	/// <summary>
	/// Where the weapon sits from the finger, in the weapon's own turn (x across, y along it).
	/// Swinging weapons also pivot about the point dragOffset.y below their origin.
	/// </summary>
	public Vector3 dragOffset = Vector3.zero;
	
	public ParticleSystem slashingPS;
	
	/// <summary>
	/// World units per second the finger must move for the weapon to cut.
	/// </summary>
	public float minSlashSpeed = 3.0f;
	
	public float explosionCoolDown = 0.2f;
	protected float explosionCoolDownTimer = 0.0f;
	
	protected bool isSlashing = false;
	
	private bool isFollowingFinger = false;
	private Vector3 lastFingerPosition;
	private int lastSlashFrame = -1;
	
	protected override void Start()
	{
		base.Start();
		
		if (slashingPS != null)
		{
			slashingPS.enableEmission = false;
		}
	}
	
	protected override void Update()
	{
		base.Update();
		
		if (explosionCoolDownTimer > 0.0f)
		{
			explosionCoolDownTimer -= Time.deltaTime;
		}
	}
	
	#region Slashing
	
	/// <summary>
	/// Puts the weapon under the finger (plus dragOffset turned with the weapon), at the depth
	/// weaponInFrontOfBoss chooses, and cuts while the finger moves fast enough.
	/// </summary>
	public virtual void DoSlash(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos)
	{
		Vector3 fingerPosition = iEndedPos;
		fingerPosition.z = 0.0f;
		
		// The finger is followed from one frame to the next; a touch that comes back after a
		// pause (or a new touch) starts a new follow instead of cutting across the gap.
		if (isFollowingFinger && lastSlashFrame == Time.frameCount - 1 && Time.deltaTime > 0.0f)
		{
			float fingerSpeed = (fingerPosition - lastFingerPosition).magnitude / Time.deltaTime;
			isSlashing = fingerSpeed >= minSlashSpeed;
		}
		else
		{
			isSlashing = false;
		}
		
		isFollowingFinger = true;
		lastFingerPosition = fingerPosition;
		lastSlashFrame = Time.frameCount;
		
		if (slashingPS != null)
		{
			slashingPS.enableEmission = isSlashing;
		}
		
		Vector3 weaponPosition = fingerPosition;
		weaponPosition.z = weaponInFrontOfBoss ? -0.54f : -0.48f;
		weaponPosition += theTransform.rotation * new Vector3(dragOffset.x, dragOffset.y, 0.0f);
		
		theTransform.position = weaponPosition;
	}
	
	/// <summary>
	/// The finger lifted: the cut ends and the weapon is parked off screen until the next touch.
	/// </summary>
	public virtual void DoneSlash()
	{
		isSlashing = false;
		isFollowingFinger = false;
		
		if (slashingPS != null)
		{
			slashingPS.enableEmission = false;
		}
		
		theTransform.position = GHConst.POS_OFF_SCREEN;
	}
	
	#endregion
	
	#region Hits
	
	protected virtual void OnTriggerEnter(Collider iCollider)
	{
		if (SlashHit(iCollider.gameObject, iCollider.transform.position))
		{
			SendBossDamage(iCollider);
		}
	}
	
	protected override void OnCollisionEnter(Collision iCollision)
	{
		Vector3 hitPosition = iCollision.contacts.Length > 0 ? iCollision.contacts[0].point : iCollision.transform.position;
		
		if (SlashHit(iCollision.gameObject, hitPosition))
		{
			SendBossDamage(iCollision);
		}
	}
	
	/// <summary>
	/// A cut into a boss part shows the boss effect and plays the boss sound; a cut into a wall (or
	/// into anything, with doWallExplosionOnOthers) shows the wall effect. Either starts the cool
	/// down. Returns whether the cut landed on the boss, for the caller to deal the damage.
	/// </summary>
	private bool SlashHit(GameObject iHitGO, Vector3 iPosition)
	{
		if (!isSlashing || explosionCoolDownTimer > 0.0f)
			return false;
		
		bool isBossHit = iHitGO.tag == GHConst.TAG_BODY_PART;
		GameObject explosionPrefab = null;
		
		if (isBossHit)
		{
			explosionPrefab = GetExplosionPrefabOnBoss();
			SoundManager.instance.PlaySound(collideBossSounds, iPosition);
		}
		else if (iHitGO.tag == GHConst.TAG_WALL || doWallExplosionOnOthers)
		{
			explosionPrefab = GetExplosionPrefabOnWall();
			SoundManager.instance.PlaySound(collideWallSounds, iPosition);
		}
		else
		{
			return false;
		}
		
		explosionCoolDownTimer = explosionCoolDown;
		DoExplosion(explosionPrefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, iPosition);
		
		return isBossHit;
	}
	
	#endregion
}
