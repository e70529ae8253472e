using UnityEngine;

/// <summary>
/// A flame (on a burning object or on a burning piece of a Molotov). While it burns, a boss part
/// in its trigger takes a burn every burnInterval seconds (damage and coins of the weapon that lit
/// it, at that weapon's level) and flammable objects it touches catch fire. Then it dies down and
/// is gone.
/// </summary>
public class MolotovFireScript : MonoBehaviour
{
	/// <summary>
	/// Seconds of burning and of life (the flame dies down in between), when Init does not set
	/// them.
	/// </summary>
	public float burnTime = 5.0f;
	public float lifeTime = 6.0f;
	
	public float burnInterval = 0.5f;
	public float[] burnDamage = new float[] {0.5f, 1.0f};
	public float[] burnCoins = new float[] {0.2f, 0.4f};
	
	public WeaponID weaponID = WeaponID.Molotov;
	
	private bool isBurning = false;
	private bool isInitialized = false;
	private float nextBurnTime;
	
	/// <summary>
	/// Lights the flame for iBurnTime seconds of burning and iLifeTime seconds of life, credited to
	/// iWeaponID.
	/// </summary>
	public void Init(float iBurnTime, float iLifeTime, WeaponID iWeaponID)
	{
		burnTime = iBurnTime;
		lifeTime = Mathf.Max(iBurnTime, iLifeTime);
		weaponID = iWeaponID;
		
		Light();
	}
	
	private void Start()
	{
		if (!isInitialized)
		{
			Light();
		}
	}
	
	private void Light()
	{
		isInitialized = true;
		isBurning = true;
		nextBurnTime = 0.0f;
		
		CancelInvoke("DieDown");
		Invoke("DieDown", burnTime);
		Destroy(gameObject, lifeTime);
	}
	
	/// <summary>
	/// The flame stops burning and stops giving off flames.
	/// </summary>
	private void DieDown()
	{
		isBurning = false;
		
		foreach (ParticleSystem flames in GetComponentsInChildren<ParticleSystem>())
		{
			flames.enableEmission = false;
		}
	}
	
	private void OnTriggerEnter(Collider iCollider)
	{
		if (!isBurning)
			return;
		
		FlammableScript flammable = iCollider.GetComponent<FlammableScript>();
		
		if (flammable == null && iCollider.attachedRigidbody != null)
		{
			flammable = iCollider.attachedRigidbody.GetComponent<FlammableScript>();
		}
		
		if (flammable != null && !flammable.isOnFire && flammable.FirePrefab != null && flammable.GetComponent<WeaponScript>() != null)
		{
			flammable.SetOnFire();
		}
		
		Burn(iCollider);
	}
	
	private void OnTriggerStay(Collider iCollider)
	{
		if (isBurning)
		{
			Burn(iCollider);
		}
	}
	
	/// <summary>
	/// A boss part in the flame takes a burn, at most one every burnInterval.
	/// </summary>
	private void Burn(Collider iCollider)
	{
		if (Time.time < nextBurnTime || iCollider.gameObject.tag != GHConst.TAG_BODY_PART)
			return;
		
		BodyPart bodyPart = iCollider.GetComponent<BodyPart>();
		BossScript boss = bodyPart != null && bodyPart.bossScript != null ? bodyPart.bossScript : PlayScene.instance.GetCurrentBoss();
		
		if (boss == null || boss.IsBossDead())
			return;
		
		nextBurnTime = Time.time + burnInterval;
		
		int weaponLevel = GameModel.instance != null ? (int)GameModel.instance.GetWeaponLevel(weaponID) : 0;
		boss.AttackBoss(burnDamage[Mathf.Min(weaponLevel, burnDamage.Length - 1)], burnCoins[Mathf.Min(weaponLevel, burnCoins.Length - 1)], WoundID.Burn, weaponID, bodyPart);
	}
}
