using UnityEngine;

/// <summary>
/// A nail: a bullet (GunWeaponScript's hit) that stays stuck where it first hits, in a boss part
/// (moving with it) or in a wall.
/// </summary>
public class NailGunWeaponScript : GunWeaponScript
{
	protected bool hasStuck = false;
	
	protected override void OnCollisionEnter(Collision iCollision)
	{
		bool isFirstHit = !hasCollided;
		
		base.OnCollisionEnter(iCollision);
		
		if (hasStuck || !isFirstHit || destroyOnCollision)
			return;
		
		if (iCollision.gameObject.tag == GHConst.TAG_BODY_PART)
		{
			BodyPart bodyPart = iCollision.gameObject.GetComponent<BodyPart>();
			BossScript boss = bodyPart != null && bodyPart.bossScript != null ? bodyPart.bossScript : PlayScene.instance.GetCurrentBoss();
			
			if (boss != null)
			{
				hasStuck = true;
				boss.AttachToBoss(gameObject, iCollision.gameObject);
			}
		}
		else if (iCollision.gameObject.tag == GHConst.TAG_WALL)
		{
			hasStuck = true;
			Destroy(rigidbody);
			theTransform.parent = iCollision.transform;
		}
	}
}
