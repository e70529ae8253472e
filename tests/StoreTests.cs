/*
 * Exercises store and economy flows through the running game. It covers store tiles and prices,
 * paid and unpaid purchases, and the funding pop-up that appears when coins or diamonds run short.
 * It also covers sales that carry over a restart, the weapon-part inventory, level-ups, HUD
 * counters with the multiplier bar, and buying, upgrading and assembling weapons. Purchases credit
 * only while StoreBilling.testPurchasesPay is set, and PayingTap sets it for a single tap. In the
 * checks, coin packs credit 1.5 times their listed size.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Issue 6: the store and economy screens, through the game as the start runs it.</summary>
public class StoreTests
{
	static void OpenTab(HUDTab iTab)
	{
		// The menu button is tapped only when the menu is closed. Half a second after each tap
		// lets the menu and then the tab open.
		if (!HUD.isMainMenuOpen)
		{
			Play.TapOn(HUD.instance.openMenuButton);
			EngineHost.Run(0.5f);
		}
		Play.TapOn(TabButton(iTab));
		EngineHost.Run(0.5f);
	}

	static tk2dButton TabButton(HUDTab iTab)
	{
		return HUD.instance.mainMenu.tabButtons.First(b => b.GetComponent<EnumHUDTab>().hudTab == iTab);
	}

	static bool IsStoreTabOpen()
	{
		tk2dSprite sprite = TabButton(HUDTab.Store).GetComponent<tk2dSprite>();
		// The Store tab counts as open only while the menu is open and the tab button shows its
		// "menuTabStoreOn" sprite.
		return HUD.isMainMenuOpen && sprite.spriteId == sprite.GetSpriteIdByName("menuTabStoreOn");
	}

	static BankMenuItemScript Tile(BankItemID iBankItemID)
	{
		return Object.FindObjectsOfType<BankMenuItemScript>().First(t => t.bankItemID == iBankItemID);
	}

	static string BonusText(BankMenuItemScript iTile)
	{
		// Returns null when the tile has no bonus label child.
		Transform bonus = iTile.transform.Find("StoreRewardBonusText(Clone)");
		return bonus != null ? bonus.GetComponent<SpriteText>().Text : null;
	}

	static void PayingTap(Component iTarget)
	{
		// The flag is cleared in finally, even if the tap throws, so every other tap stays unpaid.
		StoreBilling.testPurchasesPay = true;
		try { Play.TapOn(iTarget); }
		finally { StoreBilling.testPurchasesPay = false; }
	}

	[Fact]
	public void StoreTilesShowThePacksAndOnlyAPaidPurchaseCreditsItsPackWhileOnline()
	{
		// The test price is registered only while ReadyBoss loads the store, then cleared. The
		// tile keeps the price it read, while Diamonds1 shows its default "$0.99".
		StoreBilling.testProductPrices["com.gartatro.beattheboss3.coins2"] = "2,99 €";
		try { Play.ReadyBoss(); }
		finally { StoreBilling.testProductPrices.Clear(); }
		OpenTab(HUDTab.Store);
		BankMenuItemScript tile = Tile(BankItemID.Coins2);
		Assert.Equal("x3500", tile.itemReward.Text);
		Assert.Equal("2,99 €", tile.itemPrice.Text);
		Assert.Equal("$0.99", Tile(BankItemID.Diamonds1).itemPrice.Text);

		float coins = Play.Player.GetCoins();
		// A plain tap credits nothing. The paying tap credits 3500 × 1.5 = 5250 coins.
		Play.TapOn(tile);
		Assert.Equal(coins, Play.Player.GetCoins());
		PayingTap(tile);
		Assert.Equal(coins + 3500 * 1.5f, Play.Player.GetCoins());

		// Offline, a paid tap credits no diamonds and opens a panel instead.
		EngineHost.SetInternetReachability(NetworkReachability.NotReachable);
		PayingTap(Tile(BankItemID.Diamonds1));
		Assert.Equal(0f, Play.Player.GetDiamonds());
		Assert.NotNull(Object.FindObjectOfType<PanelScript>());
	}

	[Fact]
	public void BuyingAStageShortOfCoinsOpensTheFundingPopUpWhoseSaleStripLeadsToTheStore()
	{
		Play.ReadyBoss();
		OpenTab(HUDTab.Stage);
		Play.TapOn(GameObject.Find("StageMenuItemRussia").transform);
		FundingPanelScript panel = Object.FindObjectOfType<FundingPanelScript>();
		// Russia costs more than the coins on hand, so the funding pop-up offers coins3 (6500) as
		// the cheap pack and one of coins4 to coins6 as the value pack.
		Assert.Equal(IAPItem.coins3, panel.cheapPackage);
		Assert.Equal("6500", panel.cheapestReward.Text);
		Assert.Contains(panel.valuePackage, new[] { IAPItem.coins4, IAPItem.coins5, IAPItem.coins6 });
		Assert.True(panel.freeButton.gameObject.activeInHierarchy);

		// After three seconds the sale strip is tapped. It must close the pop-up and open the
		// Store tab.
		EngineHost.Run(3f);
		Play.TapOn(panel.bonusSaleButton);
		EngineHost.Run(0.5f);
		Assert.True(panel == null);
		Assert.True(IsStoreTabOpen());
	}

	[Fact]
	public void APaidFundingPackGoesOnToBuyTheStageAndThenToSpeedItUp()
	{
		Play.ReadyBoss();
		OpenTab(HUDTab.Stage);
		Play.TapOn(GameObject.Find("StageMenuItemRussia").transform);
		FundingPanelScript panel = Object.FindObjectOfType<FundingPanelScript>();
		EngineHost.Run(1f);
		PayingTap(panel.cheapestButton);
		EngineHost.Run(0.5f);
		Assert.Equal(StageState.Constructing, GameModel.instance.GetStageInfo(StageID.Russia).stageState);
		// The coins are 1000 at the start, plus 6500 × 1.5 = 9750 from the pack, minus 5000 for
		// the stage, leaving 5750.
		Assert.Equal(1000f + 6500 * 1.5f - 5000f, Play.Player.GetCoins());

		// Six diamonds finish the hour left; the sale started by the pop-up pays 15 for the pack of 10.
		Play.TapOn(GameObject.Find("StageMenuItemRussia").transform);
		panel = Object.FindObjectOfType<FundingPanelScript>();
		Assert.Equal(IAPItem.diamonds1, panel.cheapPackage);
		EngineHost.Run(1f);
		PayingTap(panel.cheapestButton);
		Assert.Equal(StageState.Unlocked, GameModel.instance.GetStageInfo(StageID.Russia).stageState);
		// The pack credits 15 diamonds and the speed-up spends 6, leaving 9.
		Assert.Equal(9f, Play.Player.GetDiamonds());
	}

	[Fact]
	public void ANeedBeyondEveryDiamondPackIsOfferedAndPaidInDiamonds()
	{
		Play.ReadyBoss();
		float coins = Play.Player.GetCoins();
		// The check fails for 800, which opens a funding pop-up offering diamonds1. Paying it
		// credits 15 diamonds and leaves the coins untouched.
		Assert.False(IAPModel.instance.CheckIfHaveEnoughToSpend(true, 800f, IAPConvertType.None, string.Empty));
		FundingPanelScript panel = Object.FindObjectOfType<FundingPanelScript>();
		Assert.Equal(IAPItem.diamonds1, panel.cheapPackage);
		EngineHost.Run(1f);
		PayingTap(panel.cheapestButton);
		Assert.Equal(15f, Play.Player.GetDiamonds());
		Assert.Equal(coins, Play.Player.GetCoins());
	}

	[Fact]
	public void ASaleStillOnAtTheNextStartIsAnnouncedAndShowsTheBonusAmounts()
	{
		Play.ReadyBoss();
		OpenTab(HUDTab.Store);
		PayingTap(Tile(BankItemID.Coins1));
		// After a real purchase the player no longer counts as cheap, and a sale is on when the
		// game quits.
		Assert.False(Play.Player.IsACheapPlayer());
		Assert.True(IAPModel.instance.isIAPSalesOn);
		EngineHost.Quit();

		GameStart.BootToPlayScene();
		EngineHost.Run(2f);
		// After the reboot the Coins1 tile shows "x1500". Tapping yes on the sales panel closes it
		// and opens the Store tab.
		Assert.Equal("x1500", BonusText(Tile(BankItemID.Coins1)));
		Play.TapOn(Object.FindObjectOfType<IAPSalesPanelScript>().yesButton);
		EngineHost.Run(0.5f);
		Assert.Null(Object.FindObjectOfType<IAPSalesPanelScript>());
		Assert.True(IsStoreTabOpen());
	}

	[Fact]
	public void TheInventoryShowsThePartCountsAndBuysWithDiamondsAndSellsForCoins()
	{
		Play.ReadyBoss();
		GameModel.instance.AddDiamonds(12, IncomeType.None);
		Play.TapOn(HUD.instance.openWeaponCustomizationMenuButton);
		EngineHost.Run(0.5f);
		Play.TapOn(HUD.instance.weaponCustomizationMenuGO.GetComponent<WeaponCustomizationMenuScript>().inventoryButton);
		InventoryPanelScript panel = Object.FindObjectOfType<InventoryPanelScript>();
		InventoryWeaponPart[] tiles = panel.GetComponentsInChildren<InventoryWeaponPart>().Where(t => t.gameObject.activeSelf).ToArray();
		// Only active tiles are counted: 15 parts, all at "0".
		Assert.Equal(15, tiles.Length);
		Assert.All(tiles, t => Assert.Equal("0", t.partCountText.Text));

		InventoryWeaponPart scope = tiles.First(t => t.weaponPartID == WeaponPartID.Scope);
		Play.TapOn(scope.partButton);
		// The scope costs 6, so 12 diamonds drop to 6. Selling it back pays 120 coins and returns
		// the counts to "0".
		Assert.Equal("6", panel.buyDiamondPriceText.Text);
		Play.TapOn(panel.buyButton);
		Assert.Equal(6f, Play.Player.GetDiamonds());
		Assert.Equal("1", scope.partCountText.Text);
		float coins = Play.Player.GetCoins();
		Play.TapOn(panel.sellButton);
		Assert.Equal(coins + 120f, Play.Player.GetCoins());
		Assert.Equal("0", scope.partCountText.Text);
		Assert.Equal("0", panel.currentPartOwnCountText.Text);
	}

	[Fact]
	public void AfterTheSceneIsLoadedAgainABoughtPartIsNoLongerCountedOnTheOldInventory()
	{
		Play.ReadyBoss();
		Play.TapOn(HUD.instance.openWeaponCustomizationMenuButton);
		EngineHost.Run(0.5f);
		Play.TapOn(HUD.instance.weaponCustomizationMenuGO.GetComponent<WeaponCustomizationMenuScript>().inventoryButton);
		InventoryPanelScript panel = Object.FindObjectOfType<InventoryPanelScript>();
		SpriteText scopeCount = panel.GetComponentsInChildren<InventoryWeaponPart>().First(t => t.weaponPartID == WeaponPartID.Scope).partCountText;
		// The old panel's label is kept across the scene reload, and a scope bought afterwards
		// must leave it at "0".
		Application.LoadLevel(GameStart.PlaySceneName);
		EngineHost.Step();
		GameStart.RunUntilLoaded();
		GameModel.instance.AddDiamonds(6, IncomeType.None);
		Assert.True(GameModel.instance.weaponModel.BuyWeaponPart(WeaponPartID.Scope));
		Assert.Equal("0", scopeCount.Text);
	}

	[Fact]
	public void ANewRankOpensOneLevelUpPanelThatCreditsItsRewardAndTheUnlockedSkinIsAnnounced()
	{
		Play.ReadyBoss();
		// 3500 XP lifts the player to level 6 with exactly one level-up panel. That panel shows
		// rank ASSISTANT and a reward of 10, and the 10 diamonds are credited.
		GameModel.instance.AddXP(3500f);
		EngineHost.Run(2f);
		Assert.Equal(6, Play.Player.GetLevel());
		LevelUpPanelScript panel = Assert.Single(Object.FindObjectsOfType<LevelUpPanelScript>());
		Assert.Equal("ASSISTANT", panel.NewRankText.GetComponent<SpriteText>().Text);
		Assert.Equal("10", panel.RewardText.GetComponent<SpriteText>().Text);
		Assert.Equal(10f, Play.Player.GetDiamonds());
		// The skins of the levels passed on the way are named first.
		for (int i = 0; i < 40 && !HUD.instance.narrator.messageText.Text.Contains("Zebra"); i++)
			EngineHost.Run(0.5f);
		Assert.Contains("Zebra", HUD.instance.narrator.messageText.Text);
	}

	[Fact]
	public void TheMenuLevelUpButtonBuysTheNextLevelWithDiamonds()
	{
		Play.ReadyBoss();
		GameModel.instance.AddDiamonds(10, IncomeType.None);
		OpenTab(HUDTab.Weapon);
		Play.TapOn(HUD.instance.mainMenu.levelUpButton);
		Play.TapOn(Object.FindObjectOfType<PanelScript>().yesButton);
		// After yes, the level is 2 and 10 diamonds have dropped to 3, so the step cost 7.
		Assert.Equal(2, Play.Player.GetLevel());
		Assert.Equal(3f, Play.Player.GetDiamonds());
		Assert.StartsWith("Level 2", HUD.instance.mainMenu.levelText.Text);
	}

	[Fact]
	public void TheCountersMoveToTheNewTotalsAndTheMultiplierBarShowsTheMultiplier()
	{
		Play.ReadyBoss();
		GameModel.instance.AddCoins(250, IncomeType.None);
		GameModel.instance.AddDiamonds(7, IncomeType.None);
		GameModel.instance.AddHearts(2, IncomeType.None);
		EngineHost.Run(0.5f);
		// Half a second lets each HUD counter move to the model's new total.
		Assert.Equal(Play.Player.GetCoins().ToString(), HUD.instance.coinText.Text);
		Assert.Equal("7", HUD.instance.diamondText.Text);
		Assert.Equal((float)Play.Player.GetRevives(), float.Parse(HUD.instance.heartText.Text));

		MultiplierBarScript bar = HUD.instance.multiplierBar.GetComponent<MultiplierBarScript>();
		Assert.Equal("100%", bar.percentageText.Text);
		Assert.Equal(bar.green, bar.frontBar.color);
		// XP for one level moves the bar from 100% to 104%, turns the front bar orange and leaves
		// the back bar green.
		GameModel.instance.AddXP(Play.Player.GetXPToLevelUp());
		Assert.Equal("104%", bar.percentageText.Text);
		Assert.Equal(bar.orange, bar.frontBar.color);
		Assert.Equal(bar.green, bar.backBar.color);
	}

	[Fact]
	public void AfterTheSceneIsLoadedAgainARisingMultiplierSparklesOnlyOnTheNewBar()
	{
		Play.NewGame();
		// The scene is reloaded after a new game, and two level-ups follow. Only one multiplier
		// effect may exist afterwards.
		Application.LoadLevel(GameStart.PlaySceneName);
		EngineHost.Step();
		GameStart.RunUntilLoaded();
		GameModel.instance.AddXP(Play.Player.GetXPToLevelUp());
		GameModel.instance.AddXP(Play.Player.GetXPToLevelUp());
		Assert.Equal(3, Play.Player.GetLevel());
		Assert.Single(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "IncreaseMultiplierEffect(Clone)");
	}

	[Fact]
	public void WeaponsAreBoughtUpgradedAndAssembledFromPartsAndSpedUpWithDiamonds()
	{
		Play.ReadyBoss();
		GameModel.instance.AddCoins(1000, IncomeType.None);
		GameModel.instance.AddDiamonds(10, IncomeType.None);
		OpenTab(HUDTab.Weapon);
		float coins = Play.Player.GetCoins();
		GameObject uzi = GameObject.Find("WeaponMenuItemUzi");
		Play.TapOn(uzi.transform);
		Assert.True(GameModel.instance.GetWeaponInfo(WeaponID.Uzi).isBought);
		// The Uzi costs 600 coins. Upgrading it to Maxed costs 1200 more, 1800 in all.
		Assert.Equal(coins - 600f, Play.Player.GetCoins());
		Play.TapOn(HUD.instance.mainMenu.upgradeWeaponButton);
		Play.TapOn(uzi.transform);
		Assert.Equal(WeaponLevel.Maxed, GameModel.instance.GetWeaponLevel(WeaponID.Uzi));
		Assert.Equal(coins - 1800f, Play.Player.GetCoins());
		Play.TapOn(HUD.instance.mainMenu.upgradeWeaponButton);

		// Short of coins, the funding pop-up's pack completes the purchase, and the tile shows it.
		GameObject mp5 = GameObject.Find("WeaponMenuItemMP55D3");
		Play.TapOn(mp5.transform);
		EngineHost.Run(1f);
		// Without enough coins, the funding pop-up's cheapest pack completes the MP55D3 purchase,
		// and its price label then goes blank.
		PayingTap(Object.FindObjectOfType<FundingPanelScript>().cheapestButton);
		Assert.True(GameModel.instance.GetWeaponInfo(WeaponID.MP55D3).isBought);
		Assert.Equal(string.Empty, mp5.transform.Find("Price").GetComponent<SpriteText>().Text);

		Play.TapOn(HUD.instance.mainMenu.weaponCategoryButtons.First(c => c.weaponCategory == WeaponCategory.Melee));
		// With blade and handle bought, tapping the sword starts assembling. That uses the blade
		// and shows "29:59" on the tile. A second tap finishes it, leaving 0 diamonds.
		GameModel.instance.BuyWeaponPart(WeaponPartID.Blade);
		GameModel.instance.BuyWeaponPart(WeaponPartID.Handle);
		GameObject sword = GameObject.Find("WeaponMenuItemSamuraiSword");
		Play.TapOn(sword.transform);
		Assert.True(GameModel.instance.GetWeaponInfo(WeaponID.SamuraiSword).isAssembling);
		Assert.Equal(0, GameModel.instance.weaponModel.GetWeaponPartCount(WeaponPartID.Blade));
		Assert.Equal("29:59", sword.transform.Find("Price").GetComponent<SpriteText>().Text);
		Play.TapOn(sword.transform);
		Assert.True(GameModel.instance.GetWeaponInfo(WeaponID.SamuraiSword).isBought);
		Assert.Equal(0f, Play.Player.GetDiamonds());
	}
}
