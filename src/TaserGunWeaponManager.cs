/*
 * Uses GunWeaponManager's behavior unchanged, adding nothing.
 */
using UnityEngine;

public class TaserGunWeaponManager : GunWeaponManager
{
}
