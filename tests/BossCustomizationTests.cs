/*
 * Drives the boss tab of the main menu and the boss customization menu with real taps, then checks
 * what the boss, its profile and the menu tiles show. Each test starts from OpenBossTab, which
 * readies the boss, opens the menu and picks the Boss tab; MakeBoss and TapItem then work on that
 * open tab. Sprites are compared by the name of the main texture on a layer's material, which is
 * the sheet's resource path, so a wrong sheet shows up as a different string. Every test ends by
 * asserting that no frame threw.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BossCustomizationTests
{
	static BossModel Bosses { get { return GameModel.instance.bossModel; } }
	static BossCustomizationMenuScript Menu { get { return HUD.instance.bossCustomizationMenu; } }

	static string Texture(Component iLayer)
	{
		return iLayer.renderer.material.mainTexture.name;
	}

	static BossBodyPartHeadLWF Head(BossScript iBoss)
	{
		return iBoss.head.GetComponent<BossBodyPartHeadLWF>();
	}

	static BossScript OpenBossTab()
	{
		BossScript boss = Play.ReadyBoss();
		Play.TapOn(HUD.instance.openMenuButton);
		// Half a second lets the menu open before its Boss tab button is looked up and tapped.
		EngineHost.Run(0.5f);
		Play.TapOn(HUD.instance.mainMenu.tabButtons.First(b => b.GetComponent<EnumHUDTab>().hudTab == HUDTab.Boss));
		EngineHost.Run(0.5f);
		return boss;
	}

	static BossMenuItemScript Tile(string iName)
	{
		// First throws when no tile has that name, so a missing profile fails the test here rather
		// than at a later assert.
		return HUD.instance.mainMenu.bossScrollList.GetComponentsInChildren<BossMenuItemScript>().First(t => t.displayName.Text == iName);
	}

	static string[] TileNames()
	{
		return HUD.instance.mainMenu.bossScrollList.GetComponentsInChildren<BossMenuItemScript>().Select(t => t.displayName.Text).ToArray();
	}

	/// <summary>The "+" tile, then yes on the question; the customization menu opens on the new boss.</summary>
	static void MakeBoss()
	{
		// The new-boss tile first asks a question; the yes button of the one open PanelScript
		// creates the boss.
		Play.TapOn(HUD.instance.mainMenu.bossScrollList.GetComponentInChildren<BossMenuItemNewScript>());
		Play.TapOn(Object.FindObjectOfType<PanelScript>().yesButton);
		EngineHost.Run(0.5f);
	}

	/// <summary>Picks the category, then its item tile (the items in data file order).</summary>
	static void TapItem(BossCustomizationCategory iCategory, int iItem)
	{
		Play.TapOn(Menu.categoryButtons[(int)iCategory]);
		// Item tiles are found by name, the category's enum name plus the index: TapItem(Hair, 2)
		// looks for BossCustomizationMenuItemHair2.
		Play.TapOn(GameObject.Find("BossCustomizationMenuItem" + iCategory + iItem).transform);
	}

	[Fact]
	public void ATapOnABossTileDressesTheBossInThatProfile()
	{
		BossScript boss = OpenBossTab();
		// A new game lists the built-in Joe and one more profile, in that order; the boss in the
		// scene wears Joe's hair while the Joe Jr tile already shows another hair sheet.
		Assert.Equal(new[] { "Joe", "Joe Jr" }, TileNames());
		Assert.Equal("LWFSprites/Boss/Faces/Hair/JoeHair/HairLWF_sheet", Texture(Head(boss).hairLWFSprite));
		Assert.Equal("LWFSprites/Boss/Faces/Hair/JoesDad/HairLWF_sheet", Texture(Tile("Joe Jr").hairLWFSprite));

		// Joe, the built-in boss, is not edited: no edit button on his tile.
		Transform edit = HUD.instance.mainMenu.editBossButton.transform;
		Assert.Equal(GHConst.POS_OFF_SCREEN, edit.localPosition);

		BossMenuItemScript joeJr = Tile("Joe Jr");
		Play.TapOn(joeJr);
		Assert.Equal("Joe Jr", Bosses.currentSelectedBoss.bossName);
		// Selecting Joe Jr brings the edit button onto his tile, within 0.4 units, and redresses
		// the boss in his hair and suit without waiting a frame.
		Assert.True(Vector3.Distance(edit.position, joeJr.transform.position) < 0.4f);
		Assert.Equal("LWFSprites/Boss/Faces/Hair/JoesDad/HairLWF_sheet", Texture(Head(boss).hairLWFSprite));
		Assert.Equal("LWFSprites/Boss/Clothes/BlackSuit/BlackSuit_Body_0", Texture(boss.body.GetComponent<BossBodyPartLWF>().clothesLWFSprite));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheNewTileMakesABossThatIsListedSelectedAndOpenForEditing()
	{
		OpenBossTab();
		MakeBoss();
		// The new profile is named with the next number, takes the selection, and the
		// customization menu opens with its name.
		Assert.Equal(new[] { "Joe", "Joe Jr", "Boss 2" }, TileNames());
		Assert.Equal("Boss 2", Bosses.currentSelectedBoss.bossName);
		Assert.True(HUD.isBossCustomizationMenuOpen);
		Assert.Equal("Boss 2", Menu.bossNameText.Text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheMenuFreezesTheBossAsideDressesItAndSellsItems()
	{
		BossScript boss = OpenBossTab();
		MakeBoss();
		// The body turns kinematic as soon as the menu opens; after a second the boss has been
		// moved aside to x = -3, checked to two decimals.
		Assert.True(boss.body.rigidbody.isKinematic);
		EngineHost.Run(1f);
		Assert.Equal(-3f, boss.bodyTransform.position.x, 2);

		// A free item goes on the profile, the preview and the boss at once.
		TapItem(BossCustomizationCategory.Hair, 0);
		string blankHair = "LWFSprites/Boss/BlankTextures/Hair/HairLWF_sheet";
		// Hair item 0 is HairID.None, drawn with the blank hair sheet on both the menu's preview
		// icon and the boss.
		Assert.Equal(HairID.None, Bosses.currentSelectedBoss.hairID);
		Assert.Equal(blankHair, Texture(Menu.bossIcon.hairLWFSprite));
		Assert.Equal(blankHair, Texture(Head(boss).hairLWFSprite));

		// Above the player's level: the locked panel; the buy button pays diamonds (300 coins / 20),
		// and when they are short it offers more instead.
		TapItem(BossCustomizationCategory.Hair, 2);
		PanelScript locked = GameObject.Find("LockedCustomizationPanel(Clone)").GetComponent<PanelScript>();
		// After yes on the locked panel, the first buy finds too few diamonds and opens the
		// funding panel, which the test then destroys by hand.
		Play.TapOn(locked.yesButton);
		EngineHost.Run(0.5f);
		Play.TapOn(Menu.buyButton);
		Assert.NotNull(Object.FindObjectOfType<FundingPanelScript>());
		Object.Destroy(Object.FindObjectOfType<FundingPanelScript>().gameObject);
		// Sets the balance to exactly 20 diamonds, whatever it was; the buy leaves 5, so the item
		// cost 15.
		GameModel.instance.AddDiamonds(20f - Play.Player.GetDiamonds(), IncomeType.None);
		EngineHost.Run(0.5f);
		Play.TapOn(Menu.buyButton);
		Assert.Equal(5f, Play.Player.GetDiamonds());
		Assert.Equal("LWFSprites/Boss/Faces/Hair/JoesDad/HairLWF_sheet", Texture(Head(boss).hairLWFSprite));

		// A coin item: tried on in the preview only, then bought.
		float coins = Play.Player.GetCoins();
		TapItem(BossCustomizationCategory.Hat, 1);
		Assert.Equal("LWFSprites/Boss/Faces/Hat/BowlerHat/HatLWF_sheet", Texture(Menu.bossIcon.hatLWFSprite));
		// Trying on changes only the preview icon; the profile keeps HatID.None until the buy,
		// which takes 100 coins and dresses the boss too.
		Assert.Equal(HatID.None, Bosses.currentSelectedBoss.hatID);
		Play.TapOn(Menu.buyButton);
		Assert.Equal(coins - 100f, Play.Player.GetCoins());
		Assert.Equal("LWFSprites/Boss/Faces/Hat/BowlerHat/HatLWF_sheet", Texture(Head(boss).hatLWFSprite));

		Play.TapOn(Menu.doneButton);
		EngineHost.Run(1f);
		Assert.False(HUD.isBossCustomizationMenuOpen);
		// Done gives the body back to physics, and the new boss's tile shows the bought hat.
		Assert.False(boss.body.rigidbody.isKinematic);
		Assert.Equal("LWFSprites/Boss/Faces/Hat/BowlerHat/HatLWF_sheet", Texture(Tile("Boss 2").hatLWFSprite));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BossesAndBoughtItemsSurviveARestart()
	{
		OpenBossTab();
		MakeBoss();
		// Ten diamonds are added so that Glasses item 1 can be bought; done and quit then save the
		// game.
		GameModel.instance.AddDiamonds(10f, IncomeType.None);
		TapItem(BossCustomizationCategory.Glasses, 1);
		Play.TapOn(Menu.buyButton);
		Play.TapOn(Menu.doneButton);
		EngineHost.Run(1f);
		EngineHost.Quit();

		// A second boot in the same working folder reads that save back: the profile list, the
		// selection, the glasses, their bought flag and the boss's glasses sheet.
		GameStart.BootToPlayScene();
		EngineHost.Run(1f);
		Assert.Equal(new[] { "Joe", "Joe Jr", "Boss 2" }, TileNames());
		Assert.Equal("Boss 2", Bosses.currentSelectedBoss.bossName);
		Assert.Equal(GlassesID.Sunglasses, Bosses.currentSelectedBoss.glassesID);
		Assert.True(Bosses.GetBossCustomizationList(BossCustomizationCategory.Glasses)[1].isBought);
		Assert.Equal("LWFSprites/Boss/Faces/Glasses/Sunglasses/GlassesLWF_sheet", Texture(Head(PlayScene.instance.GetCurrentBoss()).glassesLWFSprite));
		Assert.Empty(EngineHost.Exceptions);
	}
}
