/*
 * Plays a looping fire sound while Molotovs are in play and stops it once none are left. It also
 * gives each launched Molotov a random spin.
 */
using UnityEngine;

public class MolotovWeaponManager : WeaponManager
{
    public AudioClip loopingFire;
    protected bool fireSoundPlaying;
    public static int shardCount = 0;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
        // Stops the loop only when there are no weapons and the static shardCount is zero or
        // below, then resets shardCount; only a live weapon starts the loop again.
        if (this.fireSoundPlaying && shardCount <= 0 && this.GetWeaponCount() <= 0)
        {
            this.GetComponent<AudioRepeatScript>().StopLoop();
            this.fireSoundPlaying = false;
            shardCount = 0;
        }
        else if (!this.fireSoundPlaying && this.GetWeaponCount() > 0)
        {
            this.GetComponent<AudioRepeatScript>().StartLoop();
            this.fireSoundPlaying = true;
        }
    }

    protected override void LaunchWeapon(WeaponScript iWeaponScript, Vector3 iLaunchVector, float iLaunchForce, bool iTapToAutoAim)
    {
        base.LaunchWeapon(iWeaponScript, iLaunchVector, iLaunchForce, iTapToAutoAim);
        if (iLaunchVector.sqrMagnitude >= 0.001f)
        {
            // A launch vector of near-zero length gets no spin; otherwise the spin axis depends on
            // the sign of x, so leftward and rightward throws turn opposite ways, at 15 to 30
            // radians per second.
            iWeaponScript.rigidbody.angularVelocity = (iLaunchVector.x < 0f ? Vector3.forward : Vector3.back) * Random.Range(15f, 30f);
        }
    }
}
