/*
 * Boots from a fresh save folder and checks that the loading scene and its model come first. It
 * then runs to the play scene and checks the new-game state: coins, revives, first stage, HUD and
 * boss. Half a second later, the loading overlay and spinner must be cleared.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheLoadingSceneHandsOverToANewGame()
	{
		Play.NewFolder();
		GameStart.Boot();
		Assert.Equal(GameStart.LoadingSceneName, Application.loadedLevelName);
		Assert.NotNull(LoadingModel.instance);

		GameStart.BootToPlayScene();
		Assert.Equal(GameStart.PlaySceneName, Application.loadedLevelName);
		Assert.True(GameModel.instance.isNewGame);
		Assert.Equal(1000f, Play.Player.GetCoins());
		Assert.Equal(867725562, Play.Player.GetRevives());
		Assert.Equal(StageID.Stage_0, PlayScene.instance.GetCurrentStageID());
		Assert.True(HUD.instance.gameObject.activeInHierarchy);
		Assert.NotNull(PlayScene.instance.GetCurrentBoss());

		EngineHost.Run(0.5f);
		// Unity's == null is true for a destroyed object, so this passes whether the field was
		// cleared or its object was destroyed.
		Assert.True(LoadingModel.instance.loadingGO == null, "the loading overlay is gone");
		Assert.False(LoadingModel.instance.busySpinGO.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}
}
