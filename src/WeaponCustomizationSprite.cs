using UnityEngine;

/// <summary>
/// A weapon sprite that wears the player's skin: its material's second texture ("_MainTex2", the
/// skin the gradient shader lays over the sprite) is the skin's texture.
/// </summary>
public class WeaponCustomizationSprite : MonoBehaviour
{
	public SkinID skinID = SkinID.Default;
	
	private const string SKIN_TEXTURE_PROPERTY = "_MainTex2";
	
	public void SetSkin(SkinID iSkinID)
	{
		skinID = iSkinID;
		
		Renderer skinRenderer = renderer;
		
		if (skinRenderer == null || skinRenderer.material == null)
			return;
		
		skinRenderer.material.SetTexture(SKIN_TEXTURE_PROPERTY, GHTool.GetSkinFrom(iSkinID));
	}
}
