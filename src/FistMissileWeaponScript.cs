/*
 * Missile that hovers for hoverDuration seconds. While hovering, its velocity flips between up and
 * down every hoveringMovementFrequency seconds and it turns smoothly toward the boss body. When
 * the hover ends, FixedUpdate hands over to the ArrowWeaponScript flight. The hover end also stops
 * the bobbing and plays a sound. Depending on the weapon level, it may swap to a finger sprite.
 * Body-part collisions call an optional delegate before the base class handles the hit.
 */
using UnityEngine;

public class FistMissileWeaponScript : ArrowWeaponScript {
	public delegate void MissileHitDelegate();
	
	private Vector3 hoveringVelocityUp;
	private Vector3 hoveringVelocityDown;
	
	/// <summary>
	/// While true, FixedUpdate skips the base arrow movement.
	/// </summary>
	private bool isHovering = true;
	
	public float hoverDuration = 1.35f;
	public float hoveringMovementFrequency = 0.35f;
	public float hoveringVelocity = 0.2f;
	
	private bool hoveringUp = true;
	
	/// <summary>
	/// Indexed by weaponLevelInInt. The defaults give level 0 no chance and level 1 a 30% chance.
	/// </summary>
	public float[] fingerChance = new float[] {0, 0.3f};
	public AudioClip endHoveringSound;
	
	public string fingerImage = "FistMissileFinger";
	
	public MissileHitDelegate missileHitDelegate;
	
	protected override void Start() {
		base.Start();
		Invoke("EndHovering", hoverDuration);
		
		hoveringVelocityUp = Vector3.up * hoveringVelocity;
		hoveringVelocityDown = Vector3.down * hoveringVelocity;
		// A zero delay toggles right away, so with hoveringUp starting true the first bob goes
		// downward.
		InvokeRepeating("ChangeHoveringDirection", 0f, hoveringMovementFrequency);
		
		if(boss == null) {
			boss = PlayScene.instance.GetBoss();
		}
		
		// Faces the boss at once on spawn; FixedUpdate then keeps tracking it smoothly.
		Quaternion lookRotation = Quaternion.LookRotation(boss.body.transform.position - gameObject.transform.position, new Vector3(0, 0, -1));
		// Clearing x and y leaves only z and w, which describes a turn about the z axis.
		lookRotation.x = 0;
		lookRotation.y = 0;
		gameObject.transform.rotation = lookRotation;
	}
	
	protected override void FixedUpdate() {
		if(isHovering) {
			if(boss == null) {
				boss = PlayScene.instance.GetBoss();
			}
			
			Quaternion lookRotation = Quaternion.LookRotation(boss.body.transform.position - gameObject.transform.position, new Vector3(0, 0, -1));
			lookRotation.x = 0;
			lookRotation.y = 0;
			// Each physics step moves a fraction, Time.deltaTime × homingRotateSpeed, toward the
			// target rotation.
			gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, lookRotation, Time.deltaTime * homingRotateSpeed);
		}
		else {
			base.FixedUpdate();
		}
	}
	
	public override void InitWeaponScript(Vector3 iWeaponPosition, int iWeaponLevel) {
		base.InitWeaponScript(iWeaponPosition, iWeaponLevel);
		
		Vector3 tempPos = theTransform.position;
		// Gives each missile a slightly different, more negative depth.
		tempPos.z += Random.Range(-0.00001f, -0.001f);
		theTransform.position = tempPos;
		
		if(boss == null) {
			boss = PlayScene.instance.GetBoss();
		}
		
		// The sprite is mirrored when the missile spawns left of the boss head.
		if(theTransform.position.x < boss.head.transform.position.x) {
			gameObject.GetComponent<tk2dSprite>().FlipX = true;
		}
	}
	
	protected override void OnCollisionEnter(Collision iCollision) {
		
		if(iCollision.gameObject.tag == GHConst.TAG_BODY_PART) {
			if(missileHitDelegate != null) {
				missileHitDelegate();
			}
		}

		base.OnCollisionEnter(iCollision);
	}
	
	protected void EndHovering() {
		isHovering = false;
		CancelInvoke("ChangeHoveringDirection");
		// Clears the hover bob velocity before the arrow flight takes over.
		gameObject.rigidbody.velocity = Vector3.zero;
		
		SoundManager.instance.PlaySound(endHoveringSound, transform.position);
		
		// Random.value lies in 0–1, so a chance of 0 never passes the strict less-than test.
		if(Random.value < fingerChance[weaponLevelInInt]) {
			tk2dSprite[] sprites = gameObject.GetComponentsInChildren<tk2dSprite>();
			sprites[0].SetSprite(fingerImage);
			
			if(isCustomizable) {
				// The second child sprite takes the gradient variant, and the current skin is
				// reapplied to the customization sprites.
				sprites[1].SetSprite(fingerImage + "_gradient");
				foreach(WeaponCustomizationSprite customizationSprite  in weaponCustomizationSprites)
				{
					customizationSprite.SetSkin(currentSkin);
				}
			}
		}
	}
	
	private void ChangeHoveringDirection() {
		hoveringUp = !hoveringUp;
		
		if(hoveringUp) {
			gameObject.rigidbody.velocity = hoveringVelocityUp;
		}
		else {
			gameObject.rigidbody.velocity = hoveringVelocityDown;
		}
	}
}
