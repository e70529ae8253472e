/*
 * Drives the game through its start and menus to check player settings. A fresh save folder should
 * adopt the system language. The options pop-up toggles each setting and switches the language,
 * and those choices are read back after a quit and a fresh boot. The back key opens a confirmation
 * panel instead of quitting at once. Between taps, EngineHost.Run or Step advances the engine so
 * the UI and GameModel catch up.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	[Fact]
	public void ANewGameTakesTheSystemLanguage()
	{
		Play.NewFolder();
		GameStart.Boot();
		// The language is set after Boot and before the load finishes, and the test expects the
		// new game to have adopted it once loading is done.
		EngineHost.SetSystemLanguage(SystemLanguage.German);
		GameStart.RunUntilLoaded();
		EngineHost.Run(0.2f);
		Assert.Equal(Language.German, GameModel.language);
	}

	[Fact]
	public void TheOptionsPopUpChangesEachSettingAndTheLanguageAndTheyAreKept()
	{
		Play.ReadyBoss();
		Play.TapOn(HUD.instance.openMenuButton);
		// Half a second lets the menu open before its option button is tapped.
		EngineHost.Run(0.5f);
		Play.TapOn(HUD.instance.optionButton);
		OptionPanelScript panel = Object.FindObjectOfType<OptionPanelScript>();
		SpriteText sound = panel.soundButton.GetComponentInChildren<SpriteText>();
		Assert.Equal("Sound: On", sound.Text);

		Play.TapOn(panel.soundButton);
		Assert.True(GameModel.gameMuted);
		Assert.Equal("Sound: Off", sound.Text);
		// Off, then on again at the loudest allowed, a quarter.
		Play.TapOn(panel.bossVoiceButton);
		Assert.Equal(0f, GameModel.bossVoiceVolume);
		Play.TapOn(panel.bossVoiceButton);
		Assert.Equal(0.25f, GameModel.bossVoiceVolume);
		Play.TapOn(panel.bossTalkBubbleButton);
		Assert.False(GameModel.bossTalkBubbleIsOn);
		Play.TapOn(panel.notificationButton);
		Assert.False(GameModel.allowNotification);
		Play.TapOn(panel.everyplayButton);
		Assert.False(GameModel.allowEveryPlay);

		// Single fails the test unless exactly one language entry in the panel is French.
		Play.TapOn(panel.GetComponentsInChildren<EnumLanguage>().Single(l => l.language == Language.French));
		Assert.Equal(Language.French, GameModel.language);
		// The same sound label is now rendered in French and still shows the muted state.
		Assert.Equal("Son: Non", sound.Text);
		// Unity's overloaded != is false for a destroyed object, so this checks the panel survived
		// the language switch.
		Assert.True(panel != null);
		EngineHost.Quit();

		// A reboot straight to the play scene must read every setting back from what was saved.
		GameStart.BootToPlayScene();
		Assert.True(GameModel.gameMuted);
		Assert.Equal(0.25f, GameModel.bossVoiceVolume);
		Assert.False(GameModel.bossTalkBubbleIsOn);
		Assert.False(GameModel.allowNotification);
		Assert.False(GameModel.allowEveryPlay);
		Assert.Equal(Language.French, GameModel.language);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheBackKeyAsksBeforeQuitting()
	{
		Play.NewGame();
		// The panel must appear while the game is still running.
		GameStart.Key("escape");
		PanelScript panel = Object.FindObjectOfType<PanelScript>();
		Assert.NotNull(panel);
		Assert.False(EngineHost.HasQuit);

		Play.TapOn(panel.yesButton);
		// One more frame passes before the quit is expected to register.
		EngineHost.Step();
		Assert.True(EngineHost.HasQuit);
	}
}
