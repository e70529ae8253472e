/*
 * A rocket that explodes on any collision, and also whenever DoExplosion is called. The explosion
 * is centred on the rocket itself. It spawns the effect for the current weapon level, damages or
 * severs boss body parts within the radius, pushes rigidbodies and may set off other objects. It
 * then shakes the camera, releases the smoke trail and destroys the weapon.
 */
using UnityEngine;

public class RocketWeaponScript : ArrowWeaponScript {
	
	public GameObject smokeRemainPS;
	public GameObject[] explosionPrefab = new GameObject[2];
	public float[] chanceToSeverLimbsOnHit = new float[2];
	
    protected override void OnCollisionEnter(Collision iCollision)
    {	
		DoExplosionWithDamage(explosionRadius, explosionForce, explosionUpwardMult, gameObject.transform.position); 
    }
	
	public override void DoExplosion(Vector3 iPosition){ 
		DoExplosionWithDamage(explosionRadius, explosionForce, explosionUpwardMult, gameObject.transform.position); 
	}

    public virtual void DoExplosionWithDamage(float iRadius, float iPower, float iUpwardMult, Vector3 iPosition)
    {	
		Vector3 positionVector3 = iPosition;
		if(explosionPSInFrontOfBoss)
		{
			// Only the effect's spawn point moves in front of the boss; the overlap test still
			// uses iPosition.
			positionVector3.z = -.54f;
		}
		// weaponLevelInInt must be a valid index into both explosionPrefab and
		// chanceToSeverLimbsOnHit. If the prefab is null, there is no sound and no damage, but the
		// shake, the smoke release and the destruction still happen.
		if(explosionPrefab[weaponLevelInInt] != null)
		{
			GameObject prefab = (GameObject)Instantiate(explosionPrefab[weaponLevelInInt], positionVector3, Quaternion.identity);	
			if(explosionSounds.Length > 0)
			{
				SoundManager.instance.PlaySound(explosionSounds, transform.position);
			}
			// no damage radius weapon
			if(explosionForce > 1f){
				Collider[] colliders = Physics.OverlapSphere(iPosition, iRadius);
				foreach(Collider nearby in colliders)
				{
					if(!nearby)continue;
					
					BodyPart bodyPart = nearby.gameObject.GetComponent<BodyPart>();
					if(bodyPart != null)
					{
						// Only the Body part takes damage. Other parts, in rated-R mode, are
						// severed with the chance for this level, so a chance of 0.3 severs about
						// three hits in ten.
						if(bodyPart.bodyPartType == BodyPartType.Body){
							SendBossDamage(bodyPart);
						}
						else if(GameModel.IsRatedR()){
							if(Random.value < chanceToSeverLimbsOnHit[weaponLevelInInt])
							{
								PlayScene.instance.GetBoss().SeverBossLimb(bodyPart.gameObject);
							}
						}
					}
					
					if(nearby.rigidbody)
					{
						nearby.rigidbody.AddExplosionForce(iPower, iPosition, iRadius, iUpwardMult);
					}
					if(canDetonateOtherObject){
						DetonateObject(nearby.gameObject);
					}
				}
			}
		}
		PlayScene.instance.mainCamera.GetComponent<CameraScript>().shakeCamera(.115f, .007f);
		if(smokeRemainPS != null)
		{
			// Unparenting keeps the trail alive when the rocket object is destroyed. Emission
			// stops, and the trail gets a destroyThisTimed with destroyTime 2.
			smokeRemainPS.transform.parent = null;
			smokeRemainPS.particleSystem.enableEmission = false;
			smokeRemainPS.AddComponent<destroyThisTimed>().destroyTime = 2f;
		}
		DestroyWeapon ();
    }
}
