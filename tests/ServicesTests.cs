/*
 * Runs whole games against GameServer and the ad, reward and recording classes, whose static test
 * switches each test sets and puts back in finally. NewGame, ReadyBoss and Restart first clear the
 * static delegates that earlier worlds left behind. Until steps frames in real time while the
 * server answers; Shown tells whether a HUD button lies strictly inside the screen; Panel finds an
 * open PanelScript by its title text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Issue 8: ads, free rewards, the game's server, notifications, the crown boss and video recording.</summary>
public class ServicesTests
{
	// A process starts with none of these; here every boot is a new world in one process, and the
	// first-commit AdsModel never leaves them, so the earlier worlds' handlers go first.
	static void ForgetEarlierWorlds()
	{
		BossScript.bossDeathDelegate = null;
		PlayerModel.playerSyncedDelegate = null;
		HUD.mainMenuStateChangedDelegate = null;
		PlayerInfo.updateXPDelegate = null;
	}

	static void NewGame() { ForgetEarlierWorlds(); Play.NewGame(); }

	// A new game past the office intro, whose first tap starts it.
	static void ReadyBoss() { ForgetEarlierWorlds(); Play.ReadyBoss(); }

	static void Restart() { EngineHost.Quit(); ForgetEarlierWorlds(); GameStart.BootToPlayScene(); }

	// The server answers in real time: frames run until the condition holds or the time is up.
	static bool Until(Func<bool> iCondition, double iSeconds = 10)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!iCondition() && watch.Elapsed.TotalSeconds < iSeconds)
		{
			EngineHost.Step();
			Thread.Sleep(2);
		}
		// The condition is checked once more after the loop, so a condition met on the last step
		// still counts.
		return iCondition();
	}

	static void Kill() { PlayScene.instance.GetCurrentBoss().KillBoss(false); }

	static bool Shown(Component iButton)
	{
		Vector3 p = Play.OnHud(iButton);
		// The bounds are strict, so a button parked on the screen's edge or beyond it counts as
		// hidden.
		return p.x > 0f && p.x < Screen.width && p.y > 0f && p.y < Screen.height;
	}

	static PanelScript Panel(string iTitle)
	{
		return Object.FindObjectsOfType<PanelScript>().FirstOrDefault(p => p.title != null && p.title.Text == iTitle);
	}

	[Fact]
	public void TheServerTimeIsTakenAtStartAndOnResumeASlowAnswerAskedAgainAndWithoutServerTheGameIsOffline()
	{
		GameServer.Start();
		try
		{
			GameServer.clockOffset = TimeSpan.FromHours(3);
			// The first server_time answer is held back 1.5 s, so the game asks again and two
			// requests arrive before it connects; its offset then matches the server's 3 h lead.
			GameServer.SlowDownNextAnswers("server_time", 1, TimeSpan.FromSeconds(1.5));
			NewGame();
			Assert.True(Until(() => GameModel.instance.isConnectedToGHServer));
			Assert.Equal(2, GameServer.Requests("server_time").Count);
			Assert.InRange(GameModel.instance.GetDeviceTimeOffset().TotalHours, 2.99, 3.01);

			GameServer.clockOffset = TimeSpan.FromHours(-1);
			EngineHost.Pause();
			EngineHost.Resume();
			// Resuming drops the connection at once and asks for the time again, which now gives
			// -1 h.
			Assert.False(GameModel.instance.isConnectedToGHServer);
			Assert.True(Until(() => GameModel.instance.isConnectedToGHServer));
			Assert.InRange(GameModel.instance.GetDeviceTimeOffset().TotalHours, -1.01, -0.99);
		}
		finally { GameServer.Stop(); }

		// With the server stopped, the game stays offline for a second of real time and keeps a
		// zero offset.
		NewGame();
		Until(() => false, 1);
		Assert.False(GameModel.instance.isConnectedToGHServer);
		Assert.Equal(TimeSpan.Zero, GameModel.instance.GetDeviceTimeOffset());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ANonNewStartAndTheKillsAskChartboostWhichHasNoAdSoPlayGoesOnAndTheRatePromptComesAtTwentyKills()
	{
		List<string> asked = new List<string>();
		Action<string> noAd = iLocation => asked.Add(iLocation);
		Chartboost.didFailToCacheInterstitialEvent += noAd;
		try
		{
			NewGame();
			EngineHost.Run(3.5f);
			Restart();
			EngineHost.Run(2.5f);
			// A new game asks for no start-up ad; after the restart it is asked for between 2.5 s
			// and 3.5 s in.
			Assert.Empty(asked);
			EngineHost.Run(1f);
			Assert.Equal(new[] { "StartUpAds" }, asked);

			for (int kill = 1; kill <= 20; kill++)
			{
				Kill();
				EngineHost.Run(1.1f);
				// The first ad comes at a kill from 2 to 4; the rate prompt waits for the 20th.
				if (kill == 1) Assert.DoesNotContain("BossDeath", asked);
				if (kill == 4) Assert.Contains("BossDeath", asked);
				// The rate prompt, titled with localized string 26, is open only after the 20th
				// kill.
				Assert.Equal(kill == 20, Panel(Localization.GetLocalizedString(26)) != null);
				PlayScene.instance.ReviveBoss();
			}
			Assert.NotNull(Panel(Localization.GetLocalizedString(26)));
			// Showing the prompt leaves 2 in ratePromtCountLeft.
			Assert.Equal(2, Play.Player.ratePromtCountLeft);
			Assert.Empty(EngineHost.Exceptions);
		}
		finally { Chartboost.didFailToCacheInterstitialEvent -= noAd; }
	}

	[Fact]
	public void AfterAKillTheFreeCoinButtonOffersTapjoysVideoWhenFlurryHasNoneAndTheServerCreditsTheViewIgnoringItCounts()
	{
		GameServer.Start();
		// With testAdAvailable set, a kill brings the free coin button onto the screen.
		TapjoyPlugin.testAdAvailable = true;
		try
		{
			ReadyBoss();
			Kill();
			EngineHost.Run(0.5f);
			Assert.True(Shown(HUD.instance.freeCoinButton));

			// Tapjoy reports the finished view to the game's server, which hands the reward out.
			float coins = Play.Player.GetCoins();
			Play.TapOn(HUD.instance.freeCoinButton);
			// The 20 coins come only after the server's answer is handled, so Until waits for
			// them; 2.5 s later the button is gone.
			Assert.True(Until(() => Play.Player.GetCoins() == coins + 20f));
			EngineHost.Run(2.5f);
			Assert.False(Shown(HUD.instance.freeCoinButton));

			PlayScene.instance.ReviveBoss();
			Kill();
			EngineHost.Run(0.5f);
			Assert.True(Shown(HUD.instance.freeCoinButton));
			PlayScene.instance.ReviveBoss();
			EngineHost.Run(0.5f);
			Assert.False(Shown(HUD.instance.freeCoinButton));
			// Reviving without a tap hides the button and counts one ignored offer.
			Assert.Equal(1, Play.Player.inGameFreeRewardIgnoreCount);
		}
		finally { TapjoyPlugin.testAdAvailable = false; GameServer.Stop(); }
	}

	[Fact]
	public void TheFundingPopUpsFreeButtonGoesThroughTheFreeCoinOffersAndTheOfferWallAndTheServerConfirmsTheirRewards()
	{
		GameServer.Start();
		Chartboost.testAdFinishReason = "click";
		TapjoyPlugin.testAdAvailable = true;
		try
		{
			ReadyBoss();
			float coins = Play.Player.GetCoins();
			// The spend check opens the funding panel, which is looked up right after.
			IAPModel.instance.CheckIfHaveEnoughToSpend(false, 5000f, IAPConvertType.None, string.Empty);
			FundingPanelScript panel = Object.FindObjectOfType<FundingPanelScript>();
			EngineHost.Run(1f);
			// The free button goes through the offers in turn; each one is accepted and its reward
			// panel, titled with localized string 168, is closed, and together they pay 200 coins.
			foreach (string offer in new[] { "FACEBOOK", "Twitter" })
			{
				Play.TapOn(panel.freeButton);
				Play.TapOn(Panel(offer).yesButton);
				EngineHost.Run(2.5f);
				Play.TapOn(Panel(Localization.GetLocalizedString(168)).yesButton);
			}
			Assert.Equal(coins + 200f, Play.Player.GetCoins());

			// Then a click on Chartboost's ad: paid once the server grants one of today's check-outs.
			Play.TapOn(panel.freeButton);
			EngineHost.Run(3f);
			// The clicked ad pays 50 coins more once the server grants a check-out, and the day's
			// check-out count then reads 2.
			Assert.True(Until(() => Play.Player.GetCoins() == coins + 250f));
			Assert.Equal(2, AdsModel.instance.dailyCheckOutGamesCount);

			Play.TapOn(Panel(Localization.GetLocalizedString(168)).yesButton);
			Object.Destroy(panel.gameObject);
			EngineHost.Step();
			IAPModel.instance.CheckIfHaveEnoughToSpend(true, 10f, IAPConvertType.None, string.Empty);
			panel = Object.FindObjectOfType<FundingPanelScript>();
			EngineHost.Run(1f);
			// The queued notification carries 0 coins and 12 diamonds; once the free button is
			// tapped, the balance reaching 12 shows it was credited.
			GameServer.QueueNotification(Play.Player.deviceID, "tapjoy", 0, 12, string.Empty, string.Empty);
			Play.TapOn(panel.freeButton);
			Assert.True(Until(() => Play.Player.GetDiamonds() == 12f));
		}
		finally
		{
			Chartboost.testAdFinishReason = null;
			TapjoyPlugin.testAdAvailable = false;
			GameServer.Stop();
		}
	}

	[Fact]
	public void AfterAKillWithoutVideoAKiipMomentIsSavedAndOnlyTheRewardKiipGivesIsCredited()
	{
		GameServer.Start();
		try
		{
			GameServer.SetServerVar("enableKiipForAndroid", true);
			NewGame();
			// The flag is read while the server runs; Restart below boots with the server stopped.
			Assert.True(Until(() => GameModel.instance.serverVars.enableKiipForAndroid));
		}
		finally { GameServer.Stop(); }

		Restart();
		float diamonds = Play.Player.GetDiamonds();
		Kill();
		// A kill with Kiip.testContentQuantity at 0 credits nothing; at 7 it credits exactly 7
		// diamonds.
		Assert.Equal(diamonds, Play.Player.GetDiamonds());
		PlayScene.instance.ReviveBoss();
		Kiip.testContentQuantity = 7;
		try { Kill(); }
		finally { Kiip.testContentQuantity = 0; }
		Assert.Equal(diamonds + 7f, Play.Player.GetDiamonds());
	}

	[Fact]
	public void TheAdsLoopTakesTheDaysFreebieCountsFromTheServerAndUnreadNotificationsCreditTheirRewardsOnce()
	{
		GameServer.Start();
		try
		{
			NewGame();
			// The first day's counts come from the server: one scratch card and 3 check-outs.
			Assert.True(Until(() => AdsModel.instance.dailyScratchCardCount == 1));
			Assert.Equal(3, AdsModel.instance.dailyCheckOutGamesCount);
			HUD.instance.narrator.scratchCardIconHighlight.SetActive(false);

			// The next day on the server, which also holds a reward for the player.
			GameServer.clockOffset = TimeSpan.FromDays(1);
			GameServer.SetDailyLimit("check_out_games", 5);
			GameServer.QueueNotification(Play.Player.deviceID, "tapjoy", 30, 2, string.Empty, string.Empty);
			float coins = Play.Player.GetCoins();
			EngineHost.Pause();
			EngineHost.Resume();
			// The resume fetches the next day's limits and notifications: the check-out count
			// becomes 5, the scratch card icon lights up again, and the notification pays 30 coins
			// and 2 diamonds.
			Assert.True(Until(() => AdsModel.instance.dailyCheckOutGamesCount == 5));
			Assert.True(HUD.instance.narrator.scratchCardIconHighlight.activeSelf);
			Assert.Equal(coins + 30f, Play.Player.GetCoins());
			Assert.Equal(2f, Play.Player.GetDiamonds());

			EngineHost.Pause();
			EngineHost.Resume();
			Assert.True(Until(() => GameModel.instance.isConnectedToGHServer));
			Until(() => false, 1);
			// A second resume reconnects, but the notification already read pays nothing more.
			Assert.Equal(coins + 30f, Play.Player.GetCoins());
		}
		finally { GameServer.Stop(); }
	}

	[Fact]
	public void FromLevelTwoTheCrownBossIsOfferedItsButtonCrownsTheBossAndItsKillPaysTheBonus()
	{
		NewGame();
		EngineHost.Run(1f);
		Assert.False(Shown(HUD.instance.instantCrownBossButton));
		GameModel.instance.AddXP(Play.Player.GetXPToLevelUp());
		Restart();
		EngineHost.Run(1f);
		// After Restart the level-two boot shows the button within a second.
		Assert.True(Shown(HUD.instance.instantCrownBossButton));

		Play.TapOn(HUD.instance.instantCrownBossButton);
		EngineHost.Run(0.5f);
		Assert.False(Shown(HUD.instance.instantCrownBossButton));
		BossScript boss = PlayScene.instance.GetCurrentBoss();
		Assert.True(boss.hasCrown);
		float diamonds = Play.Player.GetDiamonds();
		Kill();
		// Killing a crowned boss pays instantBattleBonusDiamonds from the server vars and takes
		// the crown off.
		Assert.Equal(diamonds + GameModel.instance.serverVars.instantBattleBonusDiamonds, Play.Player.GetDiamonds());
		Assert.False(boss.hasCrown);
	}

	[Fact]
	public void EveryplayIsConfiguredTwoSecondsInItsButtonShowsInTheMenuOnlyWhereSupportedAndNothingRecords()
	{
		NewGame();
		GameModel.instance.AddXP(3500f);
		// ResetConfigure clears the static configured state, so this boot's setup can be seen: it
		// is not done at boot but is done by 2.5 s.
		EveryplayManager.ResetConfigure();
		Restart();
		Assert.False(EveryplayManager.Configured);
		EngineHost.Run(2.5f);
		Assert.True(EveryplayManager.Configured);

		Play.TapOn(HUD.instance.openMenuButton);
		EngineHost.Run(0.5f);
		// Without support the button stays off the menu; with testSupported set it shows.
		Assert.False(Shown(HUD.instance.everyplayButton));
		Play.TapOn(HUD.instance.closeMenuButton);
		EngineHost.Run(0.5f);
		Everyplay.testSupported = true;
		try
		{
			Play.TapOn(HUD.instance.openMenuButton);
			EngineHost.Run(0.5f);
			Assert.True(Shown(HUD.instance.everyplayButton));
			GameModel.SetAllowEveryPlay(true);
			// Allowing recording starts none, and the replay button stays hidden.
			Assert.False(Everyplay.IsRecording());
			Assert.False(Shown(HUD.instance.replayButton));
		}
		finally { Everyplay.testSupported = false; }
	}
}
