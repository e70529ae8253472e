/*
 * Darkens the light overlay with black at alpha 0.7 while selected, and fades it to zero with gray
 * when deselected.
 */
using UnityEngine;

public class TeslaCoilWeaponManager : WeaponManager
{
	public override void InitWeaponManager(WeaponID iWeaponID)
	{
		base.InitWeaponManager (iWeaponID);

		// Applies the selection look immediately by reusing ReselectWeaponManager.
		ReselectWeaponManager();
	}

	public override void ReselectWeaponManager()
	{
		base.ReselectWeaponManager();
		
		PlayScene.instance.whiteLightController.SetPositionBack();
		
		PlayScene.instance.whiteLightController.SetAlpha(0.7f, 1, Color.black);
	}

	public override void DeselectWeaponManager()
	{
		base.DeselectWeaponManager ();

		PlayScene.instance.whiteLightController.SetAlpha(0, 1, Color.gray);
	}
}
