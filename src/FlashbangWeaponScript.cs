/*
 * Grenade that deals damage and then, with a chance based on its level, makes the boss dizzy.
 */
using UnityEngine;

public class FlashbangWeaponScript : GrenadeWeaponScript {
	public float[] DizzyChance = new float[] {0.2f, 0.4f};
	
	protected override void SendBossDamage(BodyPart iBodyPart) {
		
		SendBossDamage(iBodyPart, true);
		
		if(Random.value <= DizzyChance[weaponLevelInInt]) {
			PlayScene.instance.GetBoss().PlayDizzyAction();
		}
	}
}
