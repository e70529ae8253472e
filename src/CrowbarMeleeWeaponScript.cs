/*
 * Makes a dragged crowbar shake the boss when it strikes a body part fast enough, and sometimes
 * hypnotise the boss. OnCollisionEnter loads the vibration counter. Update then spends the
 * counter, pushing the boss head and body sideways in alternating directions at fixed intervals,
 * with each push smaller than the last.
 */
using UnityEngine;

public class CrowbarMeleeWeaponScript : SwordActionMeleeWeaponScript
{
	/// <summary>
	/// Compared with the squared speed, so the real threshold is a speed of about 7.07.
	/// </summary>
	protected float minVelocityToVibrate = 50f;
	protected float timesToVibrate = 10f;
	public float[] vibrateForce = new[]{2000f, 2000f};
	private BossScript boss;

	protected float timeBetweenVibration = 0.02f;
    protected float vibrateDelay = 0f;
    protected float vibrateNum = 0f;
	protected int turn = 1;
	
    protected override void Start()
    {
		base.Start();
	}
	
	protected override void Update()
	{
		base.Update();
		
		if(vibrateDelay > 0){
			vibrateDelay -= Time.deltaTime;
		}
		
		if (boss == null) { return; }
		
		if(vibrateNum > 0 && vibrateDelay <= 0){
			// At level 0 the pushes are +2000, -1800, +1600 and so on, down to 200, one every 0.02
			// s.
			boss.head.rigidbody.AddRelativeForce(vibrateForce[weaponLevelInInt] * (vibrateNum/timesToVibrate) * turn , 0, 0);
			boss.body.rigidbody.AddRelativeForce(vibrateForce[weaponLevelInInt] * (vibrateNum/timesToVibrate) * turn , 0, 0);
			vibrateNum--;
			vibrateDelay = timeBetweenVibration;
			turn *= -1;
		}
	}
	
    protected override void OnCollisionEnter(Collision iCollision)
    {
        base.OnCollisionEnter(iCollision);
		boss = PlayScene.instance.GetBoss();
		float sqrMagnitude = gameObject.rigidbody.velocity.sqrMagnitude;
		if (sqrMagnitude >= minVelocityToVibrate && boss != null && iCollision.gameObject.tag == GHConst.TAG_BODY_PART)
		{
				vibrateNum = timesToVibrate;
			
			// Gives about a 30% chance to hypnotise the boss for 1 second on each qualifying hit.
			if(Random.value > 0.7f){
				BossScript currentBoss = PlayScene.instance.GetBoss();
				currentBoss.PlayHypnotisedAction(1f);
			}
		}
    }

    protected override void OnDragBegin()
    {
        IsBeingDragged = true;
        // While dragged, the crowbar is kept in the plane with every rotation axis frozen, and it
        // turns to 90 degrees over 0.5 s.
        rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        GHTool.RotateTo(gameObject, new Vector3(0f, 0f, 90), 0.5f);
    }
}
