using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON2;

/// <summary>
/// The player's saved stats: wallet (coins, diamonds, hearts), XP and level with the rank table,
/// the coin multiplier, counters, install date and version, the device-to-server time offset, the
/// total game time, the last stage and the save-hacker flag. SaveFile hashes GetJSONString, so every
/// field here is covered by the tamper check.
/// </summary>
public class PlayerInfo
{
	#region Delegates
	public delegate void UpdateXPDelegate(float iXP, string iOldRank, bool iHasLeveledUp, bool iHasNewRank);
	public static UpdateXPDelegate updateXPDelegate;
	public delegate void UpdateMultiplierDelegate(double iMultiplier, int iPercentage);
	public static UpdateMultiplierDelegate updateMultiplierDelegate;
	#endregion

	#region Multiplier
	// The multiplier runs from 1 (100%) up to 3 (300%), the last band the multiplier bar colours.
	private const float BASE_MULTIPLIER = 1.0f;
	private const float MAX_MULTIPLIER = 3.0f;
	private const float MULTIPLIER_PER_LEVEL = 0.04f;
	private const float MULTIPLIER_PER_WEAPON_UPGRADE = 0.05f;
	#endregion

	private const int DEFAULT_RATE_PROMPT_COUNT = 3;

	private RankInfo[] rankInfos;
	private float coins;
	private float diamonds;
	private int hearts;
	private int level;

	public string deviceID { get; private set; }
	public float xp { get; private set; }
	public float multiplier { get; private set; }
	public int totalWeaponsUpgraded { get; private set; }
	public int totalKillCount { get; private set; }
	public int stageUnlockCount { get; private set; }
	public int iapPurchaseCount { get; private set; }
	public bool isSaveFileHacker { get; private set; }
	public DateTime installedDateTime { get; private set; }
	public TimeSpan deviceTimeOffset { get; private set; }
	public double initialTimeOffset { get; private set; }
	public TimeSpan totalGameTime { get; private set; }

	public string installedVersion;
	public StageID lastSelectedStage;
	public bool hasEditedWeapon;
	public int inGameFreeRewardIgnoreCount;
	public int ratePromtCountLeft;
	public DateTime iAPSalesStartTime;

	/// <summary>
	/// Reads a PlayerInfo save string; a null or unreadable one gives a new player at level 1.
	/// iRankInfos holds one RankInfo per level, level 1 first.
	/// </summary>
	public PlayerInfo(string iJSONString, RankInfo[] iRankInfos)
	{
		this.rankInfos = iRankInfos;

		this.deviceID = Guid.NewGuid().ToString("N");
		this.coins = 0;
		this.diamonds = 0;
		this.hearts = 0;
		this.level = 1;
		this.xp = 0;
		this.totalWeaponsUpgraded = 0;
		this.totalKillCount = 0;
		this.stageUnlockCount = 0;
		this.iapPurchaseCount = 0;
		this.isSaveFileHacker = false;
		this.installedDateTime = DateTime.UtcNow;
		this.installedVersion = GameModel.appVersion;
		this.deviceTimeOffset = TimeSpan.Zero;
		this.initialTimeOffset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours;
		this.totalGameTime = TimeSpan.Zero;
		this.lastSelectedStage = StageID.Stage_0;
		this.hasEditedWeapon = false;
		this.inGameFreeRewardIgnoreCount = 0;
		this.ratePromtCountLeft = DEFAULT_RATE_PROMPT_COUNT;
		this.iAPSalesStartTime = DateTime.MinValue;

		Dictionary<string, object> dict = null;
		if (!string.IsNullOrEmpty(iJSONString))
		{
			dict = Json.Deserialize(iJSONString) as Dictionary<string, object>;
		}
		if (dict != null)
		{
			this.LoadFromDictionary(dict);
		}

		this.multiplier = this.CalculateMultiplier();
	}

	#region Save / Load
	private void LoadFromDictionary(Dictionary<string, object> iDict)
	{
		if (iDict.ContainsKey("deviceID") && iDict["deviceID"] != null)
		{
			this.deviceID = GHTool.GetStringFromDict("deviceID", iDict);
		}
		this.coins = Mathf.Max(0, GHTool.GetFloatFromDict("coins", iDict));
		this.diamonds = Mathf.Max(0, GHTool.GetFloatFromDict("diamonds", iDict));
		this.hearts = Mathf.Max(0, GHTool.GetIntFromDict("hearts", iDict));
		this.level = Mathf.Clamp(GHTool.GetIntFromDict("level", iDict), 1, this.GetMaxLevel());
		this.xp = Mathf.Max(0, GHTool.GetFloatFromDict("xp", iDict));
		this.totalWeaponsUpgraded = GHTool.GetIntFromDict("totalWeaponsUpgraded", iDict);
		this.totalKillCount = GHTool.GetIntFromDict("totalKillCount", iDict);
		this.stageUnlockCount = GHTool.GetIntFromDict("stageUnlockCount", iDict);
		this.iapPurchaseCount = GHTool.GetIntFromDict("iapPurchaseCount", iDict);
		this.isSaveFileHacker = GHTool.GetBoolFromDict("isSaveFileHacker", iDict);
		this.installedDateTime = new DateTime(GetLongFromDict("installedDateTime", iDict, this.installedDateTime.Ticks));
		if (iDict.ContainsKey("installedVersion") && iDict["installedVersion"] != null)
		{
			this.installedVersion = GHTool.GetStringFromDict("installedVersion", iDict);
		}
		this.deviceTimeOffset = new TimeSpan(GetLongFromDict("deviceTimeOffset", iDict, 0));
		if (iDict.ContainsKey("initialTimeOffset"))
		{
			this.initialTimeOffset = Convert.ToDouble(iDict["initialTimeOffset"], CultureInfo.InvariantCulture);
		}
		this.totalGameTime = new TimeSpan(GetLongFromDict("totalGameTime", iDict, 0));
		if (iDict.ContainsKey("lastSelectedStage"))
		{
			object stageID = GHTool.GetEnum(typeof(StageID), GHTool.GetStringFromDict("lastSelectedStage", iDict));
			if (stageID != null && (StageID)stageID != StageID.None)
			{
				this.lastSelectedStage = (StageID)stageID;
			}
		}
		this.hasEditedWeapon = GHTool.GetBoolFromDict("hasEditedWeapon", iDict);
		this.inGameFreeRewardIgnoreCount = GHTool.GetIntFromDict("inGameFreeRewardIgnoreCount", iDict);
		if (iDict.ContainsKey("ratePromtCountLeft"))
		{
			this.ratePromtCountLeft = GHTool.GetIntFromDict("ratePromtCountLeft", iDict);
		}
		this.iAPSalesStartTime = new DateTime(GetLongFromDict("iAPSalesStartTime", iDict, DateTime.MinValue.Ticks));
	}

	public string GetJSONString()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict["deviceID"] = this.deviceID;
		dict["coins"] = this.coins;
		dict["diamonds"] = this.diamonds;
		dict["hearts"] = this.hearts;
		dict["level"] = this.level;
		dict["xp"] = this.xp;
		dict["totalWeaponsUpgraded"] = this.totalWeaponsUpgraded;
		dict["totalKillCount"] = this.totalKillCount;
		dict["stageUnlockCount"] = this.stageUnlockCount;
		dict["iapPurchaseCount"] = this.iapPurchaseCount;
		dict["isSaveFileHacker"] = this.isSaveFileHacker;
		dict["installedDateTime"] = this.installedDateTime.Ticks;
		dict["installedVersion"] = this.installedVersion;
		dict["deviceTimeOffset"] = this.deviceTimeOffset.Ticks;
		dict["initialTimeOffset"] = this.initialTimeOffset;
		dict["totalGameTime"] = this.totalGameTime.Ticks;
		dict["lastSelectedStage"] = this.lastSelectedStage.ToString();
		dict["hasEditedWeapon"] = this.hasEditedWeapon;
		dict["inGameFreeRewardIgnoreCount"] = this.inGameFreeRewardIgnoreCount;
		dict["ratePromtCountLeft"] = this.ratePromtCountLeft;
		dict["iAPSalesStartTime"] = this.iAPSalesStartTime.Ticks;
		return Json.Serialize(dict);
	}

	private static long GetLongFromDict(string iKey, Dictionary<string, object> iDict, long iDefault)
	{
		if (!iDict.ContainsKey(iKey) || iDict[iKey] == null)
		{
			return iDefault;
		}
		try
		{
			return Convert.ToInt64(iDict[iKey], CultureInfo.InvariantCulture);
		}
		catch (Exception)
		{
			return iDefault;
		}
	}
	#endregion

	#region Wallet
	public float GetCoins()
	{
		return this.coins;
	}

	public float GetDiamonds()
	{
		return this.diamonds;
	}

	public int GetRevives()
	{
		return this.hearts;
	}

	/// <summary>
	/// Adds iAmount coins (negative to take); the balance never drops below zero.
	/// </summary>
	public void ChangeCoins(float iAmount)
	{
		this.coins = Mathf.Max(0, this.coins + iAmount);
	}

	public void ChangeDiamonds(float iAmount)
	{
		this.diamonds = Mathf.Max(0, this.diamonds + iAmount);
	}

	/// <summary>
	/// Summed as a long and clamped, so a large grant of hearts cannot overflow.
	/// </summary>
	public void ChangeHearts(int iAmount)
	{
		long total = (long)this.hearts + iAmount;
		this.hearts = (int)Math.Max(0, Math.Min(int.MaxValue, total));
	}

	/// <summary>
	/// A player who has never bought anything; ads and free offers are aimed at such players.
	/// </summary>
	public bool IsACheapPlayer()
	{
		return this.iapPurchaseCount <= 0;
	}

	public void IncrementIAPPurchaseCount()
	{
		this.iapPurchaseCount++;
	}
	#endregion

	#region Level and rank
	public int GetLevel()
	{
		return this.level;
	}

	public int GetMaxLevel()
	{
		if (this.rankInfos == null || this.rankInfos.Length == 0)
		{
			return 1;
		}
		return this.rankInfos.Length;
	}

	/// <summary>
	/// XP still needed to reach the next level; 0 at the top level.
	/// </summary>
	public float GetXPToLevelUp()
	{
		RankInfo rankInfo = this.GetRankInfo(this.level);
		if (rankInfo == null || this.level >= this.GetMaxLevel())
		{
			return 0;
		}
		return rankInfo.xpToLevelUp;
	}

	private RankInfo GetRankInfo(int iLevel)
	{
		if (this.rankInfos == null || iLevel < 1 || iLevel > this.rankInfos.Length)
		{
			return null;
		}
		return this.rankInfos[iLevel - 1];
	}

	public string GetRankTitle()
	{
		return this.GetRankTitle(this.level);
	}

	/// <summary>
	/// The rank title of iLevel in the current language; null below level 1.
	/// </summary>
	public string GetRankTitle(int iLevel)
	{
		RankInfo rankInfo = this.GetRankInfo(Mathf.Min(iLevel, this.GetMaxLevel()));
		if (rankInfo == null)
		{
			return null;
		}
		return rankInfo.GetRankTitle();
	}

	/// <summary>
	/// The diamonds granted on reaching iLevel.
	/// </summary>
	public int GetLevelUpReward(int iLevel)
	{
		RankInfo rankInfo = this.GetRankInfo(iLevel);
		if (rankInfo == null)
		{
			return 0;
		}
		return rankInfo.rewardDiamonds;
	}

	/// <summary>
	/// The diamonds that buy the next level at once; 0 at the top level.
	/// </summary>
	public float GetLevelUpCost()
	{
		RankInfo rankInfo = this.GetRankInfo(this.level);
		if (rankInfo == null || this.level >= this.GetMaxLevel())
		{
			return 0;
		}
		return rankInfo.levelUpCostDiamonds;
	}

	/// <summary>
	/// Adds XP, going up as many levels as it pays for, then reports the change. A level-up also
	/// raises the multiplier.
	/// </summary>
	public void AddXP(float iAmount)
	{
		if (iAmount <= 0)
		{
			return;
		}

		string oldRank = this.GetRankTitle();
		int oldLevel = this.level;

		this.xp += iAmount;
		while (this.level < this.GetMaxLevel() && this.xp >= this.GetXPToLevelUp())
		{
			this.xp -= this.GetXPToLevelUp();
			this.level++;
		}
		if (this.level >= this.GetMaxLevel())
		{
			this.xp = 0;
		}

		bool hasLeveledUp = this.level > oldLevel;
		bool hasNewRank = hasLeveledUp && this.GetRankTitle() != oldRank;
		if (hasLeveledUp)
		{
			this.UpdateMultiplier();
		}

		if (updateXPDelegate != null)
		{
			updateXPDelegate(this.xp, oldRank, hasLeveledUp, hasNewRank);
		}
	}
	#endregion

	#region Multiplier
	private float CalculateMultiplier()
	{
		float value = BASE_MULTIPLIER + MULTIPLIER_PER_LEVEL * (this.level - 1) + MULTIPLIER_PER_WEAPON_UPGRADE * this.totalWeaponsUpgraded;
		return Mathf.Min(MAX_MULTIPLIER, value);
	}

	/// <summary>
	/// Recomputes the multiplier from the level and the weapon upgrades and reports it when it
	/// changed.
	/// </summary>
	public void UpdateMultiplier()
	{
		float newMultiplier = this.CalculateMultiplier();
		bool hasChanged = Mathf.Abs(newMultiplier - this.multiplier) > 0.0001f;
		this.multiplier = newMultiplier;

		if (hasChanged && updateMultiplierDelegate != null)
		{
			updateMultiplierDelegate(this.multiplier, this.GetMultiplierAsInt());
		}
	}

	/// <summary>
	/// The multiplier in percent: 1.25 gives 125.
	/// </summary>
	public int GetMultiplierAsInt()
	{
		return Mathf.RoundToInt(this.multiplier * 100);
	}
	#endregion

	#region Counters
	public void IncrementWeaponsUpgraded()
	{
		this.totalWeaponsUpgraded++;
	}

	public void IncrementKillCount()
	{
		this.totalKillCount++;
	}

	public void IncrementStageUnlockCount()
	{
		this.stageUnlockCount++;
	}

	public void SetIsSaveFileHacker()
	{
		this.isSaveFileHacker = true;
	}

	public bool IsHacker()
	{
		return this.isSaveFileHacker;
	}
	#endregion

	#region Time
	public void SetInstalledDateTime(DateTime iDateTime)
	{
		this.installedDateTime = iDateTime;
	}

	/// <summary>
	/// The server time minus the device clock, added to the device clock wherever the game reads
	/// the time, so that changing the device clock does not shorten timers.
	/// </summary>
	public void UpdateDeviceTimeOffset(TimeSpan iTimeOffset)
	{
		this.deviceTimeOffset = iTimeOffset;
	}

	/// <summary>
	/// Only positive spans count, so a clock that went back does not take time away.
	/// </summary>
	public void IncrementTotalGameTime(TimeSpan iTimeSpan)
	{
		if (iTimeSpan > TimeSpan.Zero)
		{
			this.totalGameTime += iTimeSpan;
		}
	}
	#endregion
}
