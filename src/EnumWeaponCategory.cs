/*
 * Attaches a WeaponCategory value and its on and off tk2d sprites to a GameObject.
 */
using UnityEngine;

public class EnumWeaponCategory : MonoBehaviour
{
    public WeaponCategory weaponCategory;
    public tk2dSprite onSprite;
    public tk2dSprite offSprite;
}
