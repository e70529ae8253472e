using System.Linq;
using UnityEngine;
using Xunit;

public class HudTests
{
	[Fact]
	public void TheMenuOpensSwitchesTabsAndClosesAndTheOptionButtonOpensItsPanel()
	{
		BossScript.alreadyPlayedIntro = false;
		Play.NewGame();
		GameStart.Tap(480f, 320f);
		EngineHost.Run(1f);
		// The intro parks the menu button off the screen, where no finger reaches it.
		Vector3 parked = Play.OnHud(HUD.instance.openMenuButton);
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
		Assert.Equal(hp, boss.GetBossHP());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AfterAnUpdateWhatsNewShowsAndFromLevelTwoTheObjectiveButtonOpensItsPanel()
	{
		string version = GameModel.appVersion;
		Play.NewFolder();
		try
		{
			GameModel.appVersion = "1.9";
			GameStart.BootToPlayScene();
			GameModel.instance.AddXP(Play.Player.GetXPToLevelUp());
			Assert.Equal(2, Play.Player.GetLevel());
			EngineHost.Quit();
		}
		finally { GameModel.appVersion = version; }

		GameStart.BootToPlayScene();
		Assert.Null(Object.FindObjectOfType<WhatsNewPanelScript>());
		EngineHost.Run(2.5f);
		Assert.NotNull(Object.FindObjectOfType<WhatsNewPanelScript>());
		Object.Destroy(Object.FindObjectOfType<WhatsNewPanelScript>().gameObject);
		EngineHost.Run(1f);

		Play.TapOn(HUD.instance.objectiveButton);
		Assert.NotNull(GameObject.Find("ObjectivePanel(Clone)"));
	}
}
