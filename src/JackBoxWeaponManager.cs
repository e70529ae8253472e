using UnityEngine;

public class JackBoxWeaponManager : WeaponManager 
{
	public AudioClip music = null;
	
	protected AudioSource musicAS = null;
	
	protected override void Start ()
	{
		base.Start();
		theTransform.position = Vector3.zero;
	}
	
	//starts the music and dims the scene when the first weapon is created
	protected override WeaponScript CreateWeapon (GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, float iLaunchForce, TouchType iTouchType)
	{
		if(currentWeaponCount==0)
		{
			musicAS = SoundManager.instance.PlaySound(music, gameObject);
			// start the white light sequence
			PlayScene.instance.whiteLightController.SetPositionBack();
			PlayScene.instance.whiteLightController.SetAlpha(0.8f, 3f, Color.black);
		}
		// Null when PlaySound returned no source; otherwise keeps the music looping until the last
		// weapon is gone.
		if (musicAS != null) {
			musicAS.loop = true;
		}
		return base.CreateWeapon(iTouchedGO, iBeganPos, iEndedPos, iLaunchForce, iTouchType);
	}
	
	//called when weapon is being destroyed
	protected override void DestroyWeaponHandler (WeaponScript iWeaponScript)
	{
		base.DestroyWeaponHandler (iWeaponScript);		
		// Checked after the base handler runs, so the count is the one it leaves behind.
		if(currentWeaponCount==0 && musicAS != null)
		{
			musicAS.Stop();
		}		
	}
	
	public override void DeselectWeaponManager ()
	{
		base.DeselectWeaponManager ();
		PlayScene.instance.whiteLightController.SetAlpha(0f, 1f, Color.gray);
	}
}
