/*
 * Runs a hammer that, outside a mega swing, follows the drag point and swings itself back and
 * forth. Update drives the swing with swingTimer, turning the hammer about a pivot dragOffset.y
 * along its local down axis. After enough swings, the end of a swing may start a super swing,
 * which spins full turns with swingTime doubled and a trail on. Three super swings in a row that
 * hit start ActivateMegaSwing, a coroutine that enlarges the hammer, tweens it through three
 * strikes at the boss head and then lets EndMegaSwing send it off screen. Squeaker children report
 * contacts to SqueakerCollision, which squashes them, damages and pushes body parts and spawns
 * explosions, while hasCollided and explosionCoolDownTimer limit how often a contact counts.
 */
using UnityEngine;
using System.Collections;

public class SqueakyHammerWeaponScript : SlashWeaponScript
{
	protected bool swingingRight;
	
	public AudioClip swingSound;
	
	public float swingTime = 1;	
	
	
	public GameObject rightSqueaker;
	public GameObject leftSqueaker;
	protected int swingCount = 0;
	public float[] swingAngleLevel = { 75, 80};
	/// <summary>
	/// Normal swings keep it between -swingTime and swingTime, and its share of swingTime sets the
	/// current angle.
	/// </summary>
	protected float swingTimer = -1;
	public int[] superSwingNumber = {10, 15};
	protected bool superSwing;
	protected float swingAngle = 75;
	
	public bool megaSwing = false;
	/// <summary>
	/// Marks which squeaker leads the current mega strike; SqueakerCollision ignores the other one.
	/// </summary>
	public bool megaSwingRight;
	public AudioClip[] megaSwingSound;
	public AudioClip[] megaHitSound;
	public GameObject megaHitPS;
	public float megaSwingTime = 1;
	public float megaSwingAngle = 80;
	public float megaSqueakTime = 0.2f;
	public float megaHitMultiplier = 5;
	public Vector3 megaScale = new Vector3(3, 3, 1);
	public float screenWidthOffset = 0.5f;

	public float specialHitChance = 0.02f;
	public float swingHitForce = 3000;
	public float superSwingHitForce = 6000;
	public float megaSwingHitForce = 10000;
	/// <summary>
	/// Set by the first body hit of a super swing, so each super swing counts once toward the
	/// streak.
	/// </summary>
	protected bool alreadyHit = false;
	/// <summary>
	/// Counts super swings in a row that landed at least one body hit; reaching 3 in checkObjective
	/// starts the mega swing.
	/// </summary>
	protected int consecutiveSuperHit = 0;

	public int hitsToSpecial = 20;
    public float squeakTime = 0.2f;
	protected Vector3 initialScale;
	protected int hitCount = 0;

    protected override void Start()
    {
        base.Start();
		superSwing = false;
		swingAngle = swingAngleLevel[weaponLevelInInt];
		alreadyHit = false;
		consecutiveSuperHit = 0;
		initialScale = theTransform.localScale;
	}
	
	protected override void Update()
	{	
		// Outside a mega swing, hasCollided is released only after the cool-down set by a squeaker
		// hit runs out. During a mega swing the coroutine clears it instead, at the start of each
		// strike.
		if (explosionCoolDownTimer >= 0)
		{
			explosionCoolDownTimer -= Time.deltaTime;
		}
		else if (hasCollided && !megaSwing)
		{
			hasCollided = false;
		}
		
		if (superSwing)
		{
			// Cleared every frame during a super swing, so every squeaker contact counts.
			explosionCoolDownTimer = 0;
			hasCollided = false;
			
			if (swingingRight)
			{
				swingTimer += Time.deltaTime;
				if (swingTimer >= swingTime * 2)
				{
					if (megaSwing)
					{
						swingTimer = 0;
					}
					else
					{
						swingTimer = swingTime;
						EndSuperSwing();
						
						if (GetExplosionPrefabOnWall() != null)
						{
							PlayScene.instance.InstantiateManagedGO(GetExplosionPrefabOnWall(), transform.position, transform.rotation);
						}
					}
				}
				float angle = swingTimer / swingTime * 360;
				// Rotating by the target angle minus the current z angle sets the z rotation to
				// the target while turning about the pivot below the hammer.
				transform.RotateAround(transform.position + transform.rotation * (Vector3.down * dragOffset.y), Vector3.forward, angle - transform.rotation.eulerAngles.z);
			}
			else
			{
				swingTimer -= Time.deltaTime;
				
				if (swingTimer <= -swingTime * 2)
				{
					if (megaSwing)
					{
						swingTimer = 0;
					}
					else
					{
						swingTimer = -swingTime;
						EndSuperSwing();
						
						if (GetExplosionPrefabOnWall() != null)
						{
							PlayScene.instance.InstantiateManagedGO(GetExplosionPrefabOnWall(), transform.position, transform.rotation);
						}
					}
				}
				// Example: after a rightward swing with swingTime 1, the super swing starts with
				// swingTimer 1 and swingTime 2, which is 180°. It runs down to -4, or -720°,
				// giving 900° of spin over 5 s.
				float angle = swingTimer / swingTime * 360;
				transform.RotateAround(transform.position + transform.rotation * (Vector3.down * dragOffset.y), Vector3.forward, angle - transform.rotation.eulerAngles.z);
			}
		}
		else
		{
			if (!megaSwing)
			{
				if (swingingRight)
				{
			        swingTimer += Time.deltaTime;

			        if (swingTimer >= swingTime)
			        {
			            swingingRight = false;
			            swingTimer = swingTime;
						
				        if (GetExplosionPrefabOnWall() != null)
				        {
					        PlayScene.instance.InstantiateManagedGO(GetExplosionPrefabOnWall(), transform.position, transform.rotation);
				        }
				        
				        swingCount++;
						// Only the ends of rightward swings add to swingCount. Once the count
						// reaches superSwingNumber for the level, each such end has a 0.02 chance,
						// and the boss body must lie to the right.
						if (swingCount >= superSwingNumber[weaponLevelInInt] && Random.value <= 0.02f)
						{
							Transform body = PlayScene.instance.GetBossBodyTransform();
						   	Vector3 diff = (body.position - gameObject.transform.position).normalized;
							
			               	if(diff.x > 0)
							{
								superSwing = true;
								// Each full turn then takes twice the normal swing time;
								// EndSuperSwing halves swingTime back.
								swingTime *= 2;
								InitializeSuperSwing();
								
								if (swingSound != null)
								{
							        SoundManager.instance.PlaySound(swingSound, transform.position);
								}
							}
						
						}
			        }
					// Example: swingTime 1, swingAngle 75 and swingTimer 0.5 give 37.5°, so the
					// swing runs between -75° and 75°.
					float angle = swingTimer / swingTime * swingAngle;
					transform.RotateAround(transform.position + transform.rotation * (Vector3.down * dragOffset.y), Vector3.forward, angle - transform.rotation.eulerAngles.z);
				}
				else
				{
			        swingTimer -= Time.deltaTime;
					
			        if (swingTimer <= -swingTime)
			        {
			            swingingRight = true;
			            swingTimer = -swingTime;
						
						if (GetExplosionPrefabOnWall() != null)
				        {
					        PlayScene.instance.InstantiateManagedGO(GetExplosionPrefabOnWall(), transform.position, transform.rotation);
				        }
						// Ends of leftward swings use a 0.2 chance, need the boss body to the left
						// and do not add to swingCount.
						if (swingCount >= superSwingNumber[weaponLevelInInt] && Random.value <= 0.2f)
			        	{
							Transform body = PlayScene.instance.GetBossBodyTransform();
						   	Vector3 diff = (body.position - gameObject.transform.position).normalized;
						
			               	if(diff.x < 0)
							{
								superSwing = true;
								swingTime *= 2;
								InitializeSuperSwing();

								if (swingSound != null)
								{
							        SoundManager.instance.PlaySound(swingSound, transform.position);
								}
							}
						}
			        }
					float angle = swingTimer / swingTime * swingAngle;
					transform.RotateAround(transform.position + transform.rotation * (Vector3.down * dragOffset.y), Vector3.forward, angle - transform.rotation.eulerAngles.z);
				}
			}
		}
		
    }

	/// <summary>
	/// Only the left squeaker's trail is switched.
	/// </summary>
	protected void InitializeSuperSwing()
	{
		if (leftSqueaker != null)
		{
			TrailRenderer t = (TrailRenderer) (leftSqueaker.gameObject.GetComponent("TrailRenderer") );
			if (t != null)
			{
				t.enabled = true;
			}
		}
	}
	
	protected void EndSuperSwing()
	{
		if (leftSqueaker != null)
		{
			TrailRenderer t = (TrailRenderer) (leftSqueaker.gameObject.GetComponent("TrailRenderer") );
			if (t != null)
			{
				t.enabled = false;
			}
		}
		// The count of rightward swings starts again, and a super swing that made no body hit
		// breaks the consecutive-hit streak.
		swingCount = 0;
		superSwing = false;
		swingTime /= 2;
		if (!alreadyHit)
			consecutiveSuperHit = 0;
		alreadyHit = false;
	}


    public override void DoSlash(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos)
    {
		// During a mega swing, drag input does not move the hammer; its movement comes only from
		// the tweens.
		if (!megaSwing)
		{
	        //adjust and set emissivity
	        if (isSlashing == true)
	        {
	            if (slashingPS != null)
	            {
	                slashingPS.enableEmission = true;
	            }
	        }
	        else
	        {
	            if (slashingPS != null)
	            {
	                slashingPS.enableEmission = false;
	            }
	        }

	        Vector3 tempEndPos = iEndedPos;
	        tempEndPos.z = weaponInFrontOfBoss ? -0.54f : -0.48f;

	        Vector3 offset = new Vector3(dragOffset.x, dragOffset.y, 0);
	        // The drag offset turns with the hammer, so the touch stays at the same point on it at
	        // any angle. Lerp with t = 1 places the hammer exactly there.
	        tempEndPos += transform.rotation * offset;

	        gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, tempEndPos, 1);
		}
    }

	public virtual void SqueakerCollision(Collision iCollision, bool rightSqueaked)
	{
		if (iCollision != null)
		{
			GameObject squeaker = null;
		
	        // A squeaker is picked only while hasCollided is false, so later contacts do nothing
	        // until it is cleared.
	        if (!hasCollided)
	        {
	            explosionCoolDownTimer = explosionCoolDown;

	            if (rightSqueaked)
	            {
	                if (rightSqueaker != null)
	                {
	                    squeaker = rightSqueaker;
						// During a mega swing only the squeaker leading the strike, chosen by
						// megaSwingRight, reacts.
						if (megaSwing && !megaSwingRight)
							return;
	                }
	            }
	            else
	            {
	                if (leftSqueaker != null)
	                {
	                    squeaker = leftSqueaker;
	                }
					if (megaSwing && megaSwingRight)
						return;
	            }
	        }
			if (squeaker != null)
			{
				Squeak(squeaker);
	    	            	         	
				explosionCoolDownTimer = explosionCoolDown;
	        	if (!hasCollided)
	        	{
		            GameObject explosionPrefab = null;
                    if (iCollision.gameObject.tag == GHConst.TAG_BODY_PART)
	                {
						if (megaSwing)
						{
							explosionPrefab = megaHitPS;
							SoundManager.instance.PlaySound(megaHitSound, iCollision.transform.position);
							Debug.Log("MEgaHeit");
						}
						else
						{
		                    explosionPrefab = GetExplosionPrefabOnBoss();
						    SoundManager.instance.PlaySound(collideBossSounds, iCollision.transform.position);
						}
	                		                    
                        	SendBossDamage(iCollision);
						Transform body = PlayScene.instance.GetBossBodyTransform();
						Vector3 diff = Vector3.zero;
						
						if (rightSqueaked)
						{
						 	// The push runs from the struck squeaker toward the boss body, with
						 	// default forces of 3000, 6000 and 10000 for normal, super and mega
						 	// swings.
						 	diff = (body.position - rightSqueaker.transform.position).normalized;
						}
						else
						{
						 	diff = (body.position - leftSqueaker.transform.position).normalized;
						}
						
						if (megaSwing)
						{
							PlayScene.instance.mainCameraScript.shakeCamera(0.115f, 0.05f);
							iCollision.gameObject.rigidbody.AddForce(diff * megaSwingHitForce);
						}
						else if (superSwing)
						{
							iCollision.gameObject.rigidbody.AddForce(diff * superSwingHitForce);
							// Only the first hit of a super swing advances the streak.
							if (!alreadyHit)
							{
								consecutiveSuperHit++;
								alreadyHit = true;
								checkObjective();
							}
						}
						else
						{
							iCollision.gameObject.rigidbody.AddForce(diff * swingHitForce);
						}
						
                        hasCollided = true;
                    }
    	            else if (iCollision.gameObject.tag == GHConst.TAG_WALL || doWallExplosionOnOthers)
                	{
    	                explosionPrefab = GetExplosionPrefabOnWall();
                    	SoundManager.instance.PlaySound(collideWallSounds, iCollision.transform.position);
                	}
					else
					{
	                    explosionPrefab = GetExplosionPrefabOnWall();
		                SoundManager.instance.PlaySound(collideWallSounds, iCollision.transform.position);  
					}
                	
	                DoExplosion(explosionPrefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, squeaker.transform.position);
                	
	                // Remains use only the first prefab.
	                if (remainPrefabs.Length > 0)
	                {
						CreateRemains(iCollision.gameObject, iCollision.transform.position, remainPrefabs[0]);
	                }
					// Non-body contacts during a mega swing leave hasCollided false, so they do
					// not block the strike's body hit. Body hits set it above in every mode, which
					// gives one body hit per strike.
					if (!megaSwing)
					{
						hasCollided = true;
					}
	            }
			}
		}
	}
	
	/// <summary>
	/// Squashes the squeaker to 0.2 width, after which Unsqueak waits the same time and scales it
	/// back to 1. Both steps use the mega timing during a mega swing.
	/// </summary>
	protected virtual void Squeak(GameObject squeaker)
	{
		if (squeaker != null)
		{
			if (megaSwing)
			{
				GHTool.ScaleTo(squeaker, new Vector3(0.2f, 1, 1), megaSqueakTime);
			}
			else
			{
				GHTool.ScaleTo(squeaker, new Vector3(0.2f, 1, 1), squeakTime);
			}
			StartCoroutine("Unsqueak", squeaker);
		}
	}
	
	protected virtual IEnumerator Unsqueak(GameObject squeaker)
	{
		if (squeaker != null)
		{
			if (megaSwing)
			{
				yield return new WaitForSeconds(megaSqueakTime);

				GHTool.ScaleTo(squeaker, new Vector3(1, 1, 1), megaSqueakTime);
			}
			else
			{
				yield return new WaitForSeconds(squeakTime);

				GHTool.ScaleTo(squeaker, new Vector3(1, 1, 1), squeakTime);
			}
		}
	}
		
	protected virtual void checkObjective()
	{
		// Three super swings in a row with a hit add to the objective, reset the streak and start
		// the mega swing.
		if (consecutiveSuperHit >= 3)
		{
			ObjectiveModel.instance.AddToObjective(ObjectiveID.ObjTrivia25, 1);
			consecutiveSuperHit = 0;
			StartCoroutine(ActivateMegaSwing());
		}
		else
		{
			Debug.Log("hitcount:" + consecutiveSuperHit);
		}
	}
	
	protected virtual IEnumerator ActivateMegaSwing()
	{
		BossScript boss = PlayScene.instance.GetBoss();
		// The coroutine runs synchronously up to its first yield, so EndSuperSwing runs inside the
		// collision call that triggered it, while superSwing is still true.
		if (superSwing &&  boss != null)
		{
			EndSuperSwing();
			megaSwing = true;
			gameObject.transform.localScale = megaScale;
			Vector3 bossPosition =  boss.head.transform.position;
			
			float screenHeight = PlayScene.instance.mainCamera.orthographicSize;
		    // orthographicSize is half the view height, so this is half the width: size 5 and
		    // aspect 1.6 give 8, and with screenWidthOffset 0.5 the hammer waits at x = ±7.5.
		    float screenWidth = screenHeight * 
		        PlayScene.instance.mainCamera.aspect;
		
			SoundManager.instance.PlaySound(megaSwingSound, transform.position);
			// Set so that nothing counts while the hammer moves into place; it is cleared just
			// before each strike.
			hasCollided = true;
			for (int i = 0; i < 3; i++)
			{
				// Each strike after the first first waits megaSwingTime for the previous strike
				// tween. With megaSwingTime 1, the last strike starts at 5 s and the reset in
				// EndMegaSwing comes at 6.2 s.
				if (i > 0)
				{
					yield return new WaitForSeconds(megaSwingTime);
				}
				// The side is chosen again from the boss head's x at each strike: the hammer waits
				// at the opposite screen edge and strikes toward the head.
				if (bossPosition.x > 0)
				{
					megaSwingRight = true;
					GHTool.MoveTo(gameObject, new Vector3(-screenWidth + screenWidthOffset, 0, theTransform.position.z), megaSwingTime);
					GHTool.RotateTo(gameObject, Quaternion.identity.eulerAngles, megaSwingTime);
					yield return new WaitForSeconds(megaSwingTime);
					explosionCoolDownTimer = 0;
					hasCollided = false;		
					SoundManager.instance.PlaySound(megaSwingSound, transform.position);
					bossPosition = boss.head.transform.position;
					// Moves the hammer to the head position minus the right squeaker's local
					// position while rotating it clockwise by megaSwingAngle.
					Vector3 hitPosition = bossPosition - rightSqueaker.transform.localPosition;
					hitPosition.z = theTransform.position.z;
					GHTool.MoveTo(gameObject, hitPosition, megaSwingTime);
					GHTool.RotateBy(gameObject, new Vector3(0, 0, -megaSwingAngle), megaSwingTime);
				}
				else
				{
					megaSwingRight = false;
					GHTool.MoveTo(gameObject, new Vector3(screenWidth - screenWidthOffset, 0, theTransform.position.z), megaSwingTime);
					GHTool.RotateTo(gameObject, Quaternion.identity.eulerAngles, megaSwingTime);
					yield return new WaitForSeconds(megaSwingTime);
					explosionCoolDownTimer = 0;
					hasCollided = false;
					SoundManager.instance.PlaySound(megaSwingSound, transform.position);
					bossPosition = boss.head.transform.position;
					Vector3 hitPosition = bossPosition - leftSqueaker.transform.localPosition;
					hitPosition.z = theTransform.position.z;
					GHTool.MoveTo(gameObject, hitPosition, megaSwingTime);
					GHTool.RotateBy(gameObject, new Vector3(0, 0, megaSwingAngle), megaSwingTime);					
				}
			}
			StartCoroutine(EndMegaSwing());
		}
	}
	
	protected virtual IEnumerator EndMegaSwing()
	{
		// Waits 0.2 s past the last strike tween before restoring the scale and moving the hammer
		// off screen.
		yield return new WaitForSeconds(megaSwingTime + 0.2f);
		
		megaSwing = false;
		gameObject.transform.localScale = initialScale;
		gameObject.transform.position = GHConst.POS_OFF_SCREEN;
	}
}
