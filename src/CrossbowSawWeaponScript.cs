/*
 * Drives a buzzsaw that bounces around the arena, hitting the boss and reflecting off walls, until
 * it runs out of bounces or gets stuck drilling into the boss head. Update turns the blade along
 * its velocity and keeps its speed at least minVel. OnTriggerEnter picks one of three outcomes by
 * what was hit. Drilling removes the saw's physics, parents it to the head and hands control to
 * the Drill coroutine, which deals repeated damage and then destroys the weapon. The drilling flag
 * stops Update from touching the Rigidbody once it is removed.
 */
using UnityEngine;
using System.Collections;

public class CrossbowSawWeaponScript : WeaponScript
{
	public AudioClip bounceSound;
	public float minVel = 5.0f;
	public GameObject bouncePS;
	public int totalBounces = 10;
	//Some variables to track velocity of saw blade
	protected int bounces = 0;
	protected Vector3 oldPos;
	protected Rigidbody thePhysics;
    
	#region saw on boss vars
	public GameObject[] drillPSPrefab;
	public GameObject[] drillPSPrefabRR;
    public AudioClip[] drillSound;
    public bool beingHeld = true;
	protected bool drilling = false;
	public float hitCoolDownTime = 1f;
	public float bossHitForce = 100f;
	
	public float[] drillChance = new float[2]{0.1f, 0.25f};
	public float[] drillChanceRR = new float[2]{0.1f, 0.25f};
	public int drillCount = 2;
	
	public float bossHeadRadius = 0.32f;
	public float drillTime = 0.5f;
    public float timeBetweenDrills = 0.5f;
	#endregion

    protected override void Start()
    {
        base.Start();
		thePhysics = this.rigidbody;
		
		if(GameModel.IsRatedR()){
			// The rated-R setting swaps in the alternative drill chances and particle prefabs for
			// every level.
			drillChance = drillChanceRR;
			drillPSPrefab = drillPSPrefabRR;
		}
    }
	
    protected override void Update()
    {
        base.Update();
		
		// While drilling, the saw has no Rigidbody and moves with the boss head, so the physics
		// steps below must not run.
		if(drilling){
			return;
		}
		
		//Rotate the bullet in the direction of a tangent of the path it's currently taking
		thePhysics.rotation = Quaternion.FromToRotation(
																   new Vector3(0,1,0), 
																   new Vector3(
																   			thePhysics.velocity.x,
																			thePhysics.velocity.y,
																			0
																   		)//fix it to 2D
																);
		
		//Adjust the velocity magnitude
		if(thePhysics.velocity.magnitude < minVel)
		{
			// Keeps the direction but raises the speed to minVel. For example, a velocity of (3,
			// 0, 0) with a minVel of 5 becomes (5, 0, 0).
			Vector3 newVel = thePhysics.velocity;
			newVel.Normalize();
			newVel *= minVel;
			thePhysics.velocity = newVel;
		}
		
		oldPos = theTransform.position;
    }
	
    public void OnTriggerEnter(Collider iCollider)
    {
        GameObject explosionPrefab = null;
		// A bounce effect spawns on every trigger contact, whatever was hit.
		PlayScene.instance.InstantiateManagedGO(bouncePS, theTransform.position, Quaternion.identity);
		
		// Drilling needs an object named exactly "head", a roll under the level's drill chance,
		// and at least 5 bounces. If the roll fails, the same contact can still be handled as a
		// body-part hit below.
		if(iCollider.gameObject.name == "head" && Random.value < drillChance[weaponLevelInInt] && bounces >= 5){
			Transform headTransform = iCollider.gameObject.transform;
			
			//we want the blade to stay at the edge of the head
			Vector3 loc = headTransform.position + (theTransform.position - headTransform.position).normalized * bossHeadRadius;
			loc.z = -0.48f;
			theTransform.position = loc;
			theTransform.parent = iCollider.gameObject.transform;
			drilling = true;
			// Allows 7 s before removal, which covers the default drill sequence of 0.5 + 2 × (0.5
			// + 0.5) = 2.5 s.
			ResetDestroyTimer(5f + 2.0f);
			
			//stop moving
			Destroy(this.rigidbody);
			SphereCollider col = gameObject.GetComponent<SphereCollider>();
			if (col != null)
            {
                Destroy(col);
            }
			
			StartCoroutine(Drill(iCollider));
		}else if ((iCollider.gameObject.tag == GHConst.TAG_BODY_PART) && !hasCollided)
        {
            explosionPrefab = GetExplosionPrefabOnBoss();
			
            SoundManager.instance.PlaySound(collideBossSounds, iCollider.transform.position);
            SendBossDamage(iCollider);
            DoExplosion(explosionPrefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, theTransform.position);

            hasCollided = true;
            StartCoroutine(HitCoolDown());
			
			Vector3 newVelocity = rigidbody.velocity;
			
			//push boss head away
			iCollider.gameObject.rigidbody.AddForce(newVelocity.normalized * bossHitForce, ForceMode.Impulse);
			
			//bounce straight back
			newVelocity.x *= -1.0f;
			newVelocity.y *= -1.0f;
			
			gameObject.rigidbody.velocity = newVelocity;
			
			bounces++;
        }
		else if (iCollider.gameObject.tag == GHConst.TAG_WALL){ 

            // With a totalBounces of 10, the saw explodes on the first wall it reaches once the
            // count is 10 or more.
            if (bounces >= totalBounces)
            {
                explosionPrefab = GetExplosionPrefabOnWall();
    			DoExplosion(explosionPrefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, theTransform.position);
                DestroyWeapon();
            }
            else
            {
                Vector3 newVelocity = rigidbody.velocity;
                // Which axis is mirrored depends on the wall object's name. A wall with any other
                // name leaves the velocity unchanged.
                if (iCollider.collider.name == "LeftWall" || iCollider.collider.name == "RightWall")
                {
                    newVelocity.x *= -1.0f;
                }
                else if (iCollider.collider.name == "Ceiling" || iCollider.collider.name == "Floor")
                {
                    newVelocity.y *= -1.0f;
                }
                gameObject.rigidbody.velocity = newVelocity;
                SoundManager.instance.PlaySound(collideWallSounds, theTransform.position, 0.55f);
            }
			bounces++;
        }
    }

    protected virtual IEnumerator HitCoolDown()
    {
        yield return new WaitForSeconds(hitCoolDownTime);
        hasCollided = false;
    }
    
    protected virtual IEnumerator Drill(Collider iCollider)
    {
        //initial drilling
		Transform bossHeadT = iCollider.gameObject.transform;
		PlayScene.instance.InstantiateManagedGO(drillPSPrefab[weaponLevelInInt],theTransform.position, bossHeadT.rotation);
		
		//we want the blade to move deeper into the head
		float drillAmount = (bossHeadRadius - 0.1f)/2f;
		float localPosMag = theTransform.localPosition.magnitude;
		Vector3 newLocalPos = theTransform.localPosition.normalized * (localPosMag - drillAmount);
		// Keeps the blade's depth fixed while it slides inward.
		newLocalPos.z = theTransform.localPosition.z;
		GHTool.MoveTo(gameObject, newLocalPos, drillTime*drillCount);
		
		if(drillSound != null){
            SoundManager.instance.PlaySound(drillSound, theTransform.position);
		}
		yield return new WaitForSeconds(drillTime);
		
		for(int i= 0; i < drillCount;i++){
			PlayScene.instance.InstantiateManagedGO(drillPSPrefab[weaponLevelInInt],theTransform.position, bossHeadT.rotation);
			if(drillSound != null){
				SoundManager.instance.PlaySound(drillSound, theTransform.position);
			}
			yield return new WaitForSeconds(drillTime);
			// Damage lands after each drill burst's wait, so the default two bursts deal two hits
			// in addition to the earlier contacts.
			SendBossDamage(iCollider);
			yield return new WaitForSeconds(timeBetweenDrills);
		}
		
		DestroyWeapon();
    }
}
