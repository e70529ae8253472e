/*
 * Runs a weapon whose child blades report trigger entries through SpinningBladeScript delegates
 * wired up in Start. Each body-part entry adds to a hang-time total that feeds an objective. When
 * the burn cool-down has run out, an entry also spins the SpinningTorchSpinner child, damages the
 * part and spawns an explosion for the weapon level. Hit sounds repeat faster as the spinner turns
 * faster. Update counts the timers down and clears hang time while the boss is dragged or its body
 * is below -0.7.
 */
using UnityEngine;

public class SpinningBladeWeaponScript : WeaponScript 
{
    private GameObject spinner;
    public float hangTime;
    public float startHangTime;
    public float maxSpinSpeed = 18;
    public float[] burnCoolDownTime = {1, 1};
    public float betweenSoundsTime = 1;
	public float forceToImpulse = 200;

    protected float burnCoolDownTimer = 0;
    protected float betweenSoundsTimer = 0;
    
    
	// Use this for initialization
	protected override void Start ()
    {
        base.Start();

        hangTime = 0;
        startHangTime = 0;

        Transform spinnerTransform = gameObject.transform.FindChild("SpinningTorchSpinner");
        if (spinnerTransform != null)
            spinner = spinnerTransform.gameObject;


        SpinningBladeScript[] bladeScripts = gameObject.GetComponentsInChildren<SpinningBladeScript>();
        foreach (SpinningBladeScript script in bladeScripts)
        {
            script.flameTriggerDelegate += BladeTriggerHelper;
        }
    }

    // Update is called once per frame
    protected override void Update ()
    {
        base.Update();

        burnCoolDownTimer -= Time.deltaTime;
        betweenSoundsTimer -= Time.deltaTime;

        if (PlayScene.instance.GetBoss().IsBeingDragged() || PlayScene.instance.GetBossBodyTransform().position.y < -0.7f)
        {
            startHangTime = 0;
            hangTime = 0;
        }
    }

    protected virtual void BladeTriggerHelper(Collider iCollider)
    {
		if (iCollider.gameObject.tag == GHConst.TAG_BODY_PART)
		{
			// Zero means timing has not started, so the first entry adds nothing. Entries at 3 s
			// and 5 s leave hangTime at 2 and startHangTime at 5.
			if (startHangTime == 0)
			{
				startHangTime = Time.time;
			}
    		
			hangTime += (Time.time - startHangTime);
			startHangTime = Time.time;
    		
			// Stays true on every later entry until Update clears hangTime, so the objective can
			// be added to more than once.
			if (hangTime >= 10)
			{
    			
				Debug.Log("Objective Unlocked");
				ObjectiveModel.instance.AddToObjective(ObjectiveID.ObjTrivia33, 1);
			}
    		
    		
			if (burnCoolDownTimer <= 0)
			{
				spinner.rigidbody.AddTorque(Vector3.forward * forceToImpulse, ForceMode.Impulse);
				
				SendBossDamage(iCollider.gameObject.GetComponent<BodyPart>());
				
				// The level index picks both the cool-down length and the explosion prefab below.
				burnCoolDownTimer = burnCoolDownTime[weaponLevelInInt];
				
				
				DoExplosion(explosionPSOnBossPrefab[weaponLevelInInt], explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, iCollider.gameObject.transform.position);
			}
    		
			if (betweenSoundsTimer <= 0)
			{
				if (collideBossSounds != null)
				{
					SoundManager.instance.PlaySound(collideBossSounds, transform.position, 0.7f);
				}
				// Faster spin shortens the gap. With betweenSoundsTime 1, angular z of 9 and a
				// maximum of 18, the next sound waits 0.5 s.
				betweenSoundsTimer = betweenSoundsTime * (1 - (spinner.rigidbody.angularVelocity.z / spinner.rigidbody.maxAngularVelocity));
			}
		}
    }
    
    /// <summary>
    /// Empty, so the base collision handling does not run; damage comes only through the blade
    /// triggers.
    /// </summary>
    protected override void OnCollisionEnter(Collision iCollision)
    {
    }

    public override void DestroyWeapon()
    {
        // Spawns the wall explosion at the current pose before handing off to the base destroy.
        PlayScene.instance.InstantiateManagedGO(explosionPSOnWallPrefab[weaponLevelInInt], transform.position, transform.rotation);
        base.DestroyWeapon();
    }

}
