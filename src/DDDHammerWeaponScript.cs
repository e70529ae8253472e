/*
 * Swings a held hammer automatically and turns every few swings into a flaming spin. Update runs a
 * state machine with four states. In normal swings, swingTimer cycles, swingingRight is picked
 * toward the boss at the end of each swing, and swingCount builds toward superSwingNumber.
 * superStarting switches the sprite and flames and starts Charge. Charge and DoneCharge each hold
 * the hammer upright for 1 s on either side of the superSwing spin. The hammer sets its rotation
 * directly each frame. OnTriggerEnter deals damage and shakes the camera, and the push is stronger
 * during a spin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DDDHammerWeaponScript : SlashWeaponScript {
	public float swingTime = 1f;
	public float swingAngle = 75f;
	
	public float superSwingTime = 2f;
	public float superSwingAngle = 1080f;
	
	/// <summary>
	/// Number of normal swings before a super swing, per level. At the default swingTime of 1 s
	/// this is every 10 or 15 seconds.
	/// </summary>
	public int[] superSwingNumber = new int[2]{10,15};
	
	public float swingHitForce = 3000f;
	public float superSwingHitForce = 6000f;
	
	public AudioClip[] hitSound;
	public GameObject hammerImage;
	public string hammerName;
	public string superHammerName;
	public ParticleSystem flames;
	
	protected float swingTimer;
	protected int swingCount;
	protected bool superSwing = false;
	protected bool superCharging = false;
	protected bool superStarting = false;
	protected bool swingingRight = false;
	private BossScript boss;
	public Transform hammerCenter;
	public float hitTimer;
	private float hitCoolDownLeft;
	
	public AudioClip superSwingStartClip;
	public AudioClip superSwingSwingClip;
	public AudioClip superSwingEndClip;
	
	/// <summary>
	/// Set by DoSlash and cleared by DoneSlash. Super-swing sounds only play while the player holds
	/// the hammer.
	/// </summary>
	private bool isHeld = false;
	
	protected override void Start(){
		base.Start();
		superSwing = false;
		swingCount = 0;
		hitCoolDownLeft = 0f;
		boss = PlayScene.instance.GetCurrentBoss();
		flames.enableEmission = false;
	}
	
	protected override void Update(){
		if(hitCoolDownLeft > 0){
			hitCoolDownLeft -= Time.deltaTime;
		}
		if (!boss) { boss = PlayScene.instance.GetCurrentBoss(); }
		if (!superSwing && !superCharging && !superStarting){
			swingTimer += Time.deltaTime;
			if(swingTimer >= swingTime){
				if(boss.bodyTransform.position.x >= transform.position.x){
					swingingRight = true;
				}else{
					swingingRight = false;
				}
				// Resetting here also makes the super swing start its spin from 0.
				swingTimer = 0f;
				swingCount++;
				if(swingCount >= superSwingNumber[weaponLevelInInt]){
					swingCount = 0;
					superStarting = true;
				}
			}else{
				float currentAngle = 0f;
                if (swingTimer < swingTime / 2)
                {
					// Angle rises from 0 to swingAngle in the first half of a swing, then falls
					// back to 0. With the defaults, 0.25 s gives 37.5 degrees, 0.5 s gives 75
					// degrees and 0.75 s gives 37.5 degrees again.
					currentAngle = (swingTimer / (swingTime/2)) * swingAngle;
                }
                else
                {
                    currentAngle = swingAngle - ((swingTimer - (swingTime / 2)) / (swingTime / 2)) * swingAngle;
                }
				
				if(swingingRight){
					currentAngle *= -1.0f;
				}
				// Pivots around a point dragOffset.y below the hammer along its own down axis.
				// Turning by the target angle minus the current z angle sets the angle outright
				// instead of adding to it.
				transform.RotateAround((transform.position + transform.rotation*(Vector3.down * dragOffset.y)), Vector3.forward, currentAngle - transform.rotation.eulerAngles.z);
			}
		}else if(superStarting){
			GHTool.ChangeSprite(hammerImage, superHammerName);
			flames.enableEmission = true;
			// Charge sets superCharging before its first yield, so this branch runs only once.
			StartCoroutine(Charge());
		}else if(superCharging){
			float currentAngle = 0f;
            
			transform.RotateAround((transform.position + transform.rotation*(Vector3.down * dragOffset.y)), Vector3.forward, currentAngle - transform.rotation.eulerAngles.z);
		}else{
			swingTimer += Time.deltaTime;
			if(swingTimer >= superSwingTime){
				StartCoroutine(DoneCharge());
			}else{
				// The defaults give -1080 degrees over 2 s, which is three full turns.
				float currentAngle = (swingTimer / superSwingTime) * -superSwingAngle;
				transform.RotateAround((transform.position + transform.rotation*(Vector3.down * dragOffset.y)), Vector3.forward, currentAngle - transform.rotation.eulerAngles.z);
			}
		}
	}
	
	IEnumerator Charge(){
		superCharging = true;
		superStarting = false;
		if(isHeld){SoundManager.instance.PlaySound(superSwingStartClip);}
		yield return new WaitForSeconds(1f);
		superSwing = true;
		superCharging = false;
		if(isHeld){SoundManager.instance.PlaySound(superSwingSwingClip);}
	}
	
	/// <summary>
	/// This coroutine clears swingTimer and sets superCharging before its first yield, so Update
	/// does not start it twice. After 1 s, all three flags go false and normal swings resume.
	/// </summary>
	IEnumerator DoneCharge(){
		swingTimer = 0f;
		superCharging = true;
		superSwing = false;
		flames.enableEmission = false;
		GHTool.ChangeSprite(hammerImage, hammerName);
		if(isHeld){SoundManager.instance.PlaySound(superSwingEndClip);}
		yield return new WaitForSeconds(1f);
		superStarting = false;
		superCharging = false;
		superSwing = false;
	}
	
	protected override void OnTriggerEnter( Collider iCollider){
		// A zero swingTimer means a swing just reset, so hits are ignored at that moment;
		// hitCoolDownLeft spaces hits apart.
		if(hitCoolDownLeft <= 0f && swingTimer != 0f){
			if(iCollider.gameObject.tag == GHConst.TAG_BODY_PART){
				hitCoolDownLeft = hitTimer;
				SendBossDamage(iCollider);
				GameObject other = Instantiate(explosionPSOnBossPrefab[weaponLevelInInt], iCollider.gameObject.transform.position, Quaternion.identity) as GameObject;
				// The boss part is pushed straight away from the hammer's centre, with
				// superSwingHitForce during a spin.
				Vector3 forceDir = (iCollider.gameObject.transform.position - hammerCenter.position).normalized;
				if(superSwing){
					iCollider.gameObject.rigidbody.AddForce(forceDir*superSwingHitForce);
				}else{
					iCollider.gameObject.rigidbody.AddForce(forceDir*swingHitForce);
				}
				
				PlayScene.instance.mainCameraScript.shakeCamera(0.1f, 0.01f);
				SoundManager.instance.PlaySound(hitSound);
			}else if(iCollider.gameObject.tag == GHConst.TAG_WALL){
				PlayScene.instance.mainCameraScript.shakeCamera(0.1f, 0.01f);
				SoundManager.instance.PlaySound(hitSound);
			}
		}
	}
	
	public override void DoSlash(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos) {
		base.DoSlash(iTouchedGO, iBeganPos, iEndedPos);
		isHeld = true;
	}
	
    public override void DoneSlash()
    { 
		base.DoneSlash();
		isHeld = false;
	}
}
