/*
 * Loads the skin catalog from a text resource into a lookup by ID and into four per-category
 * arrays, and announces skins as the player levels up. Initialize must run first: it parses the
 * catalog, records the current level and subscribes to PlayerInfo's XP updates. On each level-up,
 * the handler fires skinUnlockedDelegate for every skin whose unlock level lies above the last
 * announced level and at or below the new one.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinModel : MonoBehaviour
{	
	public SkinInfo[] GetSkinInfos()
	{
		// The order follows the dictionary's enumeration, not the catalog's row order. GetSkinList
		// keeps row order within each category.
		SkinInfo[] returnList = new SkinInfo[allSkinInfo.Count];
		int index = 0;
		foreach (KeyValuePair<SkinID, SkinInfo> pair in allSkinInfo)
		{
			returnList[index] = pair.Value;
			index++;
		}
		return returnList;
	}

    public SkinInfo GetSkinInfo(SkinID iSkinID)
    {
        // Throws KeyNotFoundException for an ID that was not loaded from the catalog.
        return allSkinInfo[iSkinID];
    }

    public delegate void SkinUnlockedDelegate(SkinID skinID);
    public SkinUnlockedDelegate skinUnlockedDelegate;
	
	public Dictionary<SkinID, SkinInfo> allSkinInfo = new Dictionary<SkinID, SkinInfo>();
	private int announcedLevel;
		
	// Use this for initialization
	public void Initialize(SaveFile iSaveFile) 
	{
        LoadAllSkinInfo();
        // Recording the starting level keeps skins already reached at load time from being
        // announced on the first level-up.
        announcedLevel = GameModel.instance.playerModel.playerInfo.GetLevel();
        PlayerInfo.updateXPDelegate += HandlePlayerXPChange;
	}

    public SkinInfo[] GetSkinList(SkinCategory iCategory)
    {
        // The category's integer value indexes the arrays, so categories must have values from 0
        // to 3.
        return skinInfoOrder[(int)iCategory];
    }

    /// <summary>
    /// Runs only on a level-up. It announces the skins whose unlock level was reached since the
    /// last level-up, so a jump of several levels names the ones in between too.
    /// </summary>
    protected void HandlePlayerXPChange(float iXP, string iOldRank, bool iHasLeveledUp, bool iHasNewRank)
    {
        if (iHasLeveledUp == false)
            return;
        // Iterate through all skin
        foreach (KeyValuePair<SkinID, SkinInfo> pair in allSkinInfo)
        {
            // Announces unlock levels above announcedLevel and up to the current level. For
            // example, going from level 3 to 6 fires for skins at levels 4, 5 and 6, but not 3.
            if (pair.Value.levelToUnlock > announcedLevel && pair.Value.levelToUnlock <= GameModel.instance.playerModel.playerInfo.GetLevel())
            {
                if (skinUnlockedDelegate != null)
                    skinUnlockedDelegate(pair.Value.skinID);
            }
        }
        announcedLevel = GameModel.instance.playerModel.playerInfo.GetLevel();
    }

    private void LoadAllSkinInfo()
    {
        TextAsset txt = Resources.Load("Documents/SkinInfo", typeof(TextAsset)) as TextAsset;
        if (txt == null)
        { 
            Debug.LogError("Can't load SkinInfo.txt");
        }
        string[] rows = txt.text.Split('\n');
        string row;
        List<SkinInfo>[] skinInfoLists = new List<SkinInfo>[4];
        for (int i = 0; i < skinInfoLists.Length; i++)
        {
            skinInfoLists[i] = new List<SkinInfo>();
        }       
        // Starts at 1 to skip the header row. Blank rows, rows whose first column is * or empty,
        // and rows with an unknown ID or category are also skipped.
        for (int i = 1; i < rows.Length; i++)
        {
            row = rows[i];
            if (row.Trim() == string.Empty)
            {
                continue;
            }
            string[] cols = GHTool.ParseRow(row);
            if (cols[0].Trim() == "*" || cols[0].Trim() == string.Empty)
            {
                continue;
            }
            string skinIDStr = cols[0].Trim();
            object o = GHTool.GetEnum(typeof(SkinID), skinIDStr);
            if (o == null)
            {
                continue;
            }
            SkinID skinID = (SkinID)o;
            string skinCategoryStr = cols[1].Trim();
            o = GHTool.GetEnum(typeof(SkinCategory), skinCategoryStr);
            if (o == null)
            {
                continue;
            }
            SkinCategory skinCategory = (SkinCategory)o;
            float skinCost = (float)System.Convert.ToDouble(cols[2]);
            int skinLevel = System.Convert.ToInt32(cols[3]);
            // Column 4 holds an integer flag: 0 means false and any other value means true.
            bool isSeventeenPlus = System.Convert.ToBoolean(System.Convert.ToInt16(cols[4]));
            if (isSeventeenPlus)
            {
                Debug.Log(skinID + " is seventeen plus");
            }
            // Display names start at column 5, one per language, so each row needs 5 +
            // LANGUAGE_COUNT columns.
            int colOffset = 5;
            string[] displayName = new string[GHConst.LANGUAGE_COUNT];
            displayName[0] = cols[colOffset].Trim();
            for (int j = 1; j < GHConst.LANGUAGE_COUNT; j++)
            {
                displayName[j] = cols[j + colOffset].Trim();               
            }
            SkinInfo skinInfo = new SkinInfo(skinID, skinCategory, skinCost, displayName, skinLevel, isSeventeenPlus);
            // Dictionary.Add throws if a skin ID appears twice.
            allSkinInfo.Add(skinID, skinInfo);
            // The lists keep row order, and GetSkinList returns them in that order.
            skinInfoLists[(int)skinCategory].Add(skinInfo);
        }
        for (int i = 0; i < 4; i++)
        {
            skinInfoOrder[i] = skinInfoLists[i].ToArray();
        }

    }

    private SkinInfo[][] skinInfoOrder = new SkinInfo[4][];

    public void PrintAllSkins()
    {
        foreach (KeyValuePair<SkinID, SkinInfo> pair in allSkinInfo)
        {
            print(pair.Key + ": " + pair.Value.skinName + " --- " + pair.Value.skinCategory + " --- " + pair.Value.skinCost);
        }
    }
}
