/*
 * Keeps a blizzard particle system emitting for a limited window, then shuts it off. Start opens a
 * 4-second window and Update counts it down, zeroing the emission rate every frame once it runs
 * out. Each boss death, received through the static BossScript delegate, restores
 * BlizzardIntensity and reopens the window for 4 to 7 seconds.
 */
using UnityEngine;

public class BlizzardWeaponManager : MonoBehaviour {
	public ParticleSystem BlizzardPS = null;
	public GameObject[] FlyingObjectPrefabs;
    public float BlizzardIntensity = 300;
    public int MaxAmountPerPrefab = 5;
    public float CreateFlyingObjectChance = 0.5f;
	
	private float blizzardOnTimer;
	private bool blizzardOn;
	private float BLIZZARD_ON_TIME = 4.0f;
	
	protected void Start ()
	{
		BossScript.bossDeathDelegate += BossDeathHandler;
		blizzardOnTimer = BLIZZARD_ON_TIME;
		blizzardOn = true;
	}

	protected void Update ()
	{
        if (blizzardOnTimer > 0)
        {
            blizzardOnTimer -= Time.deltaTime;
        }
        else
        {
            blizzardOn = false;
			BlizzardPS.emissionRate = 0;
        }
	}
	
	protected void BossDeathHandler(bool iIsDramaticKill, WeaponID iWeaponID, BodyPart iBodyPart, bool iHadCrown)
	{
		if (Random.value < 1.0f)
		{
			BlizzardPS.emissionRate = BlizzardIntensity;
            // Random.Range with floats gives a value from 4.0 to 7.0, so each boss death keeps the
            // blizzard going for that long.
            blizzardOnTimer = Random.Range(BLIZZARD_ON_TIME, BLIZZARD_ON_TIME + 3.0f);
		}
	}
	
	protected void OnDestroy()
	{
		// Removes the handler so the static delegate stops calling into this destroyed component.
		BossScript.bossDeathDelegate -= BossDeathHandler;
	}
}
