using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON2;

/// <summary>
/// The daily Crown Boss: once a day (local date) the HUD offers an instant battle; accepting it
/// crowns the boss, and killing the crowned boss pays the server-tuned diamond bonus. The next
/// battle is offered the following day.
/// </summary>
public class InstantBattleModel : MonoBehaviour
{
	private const float CHECK_INTERVAL_SECONDS = 60f;

	public string currentBattleType { get; private set; }
	public bool isBattleOn { get; private set; }

	// Local time of the last crown boss kill; DateTime(0) before the first.
	private DateTime lastBattleWonTime = new DateTime(0);
	private bool isOfferShown = false;

	#region MonoBehaviour
	private void Start()
	{
		BossScript.bossDeathDelegate += this.BossDeathHandler;
		this.StartCoroutine(this.CheckInstantBattleLoop());
	}

	private void OnDestroy()
	{
		BossScript.bossDeathDelegate -= this.BossDeathHandler;
	}
	#endregion

	#region Save / Load
	public void LoadFromJSON(string iJSONString)
	{
		this.currentBattleType = InstantBattleType.None;
		this.isBattleOn = false;
		this.lastBattleWonTime = new DateTime(0);

		Dictionary<string, object> dict = null;
		if (!string.IsNullOrEmpty(iJSONString))
		{
			dict = Json.Deserialize(iJSONString) as Dictionary<string, object>;
		}
		if (dict == null)
		{
			return;
		}

		this.isBattleOn = GHTool.GetBoolFromDict("isBattleOn", dict);
		if (dict.ContainsKey("currentBattleType") && dict["currentBattleType"] != null)
		{
			this.currentBattleType = GHTool.GetStringFromDict("currentBattleType", dict);
		}
		if (dict.ContainsKey("lastBattleWonTime") && dict["lastBattleWonTime"] != null)
		{
			long ticks = Convert.ToInt64(dict["lastBattleWonTime"], CultureInfo.InvariantCulture);
			if (ticks >= DateTime.MinValue.Ticks && ticks <= DateTime.MaxValue.Ticks)
			{
				this.lastBattleWonTime = new DateTime(ticks);
			}
		}
	}

	public string GetJSONString()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict["isBattleOn"] = this.isBattleOn;
		dict["currentBattleType"] = this.currentBattleType;
		dict["lastBattleWonTime"] = this.lastBattleWonTime.Ticks;
		return Json.Serialize(dict);
	}
	#endregion

	#region Battle
	/// <summary>
	/// Waits for the loaded game, puts the crown back on a battle saved while running, then offers
	/// the day's battle whenever one is due.
	/// </summary>
	private IEnumerator CheckInstantBattleLoop()
	{
		while (GameModel.instance == null || !GameModel.instance.isGameLoaded || HUD.instance == null)
		{
			yield return null;
		}

		if (this.isBattleOn)
		{
			this.CrownCurrentBoss();
		}

		while (true)
		{
			this.CheckInstantBattle();
			yield return new WaitForSeconds(CHECK_INTERVAL_SECONDS);
		}
	}

	private void CheckInstantBattle()
	{
		if (this.isBattleOn || this.isOfferShown || !this.IsInstantBattleDue())
		{
			return;
		}
		this.isOfferShown = true;
		HUD.instance.ShowInstantCrownBossButton();
	}

	/// <summary>
	/// A battle is due once a local day after the last win, from the server-tuned level on.
	/// </summary>
	private bool IsInstantBattleDue()
	{
		if (GameModel.instance.playerModel.playerInfo.GetLevel() < GameModel.instance.serverVars.minLevelForInstantBattle)
		{
			return false;
		}
		return GameModel.instance.GetCurrentLocalDateTime().Date > this.lastBattleWonTime.Date;
	}

	/// <summary>
	/// The player took the offer from the HUD's crown boss button: the boss gets the crown.
	/// </summary>
	public void InstantBattleAccepted()
	{
		if (this.isBattleOn)
		{
			return;
		}
		this.isOfferShown = false;
		this.isBattleOn = true;
		this.currentBattleType = InstantBattleType.InstantBattle1;
		this.CrownCurrentBoss();
	}

	private void CrownCurrentBoss()
	{
		if (PlayScene.instance != null && PlayScene.instance.GetCurrentBoss() != null)
		{
			PlayScene.instance.GetCurrentBoss().hasCrown = true;
		}
	}

	private void BossDeathHandler(bool iIsDramaticKill, WeaponID iWeaponID, BodyPart iBodyPart, bool iHadCrown)
	{
		if (!this.isBattleOn || !iHadCrown)
		{
			return;
		}

		this.isBattleOn = false;
		this.currentBattleType = InstantBattleType.None;
		this.lastBattleWonTime = GameModel.instance.GetCurrentLocalDateTime();

		int bonusDiamonds = GameModel.instance.serverVars.instantBattleBonusDiamonds;
		GameModel.instance.AddDiamonds(bonusDiamonds, IncomeType.None);

		if (HUD.instance != null)
		{
			string message = Localization.GetLocalizedString("You are rewarded with") + " " + bonusDiamonds + " " + Localization.GetDiamondString(bonusDiamonds) + ". "
				+ Localization.GetLocalizedString("Come back tomorrow for the next Crown Boss!");
			HUD.instance.narrator.PlayMessage(message);
		}
	}
	#endregion
}
