using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The player's wallet and progression: coins, diamonds, hearts and XP go through here, which
/// reports each balance change through GameModel's update delegates. It loads the rank table
/// (Documents/RankInfo), keeps the coin multiplier up to date, counts kills and syncs the
/// player's stats with the game server.
/// </summary>
public class PlayerModel : MonoBehaviour
{
	public delegate void PlayerSyncedDelegate(bool iFirstTimeSynced);
	public static PlayerSyncedDelegate playerSyncedDelegate;

	private const string RANK_INFO_FILE = "Documents/RankInfo";
	// A sync that is not forced is skipped when the last one is more recent than this.
	private const double MIN_MINUTES_BETWEEN_SYNCS = 10;

	public PlayerInfo playerInfo { get; private set; }
	public bool playerInfoSynced { get; private set; }

	private bool isSaveFileHacker = false;
	private bool isSyncing = false;
	private DateTime lastSyncTime = DateTime.MinValue;

	#region MonoBehaviour
	private void Start()
	{
		BossScript.bossDeathDelegate += this.BossDeathHandler;
		this.SyncPlayerModel(true);
	}

	private void OnDestroy()
	{
		BossScript.bossDeathDelegate -= this.BossDeathHandler;
	}
	#endregion

	#region Initialize
	public void InitializePlayerModel(SaveFile iSaveFile)
	{
		this.playerInfo = new PlayerInfo(iSaveFile.playerInfoSaveString, this.LoadAllRankInfo());
		if (this.isSaveFileHacker)
		{
			this.playerInfo.SetIsSaveFileHacker();
		}
	}

	/// <summary>
	/// Can come before InitializePlayerModel (a save file is read first); the flag then goes to the
	/// PlayerInfo when it is made.
	/// </summary>
	public void SetIsSaveFileHacker()
	{
		this.isSaveFileHacker = true;
		if (this.playerInfo != null)
		{
			this.playerInfo.SetIsSaveFileHacker();
		}
	}

	// Columns: level, XP to the next level, diamond reward on reaching the level, diamonds to buy
	// the next level, then the rank title in each language (Language order). The full title adds
	// the level's place within its rank: "Intern II".
	private RankInfo[] LoadAllRankInfo()
	{
		List<RankInfo> rankInfos = new List<RankInfo>();


		string previousTitle = null;
		int placeInRank = 0;
		foreach (string[] cols in GHTool.ReadDataRows(RANK_INFO_FILE, "Level", 4 + GHConst.LANGUAGE_COUNT))
		{

			int level = (int)ParseFloat(cols[0]);
			float xpToLevelUp = ParseFloat(cols[1]);
			int rewardDiamonds = (int)ParseFloat(cols[2]);
			float levelUpCostDiamonds = ParseFloat(cols[3]);

			string[] rankTitle = new string[GHConst.LANGUAGE_COUNT];
			for (int j = 0; j < GHConst.LANGUAGE_COUNT; j++)
			{
				rankTitle[j] = cols[4 + j].Trim();
			}

			placeInRank = (rankTitle[0] == previousTitle) ? placeInRank + 1 : 1;
			previousTitle = rankTitle[0];

			string[] fullRankTitle = new string[GHConst.LANGUAGE_COUNT];
			for (int j = 0; j < GHConst.LANGUAGE_COUNT; j++)
			{
				fullRankTitle[j] = rankTitle[j] + " " + ToRomanNumeral(placeInRank);
			}

			if (level != rankInfos.Count + 1)
			{
				Debug.LogWarning("RankInfo.txt: level " + level + " is out of order");
			}
			rankInfos.Add(new RankInfo(level, fullRankTitle, rankTitle, rewardDiamonds, levelUpCostDiamonds, xpToLevelUp));
		}

		return rankInfos.ToArray();
	}

	private static string ToRomanNumeral(int iNumber)
	{
		string[] numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
		int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
		string roman = string.Empty;
		for (int i = 0; i < values.Length; i++)
		{
			while (iNumber >= values[i])
			{
				roman += numerals[i];
				iNumber -= values[i];
			}
		}
		return roman;
	}

	private static float ParseFloat(string iValue)
	{
		float value = 0;
		float.TryParse(iValue.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		return value;
	}
	#endregion

	#region Coins
	public bool HasEnoughCoins(float iCoins)
	{
		return this.playerInfo.GetCoins() >= iCoins;
	}

	public void AddCoins(float iTotalCoins, IncomeType iIncomeType)
	{
		if (iTotalCoins <= 0)
		{
			return;
		}
		this.playerInfo.ChangeCoins(iTotalCoins);
		if (GameModel.isTestMode)
		{
			Debug.Log("Coins +" + iTotalCoins + " (" + iIncomeType + ")");
		}
		this.UpdateCoins();
	}

	/// <summary>
	/// iCoinsOnGround is how many coin pickups show the gain on screen; the whole amount goes to
	/// the wallet at once.
	/// </summary>
	public void AddCoins(float iTotalCoins, float iCoinsOnGround, IncomeType iIncomeType)
	{
		if (GameModel.isTestMode)
		{
			Debug.Log("Coins on ground: " + iCoinsOnGround);
		}
		this.AddCoins(iTotalCoins, iIncomeType);
	}

	/// <summary>
	/// Coins earned by hitting the boss; the boss has already applied the multiplier.
	/// </summary>
	public void AddCoinsViaWeapon(float iTotalCoins)
	{
		this.AddCoins(iTotalCoins, IncomeType.None);
	}

	public void SpendCoins(float iTotalCoins)
	{
		if (iTotalCoins <= 0)
		{
			return;
		}
		this.playerInfo.ChangeCoins(-iTotalCoins);
		this.UpdateCoins();
	}

	private void UpdateCoins()
	{
		if (GameModel.updateCoinsDelegate != null)
		{
			GameModel.updateCoinsDelegate(this.playerInfo.GetCoins());
		}
	}

	/// <summary>
	/// Recomputes the coin multiplier (PlayerInfo.multiplier, by which the boss raises the coins of
	/// each hit) from the level and the weapon upgrades, and reports it when it changed.
	/// </summary>
	public void UpdateCoinsRate()
	{
		this.playerInfo.UpdateMultiplier();
	}

	/// <summary>
	/// Counts a weapon upgrade, which raises the multiplier.
	/// </summary>
	public void IncrementWeaponsUpgraded()
	{
		this.playerInfo.IncrementWeaponsUpgraded();
		this.UpdateCoinsRate();
	}
	#endregion

	#region Diamonds
	public void AddDiamonds(float iTotalDiamonds, IncomeType iIncomeType)
	{
		if (iTotalDiamonds <= 0)
		{
			return;
		}
		this.playerInfo.ChangeDiamonds(iTotalDiamonds);
		if (GameModel.isTestMode)
		{
			Debug.Log("Diamonds +" + iTotalDiamonds + " (" + iIncomeType + ")");
		}
		this.UpdateDiamonds();
	}

	/// <summary>
	/// iDiamondsOnGround is how many diamond pickups show the gain on screen; the whole amount goes
	/// to the wallet at once.
	/// </summary>
	public void AddDiamonds(float iTotalDiamonds, float iDiamondsOnGround, IncomeType iIncomeType)
	{
		if (GameModel.isTestMode)
		{
			Debug.Log("Diamonds on ground: " + iDiamondsOnGround);
		}
		this.AddDiamonds(iTotalDiamonds, iIncomeType);
	}

	public void SpendDiamonds(float iTotalDiamonds)
	{
		if (iTotalDiamonds <= 0)
		{
			return;
		}
		this.playerInfo.ChangeDiamonds(-iTotalDiamonds);
		this.UpdateDiamonds();
	}

	private void UpdateDiamonds()
	{
		if (GameModel.updateDiamondsDelegate != null)
		{
			GameModel.updateDiamondsDelegate(this.playerInfo.GetDiamonds());
		}
	}
	#endregion

	#region Hearts and XP
	public void AddHearts(int iAmount, IncomeType iIncomeType)
	{
		if (iAmount <= 0)
		{
			return;
		}
		this.playerInfo.ChangeHearts(iAmount);
		if (GameModel.isTestMode)
		{
			Debug.Log("Hearts +" + iAmount + " (" + iIncomeType + ")");
		}
		this.UpdateHearts();
	}

	public void SpendHearts(int iAmount)
	{
		if (iAmount <= 0)
		{
			return;
		}
		this.playerInfo.ChangeHearts(-iAmount);
		this.UpdateHearts();
	}

	private void UpdateHearts()
	{
		if (GameModel.updateHeartsDelegate != null)
		{
			GameModel.updateHeartsDelegate(this.playerInfo.GetRevives());
		}
	}

	/// <summary>
	/// A level-up also raises the multiplier (PlayerInfo.AddXP).
	/// </summary>
	public void AddXP(float iAmount)
	{
		this.playerInfo.AddXP(iAmount);
	}
	#endregion

	#region Kills
	private void BossDeathHandler(bool iIsDramaticKill, WeaponID iWeaponID, BodyPart iBodyPart, bool iHadCrown)
	{
		if (this.playerInfo != null)
		{
			this.playerInfo.IncrementKillCount();
		}
	}
	#endregion

	#region Server sync
	/// <summary>
	/// Sends the player's stats to the game server. Unless iForceSync is set, a sync is skipped
	/// while the last successful one is recent. Success marks the player as synced and reports it.
	/// </summary>
	public void SyncPlayerModel(bool iForceSync)
	{
		if (this.playerInfo == null || this.isSyncing || WebModel.instance == null)
		{
			return;
		}
		if (!iForceSync && this.playerInfoSynced && (DateTime.UtcNow - this.lastSyncTime).TotalMinutes < MIN_MINUTES_BETWEEN_SYNCS)
		{
			return;
		}

		Dictionary<string, object> playerDict = new Dictionary<string, object>();
		playerDict["device_id"] = this.playerInfo.deviceID;
		playerDict["level"] = this.playerInfo.GetLevel();
		playerDict["xp"] = this.playerInfo.xp;
		playerDict["coins"] = this.playerInfo.GetCoins();
		playerDict["diamonds"] = this.playerInfo.GetDiamonds();
		playerDict["hearts"] = this.playerInfo.GetRevives();
		playerDict["total_kill_count"] = this.playerInfo.totalKillCount;
		playerDict["iap_purchase_count"] = this.playerInfo.iapPurchaseCount;
		playerDict["installed_version"] = this.playerInfo.installedVersion;
		playerDict["app_version"] = GameModel.appVersion;

		this.isSyncing = true;
		WebModel.instance.SyncPlayer(playerDict, this.SyncPlayerModelSuccessfulHandler, this.SyncPlayerModelFailedHandler);
	}

	private void SyncPlayerModelSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
	{
		this.isSyncing = false;
		bool isFirstTimeSynced = !this.playerInfoSynced;
		this.playerInfoSynced = true;
		this.lastSyncTime = DateTime.UtcNow;

		// The server's record comes with its tuned values, which are saved and used from then on
		// (those read at start, such as the ad services wired up, from the next start).
		Dictionary<string, object> serverVarsDict = iResult.ContainsKey("server_vars") ? iResult["server_vars"] as Dictionary<string, object> : null;
		if (serverVarsDict != null && serverVarsDict.Count > 0)
		{
			GameModel.instance.serverVars.LoadFromJSON(MiniJSON2.Json.Serialize(serverVarsDict), false);
		}

		if (playerSyncedDelegate != null)
		{
			playerSyncedDelegate(isFirstTimeSynced);
		}
	}

	private void SyncPlayerModelFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		this.isSyncing = false;
		if (GameModel.isTestMode)
		{
			Debug.Log("SyncPlayerModelFailedHandler:(" + iErrorCode + ")" + iErrorMessage);
		}
	}
	#endregion
}
