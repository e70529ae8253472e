/*
 * Places a crossbow at the player's touch and fires buzzsaw weapons while the finger is dragged.
 * On touch begin, the bow is aimed away from the boss head, moved onto the touch point and reset
 * to the initial auto-fire delay. On move, it turns toward the finger and fires each time both
 * timers have run out. On end, it leaves the screen. After each shot the rope and saw show as
 * unloaded, and LoadBow is scheduled so that reloading finishes just as the cooldown ends.
 */
using UnityEngine;
public class CrossbowSawWeaponManager : WeaponManager
{
	public GameObject Buzzsaw;
	public AudioClip loadingSound;
	public GameObject RopeUnloaded;
	public GameObject RopeLoaded;
	/// <summary>
	/// Full spread of random aim error in degrees for each weapon level. A value of 0 fires
	/// straight.
	/// </summary>
	public float[] accuracyAngle = new float[2];
	
	/// <summary>
	/// Length of the reload animation. LoadBow is invoked this many seconds before the cooldown
	/// ends.
	/// </summary>
	public float loadingTime = 0.375f;
	
	protected AudioSource loadingSoundSource;
	
	protected BossScript boss;
	public bool bowInFrontOfBoss = true;
	
	protected override void Start()
    {
		base.Start();
		boss = PlayScene.instance.GetBoss();
        LoadBow();
    }
	
	protected override void Update()
	{
		base.Update();
	}
    public override void WeaponManagerAction(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType)
    {
        bool fireWeapon = false;
		if (!boss) boss = PlayScene.instance.GetBoss();
		if (iTouchType == TouchType.OnBegan) 
		{
			Vector3 aim = Vector3.zero;
			if(boss != null){
				// The bow points from the boss head toward the touch. If there is no boss, aim
				// stays zero and RotateBow leaves the rotation alone.
				aim = (iBeganPos - boss.head.transform.position).normalized;
			}
			RotateBow(aim);
			
			// Pulls the bow 0.15 units back toward the boss from the touch point. Its depth
			// depends on whether it draws in front of or behind the boss.
			Vector3 newPos = iBeganPos - aim * 0.15f;
			if (bowInFrontOfBoss)
				newPos.z = -0.54f;
			else
				newPos.z = -0.48f;
			theTransform.position = newPos;
			
			// Makes the first shot wait for the initial auto-fire delay after touching, instead of
			// firing at once.
			initialAutoFireTimer = coolDownInitialAutoFire;
			loadingSoundSource = SoundManager.instance.PlaySound(loadingSound, theTransform.position);
		}
		else if (iTouchType == TouchType.OnMoved)
		{
			Vector3 aim = iEndedPos - theTransform.position;
			RotateBow(aim);
			if (initialAutoFireTimer <= 0 && coolDownTimer <= 0)
			{
				fireWeapon = true;
				// The per-level auto-fire cooldown starts here. The Invoke below uses it to time
				// the reload.
				coolDownTimer = coolDownAutoFire[GetWeaponLevel()];
			}
		}
		//try to stop loading sound when touch ends, in case the loading animation ends after touch ends
		else if (iTouchType == TouchType.OnEnded)
        {
			theTransform.position = GHConst.POS_OFF_SCREEN;
			if(loadingSoundSource != null){
				loadingSoundSource.Stop();
			}
        }

        if (fireWeapon)
        {
			WeaponScript weaponScript = CreateWeapon(iTouchedGO, Buzzsaw.transform.position, iEndedPos, launchForce, iTouchType);
			if(weaponScript == null){return;}
			// Shots fly from the bow away from the finger, flattened to the screen plane.
			Vector3 launchVector =  theTransform.position - iEndedPos;
			launchVector.z = 0;
			launchVector.Normalize();
				LaunchWeapon(weaponScript, launchVector, launchForce, tapToAutoAim); //launch the bows
			//change to the unloaded prefab
			if(RopeLoaded != null && RopeUnloaded != null){
				RopeUnloaded.SetActive(true);
				RopeLoaded.SetActive(false);
				Buzzsaw.SetActive(false);
			}
			// With a cooldown of 0.5 s and the default loadingTime of 0.375 s, the reload starts
			// 0.125 s after the shot.
			Invoke("LoadBow", coolDownTimer - loadingTime);
        }
    }
	
    protected override WeaponScript CreateWeapon(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, float iLaunchForce, TouchType iTouchType)
    {
		WeaponScript weaponScript = null;
		GameObject weaponGameObject = WeaponManagerHandler.InstantiateWeapon(weaponPrefab);
		if (weaponGameObject != null)
        {
			weaponScript = weaponGameObject.GetComponent<WeaponScript>();
			// The weapon starts at the passed position, which WeaponManagerAction sets to the
			// saw's position on the bow.
			weaponScript.InitWeaponScript(iBeganPos, GetWeaponLevel());
        }
		
		if (isCustomizable && weaponScript != null)
        {
			weaponScript.InitializeCustomization(skinID);
        }

        return weaponScript;
    }
	
	protected override void LaunchWeapon(WeaponScript iWeaponScript, Vector3 iLaunchVector, float iLaunchForce, bool iTapToAutoAim)
    {
		Vector3 newLaunchVector = Vector3.zero;
        {
            newLaunchVector = iLaunchVector;
        }

        int currentLevel = GetWeaponLevel();
        if (accuracyAngle[currentLevel] != 0)
        {
            // For example, an accuracyAngle of 10 turns the shot by a random angle between -5 and
            // +5 degrees around z.
            float randomAngle = Random.Range(-accuracyAngle[currentLevel] * 0.5f, accuracyAngle[currentLevel] * 0.5f);
            newLaunchVector = Quaternion.Euler(0f, 0f, randomAngle) * newLaunchVector;
        }

		iWeaponScript.rigidbody.AddForce(newLaunchVector.normalized * iLaunchForce, ForceMode.Acceleration);
		
		//Make sure the weapon is always vertical
		Quaternion quat = Quaternion.LookRotation(newLaunchVector, new Vector3(0f, 0f, -1f));
		quat.x = 0;
		quat.y = 0;
        iWeaponScript.transform.rotation = quat;
    }
	
	protected virtual void RotateBow(Vector3 aimVector)
	{
		// A zero aim vector has no direction, so the rotation is left as it was.
		if (aimVector != Vector3.zero)
		{
			Quaternion quat = Quaternion.LookRotation(aimVector, new Vector3(0f, 0f, 1f));
			quat.x = 0;
			quat.y = 0;
			gameObject.transform.rotation = quat; //make the bow always face the boss
		}
	}
	
	//reload the bow
	protected virtual void LoadBow()
	{
		// Does nothing unless both rope objects are assigned. Start calls it, and it is invoked
		// again after each shot.
		if(RopeLoaded != null && RopeUnloaded != null){
			RopeUnloaded.SetActive(false);
			RopeLoaded.SetActive(true);
			Buzzsaw.SetActive(true);
			loadingSoundSource = SoundManager.instance.PlaySound(loadingSound, theTransform.position);
		}
	}
}
