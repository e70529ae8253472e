using UnityEngine;

/// <summary>
/// A breakable weapon (a plate, a vase, a bottle, a cup). Its pieces are made hidden when it
/// starts; a hard knock (a relative speed of breakVelocity or more) or a bullet breaks it: a boss
/// part it broke on takes a hit, the break blows up where it is and throws the pieces out, and
/// the weapon is gone. Pieces never thrown go with it.
/// </summary>
public class ShardMakerWeaponScript : WeaponScript
{
	/// <summary>
	/// The pieces the weapon breaks into, one of each made for every weapon.
	/// </summary>
	public GameObject[] shardPrefabs = new GameObject[0];
	public float breakVelocity = 2.0f;
	
	protected GameObject[] allShards = new GameObject[0];
	
	private const float SHARD_SPREAD = 0.6f;
	private const float SHARD_Z = -0.54f;
	private const float SHARD_THROW_FORCE = 100.0f;
	private const float SHARD_THROW_RADIUS = 2.5f;
	
	protected override void Start()
	{
		base.Start();
		MakeShards();
	}
	
	/// <summary>
	/// The pieces wait hidden, outside the weapon (they must outlive it).
	/// </summary>
	private void MakeShards()
	{
		if (shardPrefabs == null)
			return;
		
		allShards = new GameObject[shardPrefabs.Length];
		
		for (int i = 0; i < shardPrefabs.Length; i++)
		{
			if (shardPrefabs[i] == null)
				continue;
			
			GameObject shardGO = Instantiate(shardPrefabs[i], theTransform.position, theTransform.rotation) as GameObject;
			
			if (shardGO == null)
				continue;
			
			shardGO.SetActive(false);
			
			WeaponScript shardScript = shardGO.GetComponent<WeaponScript>();
			
			if (shardScript != null)
			{
				shardScript.weaponID = weaponID;
				shardScript.InitWeaponScript(theTransform.position, weaponLevelInInt);
				
				if (isCustomizable)
				{
					shardScript.InitializeCustomization(currentSkin);
				}
			}
			
			allShards[i] = shardGO;
		}
	}
	
	/// <summary>
	/// A hard enough knock, or any bullet, breaks the weapon.
	/// </summary>
	protected override void OnCollisionEnter(Collision iCollision)
	{
		if (hasCollided)
			return;
		
		bool isShot = iCollision.gameObject.GetComponent<GunWeaponScript>() != null;
		
		if (!isShot && iCollision.relativeVelocity.sqrMagnitude < breakVelocity * breakVelocity)
			return;
		
		hasCollided = true;
		
		GameObject explosionPrefab = null;
		Vector3 breakPosition = theTransform.position;
		
		if (iCollision.gameObject.tag == GHConst.TAG_BODY_PART)
		{
			explosionPrefab = GetExplosionPrefabOnBoss();
			SoundManager.instance.PlaySound(collideBossSounds, breakPosition);
			SendBossDamage(iCollision.gameObject.GetComponent<BodyPart>());
		}
		else
		{
			explosionPrefab = GetExplosionPrefabOnWall();
			SoundManager.instance.PlaySound(collideWallSounds, breakPosition);
		}
		
		DoExplosion(explosionPrefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, breakPosition);
		DestroyWeapon();
	}
	
	/// <summary>
	/// A blast or a fire reached it: it breaks where it is.
	/// </summary>
	public override void DoExplosion(Vector3 iPosition)
	{
		if (hasCollided)
			return;
		
		hasCollided = true;
		DoExplosion(GetExplosionPrefabOnWall(), explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, theTransform.position);
		DestroyWeapon();
	}
	
	/// <summary>
	/// The break: WeaponScript's blast, then the pieces are thrown out from around iPosition.
	/// </summary>
	protected override void DoExplosion(GameObject iExplosionPrefab, float iForce, float iTorque, float iRadius, float iUpwardMult, Vector3 iPosition)
	{
		base.DoExplosion(iExplosionPrefab, iForce, iTorque, iRadius, iUpwardMult, iPosition);
		
		for (int i = 0; i < allShards.Length; i++)
		{
			if (allShards[i] == null || allShards[i].activeSelf)
				continue;
			
			ShardsWeaponScript shardScript = allShards[i].GetComponent<ShardsWeaponScript>();
			
			if (shardScript != null)
			{
				shardScript.addToShardCount();
			}
			
			Vector3 shardPosition = iPosition;
			shardPosition.x += (Random.value - 0.5f) * SHARD_SPREAD;
			shardPosition.y += Random.value * SHARD_SPREAD;
			shardPosition.z = SHARD_Z;
			
			allShards[i].transform.position = shardPosition;
			allShards[i].SetActive(true);
			
			if (allShards[i].rigidbody != null)
			{
				allShards[i].rigidbody.AddExplosionForce(SHARD_THROW_FORCE * (Random.value * 0.5f + 0.5f), iPosition, SHARD_THROW_RADIUS);
			}
		}
	}
	
	/// <summary>
	/// The pieces that were never thrown out (still hidden) go with the weapon.
	/// </summary>
	protected virtual void OnDestroy()
	{
		for (int i = 0; i < allShards.Length; i++)
		{
			if (allShards[i] != null && !allShards[i].activeSelf)
			{
				Destroy(allShards[i]);
			}
		}
	}
}
