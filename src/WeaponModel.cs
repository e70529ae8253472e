using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON2;

/// <summary>
/// The weapon catalogue (Documents/WeaponInfo) and the parts catalogue (Documents/WeaponPartInfo)
/// merged with the player's saved state: owned weapons, their levels and skins, owned parts and the
/// one weapon that is being assembled. Coins buy and upgrade weapons, diamonds buy parts and speed
/// up an assembly, parts sell for coins.
/// </summary>
public class WeaponModel : MonoBehaviour
{
	private const string WEAPON_INFO_FILE = "Documents/WeaponInfo";
	private const string WEAPON_PART_INFO_FILE = "Documents/WeaponPartInfo";

	public Dictionary<WeaponID, WeaponInfo> allWeaponInfo = new Dictionary<WeaponID, WeaponInfo>();
	private Dictionary<WeaponPartID, WeaponPartInfo> allWeaponPartInfo = new Dictionary<WeaponPartID, WeaponPartInfo>();
	private Dictionary<WeaponCategory, List<WeaponInfo>> weaponLists = new Dictionary<WeaponCategory, List<WeaponInfo>>();

	// Only one weapon is assembled at a time.
	private WeaponInfo assemblingWeaponInfo;

	#region Save / Load
	public void InitializeWeaponModel(string iJSONString)
	{
		this.allWeaponInfo.Clear();
		this.allWeaponPartInfo.Clear();
		this.weaponLists.Clear();
		this.assemblingWeaponInfo = null;

		Dictionary<string, object> objMap = null;
		if (!string.IsNullOrEmpty(iJSONString))
		{
			objMap = Json.Deserialize(iJSONString) as Dictionary<string, object>;
		}

		Dictionary<string, object> savedWeaponStates = null;
		Dictionary<string, object> savedPartCounts = null;
		if (objMap != null)
		{
			if (objMap.ContainsKey("allWeaponState"))
			{
				savedWeaponStates = objMap["allWeaponState"] as Dictionary<string, object>;
			}
			if (objMap.ContainsKey("allWeaponPartCount"))
			{
				savedPartCounts = objMap["allWeaponPartCount"] as Dictionary<string, object>;
			}
		}

		this.LoadAllWeaponPartInfo(savedPartCounts);
		this.LoadAllWeaponInfo(savedWeaponStates);

		foreach (WeaponInfo weaponInfo in this.allWeaponInfo.Values)
		{
			if (weaponInfo.isAssembling)
			{
				this.StartAssemblingOneWeapon(weaponInfo, true);
			}
		}
	}

	/// <summary>
	/// States are saved under the enum names, so the enums can grow without breaking saves.
	/// </summary>
	public string GetJSONString()
	{
		Dictionary<string, object> weaponStates = new Dictionary<string, object>();
		foreach (WeaponInfo weaponInfo in this.allWeaponInfo.Values)
		{
			Dictionary<string, object> state = new Dictionary<string, object>();
			state["isBought"] = weaponInfo.isBought;
			state["weaponLevel"] = (int)weaponInfo.weaponLevel;
			state["skinID"] = (int)weaponInfo.skinID;
			state["isAssembling"] = weaponInfo.isAssembling;
			state["assembleStartTime"] = weaponInfo.assembleStartTime.Ticks;
			weaponStates[weaponInfo.weaponID.ToString()] = state;
		}

		Dictionary<string, object> partCounts = new Dictionary<string, object>();
		foreach (WeaponPartInfo partInfo in this.allWeaponPartInfo.Values)
		{
			partCounts[partInfo.weaponPartID.ToString()] = partInfo.count;
		}

		Dictionary<string, object> saveDict = new Dictionary<string, object>();
		saveDict["allWeaponState"] = weaponStates;
		saveDict["allWeaponPartCount"] = partCounts;
		return Json.Serialize(saveDict);
	}

	// Columns: WeaponPartID, English name, diamond cost, sell price in coins.
	private void LoadAllWeaponPartInfo(Dictionary<string, object> iSavedPartCounts)
	{
		foreach (string[] cols in GHTool.ReadDataRows(WEAPON_PART_INFO_FILE, "WeaponPartID", 4))
		{
			object o = GHTool.GetEnum(typeof(WeaponPartID), cols[0].Trim());
			if (o == null)
			{
				Debug.LogWarning(cols[0].Trim() + " is not a WeaponPartID");
				continue;
			}
			WeaponPartID weaponPartID = (WeaponPartID)o;
			float diamondCost = ParseFloat(cols[2]);
			float sellPrice = ParseFloat(cols[3]);

			int count = 0;
			if (iSavedPartCounts != null && iSavedPartCounts.ContainsKey(weaponPartID.ToString()))
			{
				count = Mathf.Max(0, GHTool.GetIntFromDict(weaponPartID.ToString(), iSavedPartCounts));
			}

			this.allWeaponPartInfo[weaponPartID] = new WeaponPartInfo(weaponPartID, cols[1].Trim(), diamondCost, sellPrice, count);
		}
	}

	// Columns: WeaponID, English name, category, coin price, upgrade price in coins,
	// customizable (0/1), assembly minutes, parts separated by ';' (empty for a coin weapon).
	private void LoadAllWeaponInfo(Dictionary<string, object> iSavedWeaponStates)
	{
		foreach (WeaponCategory category in Enum.GetValues(typeof(WeaponCategory)))
		{
			this.weaponLists[category] = new List<WeaponInfo>();
		}

		foreach (string[] cols in GHTool.ReadDataRows(WEAPON_INFO_FILE, "WeaponID", 7))
		{
			object o = GHTool.GetEnum(typeof(WeaponID), cols[0].Trim());
			if (o == null)
			{
				Debug.LogWarning(cols[0].Trim() + " is not a WeaponID");
				continue;
			}
			WeaponID weaponID = (WeaponID)o;
			o = GHTool.GetEnum(typeof(WeaponCategory), cols[2].Trim());
			if (o == null)
			{
				Debug.LogWarning(cols[2].Trim() + " is not a WeaponCategory");
				continue;
			}
			WeaponCategory weaponCategory = (WeaponCategory)o;
			float costCoins = ParseFloat(cols[3]);
			float upgradeCostCoins = ParseFloat(cols[4]);
			bool isCustomizable = ParseFloat(cols[5]) != 0;
			TimeSpan assembleDuration = TimeSpan.FromMinutes(ParseFloat(cols[6]));

			List<WeaponPartID> parts = new List<WeaponPartID>();
			if (cols.Length > 7)
			{
				foreach (string partStr in cols[7].Split(';'))
				{
					if (partStr.Trim() == string.Empty)
					{
						continue;
					}
					object part = GHTool.GetEnum(typeof(WeaponPartID), partStr.Trim());
					if (part == null || (WeaponPartID)part == WeaponPartID.NOT_USED)
					{
						Debug.LogWarning(partStr.Trim() + " is not a WeaponPartID (weapon " + weaponID + ")");
						continue;
					}
					parts.Add((WeaponPartID)part);
				}
			}

			WeaponInfo weaponInfo = new WeaponInfo(weaponID, cols[1].Trim(), weaponCategory, costCoins, upgradeCostCoins,
				isCustomizable, assembleDuration, parts.ToArray());

			string key = weaponID.ToString();
			if (iSavedWeaponStates != null && iSavedWeaponStates.ContainsKey(key))
			{
				Dictionary<string, object> state = iSavedWeaponStates[key] as Dictionary<string, object>;
				if (state != null)
				{
					weaponInfo.LoadState(GHTool.GetBoolFromDict("isBought", state),
						(WeaponLevel)GHTool.GetIntFromDict("weaponLevel", state),
						(SkinID)GHTool.GetIntFromDict("skinID", state),
						GHTool.GetBoolFromDict("isAssembling", state),
						GetDateTimeFromTicks("assembleStartTime", state));
				}
			}

			if (this.allWeaponInfo.ContainsKey(weaponID))
			{
				Debug.LogWarning("Weapon " + weaponID + " is listed twice in WeaponInfo.txt");
				continue;
			}
			this.allWeaponInfo.Add(weaponID, weaponInfo);
			this.weaponLists[weaponCategory].Add(weaponInfo);
		}
	}

	private static float ParseFloat(string iValue)
	{
		float value = 0;
		float.TryParse(iValue.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		return value;
	}

	private static DateTime GetDateTimeFromTicks(string iKey, Dictionary<string, object> iDict)
	{
		if (!iDict.ContainsKey(iKey) || iDict[iKey] == null)
		{
			return new DateTime(0);
		}
		long ticks = Convert.ToInt64(iDict[iKey], CultureInfo.InvariantCulture);
		if (ticks < DateTime.MinValue.Ticks || ticks > DateTime.MaxValue.Ticks)
		{
			return new DateTime(0);
		}
		return new DateTime(ticks);
	}
	#endregion

	#region Weapons
	/// <summary>
	/// The weapons of a category in catalogue order.
	/// </summary>
	public WeaponInfo[] GetWeaponList(WeaponCategory iWeaponCategory)
	{
		if (!this.weaponLists.ContainsKey(iWeaponCategory))
		{
			return new WeaponInfo[0];
		}
		return this.weaponLists[iWeaponCategory].ToArray();
	}

	/// <summary>
	/// Null for a weapon without a catalogue row (None, StageWeapon).
	/// </summary>
	public WeaponInfo GetWeaponInfo(WeaponID iWeaponID)
	{
		WeaponInfo weaponInfo;
		if (this.allWeaponInfo.TryGetValue(iWeaponID, out weaponInfo))
		{
			return weaponInfo;
		}
		return null;
	}

	/// <summary>
	/// Buys a coin weapon the player does not own yet. When the coins fall short, IAPModel offers
	/// the packs that cover it and false is returned.
	/// </summary>
	public bool BuyCoinWeapon(WeaponID iWeaponID)
	{
		WeaponInfo weaponInfo = this.GetWeaponInfo(iWeaponID);
		if (weaponInfo == null || weaponInfo.isBought || weaponInfo.NeedsAssembling())
		{
			return false;
		}

		if (!IAPModel.instance.CheckIfHaveEnoughToSpend(false, weaponInfo.costCoins, IAPConvertType.WeaponCoinBuy, iWeaponID.ToString()))
		{
			return false;
		}

		GameModel.instance.saveModel.SetNeedToSaveWeaponModel();
		GameModel.instance.playerModel.SpendCoins(weaponInfo.costCoins);
		weaponInfo.SetBought(true);
		return true;
	}

	/// <summary>
	/// Raises an owned weapon one level for its upgrade price. Each upgrade counts toward the
	/// player's multiplier.
	/// </summary>
	public bool UpgradeWeapon(WeaponID iWeaponID)
	{
		WeaponInfo weaponInfo = this.GetWeaponInfo(iWeaponID);
		if (weaponInfo == null || !weaponInfo.isBought || weaponInfo.weaponLevel == WeaponLevel.Maxed)
		{
			return false;
		}

		float cost = weaponInfo.GetUpgradeCost();
		if (!IAPModel.instance.CheckIfHaveEnoughToSpend(false, cost, IAPConvertType.WeaponUpgrade, iWeaponID.ToString()))
		{
			return false;
		}

		GameModel.instance.saveModel.SetNeedToSaveWeaponModel();
		GameModel.instance.playerModel.SpendCoins(cost);
		weaponInfo.SetWeaponLevel((WeaponLevel)((int)weaponInfo.weaponLevel + 1));
		GameModel.instance.playerModel.IncrementWeaponsUpgraded();
		return true;
	}

	/// <summary>
	/// Basic for a weapon without a catalogue row.
	/// </summary>
	public WeaponLevel GetWeaponLevel(WeaponID iWeaponID)
	{
		WeaponInfo weaponInfo = this.GetWeaponInfo(iWeaponID);
		if (weaponInfo == null)
		{
			return WeaponLevel.Basic;
		}
		return weaponInfo.weaponLevel;
	}

	public void REMOVE_LATER_SetWeaponLevel(WeaponID iWeaponID, WeaponLevel iWeaponLevel)
	{
		WeaponInfo weaponInfo = this.GetWeaponInfo(iWeaponID);
		if (weaponInfo != null)
		{
			GameModel.instance.saveModel.SetNeedToSaveWeaponModel();
			weaponInfo.SetWeaponLevel(iWeaponLevel);
		}
	}
	#endregion

	#region Parts
	/// <summary>
	/// Null for NOT_USED and for a part without a catalogue row.
	/// </summary>
	public WeaponPartInfo GetWeaponPartInfo(WeaponPartID iWeaponPartID)
	{
		WeaponPartInfo partInfo;
		if (this.allWeaponPartInfo.TryGetValue(iWeaponPartID, out partInfo))
		{
			return partInfo;
		}
		return null;
	}

	/// <summary>
	/// The part at iWeaponPartIndex of the weapon's recipe, or NOT_USED.
	/// </summary>
	public WeaponPartID GetWeaponPartID(WeaponID iWeaponID, int iWeaponPartIndex)
	{
		WeaponInfo weaponInfo = this.GetWeaponInfo(iWeaponID);
		if (weaponInfo == null)
		{
			return WeaponPartID.NOT_USED;
		}
		return weaponInfo.GetWeaponPartID(iWeaponPartIndex);
	}

	public int GetWeaponPartCount(WeaponPartID iWeaponPartID)
	{
		WeaponPartInfo partInfo = this.GetWeaponPartInfo(iWeaponPartID);
		if (partInfo == null)
		{
			return 0;
		}
		return partInfo.count;
	}

	/// <summary>
	/// Buys one part with diamonds. When the diamonds fall short, IAPModel offers the packs that
	/// cover it and false is returned.
	/// </summary>
	public bool BuyWeaponPart(WeaponPartID iWeaponPartID)
	{
		WeaponPartInfo partInfo = this.GetWeaponPartInfo(iWeaponPartID);
		if (partInfo == null)
		{
			return false;
		}

		float cost = partInfo.GetWeaponPartDiamondCost();
		if (!IAPModel.instance.CheckIfHaveEnoughToSpend(true, cost, IAPConvertType.WeaponPartBuy, iWeaponPartID.ToString()))
		{
			return false;
		}

		GameModel.instance.saveModel.SetNeedToSaveWeaponModel();
		GameModel.instance.playerModel.SpendDiamonds(cost);
		partInfo.ChangeCount(1);
		return true;
	}

	/// <summary>
	/// Sells one owned part for its coin price.
	/// </summary>
	public void SellWeaponPart(WeaponPartID iWeaponPartID)
	{
		WeaponPartInfo partInfo = this.GetWeaponPartInfo(iWeaponPartID);
		if (partInfo == null || partInfo.count <= 0)
		{
			return;
		}

		GameModel.instance.saveModel.SetNeedToSaveWeaponModel();
		partInfo.ChangeCount(-1);
		GameModel.instance.playerModel.AddCoins(partInfo.sellPrice, IncomeType.None);
	}
	#endregion

	#region Assembling
	/// <summary>
	/// True when the weapon is assembled from parts, is not owned or under way, no other weapon is
	/// being assembled, and the player owns every part of the recipe.
	/// </summary>
	public bool CanAssembleWeapon(WeaponID iWeaponID)
	{
		WeaponInfo weaponInfo = this.GetWeaponInfo(iWeaponID);
		if (weaponInfo == null || !weaponInfo.NeedsAssembling() || weaponInfo.isBought || weaponInfo.isAssembling)
		{
			return false;
		}
		if (this.assemblingWeaponInfo != null)
		{
			return false;
		}
		foreach (WeaponPartID partID in weaponInfo.weaponParts)
		{
			if (this.GetWeaponPartCount(partID) < weaponInfo.GetWeaponPartCountNeeded(partID))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Uses up the recipe's parts and starts the timed assembly.
	/// </summary>
	public void AssembleWeapon(WeaponID iWeaponID)
	{
		if (!this.CanAssembleWeapon(iWeaponID))
		{
			return;
		}

		WeaponInfo weaponInfo = this.GetWeaponInfo(iWeaponID);
		GameModel.instance.saveModel.SetNeedToSaveWeaponModel();
		foreach (WeaponPartID partID in weaponInfo.weaponParts)
		{
			this.GetWeaponPartInfo(partID).ChangeCount(-1);
		}
		this.StartAssemblingOneWeapon(weaponInfo, false);
	}

	/// <summary>
	/// Makes iWeaponInfo the weapon under assembly. A new assembly starts its clock now; a resumed
	/// one (from the save) keeps its start time.
	/// </summary>
	public void StartAssemblingOneWeapon(WeaponInfo iWeaponInfo, bool iResumeAssembling)
	{
		if (iWeaponInfo == null)
		{
			return;
		}

		if (!iResumeAssembling)
		{
			GameModel.instance.saveModel.SetNeedToSaveWeaponModel();
			iWeaponInfo.SetAssembling(true, GameModel.instance.GetCurrentUTCDateTime());
		}
		this.assemblingWeaponInfo = iWeaponInfo;
	}

	/// <summary>
	/// Hands over a weapon whose assembly time has run out. False while it is still assembling.
	/// </summary>
	public bool CollectWeapon(WeaponID iWeaponID)
	{
		WeaponInfo weaponInfo = this.GetWeaponInfo(iWeaponID);
		if (weaponInfo == null || !weaponInfo.IsDoneAssembling())
		{
			return false;
		}

		this.FinishAssembling(weaponInfo);
		return true;
	}

	/// <summary>
	/// Diamonds that finish the assembly now, priced by the whole minutes left; 0 when the weapon
	/// is not being assembled.
	/// </summary>
	public float GetDiamondCostToSpeedUpAssemble(WeaponID iWeaponID)
	{
		WeaponInfo weaponInfo = this.GetWeaponInfo(iWeaponID);
		if (weaponInfo == null || !weaponInfo.isAssembling)
		{
			return 0;
		}
		int minutesLeft = (int)weaponInfo.GetAssembleTimeLeft().TotalMinutes;
		return IAPModel.instance.GetSpeedUpDiamondCost(minutesLeft);
	}

	/// <summary>
	/// Pays diamonds to finish the assembly at once; the weapon is owned right away.
	/// </summary>
	public void SpeedUpAssemblingWeapon(WeaponID iWeaponID)
	{
		WeaponInfo weaponInfo = this.GetWeaponInfo(iWeaponID);
		if (weaponInfo == null || !weaponInfo.isAssembling)
		{
			return;
		}

		if (weaponInfo.IsDoneAssembling())
		{
			this.FinishAssembling(weaponInfo);
			return;
		}

		float cost = this.GetDiamondCostToSpeedUpAssemble(iWeaponID);
		if (IAPModel.instance.CheckIfHaveEnoughToSpend(true, cost, IAPConvertType.WeaponSpeedUp, iWeaponID.ToString()))
		{
			GameModel.instance.playerModel.SpendDiamonds(cost);
			this.FinishAssembling(weaponInfo);
		}
	}

	private void FinishAssembling(WeaponInfo iWeaponInfo)
	{
		GameModel.instance.saveModel.SetNeedToSaveWeaponModel();
		iWeaponInfo.SetAssembling(false, new DateTime(0));
		iWeaponInfo.SetBought(true);
		if (this.assemblingWeaponInfo == iWeaponInfo)
		{
			this.assemblingWeaponInfo = null;
		}
	}
	#endregion
}
