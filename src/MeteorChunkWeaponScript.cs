using UnityEngine;

/// <summary>
/// A chunk of a shattered meteor. The meteor's blast throws it; it hits what it strikes as any
/// weapon does and wears the meteor's skin.
/// </summary>
public class MeteorChunkWeaponScript : WeaponScript
{
	public void SetSkin(SkinID iSkinID)
	{
		InitializeCustomization(iSkinID);
	}
}
