using UnityEngine;

/// <summary>
/// A piece of a broken weapon (ShardMakerWeaponScript keeps it hidden until the break). It hits
/// like any weapon and goes after destroyTime. A burning piece (one that carries a
/// MolotovFireScript) counts in MolotovWeaponManager.shardCount while it lasts, which keeps the
/// Molotov's fire sound going.
/// </summary>
public class ShardsWeaponScript : WeaponScript
{
	private bool isCountedAsFire = false;
	
	/// <summary>
	/// The piece was thrown out by the break.
	/// </summary>
	public void addToShardCount()
	{
		if (isCountedAsFire || GetComponentsInChildren<MolotovFireScript>(true).Length == 0)
			return;
		
		isCountedAsFire = true;
		MolotovWeaponManager.shardCount++;
	}
	
	public override void DestroyWeapon()
	{
		RemoveFromShardCount();
		base.DestroyWeapon();
	}
	
	private void OnDestroy()
	{
		RemoveFromShardCount();
	}
	
	private void RemoveFromShardCount()
	{
		if (!isCountedAsFire)
			return;
		
		isCountedAsFire = false;
		MolotovWeaponManager.shardCount--;
	}
}
