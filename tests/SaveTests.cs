/*
 * Checks the rotating save files: each save writes the next count into slot count % 3, and a boot
 * restores the newest readable file. SaveCount reads one slot back and gives 0 when it holds no
 * file.
 */
using System.Collections.Generic;
using MiniJSON2;
using UnityEngine;
using Xunit;

public class SaveTests
{
	static int SaveCount(int iSlot)
	{
		SaveFile file = SaveModel.ReadSaveFile(SaveModel.GetSaveFileName(iSlot), typeof(SaveFile)) as SaveFile;
		return file == null ? 0 : file.saveCount;
	}

	/// <summary>The count of the newest file; it lies in slot count % 3.</summary>
	static int Newest()
	{
		int newest = System.Math.Max(SaveCount(0), System.Math.Max(SaveCount(1), SaveCount(2)));
		// With counts 3, 4 and 5 in slots 0, 1 and 2, the newest, 5, must lie in slot 2.
		Assert.Equal(newest, SaveCount(newest % 3));
		return newest;
	}

	[Fact]
	public void PauseAutoSaveAndQuitRotateTheFilesAndASecondStartRestoresTheNewest()
	{
		Play.NewGame();
		GameModel.instance.AddCoins(6000f, IncomeType.None);
		GameModel.instance.AddXP(5f);
		Assert.True(GameModel.instance.BuyStage(StageID.Russia));
		float xp = Play.Player.xp;

		int before = Newest();
		EngineHost.Pause();
		Assert.Equal(before + 1, Newest());
		EngineHost.Resume();
		// The 121 one-second steps contain exactly one autosave, so the count rises by one.
		for(int i = 0; i < 121; i++) EngineHost.Step(1f);
		Assert.Equal(before + 2, Newest());
		EngineHost.Quit();
		Assert.Equal(before + 3, Newest());

		GameStart.BootToPlayScene();
		Assert.False(GameModel.instance.isNewGame);
		// Coins, xp and the stage bought before the quits all come back from the newest file.
		Assert.Equal(2000f, Play.Player.GetCoins());
		Assert.Equal(xp, Play.Player.xp);
		Assert.Equal(StageState.Constructing, GameModel.instance.GetStageInfo(StageID.Russia).stageState);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AFileWhosePlayerInfoWasChangedIsSkipped()
	{
		Play.NewGame();
		EngineHost.Quit();
		GameStart.BootToPlayScene();
		GameModel.instance.AddCoins(500f, IncomeType.None);
		EngineHost.Quit();

		// Rewrite the newest file with richer player info but the old checksum, and make it the newest.
		string name = SaveModel.GetSaveFileName(Newest() % 3);
		SaveFile file = (SaveFile)SaveModel.ReadSaveFile(name, typeof(SaveFile));
		Dictionary<string, object> master = (Dictionary<string, object>)Json.Deserialize(file.masterSaveString);
		master["playerInfoSaveString"] = ((string)master["playerInfoSaveString"]).Replace("1500", "999999");
		file.masterSaveString = GHEncryption.SimpleEncrypt(Json.Serialize(master));
		file.saveCount = 10;
		SaveModel.WriteSaveFile(name, file, typeof(SaveFile));
		// The rewrite keeps the old checksum, so reading the file back gives saveCount -1 instead
		// of the 10 written.
		Assert.Equal(-1, ((SaveFile)SaveModel.ReadSaveFile(name, typeof(SaveFile))).saveCount);

		GameStart.BootToPlayScene();
		// Boot skips that file and restores the one from the first quit, which holds the 1000
		// coins the game had before the 500 were added.
		Assert.Equal(1000f, Play.Player.GetCoins());
	}
}
