/*
 * Attaches a WeaponPartID value, set in the inspector, to its GameObject.
 */
using UnityEngine;

public class EnumWeaponPart : MonoBehaviour
{
    public WeaponPartID weaponPartID;
}
