/*
 * Flies a drone from a random spot in the configured X/Y ranges to the position given to
 * InitWeaponScript, then hovers, turns toward the boss body and fires lasers on a cooldown until
 * destroyTime, when it flies back to where it started. InitWeaponScript sets the endpoints and
 * start time that Update's movement reads. Start schedules the hover toggle, the fly-away and a
 * two-frame sprite blink. The shared flags isMoving and inCooldown decide each frame whether
 * Update moves the drone or may fire.
 */
using UnityEngine;
using System.Collections;

public class AttackDroneWeaponScript : WeaponScript {
	protected float startMoveTime = 0;
	
	public float[] randomPositionRangeX = {-1.8f, 1.8f};
	public float[] randomPositionRangeY = {1.5f, 1.5f};

	protected bool isMoving = true;
	public float moveSpeed = 1;
	
	protected Vector3 moveStart = Vector3.zero;
	protected Vector3 moveTowards = Vector3.zero;
	
	private Vector3 hoveringVelocityUp;
	private Vector3 hoveringVelocityDown;
	
	public float hoveringMovementFrequency = 0.5f;
	public float hoveringVelocity = 0.15f;
	
	private bool hoveringUp = true;
	
	public float initialCooldown = 1;
	public float[] shootCooldown = {1.5f, 1};
	private bool inCooldown = true;
	
	public float[] laserSpeed = {3, 5};
	public float[] rotateSpeed = {0.5f, 1};
	
	public GameObject laser;
	public Transform laserEmitter;
	
	protected BossScript boss;
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		
		hoveringVelocityUp = Vector3.up * hoveringVelocity;
		hoveringVelocityDown = Vector3.down * hoveringVelocity;
		
		InvokeRepeating("ChangeHoveringDirection", 0, hoveringMovementFrequency);
		
		if(boss == null) {
			boss = PlayScene.instance.GetBoss();
		}
		
		destroyFadeOut = true;
		// The fade lasts as long as one flight, since a flight takes 1 / moveSpeed seconds.
		destroyFadeOutTime = 1f / moveSpeed;
		
		Invoke("FlyAway", destroyTime);
		
		StartCoroutine(BlinkImage());
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
		
		if(isMoving) {
			// Progress grows at moveSpeed per second: with moveSpeed 2 it is 0.5 after 0.25 s, and
			// the drone arrives after 0.5 s.
			float progress = (Time.time - startMoveTime) * moveSpeed;
			
			if(progress >= 1) {
				theTransform.position = moveTowards;
				
				// This runs once per flight because isMoving is cleared here, so the first shot
				// comes initialCooldown seconds after arrival.
				Invoke("Cooldown", initialCooldown);
				
				isMoving = false;
			} else {
				theTransform.position = Vector3.Slerp(moveStart, moveTowards, progress);
			}
		} else {
			if(!inCooldown) {
				GameObject laserInstance = Instantiate(laser) as GameObject;

				WeaponScript laserWeaponScript = laserInstance.GetComponent<WeaponScript>();
				laserWeaponScript.InitWeaponScript(laserEmitter.position, weaponLevelInInt);
				
				laserInstance.transform.rotation = transform.rotation;
				// laserSpeed, shootCooldown and rotateSpeed are indexed by level, so with their
				// two default entries weaponLevelInInt must be 0 or 1.
				laserInstance.rigidbody.velocity = transform.up.normalized * laserSpeed[weaponLevelInInt];
				
				inCooldown = true;
				
				Invoke("Cooldown", shootCooldown[weaponLevelInInt]);
			}
		}
	}
	
	protected void FixedUpdate() {
		if(boss == null) {
			boss = PlayScene.instance.GetBoss();
		}
		
		Quaternion targetRotation = Quaternion.LookRotation(boss.body.transform.position - gameObject.transform.position, new Vector3(0, 0, -1));
		// Zeroing x and y keeps only the quaternion's z and w parts, so the drone turns only in
		// the screen plane.
		targetRotation.x = 0;
		targetRotation.y = 0;
		
		gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, targetRotation, Time.deltaTime * rotateSpeed[weaponLevelInInt]);
	}
	
	public override void InitWeaponScript(Vector3 iWeaponPosition, int iWeaponLevel) {
		weaponLevelInInt = iWeaponLevel;
		
		SetAlternateImage();
		
		moveStart.x = Random.Range(randomPositionRangeX[0], randomPositionRangeX[1]);
		moveStart.y = Random.Range(randomPositionRangeY[0], randomPositionRangeY[1]);
		moveStart.z = weaponInFrontOfBoss ? -0.54f : -0.48f;

		// A tiny random depth offset, so two drones rarely share the exact same z.
		moveStart.z += Random.Range(0.00001f, 0.001f);
		
		theTransform.position = moveStart;
		
		moveTowards = iWeaponPosition;
		moveTowards.z = moveStart.z;
		
		isMoving = true;
		startMoveTime = Time.time;
	}
	
	void ChangeHoveringDirection() {
		// The first call at time 0 comes while the drone is still flying in, so hovering starts
		// only after arrival, alternating every hoveringMovementFrequency seconds.
		if(!isMoving) {
			hoveringUp = !hoveringUp;
			
			if(hoveringUp) {
				gameObject.rigidbody.velocity = hoveringVelocityUp;
			} else {
				gameObject.rigidbody.velocity = hoveringVelocityDown;
			}
		}
	}
	
	void Cooldown() {
		inCooldown = false;
	}
	
	/// <summary>
	/// Swapping the endpoints makes the next flight run back to the spawn point; cancelling the
	/// pending Cooldown keeps any shot from being enabled until the next arrival schedules a new
	/// one.
	/// </summary>
	void FlyAway() {
		Vector3 temp = moveStart;
		moveStart = moveTowards;
		moveTowards = temp;
		
		isMoving = true;
		startMoveTime = Time.time;
		
		CancelInvoke("Cooldown");
		inCooldown = true;
	}
	
	IEnumerator BlinkImage() {
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		
		while(true) {
			sprite.SetSprite("AttackDrone1");
			yield return new WaitForSeconds(0.3f);
			
			sprite.SetSprite("AttackDrone2");
			yield return new WaitForSeconds(0.3f);
		}
	}
}
