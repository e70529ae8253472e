/*
 * Plays the HUD with taps in a full game: one test covers the menu, its tabs, the option panel and
 * the weapon customization button, the other covers the what's-new and objectives panels after a
 * boot that counts as an update.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HudTests
{
	[Fact]
	public void TheMenuOpensSwitchesTabsAndClosesAndTheOptionButtonOpensItsPanel()
	{
		// Clearing the static flag makes this world play the office intro again, even when an
		// earlier test in the process has already seen it.
		BossScript.alreadyPlayedIntro = false;
		Play.NewGame();
		GameStart.Tap(480f, 320f);
		EngineHost.Run(1f);
		// The intro parks the menu button off the screen, where no finger reaches it.
		Vector3 parked = Play.OnHud(HUD.instance.openMenuButton);
		// A tap at the parked point lands beyond the screen and must not open the menu; the 15 s
		// run lets the intro finish and bring the button in.
		Assert.True(parked.x > Screen.width);
		GameStart.Tap(parked.x, parked.y);
		Assert.False(HUD.isMainMenuOpen);
		EngineHost.Run(15f);

		Play.TapOn(HUD.instance.openMenuButton);
		EngineHost.Run(0.5f);
		Assert.True(HUD.isMainMenuOpen);

		tk2dButton bossTab = HUD.instance.mainMenu.tabButtons.First(b => b.GetComponent<EnumHUDTab>().hudTab == HUDTab.Boss);
		tk2dSprite tabSprite = bossTab.GetComponent<tk2dSprite>();
		Play.TapOn(bossTab);
		Assert.Equal(tabSprite.GetSpriteIdByName("menuTabBossOn"), tabSprite.spriteId);

		Play.TapOn(HUD.instance.optionButton);
		Assert.NotNull(GameObject.Find("OptionPanel(Clone)"));

		Object.Destroy(GameObject.Find("OptionPanel(Clone)"));
		EngineHost.Run(0.5f);
		Play.TapOn(HUD.instance.closeMenuButton);
		EngineHost.Run(0.5f);
		Assert.False(HUD.isMainMenuOpen);

		// The wrench hides itself when it opens its menu; its tap still reaches no weapon.
		BossScript boss = PlayScene.instance.GetCurrentBoss();
		float hp = boss.GetBossHP();
		Play.TapOn(HUD.instance.openWeaponCustomizationMenuButton);
		EngineHost.Run(1f);
		Assert.True(HUD.isWeaponCustomizationMenuOpen);
		// Unchanged HP shows that the tap which opened the weapon customization menu fired no
		// weapon.
		Assert.Equal(hp, boss.GetBossHP());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AfterAnUpdateWhatsNewShowsAndFromLevelTwoTheObjectivesPopUpListsTheObjectivesWithTheirProgress()
	{
		string version = GameModel.appVersion;
		try
		{
			Play.ReadyBoss();
			// Holding the boss in the spinning blades for ten seconds is an objective.
			PlayScene.instance.SelectWeapon(WeaponID.SpinningBlade);
			Play.TapAt(PlayScene.instance.GetCurrentBoss().head.transform.position + Vector3.up * 0.5f);
			EngineHost.Run(11f);
			GameModel.instance.AddXP(Play.Player.GetXPToLevelUp());
			Assert.Equal(2, Play.Player.GetLevel());
			// Saving under an older version number makes the next boot treat it as an update;
			// finally puts the static back for later tests.
			GameModel.appVersion = "1.9";
			EngineHost.Quit();
		}
		finally { GameModel.appVersion = version; }

		GameStart.BootToPlayScene();
		// The panel is not up at boot but is up within 2.5 s.
		Assert.Null(Object.FindObjectOfType<WhatsNewPanelScript>());
		EngineHost.Run(2.5f);
		Assert.NotNull(Object.FindObjectOfType<WhatsNewPanelScript>());
		Object.Destroy(Object.FindObjectOfType<WhatsNewPanelScript>().gameObject);
		EngineHost.Run(1f);

		Play.TapOn(HUD.instance.objectiveButton);
		ObjectivePanelScript panel = Object.FindObjectOfType<ObjectivePanelScript>();
		// A row's texts are its description, progress, reward and state; the 11 s spent in the
		// blades earlier completed that objective, while the slap objective is untouched.
		SpriteText[] bladeRow = panel.transform.Find("RowObjTrivia33").GetComponentsInChildren<SpriteText>();
		Assert.Equal(new[] { "Keep the boss in the spinning blades for 10 seconds", "1/1", "5 diamonds", "Completed" }, bladeRow.Select(t => t.Text));
		SpriteText[] slapRow = panel.transform.Find("RowObjTrivia17").GetComponentsInChildren<SpriteText>();
		Assert.Equal(new[] { "Make the boss dizzy with a hand slap finisher", "0/10", "500 coins", "" }, slapRow.Select(t => t.Text));
		// Nine rows carry a Progress label.
		Assert.Equal(9, panel.GetComponentsInChildren<SpriteText>().Count(t => t.name == "Progress"));
	}
}
