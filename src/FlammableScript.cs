/*
 * Lets an object catch fire, grow flame children, spread fire to nearby flammable objects on a
 * timer, and after burnTimeUntilDestroy either explode or be destroyed; PutOutFire cancels all of
 * this. SetOnFire schedules SpreadFire and DestroyObject by name, and the static StartFire ignites
 * every flammable object inside a sphere. A looping burning sound is added only while a count
 * shared by all instances is below 20. That count is given back by PutOutFire, by DestroyObject,
 * or by the weapon-destroy callback.
 */
using UnityEngine;

public class FlammableScript : MonoBehaviour
{
	private const int AUDIOSOURCE_MAX = 20;
	private const float MAX_VOLUME_AT_RADIUS = 0.5f;
	
	public bool isOnFire {get; private set;}
	
	public bool DoExplosionInsteadOfDestroy;
	
	public float objectRadius = .5f;
	
	public float spreadFireDistance = .2f;
	public float spreadFireCooldown = 2f;
	public int fireAmount = 10;
	public float burnTimeUntilDestroy = 10f;
	
	public GameObject FirePrefab;
	
	
	public delegate void OnFireDelegate();
    public OnFireDelegate onFireDelegate = null;
	
	public AudioClip FireBurningSound;
	private AudioSource source;
	private bool PlayingSound;
	/// <summary>
	/// Number of burning sounds playing across every instance, capped at AUDIOSOURCE_MAX.
	/// </summary>
	private static int AudiosourceNum = 0;

	private void Awake()
	{
		isOnFire = false;
	}
	public void SetOnFire()
	{
		if(isOnFire)
		{
			return;
		}
	
		isOnFire = true;
		
		// SpreadFire first runs after one cooldown and then once per cooldown; the object is
		// removed after burnTimeUntilDestroy unless PutOutFire cancels both.
		InvokeRepeating("SpreadFire", spreadFireCooldown, spreadFireCooldown);
		Invoke("DestroyObject",burnTimeUntilDestroy);
		
		for(int i = 0 ; i < fireAmount ; i ++)
		{			
			// A random point in a disk of radius objectRadius, used as a local position with a z
			// of zero.
			Vector3 circleArea = Random.insideUnitCircle * objectRadius;
			
			GameObject fireMolotov = Instantiate(FirePrefab) as GameObject;
			
			fireMolotov.transform.parent = gameObject.transform;

			fireMolotov.transform.localPosition = circleArea;
			
			MolotovFireScript script = fireMolotov.GetComponent<MolotovFireScript>();
			// Needs MolotovFireScript on the prefab; an object that is no weapon keeps the
			// flame's own weaponID.
			WeaponScript weaponScript = gameObject.GetComponent<WeaponScript>();
			script.Init(burnTimeUntilDestroy, burnTimeUntilDestroy, 
			weaponScript != null ? weaponScript.weaponID : script.weaponID);
		}
		
		if(onFireDelegate != null)
		{
			onFireDelegate();
		}
		
		if(AudiosourceNum < AUDIOSOURCE_MAX && !SoundManager.instance.IsSoundMuted())
		{
			source = gameObject.AddComponent<AudioSource>();
			source.clip = FireBurningSound;
			source.loop = true;
			// Larger objects burn louder, reaching full volume at radius 0.5; the default 0.5
			// plays at 1, and a radius of 0.25 plays at 0.5.
			source.volume = Mathf.Min(1, objectRadius / MAX_VOLUME_AT_RADIUS);
			source.Play();
			PlayingSound = true;
			
			AudiosourceNum ++;
			
			if(GameModel.isTestMode)
			{
				Debug.Log("Audio Souce #: " + AudiosourceNum);
			}
			
			// The counter is released either here on weapon destruction, in DestroyObject for an
			// object that is no weapon, or in PutOutFire.
			WeaponScript weaponScript = gameObject.GetComponent<WeaponScript>();
			if(weaponScript != null)
			{
				weaponScript.destroyWeaponDelegate += new WeaponScript.DestroyWeaponDelegate(DestroyWeaponHandler);
			}
		}
	}
	
	public void SpreadFire()
	{
		// Reaches spreadFireDistance beyond the object's own radius, which is 0.7 with the
		// defaults.
		StartFire(gameObject.transform.position, objectRadius + spreadFireDistance);
	}
	
	/// <summary>
	/// Ignites every FlammableScript whose collider overlaps the sphere and is not already burning;
	/// each one then spreads on its own timer.
	/// </summary>
	public static void StartFire(Vector3 pos, float radius)
	{
		Collider[] colliders = Physics.OverlapSphere(pos, radius);
		foreach (Collider col in colliders) 
		{
			FlammableScript script = col.gameObject.GetComponent<FlammableScript>();
			if(script == null)
				continue;
			if(script.isOnFire)
				continue;
			script.SetOnFire();
		}
	}
	
	public void PutOutFire()
	{
		if(!isOnFire)
		{
			return;
		}
		isOnFire = false;
		
		CancelInvoke("SpreadFire");
		CancelInvoke("DestroyObject");
		
		// Removes flame objects carrying a MolotovFireScript whose colliders overlap objectRadius
		// around the center.
		Collider[] colliders = Physics.OverlapSphere(gameObject.transform.position, objectRadius);
		foreach (Collider col in colliders) {
			if(col.gameObject.GetComponent<MolotovFireScript>() != null)
			{
				Destroy(col.gameObject);
			}
		}
		
		//Stop sound
		if(PlayingSound)
		{
			PlayingSound = false;
			source.Stop();
			Destroy(source);
			
			AudiosourceNum --;
			if(GameModel.isTestMode)
			{
				Debug.Log("Audio Souce #: " + AudiosourceNum);
			}
		}
	}
	
	//callback from weaponScript DestroyWeapon()
	private void DestroyWeaponHandler(WeaponScript script)
	{
		if(PlayingSound)
		{
			PlayingSound = false;
			
			AudiosourceNum --;
			if(GameModel.isTestMode)
			{
				Debug.Log("Audio Souce #: " + AudiosourceNum);
			}
			
			// Keeps the shared count from going below zero.
			if(AudiosourceNum < 0)
			{
				AudiosourceNum = 0;
			}
		}
	}
	
	private void DestroyObject()
	{
		WeaponScript script = gameObject.GetComponent<WeaponScript>();
		if(script == null)
		{
			DestroyWeaponHandler(null);
		}
		
		// A WeaponScript object is removed through DoExplosion or DestroyWeapon; any other object
		// is destroyed directly.
		if(DoExplosionInsteadOfDestroy)
		{
			if(script != null)
			{
				script.DoExplosion(gameObject.transform.position);
			}
			else
			{
				Destroy(gameObject);
			}
		}
		else
		{
			//normal weapons
			if(script != null)
			{
				script.DestroyWeapon();
			}
			else //for object not inside weapon class (mostly zombies or shotgun cards)
			{
				Destroy(gameObject);
			}
		}
	}
}
