/*
 * Drives a thrown glove whose flight can curve. A launcher sets the punch type and a sideways
 * steering direction, and for Up and Down punches FixedUpdate pushes the body along that direction
 * on every physics step and turns it to face its velocity. InitWeaponScript mirrors the glove when
 * it spawns right of the boss head and stores this in invert. setPunchType reads invert, so
 * InitWeaponScript has to run first for the mirrored case to affect the sprite and the sign of
 * explosionUpwardMult.
 */
using UnityEngine;

public class SpikyGloveWeaponScript : WeaponScript
{
	public enum PunchType
	{
		Up,
		Straight,
		Down
	}
	
	protected PunchType punchType = PunchType.Straight;
	public float adjustmentForce = 750;	
	protected Vector3 adjustmentDirection = Vector3.zero;
	
	private bool invert;
	
	protected virtual void FixedUpdate()
	{
		// Straight punches get no steering or rotation and keep their launch path.
		if (punchType != PunchType.Straight)
		{
			float incForce = adjustmentForce * Time.deltaTime;
	        gameObject.rigidbody.AddForce(adjustmentDirection * incForce, ForceMode.Acceleration);
			
			if (gameObject.rigidbody.velocity != Vector3.zero)
			{
				Quaternion lookRotation = Quaternion.LookRotation(gameObject.rigidbody.velocity, new Vector3(0, 0, -1));
				lookRotation.x = 0;
				lookRotation.y = 0;
				gameObject.transform.rotation = lookRotation;
			}
		}
	}
	
	public override void InitWeaponScript(Vector3 iWeaponPosition, int iWeaponLevel)
    {
        base.InitWeaponScript(iWeaponPosition, iWeaponLevel);
		
		if (iWeaponPosition.x > PlayScene.instance.GetBoss().head.transform.position.x)
		{
			Vector3 targetScale = transform.localScale;
			targetScale.x *= -1;
			transform.localScale = targetScale;
			invert = true;
		}
    }
	
	public void setPunchType(PunchType punch)
	{
		this.punchType = punch;
		
		tk2dSprite mainSprite = GetComponentInChildren<tk2dSprite>();
		bool enableAltSprite = false;
		
		// Net effect on explosionUpwardMult: Up from the right side negates it, while Up from the
		// left keeps it and shows the alt sprite. Down negates it and shows the alt sprite only
		// from the right. Straight zeroes it.
		if (punch == PunchType.Up)
		{
			explosionUpwardMult *= -1;
			
			if (!invert)
			{
				enableAltSprite = true;
				explosionUpwardMult *= -1;
			}
		}
		else if (punch == PunchType.Straight)
		{
			explosionUpwardMult = 0;
			
			if (Random.value < 0.5f)
			{
				enableAltSprite = true;
			}
		}
		else
		{
			if (invert)
			{
				enableAltSprite = true;
				explosionUpwardMult *= -1;
			}
		}
		
		if (enableAltSprite && weaponID == WeaponID.SpikyGlove)
		{
			tk2dSprite[] sprites = GetComponentsInChildren<tk2dSprite>();
			// The alternate art goes on the first child sprite, the gradient on the second, and
			// the current skin is applied again.
			sprites[0].SetSprite("SpikyGlove2");
			
			//customization
			if (isCustomizable){
				sprites[1].SetSprite("SpikyGlove2_gradient");
				weaponCustomizationSprites[0].SetSkin(currentSkin);
			}
		}
	}
	
	public void setAdjustmentDirection(Vector3 targetVector, Vector3 launchVector)
	{
		// Rotates the target direction 90° counterclockwise, then flips it when the launch lies
		// counterclockwise of the target (positive 2D cross product). For example, target (1,0)
		// and launch (0,1) give (0,-1).
		adjustmentDirection.x = -targetVector.y;
		adjustmentDirection.y = targetVector.x;
		
		if (targetVector.x * launchVector.y > targetVector.y * launchVector.x)
			adjustmentDirection *= -1;
	}
	
    protected void OnTriggerEnter(Collider iCollider)
    {
        if (iCollider.gameObject.tag == GHConst.TAG_BODY_PART)
        {
            collider.enabled = false;
            SoundManager.instance.PlaySound(collideBossSounds, theTransform.position);

            SendBossDamage(iCollider.gameObject.GetComponent<BodyPart>());
            DoExplosion(GetExplosionPrefabOnBoss(), explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, theTransform.position);
        }
    }
}
