/*
 * A projectile that explodes with area damage on any collision. It also explodes when its trigger
 * touches an attack drone, which destroys that drone's weapon and then invokes
 * destroyDroneDelegate if a listener is set.
 */
using UnityEngine;

public class RPGWeaponScript : GrenadeWeaponScript {
    public DestroyDroneDelegate destroyDroneDelegate;
    public delegate void DestroyDroneDelegate();
    /// <summary>
    /// Plays only the creation sound and does not call the base Start.
    /// </summary>
    protected override void Start () {
        SoundManager.instance.PlaySound (creationSounds, transform.position);	
    }
    
    protected override void OnCollisionEnter(Collision iCollision){
		DoExplosionWithDamage(explosionRadius, explosionForce, explosionUpwardMult, transform.position); 
    }
    
    protected void OnTriggerEnter(Collider iCollider) {
        AttackDroneWeaponScript droneScript = iCollider.gameObject.GetComponent<AttackDroneWeaponScript>();
        if (droneScript != null) {
            DoExplosionWithDamage (explosionRadius, explosionForce, explosionUpwardMult, transform.position);
            droneScript.DestroyWeapon ();
            // The null check lets the rocket hit drones when no listener was assigned.
            if (destroyDroneDelegate != null) {
                destroyDroneDelegate();   
            }
        }
    }
}
