/*
 * Aims a held sausage weapon away from the boss body and mirrors it by the angle that results.
 * Once per activation it picks one of five animations at random and plays a creation sound, and
 * every trigger contact also plays a sausage sound.
 */
using UnityEngine;

public class SausageWeaponScript : HeldLWFWeaponScript
{
	public AudioClip[] sausageSound;

	protected override void OnTriggerEnter(Collider collider)
	{
		base.OnTriggerEnter(collider);
		SoundManager.instance.PlaySound(sausageSound);
	}

	public override void StartWeapon()
	{
		isStoppingAnimation = false;

		//do origin get correctly
		if(boss == null)
		{
			boss = PlayScene.instance.GetBoss();
		}
		if(boss != null)
		{
			Vector3 tempBossToWeapon = theTransform.position - boss.body.transform.position;
			// LookRotation with forward as the up vector turns the weapon along the boss-to-weapon
			// line, and zeroing x and y leaves only the turn in the screen plane.
			Quaternion rotation = Quaternion.LookRotation(tempBossToWeapon, Vector3.forward);
			rotation.x = 0;
			rotation.y = 0;
			theTransform.rotation = rotation;

			if(rotation.eulerAngles.z > 180)
			{
				theTransform.localScale = Vector3.one;
			}
			else
			{
				theTransform.localScale = new Vector3(-1,1,1);
			}
		}

		if(!isWeaponActive)
		{
			isWeaponActive = true;

			WeaponLWFSprite.Animations tempAnim;
			// Each band is 0.2 wide, so every animation has a one-in-five chance, and only Anim1
			// puts the weapon behind the boss.
			float tempRandom = Random.value;
			if(tempRandom < 0.2f)
			{
				tempAnim = WeaponLWFSprite.Animations.Anim1;

				weaponInFrontOfBoss = false;
			}
			else if(tempRandom < 0.4f)
			{
				tempAnim = WeaponLWFSprite.Animations.Anim2;

				weaponInFrontOfBoss = true;
			}
			else if(tempRandom < 0.6f)
			{
				tempAnim = WeaponLWFSprite.Animations.Anim3;

				weaponInFrontOfBoss = true;
			}
			else if(tempRandom < 0.8f)
			{
				tempAnim = WeaponLWFSprite.Animations.Anim4;

				weaponInFrontOfBoss = true;
			}
			else
			{
				tempAnim = WeaponLWFSprite.Animations.Anim5;

				weaponInFrontOfBoss = true;
			}

			if(lwfScript != null)
			{
				lwfScript.PlayAnimation(tempAnim , lwfScript.looped);
			}

			SoundManager.instance.PlaySound(creationSounds , gameObject);
		}
	}
}
