using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>Starts the game as the start does, in a fresh working folder (saves land there).</summary>
static class Play
{
	public static string NewFolder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		Environment.CurrentDirectory = folder;
		return folder;
	}

	/// <summary>A new game in a new folder, up in "PlayScene".</summary>
	public static void NewGame()
	{
		NewFolder();
		GameStart.BootToPlayScene();
	}

	/// <summary>Where a tap lands on a HUD object, seen through the HUD camera.</summary>
	public static Vector3 OnHud(Component iTarget)
	{
		return HUD.instance.hudCamera.WorldToScreenPoint(iTarget.transform.position);
	}

	/// <summary>Taps the HUD object once it stands on the screen: one parked off it or sliding in is waited for.</summary>
	public static void TapOn(Component iTarget)
	{
		Vector3 p = OnHud(iTarget), last = p;
		Rect screen = new Rect(0f, 0f, Screen.width, Screen.height);
		for (int i = 0; i < 1800 && (!screen.Contains(p) || p != last); i++)
		{
			last = p;
			EngineHost.Step();
			p = OnHud(iTarget);
		}
		GameStart.Tap(p.x, p.y);
	}

	/// <summary>A new game past the office intro (a tap starts it), with the boss standing in the scene.</summary>
	public static BossScript ReadyBoss()
	{
		NewGame();
		GameStart.Tap(480f, 320f);
		EngineHost.Run(16f);
		return PlayScene.instance.GetCurrentBoss();
	}

	/// <summary>
	/// Opens the menu's Weapon tab at the weapon's category, scrolls its list until its tile shows
	/// and taps the tile: once to buy it when it is not yet bought, then to take it into the game,
	/// which closes the menu.
	/// </summary>
	public static void TakeWeaponFromMenu(WeaponID iWeaponID)
	{
		WeaponInfo info = GameModel.instance.GetWeaponInfo(iWeaponID);
		MainMenuScript menu = HUD.instance.mainMenu;
		TapOn(HUD.instance.openMenuButton);
		EngineHost.Run(0.5f);
		TapOn(menu.tabButtons.First(b => b.GetComponent<EnumHUDTab>().hudTab == HUDTab.Weapon));
		EngineHost.Run(0.5f);
		TapOn(menu.weaponCategoryButtons.First(c => c.weaponCategory == info.weaponCategory));
		EngineHost.Run(0.5f);
		Transform list = menu.weaponScrollList.First(l => l.transform.Find("WeaponMenuItem" + iWeaponID) != null).transform;
		Transform tile = list.Find("WeaponMenuItem" + iWeaponID);
		for (int i = 0; i < 20 && !tile.gameObject.activeSelf; i++)
		{
			DragOnHud(list.position + Vector3.down * 0.25f, list.position + Vector3.up * 0.25f);
		}
		if (!info.isBought)
			TapOn(tile);
		TapOn(tile);
		EngineHost.Run(0.5f);
	}

	/// <summary>A drag of the first finger on the HUD, from one world point to another, a step a frame.</summary>
	static void DragOnHud(Vector3 iFrom, Vector3 iTo)
	{
		Camera hud = HUD.instance.hudCamera;
		EngineHost.TouchBegin(0, hud.WorldToScreenPoint(iFrom));
		EngineHost.Step();
		for (int i = 1; i <= 10; i++)
		{
			EngineHost.TouchMove(0, hud.WorldToScreenPoint(Vector3.Lerp(iFrom, iTo, i / 10f)));
			EngineHost.Step();
		}
		EngineHost.TouchEnd(0);
		EngineHost.Step();
	}

	static Vector2 finger;

	/// <summary>A finger goes down on a world point, seen through the main camera.</summary>
	public static void Press(Vector3 iWorld)
	{
		Vector3 s = OnScreen(iWorld);
		finger = new Vector2(s.x, s.y);
		EngineHost.TouchBegin(0, finger);
		EngineHost.Step();
	}

	/// <summary>The finger slides to a world point in iSeconds, a step a frame.</summary>
	public static void Move(Vector3 iWorld, float iSeconds)
	{
		Vector3 s = OnScreen(iWorld);
		Vector2 from = finger;
		int frames = Mathf.Max(1, Mathf.RoundToInt(iSeconds * 60f));
		for (int i = 1; i <= frames; i++)
		{
			finger = Vector2.Lerp(from, new Vector2(s.x, s.y), i / (float)frames);
			EngineHost.TouchMove(0, finger);
			EngineHost.Step();
		}
	}

	public static void Release()
	{
		EngineHost.TouchEnd(0);
		EngineHost.Step();
	}

	/// <summary>A tap on a world point, seen through the main camera.</summary>
	public static void TapAt(Vector3 iWorld)
	{
		Vector3 p = OnScreen(iWorld);
		GameStart.Tap(p.x, p.y);
	}

	/// <summary>Where a world point shows on the screen, through the main camera.</summary>
	public static Vector3 OnScreen(Vector3 iWorld)
	{
		return Camera.main.WorldToScreenPoint(iWorld);
	}

	public static PlayerInfo Player { get { return GameModel.instance.playerModel.playerInfo; } }
}
