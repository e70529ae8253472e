/*
 * A walking bomb that moves along the ground toward the boss's body, runs a looping sprite
 * animation and detonates shortly after touching a boss body part. Update first needs a boss from
 * PlayScene; until one exists, it skips both homing and animation. Homing pushes the bomb
 * horizontally toward the boss, turns its facing with a cooldown, and caps its speed. A collision
 * starts BeepAndExplode, which plays the beep sound and explodes after beepTime seconds.
 */
using UnityEngine;
using System.Collections;

public class RatExplosiveWeaponScript : GrenadeWeaponScript {
	
	public bool homingEnabled;
	public float homingForce = 100f;
	public float homingMaximumSpeed = 2f;
	public float homingRotateSpeed = 500f;
	public float turnCoolDown = 0.2f;
	
	protected bool grounded;
	protected BossScript boss;
	/// <summary>
	/// Cleared after a facing change and set back by enableTurning after turnCoolDown seconds, so
	/// the facing cannot flip every frame.
	/// </summary>
	protected bool canTurn = true;
	
	public AudioClip bombBeep;
	public float beepTime = .2f;
	
	public int minframe;
	public int maxframe;
	
	public float AnimationRate = 1f;
	public bool isAnimating = true;
	
	public string spriteName = "";
	public bool isLooping = true;
	public bool isEndOfAnimation = false;
	
	private tk2dSprite mySprite;
	public int currentFrame;
	private float spriteTimer = 0f;
	
	protected override void Start () {
		base.Start ();
		boss = PlayScene.instance.GetBoss();
		mySprite = GetComponent<tk2dSprite> ();
		// The animation starts on minframe, so minframe through maxframe must match sprite names
		// built as spriteName followed by the number.
		currentFrame = minframe;
	}

	public void SetFrame(int i)
    {
		int spriteId = mySprite.GetSpriteIdByName(spriteName+i.ToString ());
		mySprite.spriteId = spriteId;
    }

	// Update is called once per frame
	protected override void Update () {
		if(boss == null)
		{
			boss = PlayScene.instance.GetBoss();
		}

		if(boss == null)
			return;
		
		// Homing is on only while the bomb is less than 0.15 above the stage floor. For example,
		// with the floor at 0 and y at 0.1 the value is -0.1, so homing is on; with y at 0.2 the
		// value is -0.2, so homing is off.
		float yDistance2GroundFloor = PlayScene.instance.getStageFloorY()- theTransform.position.y;
		if(yDistance2GroundFloor > -.15f)
		{
			homingEnabled = true;
		}
		else
		{
			homingEnabled = false;
		}
		
		if(homingEnabled)
		if(gameObject.rigidbody != null)
		{
			float force = homingForce * Time.deltaTime;
			Vector3 toBoss = boss.body.transform.position - gameObject.transform.position;
			// Zeroing y keeps the pull horizontal, so the bomb is not lifted toward the boss.
			toBoss.y = 0;
			if(canTurn)
			{
				// Turns only when the x scale's sign disagrees with the side the boss is on.
				if(toBoss.x < 0 && theTransform.localScale.x != -1f || toBoss.x > 0 && theTransform.localScale.x != 1f)
				{
					GHTool.ScaleBy(gameObject, new Vector3(-1f, 1f, 1f), 0f);
					canTurn = false;
					StartCoroutine(enableTurning());
				}
			}
			gameObject.rigidbody.AddForce(toBoss.normalized * force, ForceMode.Acceleration);
			if(gameObject.rigidbody.velocity != Vector3.zero)
			{
		        Quaternion targetRotation = Quaternion.LookRotation(gameObject.rigidbody.velocity, new Vector3(0, 0, -1));
		        targetRotation.x = 0;
		        targetRotation.y = 0;
			
				targetRotation = Quaternion.identity;
		        // With homingRotateSpeed 500 and a 0.02 s frame, t is 10. Slerp clamps t to 1, so
		        // the rotation snaps to the target at once.
		        gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, targetRotation, Time.deltaTime * homingRotateSpeed);
			}
			if (gameObject.rigidbody.velocity.magnitude > homingMaximumSpeed)
            {
    			// Keeps the direction but shortens the velocity. A speed of 3 with a maximum of 2
    			// becomes 2.
    			gameObject.rigidbody.velocity = gameObject.rigidbody.velocity.normalized * homingMaximumSpeed;
            }
		}
		
		if(isAnimating)
		{
			
			if(spriteTimer < AnimationRate)
			{
				spriteTimer += Time.deltaTime;
			}
			else
			{
				spriteTimer = 0f;
				// Shows each frame from minframe to maxframe once per AnimationRate seconds. With
				// frames 1 to 3, after frame 3 currentFrame is 4; looping shows 1 again and moves
				// on to 2, and otherwise the last frame stays.
				if(currentFrame  < maxframe+1)
				{
					int spriteId = mySprite.GetSpriteIdByName(spriteName+currentFrame.ToString ());
					mySprite.spriteId = spriteId;
					currentFrame++;
				}
				else if(isLooping)
				{
					currentFrame = minframe;
					int spriteId = mySprite.GetSpriteIdByName (spriteName + currentFrame.ToString ());
					mySprite.spriteId = spriteId;
					currentFrame++;
				}
			}
		}
	}

    protected override void OnCollisionEnter(Collision iCollision)
    {
		if(iCollision.gameObject.tag == GHConst.TAG_BODY_PART)
		{
			// Started by name; every body-part hit starts its own countdown.
			StartCoroutine ("BeepAndExplode");
		}
    }
	
	protected IEnumerator enableTurning()
	{
		yield return new WaitForSeconds(turnCoolDown);
		canTurn = true;
	}

	protected IEnumerator BeepAndExplode(){
		// play sound first
		SoundManager.instance.PlaySound (bombBeep,transform.position);
		yield return new WaitForSeconds (beepTime);
		DoExplosion (gameObject.transform.position);
	}
}
