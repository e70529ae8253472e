/*
 * Moves a defibrillator toward the boss body while its two paddles spread out and grow, then
 * shocks the boss once. Start begins the Scale coroutine, and Update pulls the weapon toward the
 * boss each frame. canHit is set true only in Scale, after the paddles finish, and is cleared
 * after the first contact. This makes OnTriggerStay deal one hit: damage, twitching, 1.5 s of
 * electrification, a sound and a jump in a random direction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class DefibWeaponScript : WeaponScript {
	/// <summary>
	/// Per level, this is both the time the paddles take to open and the input to the per-frame
	/// lerp factor.
	/// </summary>
	public float[] speed;
	public GameObject leftPad;
	public GameObject rightPad;
	public float finalScale;
	public float finalXPos;
	private BossScript boss;
	private bool movingTowardBoss;
	private bool canHit;
    public bool ScreenShake = true;

    protected override void Start()
    {
        base.Start();
		this.transform.rotation = Quaternion.identity;
		this.movingTowardBoss = false;
		this.canHit = false;
		this.boss = PlayScene.instance.GetCurrentBoss();
		this.StartCoroutine(this.Scale());
		this.movingTowardBoss = true;
    }
	
	protected override void Update(){
		base.Update();
		if (movingTowardBoss){
			if(!boss) boss = PlayScene.instance.GetCurrentBoss();
			Vector3 thisPosition = this.gameObject.transform.position;
			Vector3 targetPosition = boss.bodyTransform.position;
			targetPosition.z = thisPosition.z;
			// The factor is 1 − speed + 0.25. A speed of 0.5 moves the weapon 75% of the remaining
			// distance each frame. Vector3.Lerp clamps the factor, so any speed of 0.25 or less
			// snaps straight to the boss.
			gameObject.transform.position = Vector3.Lerp(thisPosition, targetPosition, 1-speed[weaponLevelInInt]+0.25f);
		}
	}
	
	IEnumerator Scale(){
		Vector3 moveTo = Vector3.right * finalXPos;
		moveTo.z = rightPad.transform.position.z;
		// Sends the paddles to x = ±finalXPos while keeping each one's own depth.
		GHTool.MoveTo(rightPad, moveTo, speed[weaponLevelInInt]);
		
		moveTo = Vector3.right * -finalXPos;
		moveTo.z = leftPad.transform.position.z;
		GHTool.MoveTo(leftPad, moveTo, speed[weaponLevelInInt]);
		
		GHTool.ScaleTo(rightPad, Vector3.one * finalScale, speed[weaponLevelInInt]);
		GHTool.ScaleTo(leftPad, Vector3.one * finalScale, speed[weaponLevelInInt]);
		
		// Hits stay disabled until the paddles have finished opening and scaling.
		yield return new WaitForSeconds(speed[weaponLevelInInt]);
		
		canHit = true;
	}
	
	private void OnTriggerStay(Collider iCollider){
		// The boss must exist and still be alive. Clearing canHit right away stops the continuing
		// trigger contact from hitting again.
		if(canHit && boss && !boss.IsBossDead()){
			SendBossDamage(iCollider);
			canHit = false;
			boss.PlayTwitchingAction();
			boss.PlayElectrifiedAction(1.5f);
			SoundManager.instance.PlaySound(collideBossSounds);
			boss.PlayJumpAction(Random.value>0.5f);
		}
	}
}
