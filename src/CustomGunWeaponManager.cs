/*
 * Shows the gun in the player's chosen skin by loading that skin's texture into the "_MainTex2"
 * slot of a shader material. After each weapon action it checks the skin stored in the game model
 * and applies it again if it has changed. Start sets up the material before base.Start runs.
 */
using UnityEngine;

public class CustomGunWeaponManager : GunWeaponManager {
	public GameObject shaderGO;
	private Texture texture;
	private Material mat;
	
    private SkinID currentSkin;
	protected override void Start(){
		mat = shaderGO.renderer.material;
        currentSkin = GameModel.instance.weaponModel.allWeaponInfo[weaponID].skinID;
		texture = GHTool.GetSkinFrom(currentSkin);
		mat.SetTexture("_MainTex2", texture);
		base.Start();
	}
    
    public override void WeaponManagerAction(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType)
    {
        base.WeaponManagerAction(iTouchedGO, iBeganPos, iEndedPos, iTouchType);

        SkinID newSkin = GameModel.instance.GetWeaponInfo(weaponID).skinID;
        if (newSkin != currentSkin)
        {
            UpdateSkin(newSkin);
        }
    }

    public void UpdateSkin(SkinID iSkin)
    {
        currentSkin = iSkin;
        texture = GHTool.GetSkinFrom(iSkin);
        mat.SetTexture("_MainTex2", texture);
        // Writes the skin back to the model, so the next comparison in WeaponManagerAction sees it
        // as current.
        GameModel.instance.weaponModel.allWeaponInfo[weaponID].SetSkinID(iSkin);
    }
}
