/*
 * Holds the UI pieces of one inventory tile and the part ID it shows.
 */
using UnityEngine;




public class InventoryWeaponPart:MonoBehaviour
{
	public SpriteText				partCountText;
	public tk2dSprite				partSprite;
	public tk2dButton				partButton;
	public WeaponPartID weaponPartID { get; set; }
	
	
}
