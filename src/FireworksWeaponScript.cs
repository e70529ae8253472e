/*
 * Projectile that swaps its explosion effects for randomly chosen firework prefabs. 0.4 seconds
 * after Start it moves to a layer that collides only with boss and wall. It destroys itself on its
 * first collision and reports each exploding prefab's name through an optional callback.
 */
using UnityEngine;

public class FireworksWeaponScript : WeaponScript {
	public delegate void FireworksExploded(string name);
	
	public GameObject[] fireworksPrefab;
	public int upgradedPrefabGate;
	
	public FireworksExploded fireworksExploded;
	
	/// <summary>
	/// Layer index used after the startup delay.
	/// </summary>
	private static int LAYER_ONLYCOLLIDEBOSSWALL = 20;
	
	protected override void Start() {
		base.Start();
		Invoke("SetCollideWall", 0.4f);
	}
	
	public override void InitWeaponScript(Vector3 iWeaponPosition, int iWeaponLevel) {
		// Slot 0 draws only from the first upgradedPrefabGate prefabs, or from all of them if
		// fewer exist. Slot 1 draws from the whole array. For example, with 6 prefabs and a gate
		// of 3, slot 0 gets index 0–2 and slot 1 gets index 0–5.
		base.InitWeaponScript(iWeaponPosition, iWeaponLevel);
		
		// replace explosions with firework
		explosionPSOnBossPrefab[0] = fireworksPrefab[Random.Range(0, Mathf.Min(fireworksPrefab.Length, upgradedPrefabGate))];
		explosionPSOnBossPrefab[1] = fireworksPrefab[Random.Range(0, fireworksPrefab.Length)];
		
		// hitting wall
		explosionPSOnWallPrefab[0] = fireworksPrefab[Random.Range(0, Mathf.Min(fireworksPrefab.Length, upgradedPrefabGate))];
		// Same gated and ungated split for wall hits.
		explosionPSOnWallPrefab[1] = fireworksPrefab[Random.Range(0, fireworksPrefab.Length)];
		
		if(explosionPSOnBossPrefab[0] == null) {
			Debug.Log("null");
		}
	}
	
	protected override void OnCollisionEnter(Collision iCollision) {
		base.OnCollisionEnter(iCollision);
		// Destroyed only after the base class has handled the collision.
		DestroyWeapon();
	}
	
	// for performance reduce amount checking
	// only detect collision on boss/wall
	private void SetCollideWall() {
		gameObject.layer = LAYER_ONLYCOLLIDEBOSSWALL;
	}
	
	protected override void DoExplosion(GameObject iExplosionPrefab, float iForce, float iTorque, float iRadius, float iUpwardMult, Vector3 iPosition) {
		
		// Listeners are told the prefab name before the base class spawns the explosion.
		if(fireworksExploded != null) {
			fireworksExploded(iExplosionPrefab.name);
		}
		
		base.DoExplosion(iExplosionPrefab, iForce, iTorque, iRadius, iUpwardMult, iPosition);
	}
}
