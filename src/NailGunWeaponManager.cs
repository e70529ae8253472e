/*
 * A gun manager that switches between two magazine sprites with each shot. A reload shows the
 * current one again halfway through.
 */
using UnityEngine;

public class NailGunWeaponManager : GunWeaponManager
{
    public tk2dSprite[] MagFrame;
    private int frame;

    protected override void Start()
    {
        base.Start();
        this.MagFrame[1].renderer.enabled = true;
    }

    protected override WeaponScript CreateWeapon(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, float iLaunchForce, TouchType iTouchType)
    {
        this.MagFrame[this.frame].renderer.enabled = false;
        // XOR with 1 flips frame between 0 and 1; with no ammo left, neither sprite stays shown.
        this.frame = this.frame ^ 1;
        if (this.ammoRemain > 0)
        {
            this.MagFrame[this.frame].renderer.enabled = true;
        }

        NailGunWeaponScript nailScript = base.CreateWeapon(iTouchedGO, iBeganPos, iEndedPos, iLaunchForce, iTouchType) as NailGunWeaponScript;
        return nailScript;
    }

    protected override void ReloadGun()
    {
        base.ReloadGun();
        // EnableMagFrame runs after half of this level's reload time.
        this.Invoke("EnableMagFrame", this.reloadTime[this.GetWeaponLevel()] / 2f);
    }

    private void EnableMagFrame()
    {
        this.MagFrame[this.frame].renderer.enabled = true;
    }
}
