/*
 * Handles a pick axe hitting a boss body part hard enough: it pops two cube fragments while the
 * boss lives, then deals melee damage, plays a sound and spawns the per-level explosion effect.
 * hasCollidedBoss, set on each counted hit, blocks further hits while it stays true.
 */
using UnityEngine;

public class BitPickAxeWeaponScript : HandAxeWeaponScript {

    public GameObject CubeRemains;
	public GameObject EjectParticle;
    protected float blockShellPopForce = 100.0f;
    protected float flipScale = 1.0f;

    protected override void OnCollisionEnter(Collision collision) {
		if(!hasCollidedBoss)
		{
			// Both the axe's own speed and the speed relative to what it hit must reach
			// hitBossVelocitySquare; comparing squared speeds avoids a square root.
			if(gameObject.rigidbody.velocity.sqrMagnitude >= hitBossVelocitySquare) {
				float relativeVelocitySquare = collision.relativeVelocity.sqrMagnitude;
				if(relativeVelocitySquare >= hitBossVelocitySquare && collision.gameObject.tag == GHConst.TAG_BODY_PART) {

                    if(PlayScene.instance.GetBoss().IsBossDead() == false)
                    { PopBlock(EjectParticle.transform.position);
                    }
					hasCollidedBoss = true;
					// Stopping by name before starting restarts the timer instead of running two
					// copies.
					StopCoroutine("RunHitCoolDownTimer");
					StartCoroutine("RunHitCoolDownTimer");

					bool doExplode = true;
					foreach(ContactPoint contact in collision.contacts) {
						// Any contact on a collider named NoCut cancels damage, sound and
						// explosion, although the fragments may already have popped.
						if(contact.thisCollider.name == "NoCut") {
							doExplode = false;
						}
					}

					if(doExplode) {
                        SendBossMeleeDamage(collision, dragScript.isBeingDragged);

						if(collideBossSounds != null)
						{
							SoundManager.instance.PlaySound(collideBossSounds, transform.position);
						}
						
						DoExplosion(explosionPSOnBossPrefab[weaponLevelInInt], explosionForce, explosionTorque, 
							explosionRadius, explosionUpwardMult, collision.transform.position);

						hitCount++;

						// hitCount cycles 0, 1, 2 and back to 0.
						if(hitCount == 3){
							hitCount = 0;
						}
					}
				}
			}
		}
    }
	
	
	
	public void PopBlock(Vector3 launcherPosition ){
        if (!GameModel.instance.CanDoBlood())
            return;

        float weaponAngle = theTransform.rotation.eulerAngles.z;
		float weaponAngleRadian = weaponAngle / 180 *Mathf.PI;

        // Fragments fly opposite the axe's facing, with some jitter: at angle 0 with flipScale 1
        // the direction is about (-1, 0), and each part is off by up to 0.2.
        float xDirection = Mathf.Cos(weaponAngleRadian) * -flipScale +  Random.Range(-0.2f, 0.2f);
		float yDirection = Mathf.Sin(weaponAngleRadian) * -flipScale +  Random.Range(-0.2f, 0.2f);

        Vector3 directionVector = new Vector3(xDirection, yDirection, 0);

        Vector3 basePosition = launcherPosition;
        basePosition.z = -0.541f;

        GameObject block;
        // Two fragments, i = -2 and -1, get different pushes along their own y axis, so they
        // separate.
        for (int i = -2; i <= -1; i++)
        {
            block = WeaponManagerHandler.InstantiateWeapon(CubeRemains, false);
            block.transform.position = basePosition;
            block.transform.Rotate(0, 0, weaponAngle);
            block.rigidbody.AddForce(directionVector * blockShellPopForce * block.rigidbody.mass);
            block.transform.parent = theTransform;
            block.rigidbody.AddRelativeForce(new Vector3(0, i, 0) * Mathf.Abs(blockShellPopForce));
            block.transform.parent = null;
            
        }
    }
}
