/*
 * Sits on each blade of a spinning weapon. Trigger entries go to whatever handler the owner
 * registered in flameTriggerDelegate, while ongoing contacts are handled here. Staying in a boss
 * body part can now and then spawn a randomStreak item. Touching a sardine-gun projectile destroys
 * it and leaves an explosion, a cutting sound and a fishSteak object.
 */
using UnityEngine;

public class SpinningBladeScript : MonoBehaviour
{
    public delegate void FlameTriggerDelegate(Collider iCollider);
    public FlameTriggerDelegate flameTriggerDelegate;

    public GameObject[] randomStreak;
    public GameObject explosionPrefab;
    public float explosionTorque;
    public float explosionForce;
    public GameObject[] fishSteak;
    public AudioClip cuttingSound;

    /// <summary>
    /// Tested on every OnTriggerStay call, so the chance applies per physics step of contact: at
    /// 0.005 that is about one spawn per 200 steps.
    /// </summary>
    protected float steakDropChance = 0.005f;

    public float explosionRadius = 2;
    public float explosionUpwardMult = 1;
    
    public bool explosionPSInFrontOfBoss = true;
    

    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
    protected void OnTriggerEnter(Collider iCollider)
    {
        if (flameTriggerDelegate != null)
        {
            flameTriggerDelegate(iCollider);
        }
    }

    protected void OnTriggerStay(Collider iCollider)
	{
		if (iCollider.gameObject.tag == GHConst.TAG_BODY_PART)
		{
			if (GameModel.IsRatedR() && !PlayScene.instance.GetBoss().IsBossDead())
			{			
				if (GameModel.instance.CanDoBlood() && Random.value < steakDropChance)
				{
					GameObject randomSteak = Instantiate(randomStreak[Random.Range(0, randomStreak.Length)]) as GameObject;
					randomSteak.transform.position = iCollider.gameObject.transform.position;
				}
			}
		}
        // Runs for any collider, not only body parts.
        SardineGunWeaponScript fishy = iCollider.gameObject.GetComponent<SardineGunWeaponScript>();
	
	    if (fishy != null)
		{
            Debug.Log("FISHHHH");
	        fishy.DestroyWeapon();
	        
	        if (explosionPrefab != null)
	        {
	            DoExplosion(explosionPrefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, iCollider.transform.position);
	        }
	    	
	    	if (cuttingSound != null)
	    	{
	    	    SoundManager.instance.PlaySound(cuttingSound, transform.position);
	    	}
	    	// A steak spawns on every sardine contact; only the explosion and the sound depend on
	    	// their fields being set.
	    	GameObject randomSteak = Instantiate(fishSteak[Random.Range(0, fishSteak.Length)]) as GameObject;
			randomSteak.transform.position = iCollider.gameObject.transform.position;
		}
	}
	
	protected virtual void DoExplosion(GameObject iExplosionPrefab, float iForce, float iTorque, float iRadius, float iUpwardMult, Vector3 iPosition)
	{
		Vector3 pos = iPosition;
	    // Forcing z to -0.7 puts the effect at a fixed depth instead of at the depth of the
	    // contact point.
	    if (explosionPSInFrontOfBoss)
		    pos.z = -0.7f;
		
		if (iExplosionPrefab != null)
		{
			PlayScene.instance.InstantiateManagedGO(iExplosionPrefab, pos, Quaternion.identity);
		}
	}
}
