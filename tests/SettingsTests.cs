using UnityEngine;
using Xunit;

public class SettingsTests
{
	[Fact]
	public void ANewGameTakesTheSystemLanguageAndAChangeIsAnnouncedAndKept()
	{
		Play.NewFolder();
		GameStart.Boot();
		EngineHost.SetSystemLanguage(SystemLanguage.German);
		GameStart.RunUntilLoaded();
		EngineHost.Run(0.2f);
		Assert.Equal(Language.German, GameModel.language);

		Language? heard = null;
		GameModel.changedLanguageDelegate += l => heard = l;
		GameModel.instance.ChangeLanguage(Language.French);
		Assert.Equal(Language.French, heard);
		EngineHost.Quit();

		GameStart.BootToPlayScene();
		EngineHost.Run(0.2f);
		Assert.Equal(Language.French, GameModel.language);
	}

	[Fact]
	public void TheSettingsAreSavedAndRestored()
	{
		Play.NewGame();
		GameModel.SetGameMuted(true);
		GameModel.SetBossVoiceVolume(0.1f);
		GameModel.SetBossTalkBubble(false);
		GameModel.SetAllowNotifications(false);
		EngineHost.Quit();

		GameStart.BootToPlayScene();
		Assert.True(GameModel.gameMuted);
		Assert.Equal(0.1f, GameModel.bossVoiceVolume);
		Assert.False(GameModel.bossTalkBubbleIsOn);
		Assert.False(GameModel.allowNotification);

		// The voice volume is capped at a quarter.
		GameModel.SetBossVoiceVolume(0.9f);
		Assert.Equal(0.25f, GameModel.bossVoiceVolume);
	}

	[Fact]
	public void TheBackKeyAsksBeforeQuitting()
	{
		Play.NewGame();
		GameStart.Key("escape");
		PanelScript panel = Object.FindObjectOfType<PanelScript>();
		Assert.NotNull(panel);
		Assert.False(EngineHost.HasQuit);

		Play.TapOn(panel.yesButton);
		EngineHost.Step();
		Assert.True(EngineHost.HasQuit);
	}
}
