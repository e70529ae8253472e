/*
 * Arrow-style dart that electrifies the boss for electrifiedTime once it has stuck in it, and
 * plays destroySound only when a stuck dart is destroyed.
 */
using UnityEngine;

public class TaserGunWeaponScript : ArrowWeaponScript
{
	public AudioClip destroySound;
	public float electrifiedTime = 1;

	protected override void OnCollisionEnter(Collision iCollision)
	{
		base.OnCollisionEnter(iCollision);

		if (hasStabbedBoss)
		{
			boss.PlayElectrifiedAction(electrifiedTime);
		}
	}

	public override void DestroyWeapon()
	{
		if (hasStabbedBoss)
		{
			SoundManager.instance.PlaySound(destroySound);
		}

		base.DestroyWeapon();
	}
}
