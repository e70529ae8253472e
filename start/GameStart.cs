using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The engine's part for this game: the two scenes that the code names, the frames, the device
/// input. The program and the tests start the game through it.
/// </summary>
public static class GameStart
{
	public const string LoadingSceneName = "LoadingScene";
	public const string PlaySceneName = "PlayScene";

	static string Folder(string name) { return Path.Combine(AppContext.BaseDirectory, name); }

	// Where WebModel looks when the server stand-in (stubs/GameServer) is not running: nothing answers.
	static readonly string noServerAddress = WebModel.serverAddress;

	/// <summary>An empty world with both scenes registered and the loading scene loaded.</summary>
	public static void Boot()
	{
		EngineHost.Reset();
		EngineHost.ResourcesFolder = Folder("Resources");
		WebModel.serverAddress = GameServer.address ?? noServerAddress;
		EngineHost.RegisterScene(LoadingSceneName, () => UnityEngine.Object.Instantiate(Resources.Load("HUD/LoadingModel")).name = "LoadingModel");
		EngineHost.RegisterScene(PlaySceneName, () => EngineHost.BuildScene(Folder(Path.Combine("Scenes", PlaySceneName))));
		EngineHost.LoadScene(LoadingSceneName);
	}

	/// <summary>Boots and runs frames until "PlayScene" has loaded and the game is up.</summary>
	public static void BootToPlayScene()
	{
		Boot();
		RunUntilLoaded();
	}

	/// <summary>Runs frames until "PlayScene" has loaded and the game is up.</summary>
	public static void RunUntilLoaded()
	{
		for(int i = 0; i < 600 && (Application.loadedLevelName != PlaySceneName || GameModel.instance == null || !GameModel.instance.isGameLoaded); i++)
			EngineHost.Step();
	}

	/// <summary>The short status the program prints at the end.</summary>
	public static string Status()
	{
		if(GameModel.instance == null) return "The game did not start.";
		PlayerInfo player = GameModel.instance.playerModel.playerInfo;
		BossScript boss = PlayScene.instance.GetCurrentBoss();
		List<string> saves = new List<string>();
		for(int i = 0; i < 3; i++)
			if(File.Exists(SaveModel.GetSaveFileName(i))) saves.Add(SaveModel.GetSaveFileName(i));
		return string.Format(CultureInfo.InvariantCulture,
			"coins {0}, diamonds {1}, hearts {2}, level {3}, stage {4}, weapon {5}, boss health {6}/{7}, save files: {8}",
			player.GetCoins(), player.GetDiamonds(), player.GetRevives(), player.GetLevel(),
			PlayScene.instance.GetCurrentStageID(), PlayScene.instance.GetCurrentWeaponID(),
			boss != null ? boss.GetBossHP() : 0f, boss != null ? boss.GetBossMaxHP() : 0f,
			saves.Count > 0 ? string.Join(", ", saves) : "none");
	}

	#region Device input
	public static void Tap(float x, float y)
	{
		EngineHost.TouchBegin(0, new Vector2(x, y));
		EngineHost.Step();
		EngineHost.TouchEnd(0);
		EngineHost.Step();
	}

	public static void Swipe(float x1, float y1, float x2, float y2)
	{
		const int steps = 5;
		EngineHost.TouchBegin(0, new Vector2(x1, y1));
		EngineHost.Step();
		for(int i = 1; i <= steps; i++)
		{
			EngineHost.TouchMove(0, Vector2.Lerp(new Vector2(x1, y1), new Vector2(x2, y2), i / (float)steps));
			EngineHost.Step();
		}
		EngineHost.TouchEnd(0);
		EngineHost.Step();
	}

	public static void Key(string name)
	{
		EngineHost.KeyDown(name);
		EngineHost.Step();
		EngineHost.KeyUp(name);
		EngineHost.Step();
	}

	/// <summary>Runs one line of device input: tap X Y, swipe X1 Y1 X2 Y2, key NAME or wait SECONDS.</summary>
	public static void Command(string line)
	{
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0 || words[0].StartsWith("#")) return;
		Func<int, float> number = i => float.Parse(words[i], CultureInfo.InvariantCulture);
		switch(words[0])
		{
			case "tap": Tap(number(1), number(2)); break;
			case "swipe": Swipe(number(1), number(2), number(3), number(4)); break;
			case "key": Key(words[1]); break;
			case "wait": EngineHost.Run(number(1)); break;
			default: throw new ArgumentException("Unknown input: " + line);
		}
	}
	#endregion
}
