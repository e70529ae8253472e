/// <summary>
/// The parts that weapons are assembled from. NOT_USED stays 0: the inventory grid has no tile
/// for it. The inventory sprite of a part is "inventory" + its name.
/// </summary>
public enum WeaponPartID
{
	NOT_USED,
	Barrel,
	Trigger,
	Scope,
	Stock,
	Magazine,
	Spring,
	Gear,
	Battery,
	Fuse,
	Gunpowder,
	Blade,
	Handle,
	Microchip,
	Wire,
	Screw
}
