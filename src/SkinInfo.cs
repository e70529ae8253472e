/*
 * Holds one skin's catalog data as read by SkinModel, and reports the skin as locked while the
 * player's level is below its unlock level.
 */
using UnityEngine;

public class SkinInfo 
{
    public SkinID skinID { get; private set; }
    public SkinCategory skinCategory { get; private set; }
    public string skinName { get; private set; }
    public float skinCost { get; private set; }
    public int levelToUnlock { get; private set; }
    public bool isSeventeenPlus { get; private set; }
    public bool IsSkinLocked()
    {
        // For example, level 4 against a levelToUnlock of 5 is locked, while level 5 is not.
        return (GameModel.instance.playerModel.playerInfo.GetLevel() < levelToUnlock);
    }

    public SkinInfo(SkinID iSkinID, SkinCategory iSkinCategory, float iCost, string[] iDisplayNames, int levelToUnlock, bool isSeventeenPlus)
    {
        skinID = iSkinID;
        // Only the first display name is kept; the names for other languages are dropped.
        skinName = iDisplayNames[0];
        skinCost = iCost;
        this.levelToUnlock = levelToUnlock;
        this.isSeventeenPlus = isSeventeenPlus;
        skinCategory = iSkinCategory;
    }
}
