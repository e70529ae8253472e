/*
 * Restores and serializes the boss profiles and customization items through one JSON string.
 * Initialize treats an empty string, or one that does not deserialize to a map, as an empty map.
 * It then rebuilds the profile list and every item from the data rows, merging in the saved bought
 * keys and per-category new flags, and subscribes to XP updates. GetJSONString writes the reverse:
 * the non-Joe profiles, the selected index, the bought keys and the new-state tables. The
 * new-state dictionaries are shared state filled as each item is built, so they are cleared before
 * items are rebuilt. Level-ups unlock items in place, and selecting or creating a boss flags the
 * boss model for saving.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON2;

/// <summary>
/// The boss looks: the built-in Joe (index 0, never saved), Joe Jr and the player's own bosses,
/// which one is selected, and the customization items of Documents/BossCustomizationInfo with
/// their bought and "new" flags. Items unlock when the player reaches their level.
/// </summary>
public class BossModel : MonoBehaviour
{
	/// <summary>
	/// Data rows read by LoadAllCustomizationInfo, six columns each; every customization item comes
	/// from this file.
	/// </summary>
	private const string BOSS_CUSTOMIZATION_INFO_FILE = "Documents/BossCustomizationInfo";
	/// <summary>
	/// Joe's index: rebuilt on each load, skipped on save, refused by IsBossEditable, and the
	/// fallback selection.
	/// </summary>
	private const int JOE_INDEX = 0;
	/// <summary>
	/// Index of the starter profile, created only when no saved profile loads.
	/// </summary>
	private const int JOE_JR_INDEX = 1;

	#region New states
	// Written by BossCustomizationInfo.IsNew; true while the player has not seen the item.
	public Dictionary<BossBaseID, bool> bossBaseNewStates = new Dictionary<BossBaseID, bool>();
	public Dictionary<ClothingID, bool> clothingNewStates = new Dictionary<ClothingID, bool>();
	public Dictionary<ShoeID, bool> shoeNewStates = new Dictionary<ShoeID, bool>();
	public Dictionary<HairID, bool> hairNewStates = new Dictionary<HairID, bool>();
	public Dictionary<BeardID, bool> beardNewStates = new Dictionary<BeardID, bool>();
	public Dictionary<EyeID, bool> eyeNewStates = new Dictionary<EyeID, bool>();
	public Dictionary<NoseID, bool> noseNewStates = new Dictionary<NoseID, bool>();
	public Dictionary<MouthID, bool> mouthNewStates = new Dictionary<MouthID, bool>();
	public Dictionary<HatID, bool> hatNewStates = new Dictionary<HatID, bool>();
	public Dictionary<GlassesID, bool> glassesNewStates = new Dictionary<GlassesID, bool>();
	#endregion

	/// <summary>
	/// Set by LoadProfiles (falling back to Joe) and SelectBoss; while still null, GetJSONString
	/// saves Joe's index.
	/// </summary>
	public BossCustomizationProfile currentSelectedBoss { get; private set; }

	/// <summary>
	/// Sorted by bossIndex on load; CreateNewBossProfile appends a new highest index, so the order
	/// holds.
	/// </summary>
	private List<BossCustomizationProfile> allBossProfiles = new List<BossCustomizationProfile>();
	/// <summary>
	/// One list per category, created on load even for categories without data rows.
	/// </summary>
	private Dictionary<BossCustomizationCategory, List<BossCustomizationInfo>> allCustomizationInfo = new Dictionary<BossCustomizationCategory, List<BossCustomizationInfo>>();

	#region MonoBehaviour
	private void OnDestroy()
	{
		// The delegate is static, so without this a destroyed model would still be called on XP
		// updates.
		PlayerInfo.updateXPDelegate -= this.UpdateXPHandler;
	}
	#endregion

	#region Save / Load
	public void Initialize(string iJSONString)
	{
		Dictionary<string, object> objMap = null;
		if (!string.IsNullOrEmpty(iJSONString))
		{
			objMap = Json.Deserialize(iJSONString) as Dictionary<string, object>;
		}
		if (objMap == null)
		{
			objMap = new Dictionary<string, object>();
		}

		this.LoadProfiles(objMap);
		this.LoadAllCustomizationInfo(objMap);

		PlayerInfo.updateXPDelegate -= this.UpdateXPHandler;
		// Removing first keeps a single subscription when Initialize runs more than once.
		PlayerInfo.updateXPDelegate += this.UpdateXPHandler;
	}

	/// <summary>
	/// Profiles are saved with BossCustomizationProfile.GetSaveDictionary, items by category and
	/// ID value ("Clothing:2"), new states by ID value per category.
	/// </summary>
	public string GetJSONString()
	{
		List<object> profiles = new List<object>();
		foreach (BossCustomizationProfile profile in this.allBossProfiles)
		{
			// Joe is left out; LoadProfiles builds him fresh.
			if (profile.bossIndex != JOE_INDEX)
			{
				profiles.Add(profile.GetSaveDictionary());
			}
		}

		List<object> boughtItems = new List<object>();
		foreach (List<BossCustomizationInfo> infoList in this.allCustomizationInfo.Values)
		{
			foreach (BossCustomizationInfo info in infoList)
			{
				if (info.isBought)
				{
					// Uses the same category:value form that LoadAllCustomizationInfo matches on
					// load.
					boughtItems.Add(GetItemKey(info));
				}
			}
		}

		// BossVoice has no new-state table, so voice items get the computed default on every load.
		Dictionary<string, object> newStates = new Dictionary<string, object>();
		newStates[BossCustomizationCategory.BossBase.ToString()] = ToSaveDictionary(this.bossBaseNewStates);
		newStates[BossCustomizationCategory.Clothing.ToString()] = ToSaveDictionary(this.clothingNewStates);
		newStates[BossCustomizationCategory.Shoe.ToString()] = ToSaveDictionary(this.shoeNewStates);
		newStates[BossCustomizationCategory.Hair.ToString()] = ToSaveDictionary(this.hairNewStates);
		newStates[BossCustomizationCategory.Beard.ToString()] = ToSaveDictionary(this.beardNewStates);
		newStates[BossCustomizationCategory.Eye.ToString()] = ToSaveDictionary(this.eyeNewStates);
		newStates[BossCustomizationCategory.Nose.ToString()] = ToSaveDictionary(this.noseNewStates);
		newStates[BossCustomizationCategory.Mouth.ToString()] = ToSaveDictionary(this.mouthNewStates);
		newStates[BossCustomizationCategory.Hat.ToString()] = ToSaveDictionary(this.hatNewStates);
		newStates[BossCustomizationCategory.Glasses.ToString()] = ToSaveDictionary(this.glassesNewStates);

		Dictionary<string, object> saveDict = new Dictionary<string, object>();
		saveDict["bossProfiles"] = profiles;
		saveDict["selectedBossIndex"] = this.currentSelectedBoss != null ? this.currentSelectedBoss.bossIndex : JOE_INDEX;
		saveDict["boughtItems"] = boughtItems;
		saveDict["newStates"] = newStates;
		return Json.Serialize(saveDict);
	}

	private static Dictionary<string, object> ToSaveDictionary<T>(Dictionary<T, bool> iNewStates)
	{
		Dictionary<string, object> saveDict = new Dictionary<string, object>();
		foreach (KeyValuePair<T, bool> pair in iNewStates)
		{
			// Enum keys are saved as their int value as text, so a key of value 2 becomes "2".
			saveDict[Convert.ToInt32(pair.Key, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)] = pair.Value;
		}
		return saveDict;
	}

	private static string GetItemKey(BossCustomizationInfo iInfo)
	{
		return iInfo.bossCustomizationCategory + ":" + GetItemIDValue(iInfo);
	}

	private static int GetItemIDValue(BossCustomizationInfo iInfo)
	{
		switch (iInfo.bossCustomizationCategory)
		{
			case BossCustomizationCategory.BossVoice: return (int)iInfo.GetBossVoiceID();
			case BossCustomizationCategory.BossBase: return (int)iInfo.GetBossBaseID();
			case BossCustomizationCategory.Clothing: return (int)iInfo.GetClothingID();
			case BossCustomizationCategory.Shoe: return (int)iInfo.GetShoeID();
			case BossCustomizationCategory.Hair: return (int)iInfo.GetHairID();
			case BossCustomizationCategory.Beard: return (int)iInfo.GetBeardID();
			case BossCustomizationCategory.Eye: return (int)iInfo.GetEyeID();
			case BossCustomizationCategory.Nose: return (int)iInfo.GetNoseID();
			case BossCustomizationCategory.Mouth: return (int)iInfo.GetMouthID();
			case BossCustomizationCategory.Hat: return (int)iInfo.GetHatID();
			case BossCustomizationCategory.Glasses: return (int)iInfo.GetGlassesID();
		}
		return 0;
	}

	/// <summary>
	/// Joe is built fresh every time. Without saved profiles the player starts with Joe Jr. A
	/// saved profile that cannot be read is dropped, and indices are kept distinct.
	/// </summary>
	private void LoadProfiles(Dictionary<string, object> iObjMap)
	{
		this.allBossProfiles.Clear();

		// Joe goes in first so the index checks below see index 0 as taken.
		BossCustomizationProfile joe = new BossCustomizationProfile(true);
		joe.UpdateIndex(JOE_INDEX);
		this.allBossProfiles.Add(joe);

		List<object> savedProfiles = null;
		if (iObjMap.ContainsKey("bossProfiles"))
		{
			savedProfiles = iObjMap["bossProfiles"] as List<object>;
		}

		if (savedProfiles != null)
		{
			foreach (object savedProfile in savedProfiles)
			{
				Dictionary<string, object> profileDict = savedProfile as Dictionary<string, object>;
				// List entries that are not maps are skipped silently.
				if (profileDict == null)
				{
					continue;
				}
				BossCustomizationProfile profile;
				try
				{
					profile = new BossCustomizationProfile(profileDict);
				}
				catch (Exception e)
				{
					// The bad profile is dropped and the rest keep loading.
					Debug.LogWarning("BossModel: a saved boss profile is unreadable: " + e.Message);
					continue;
				}
				// A clashing or non-positive index moves to one past the highest; saved indices 1,
				// 1, -3 load as 1, 2, 3.
				if (profile.bossIndex <= JOE_INDEX || this.GetBossProfile(profile.bossIndex) != null)
				{
					profile.UpdateIndex(this.GetNextFreeBossIndex());
				}
				this.allBossProfiles.Add(profile);
			}
		}

		// A count of 1 means only Joe: no saved profile was present or readable.
		if (this.allBossProfiles.Count == 1)
		{
			BossCustomizationProfile joeJr = new BossCustomizationProfile(false);
			joeJr.UpdateIndex(JOE_JR_INDEX);
			this.allBossProfiles.Add(joeJr);
		}

		// Indices are distinct by now, so the order is fully determined although List.Sort is not
		// stable.
		this.allBossProfiles.Sort((a, b) => a.bossIndex.CompareTo(b.bossIndex));

		int selectedBossIndex = JOE_INDEX;
		if (iObjMap.ContainsKey("selectedBossIndex"))
		{
			selectedBossIndex = GHTool.GetIntFromDict("selectedBossIndex", iObjMap);
		}
		// A missing key selects Joe; a saved index whose profile was dropped finds nothing and
		// also falls back to Joe.
		this.currentSelectedBoss = this.GetBossProfile(selectedBossIndex);
		if (this.currentSelectedBoss == null)
		{
			this.currentSelectedBoss = joe;
		}
	}

	// Columns: category, ID name (in the category's ID enum), coin price, diamond price, level to
	// unlock, rated R (0/1).
	private void LoadAllCustomizationInfo(Dictionary<string, object> iObjMap)
	{
		// Everything is cleared so a repeated Initialize does not duplicate items or keep old
		// flags.
		this.allCustomizationInfo.Clear();
		foreach (BossCustomizationCategory category in Enum.GetValues(typeof(BossCustomizationCategory)))
		{
			this.allCustomizationInfo[category] = new List<BossCustomizationInfo>();
		}
		this.bossBaseNewStates.Clear();
		this.clothingNewStates.Clear();
		this.shoeNewStates.Clear();
		this.hairNewStates.Clear();
		this.beardNewStates.Clear();
		this.eyeNewStates.Clear();
		this.noseNewStates.Clear();
		this.mouthNewStates.Clear();
		this.hatNewStates.Clear();
		this.glassesNewStates.Clear();

		HashSet<string> boughtItems = new HashSet<string>();
		// Null entries are skipped, and a boughtItems value that is not a list is ignored.
		if (iObjMap.ContainsKey("boughtItems") && iObjMap["boughtItems"] is List<object>)
		{
			foreach (object item in (List<object>)iObjMap["boughtItems"])
			{
				if (item != null)
				{
					boughtItems.Add(item.ToString());
				}
			}
		}
		Dictionary<string, object> savedNewStates = null;
		if (iObjMap.ContainsKey("newStates"))
		{
			savedNewStates = iObjMap["newStates"] as Dictionary<string, object>;
		}

		// Each row is skipped with a warning if its category or its ID name does not parse.
		foreach (string[] cols in GHTool.ReadDataRows(BOSS_CUSTOMIZATION_INFO_FILE, "Category", 6))
		{
			object categoryValue = GHTool.GetEnum(typeof(BossCustomizationCategory), cols[0].Trim());
			if (categoryValue == null)
			{
				Debug.LogWarning(cols[0].Trim() + " is not a BossCustomizationCategory");
				continue;
			}
			BossCustomizationCategory category = (BossCustomizationCategory)categoryValue;
			Type idType = GetIDType(category);
			object id = GHTool.GetEnum(idType, cols[1].Trim());
			if (id == null)
			{
				Debug.LogWarning(cols[1].Trim() + " is not a " + idType.Name);
				continue;
			}
			int idValue = Convert.ToInt32(id, CultureInfo.InvariantCulture);
			float costCoin = ParseFloat(cols[2]);
			float costDiamond = ParseFloat(cols[3]);
			// Bad text reads as 0, and the level is truncated, so "2.9" gives level 2.
			int levelToUnlock = (int)ParseFloat(cols[4]);
			// Any nonzero number marks the item rated R.
			bool isRatedR = ParseFloat(cols[5]) != 0;

			// Must match GetItemKey's format, such as "Clothing:2", or bought items would load as
			// not bought.
			bool isBought = boughtItems.Contains(category + ":" + idValue);
			// An item that costs nothing at level 1 is there from the start; any other is new
			// until the player has seen it.
			bool isNew = !isBought && (costCoin > 0 || costDiamond > 0 || levelToUnlock > 1);
			Dictionary<string, object> categoryNewStates = null;
			if (savedNewStates != null && savedNewStates.ContainsKey(category.ToString()))
			{
				categoryNewStates = savedNewStates[category.ToString()] as Dictionary<string, object>;
			}
			string idKey = idValue.ToString(CultureInfo.InvariantCulture);
			// A saved flag overrides the default, so a priced item the player has seen stays not
			// new.
			if (categoryNewStates != null && categoryNewStates.ContainsKey(idKey))
			{
				isNew = GHTool.GetBoolFromDict(idKey, categoryNewStates);
			}

			BossCustomizationInfo info = CreateCustomizationInfo(category, idValue, costCoin, costDiamond, isBought, levelToUnlock, isRatedR, isNew);
			this.allCustomizationInfo[category].Add(info);
			// Fills the category's new-state table with the item's flag.
			info.IsNew(isNew);
		}
	}

	private static Type GetIDType(BossCustomizationCategory iCategory)
	{
		switch (iCategory)
		{
			case BossCustomizationCategory.BossVoice: return typeof(BossVoiceID);
			case BossCustomizationCategory.BossBase: return typeof(BossBaseID);
			case BossCustomizationCategory.Clothing: return typeof(ClothingID);
			case BossCustomizationCategory.Shoe: return typeof(ShoeID);
			case BossCustomizationCategory.Hair: return typeof(HairID);
			case BossCustomizationCategory.Beard: return typeof(BeardID);
			case BossCustomizationCategory.Eye: return typeof(EyeID);
			case BossCustomizationCategory.Nose: return typeof(NoseID);
			case BossCustomizationCategory.Mouth: return typeof(MouthID);
			case BossCustomizationCategory.Hat: return typeof(HatID);
			// Glasses and any other value fall through to GlassesID.
			default: return typeof(GlassesID);
		}
	}

	private static BossCustomizationInfo CreateCustomizationInfo(BossCustomizationCategory iCategory, int iIDValue, float iCostCoin, float iCostDiamond,
		bool iIsBought, int iLevelToUnlock, bool iIsRatedR, bool iIsNew)
	{
		switch (iCategory)
		{
			case BossCustomizationCategory.BossVoice:
				return new BossCustomizationInfo(iCostCoin, iCostDiamond, iIsBought, iLevelToUnlock, iIsRatedR, (BossVoiceID)iIDValue, iIsNew);
			case BossCustomizationCategory.BossBase:
				return new BossCustomizationInfo(iCostCoin, iCostDiamond, iIsBought, iLevelToUnlock, iIsRatedR, (BossBaseID)iIDValue, iIsNew);
			case BossCustomizationCategory.Clothing:
				return new BossCustomizationInfo(iCostCoin, iCostDiamond, iIsBought, iLevelToUnlock, iIsRatedR, (ClothingID)iIDValue, iIsNew);
			case BossCustomizationCategory.Shoe:
				return new BossCustomizationInfo(iCostCoin, iCostDiamond, iIsBought, iLevelToUnlock, iIsRatedR, (ShoeID)iIDValue, iIsNew);
			case BossCustomizationCategory.Hair:
				return new BossCustomizationInfo(iCostCoin, iCostDiamond, iIsBought, iLevelToUnlock, iIsRatedR, (HairID)iIDValue, iIsNew);
			case BossCustomizationCategory.Beard:
				return new BossCustomizationInfo(iCostCoin, iCostDiamond, iIsBought, iLevelToUnlock, iIsRatedR, (BeardID)iIDValue, iIsNew);
			case BossCustomizationCategory.Eye:
				return new BossCustomizationInfo(iCostCoin, iCostDiamond, iIsBought, iLevelToUnlock, iIsRatedR, (EyeID)iIDValue, iIsNew);
			case BossCustomizationCategory.Nose:
				return new BossCustomizationInfo(iCostCoin, iCostDiamond, iIsBought, iLevelToUnlock, iIsRatedR, (NoseID)iIDValue, iIsNew);
			case BossCustomizationCategory.Mouth:
				return new BossCustomizationInfo(iCostCoin, iCostDiamond, iIsBought, iLevelToUnlock, iIsRatedR, (MouthID)iIDValue, iIsNew);
			case BossCustomizationCategory.Hat:
				return new BossCustomizationInfo(iCostCoin, iCostDiamond, iIsBought, iLevelToUnlock, iIsRatedR, (HatID)iIDValue, iIsNew);
			// Glasses and any other value are built with a GlassesID.
			default:
				return new BossCustomizationInfo(iCostCoin, iCostDiamond, iIsBought, iLevelToUnlock, iIsRatedR, (GlassesID)iIDValue, iIsNew);
		}
	}

	private static float ParseFloat(string iValue)
	{
		float value = 0;
		// On failure TryParse leaves 0; the invariant culture reads "1.5" the same whatever the
		// device locale.
		float.TryParse(iValue.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		return value;
	}
	#endregion

	#region Profiles
	public BossCustomizationProfile GetCurrentBossCustomizationProfile()
	{
		return this.currentSelectedBoss;
	}

	/// <summary>
	/// Every boss profile in bossIndex order, Joe first.
	/// </summary>
	public BossCustomizationProfile[] GetAllBossProfiles()
	{
		// A new array on each call, so changing it leaves the model's list alone; the profiles
		// themselves are shared.
		return this.allBossProfiles.ToArray();
	}

	public void SelectBoss(int iBossIndex)
	{
		BossCustomizationProfile profile = this.GetBossProfile(iBossIndex);
		// An unknown index leaves the current selection as it was.
		if (profile == null)
		{
			Debug.LogWarning("BossModel.SelectBoss: no boss with index " + iBossIndex);
			return;
		}
		this.currentSelectedBoss = profile;
		GameModel.instance.saveModel.SetNeedToSaveBossModel();
	}

	/// <summary>
	/// Adds a boss with Joe's look under the next free index, named after that index.
	/// </summary>
	public BossCustomizationProfile CreateNewBossProfile()
	{
		// Joe is always present after Initialize, so his look is the template.
		BossCustomizationProfile joe = this.GetBossProfile(JOE_INDEX);
		int bossIndex = this.GetNextFreeBossIndex();
		// With profiles 0, 1 and 2 the new boss gets index 3 and the name "Boss 3", with the word
		// localized.
		string bossName = Localization.GetLocalizedString("Boss") + " " + bossIndex;

		BossCustomizationProfile profile = new BossCustomizationProfile(joe.bossBaseID, joe.bossVoiceID, joe.clothingID, joe.shoeID,
			joe.beardID, joe.eyeID, joe.hairID, joe.mouthID, joe.noseID, joe.hatID, joe.glassesID, bossName, bossIndex);
		this.allBossProfiles.Add(profile);
		GameModel.instance.saveModel.SetNeedToSaveBossModel();
		return profile;
	}

	/// <summary>
	/// Joe is the built-in boss that is never saved, so his look is not edited; every other boss is.
	/// </summary>
	public bool IsBossEditable(int iBossIndex)
	{
		// Also false for an index no profile has.
		return iBossIndex != JOE_INDEX && this.GetBossProfile(iBossIndex) != null;
	}

	private BossCustomizationProfile GetBossProfile(int iBossIndex)
	{
		foreach (BossCustomizationProfile profile in this.allBossProfiles)
		{
			if (profile.bossIndex == iBossIndex)
			{
				return profile;
			}
		}
		return null;
	}

	private int GetNextFreeBossIndex()
	{
		// Starts at 1, so Joe's index is never handed out even when only Joe exists.
		int nextIndex = JOE_INDEX + 1;
		foreach (BossCustomizationProfile profile in this.allBossProfiles)
		{
			// Gaps are not reused: indices 0, 1 and 4 give 5.
			nextIndex = Mathf.Max(nextIndex, profile.bossIndex + 1);
		}
		return nextIndex;
	}
	#endregion

	#region Customization items
	/// <summary>
	/// The items of a category in data file order.
	/// </summary>
	public BossCustomizationInfo[] GetBossCustomizationList(BossCustomizationCategory iCategory)
	{
		List<BossCustomizationInfo> infoList;
		if (this.allCustomizationInfo.TryGetValue(iCategory, out infoList))
		{
			return infoList.ToArray();
		}
		// Only reached before Initialize has filled the table.
		return new BossCustomizationInfo[0];
	}

	/// <summary>
	/// A level-up unlocks the items of the new level and below.
	/// </summary>
	private void UpdateXPHandler(float iXP, string iOldRank, bool iHasLeveledUp, bool iHasNewRank)
	{
		if (!iHasLeveledUp)
		{
			return;
		}
		// The level is read after the XP update, so it is the new level.
		int level = GameModel.instance.playerModel.playerInfo.GetLevel();
		foreach (List<BossCustomizationInfo> infoList in this.allCustomizationInfo.Values)
		{
			foreach (BossCustomizationInfo info in infoList)
			{
				// Reaching level 5 unlocks locked items that need level 5 or below; an item
				// needing level 6 stays locked.
				if (!info.isUnlocked && info.levelToUnlock <= level)
				{
					info.UnlockCustomization();
				}
			}
		}
	}
	#endregion
}
