/*
 * Holds fifteen tunable values, each with a public getter and a private setter, so only this class
 * changes them. LoadFromJSON is the only way they change: it resets them to defaults when reading
 * a save string, or when no defaults were ever set, then overlays just the keys the JSON carries.
 * A server string is laid over whatever is current, and once parsed the save model is told to
 * save. GetJSONString writes every value back under the same keys.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON2;

/// <summary>
/// Values the game server can tune: ads and rewards, review mode, the level from which blood
/// shows, the crown boss bonus. Each starts at its default, then takes the saved value, then the
/// server's when it sends one.
/// </summary>
public class ServerVars : MonoBehaviour
{
	#region Ads
	public float bossDeathAdsChance { get; private set; }
	public bool canDoFlurryVideo { get; private set; }
	public bool canDoTapjoyDirectPlay { get; private set; }
	public bool canShowBossDeathVideo { get; private set; }
	public bool canShowStartUpAds { get; private set; }
	public bool enableKiipForAndroid { get; private set; }
	public bool enableEveryPlay { get; private set; }
	#endregion

	#region Rewards
	public int checkOutGameClickRewardAmount { get; private set; }
	public int checkOutVideoReward { get; private set; }
	public int freeCoinTaskRewardAmount { get; private set; }
	public int instantBattleBonusDiamonds { get; private set; }
	public int minLevelForInstantBattle { get; private set; }
	#endregion

	#region App
	public bool isInReview { get; private set; }
	public string latestVersion { get; private set; }
	public int minLevelToShowBlood { get; private set; }
	#endregion

	/// <summary>
	/// Stays false until SetDefaults first runs, so a server load that arrives before any save read
	/// still starts from defaults.
	/// </summary>
	private bool hasDefaults = false;

	/// <summary>
	/// Sets all fifteen values and marks hasDefaults, so a later server load overlays instead of
	/// resetting.
	/// </summary>
	private void SetDefaults()
	{
		this.hasDefaults = true;
		this.bossDeathAdsChance = 0.2f;
		this.canDoFlurryVideo = true;
		this.canDoTapjoyDirectPlay = true;
		this.canShowBossDeathVideo = true;
		this.canShowStartUpAds = true;
		this.enableKiipForAndroid = false;
		this.enableEveryPlay = true;

		this.checkOutGameClickRewardAmount = 50;
		this.checkOutVideoReward = 20;
		this.freeCoinTaskRewardAmount = 100;
		this.instantBattleBonusDiamonds = 5;
		this.minLevelForInstantBattle = 2;

		this.isInReview = false;
		// Until a saved or server value replaces it, the latest version equals the running app's
		// own version.
		this.latestVersion = GameModel.appVersion;
		this.minLevelToShowBlood = 3;
	}

	/// <summary>
	/// iIsFromSaveFile is true for the saved string (read at start with the defaults under it) and
	/// false for values the server sent, which are then saved. Keys missing from the JSON keep
	/// their current value.
	/// </summary>
	public void LoadFromJSON(string iJSONString, bool iIsFromSaveFile)
	{
		// A save read always restarts from defaults, so nothing from an earlier load survives it,
		// while a server read keeps current values. Example: the save holds checkOutVideoReward 30
		// and the server sends only isInReview true, so the reward stays 30.
		if (iIsFromSaveFile || !this.hasDefaults)
		{
			this.SetDefaults();
		}

		Dictionary<string, object> dict = null;
		if (!string.IsNullOrEmpty(iJSONString))
		{
			// The as cast gives null for JSON that is not an object, such as an array or a number.
			dict = Json.Deserialize(iJSONString) as Dictionary<string, object>;
		}
		// Empty, null or non-object input changes nothing beyond the defaults reset and is not
		// marked for saving.
		if (dict == null)
		{
			return;
		}

		// Each key is read only when present, so an absent key keeps the value already set.
		if (dict.ContainsKey("bossDeathAdsChance")) this.bossDeathAdsChance = GHTool.GetFloatFromDict("bossDeathAdsChance", dict);
		if (dict.ContainsKey("canDoFlurryVideo")) this.canDoFlurryVideo = GHTool.GetBoolFromDict("canDoFlurryVideo", dict);
		if (dict.ContainsKey("canDoTapjoyDirectPlay")) this.canDoTapjoyDirectPlay = GHTool.GetBoolFromDict("canDoTapjoyDirectPlay", dict);
		if (dict.ContainsKey("canShowBossDeathVideo")) this.canShowBossDeathVideo = GHTool.GetBoolFromDict("canShowBossDeathVideo", dict);
		if (dict.ContainsKey("canShowStartUpAds")) this.canShowStartUpAds = GHTool.GetBoolFromDict("canShowStartUpAds", dict);
		if (dict.ContainsKey("enableKiipForAndroid")) this.enableKiipForAndroid = GHTool.GetBoolFromDict("enableKiipForAndroid", dict);
		if (dict.ContainsKey("enableEveryPlay")) this.enableEveryPlay = GHTool.GetBoolFromDict("enableEveryPlay", dict);

		if (dict.ContainsKey("checkOutGameClickRewardAmount")) this.checkOutGameClickRewardAmount = GHTool.GetIntFromDict("checkOutGameClickRewardAmount", dict);
		if (dict.ContainsKey("checkOutVideoReward")) this.checkOutVideoReward = GHTool.GetIntFromDict("checkOutVideoReward", dict);
		if (dict.ContainsKey("freeCoinTaskRewardAmount")) this.freeCoinTaskRewardAmount = GHTool.GetIntFromDict("freeCoinTaskRewardAmount", dict);
		if (dict.ContainsKey("instantBattleBonusDiamonds")) this.instantBattleBonusDiamonds = GHTool.GetIntFromDict("instantBattleBonusDiamonds", dict);
		if (dict.ContainsKey("minLevelForInstantBattle")) this.minLevelForInstantBattle = GHTool.GetIntFromDict("minLevelForInstantBattle", dict);

		if (dict.ContainsKey("isInReview")) this.isInReview = GHTool.GetBoolFromDict("isInReview", dict);
		// An explicit null is skipped too, so latestVersion keeps its current string rather than
		// taking null.
		if (dict.ContainsKey("latestVersion") && dict["latestVersion"] != null) this.latestVersion = GHTool.GetStringFromDict("latestVersion", dict);
		if (dict.ContainsKey("minLevelToShowBlood")) this.minLevelToShowBlood = GHTool.GetIntFromDict("minLevelToShowBlood", dict);

		// Reading the save itself does not ask for a save; only server data does.
		if (!iIsFromSaveFile)
		{
			GameModel.instance.saveModel.SetNeedToSaveServerVars();
		}
	}

	public string GetJSONString()
	{
		// Every value goes under the key LoadFromJSON reads, so passing this string back with
		// iIsFromSaveFile true restores all fifteen.
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict["bossDeathAdsChance"] = this.bossDeathAdsChance;
		dict["canDoFlurryVideo"] = this.canDoFlurryVideo;
		dict["canDoTapjoyDirectPlay"] = this.canDoTapjoyDirectPlay;
		dict["canShowBossDeathVideo"] = this.canShowBossDeathVideo;
		dict["canShowStartUpAds"] = this.canShowStartUpAds;
		dict["enableKiipForAndroid"] = this.enableKiipForAndroid;
		dict["enableEveryPlay"] = this.enableEveryPlay;
		dict["checkOutGameClickRewardAmount"] = this.checkOutGameClickRewardAmount;
		dict["checkOutVideoReward"] = this.checkOutVideoReward;
		dict["freeCoinTaskRewardAmount"] = this.freeCoinTaskRewardAmount;
		dict["instantBattleBonusDiamonds"] = this.instantBattleBonusDiamonds;
		dict["minLevelForInstantBattle"] = this.minLevelForInstantBattle;
		dict["isInReview"] = this.isInReview;
		dict["latestVersion"] = this.latestVersion;
		dict["minLevelToShowBlood"] = this.minLevelToShowBlood;
		return Json.Serialize(dict);
	}
}
