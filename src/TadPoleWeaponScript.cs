/*
 * Flies one curving tadpole projectile after the manager launches it. InitWeaponScript mirrors the
 * sprite when it spawns right of the boss head and starts an endless two-frame wiggle. The manager
 * then calls setPunchType and setAdjustmentDirection, and FixedUpdate uses their values to push
 * arcing shots sideways toward the target line while facing them along their velocity. The first
 * trigger contact with a body part damages that part and explodes.
 */
using UnityEngine;
using System.Collections;

public class TadPoleWeaponScript : WeaponScript 
{
	public enum PunchType {Up, Straight, Down}
	protected PunchType punchType = PunchType.Straight;
	
	public float adjustmentForce = 750;

	protected Vector3 adjustmentDirection = Vector3.zero;
	private bool invert=false;
	public string image1Name;
	public string image2Name;
	private bool isShowingImage1 = true;
	public GameObject whiteImage;


	/// <summary>
	/// Straight shots get no correction. Up and Down get adjustmentForce*deltaTime per step (750 *
	/// 0.02 = 15) times adjustmentDirection, whose length equals the aim vector's x-y length, so
	/// farther targets pull harder.
	/// </summary>
	protected virtual void FixedUpdate()
	{
		if (punchType != PunchType.Straight) {
			float adjustmentForceThisFrame = adjustmentForce * Time.deltaTime;
			gameObject.rigidbody.AddForce (adjustmentDirection * adjustmentForceThisFrame, ForceMode.Acceleration);
		
			// LookRotation needs a non-zero direction, so facing updates only while moving.
			if (gameObject.rigidbody.velocity != Vector3.zero) {
				Quaternion rot = Quaternion.LookRotation (gameObject.rigidbody.velocity, new Vector3 (0, 0, -1));
				rot.x = 0;
				rot.y = 0;
				gameObject.transform.rotation = rot;
			}

		}
	}

	public override void InitWeaponScript(Vector3 iWeaponPosition, int iWeaponLevel)
	{
		base.InitWeaponScript (iWeaponPosition, iWeaponLevel);
		// invert records the mirroring for setPunchType's explosion and sprite choices.
		if(iWeaponPosition.x > PlayScene.instance.GetBoss().head.transform.position.x)
		{
			Vector3 scale = transform.localScale;
			scale.x *= -1;
			transform.localScale = scale;
			invert = true;
		}
		
		StartCoroutine(Wiggle());
		
	}

	public void setPunchType(PunchType punch){
		punchType = punch;

		tk2dSprite sprite = GetComponentInChildren<tk2dSprite>();
		bool swapSprite = false;

		//if the punch goes upward, flip the explosion
		if (punch == PunchType.Up) {
			// When not inverted, the two negations cancel and the multiplier stays unchanged; when
			// inverted, it is negated once.
			explosionUpwardMult *= -1;
			if (!invert) {
				swapSprite = true;
				explosionUpwardMult *= -1;
			}

			//if the punch goes straight, throw it random direction
		} else if (punch == PunchType.Straight) {
			explosionUpwardMult = 0;
			if (Random.value < 0.5)
				swapSprite = true;
		} else {
			//if the punch goes downward, swap sprite if it was flipped and flip explosion
			if (invert) {
				// Down negates only for an inverted sprite, so an inverted shot negates for both
				// Up and Down.
				swapSprite = true;
				explosionUpwardMult *= -1;
			}
		}
	}
	
	public void setAdjustmentDirection(Vector3 targetVector, Vector3 launchVector){
		
        // Swap the x and y values of the target vector
        adjustmentDirection.x = targetVector.y * -1f;
        adjustmentDirection.y = targetVector.x;
		
		// determine if the "direction to adjust" should be to the left or 
		// right of the target vector
		if ((targetVector.x * launchVector.y) > (targetVector.y * launchVector.x)){
			adjustmentDirection *= -1;
		}
    }	
	
	protected void OnTriggerEnter(Collider iCollider)
	{
		if (iCollider.gameObject.tag == GHConst.TAG_BODY_PART)			
		{
			// Disabling first stops later overlaps from damaging the boss again.
			collider.enabled = false;
			
			SoundManager.instance.PlaySound(collideBossSounds, theTransform.position);	
			SendBossDamage(iCollider.gameObject.GetComponent<BodyPart>());
			DoExplosion(GetExplosionPrefabOnBoss(), explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, theTransform.position);
		}
	}

	protected IEnumerator Wiggle()
	{
		while (true) {
			// Every 0.1 s both the projectile and whiteImage, when set, switch to the same frame,
			// so they stay in step.
			yield return new WaitForSeconds(.1f);

			if (isShowingImage1) {
				GHTool.ChangeSprite (gameObject, image2Name);

				if (whiteImage)
					GHTool.ChangeSprite (whiteImage, image2Name);

				isShowingImage1 = false;

			} else {
				GHTool.ChangeSprite (gameObject, image1Name);

				if (whiteImage)
					GHTool.ChangeSprite (whiteImage, image1Name);

				isShowingImage1 = true;
			}
		}
	}
}
