/*
 * Plays through the stage features. A stage is bought, and its build timer is either waited out or
 * paid off against a local game server whose clock is pushed forward. Other tests cover the Office
 * intro and coworker animations, and the Russia stage's random cast, bears, snow and landing
 * puffs. A set of small effect scripts is tested on throwaway objects. Tile, Status and State look
 * up a stage's menu tile, its status text and its model state. Away fakes time spent outside the
 * game, and Wait runs long stretches cheaply. Most tests end by checking that
 * EngineHost.Exceptions is empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using Anim = StageObjectLWFSprite.Animations;
using Object = UnityEngine.Object;

/// <summary>Issue 9: the stage shop, the Office and Russia stages and the small effect scripts.</summary>
public class StagesTests
{
	/// <summary>
	/// Tiles are found by the name "StageMenuItem" plus the enum name. GameObject.Find returns null
	/// when no active object has that name, so this throws unless the stage tab is showing.
	/// </summary>
	static Transform Tile(StageID iStageID) { return GameObject.Find("StageMenuItem" + iStageID).transform; }
	static string Status(StageID iStageID) { return Tile(iStageID).Find("Status").GetComponent<SpriteText>().Text; }
	static StageState State(StageID iStageID) { return GameModel.instance.GetStageInfo(iStageID).stageState; }

	// The player leaves the game for a while: the server's clock has moved on when it comes back.
	static void Away(TimeSpan iTime)
	{
		// The offset is changed while the engine is paused, so the game resumes against a server
		// clock that is iTime ahead.
		EngineHost.Pause();
		GameServer.clockOffset += iTime;
		EngineHost.Resume();
		Stopwatch watch = Stopwatch.StartNew();
		// Steps for up to ten real seconds until the model reports a connection, sleeping 2 ms
		// between frames. If it never connects, the loop just ends and the later asserts fail.
		while (!GameModel.instance.isConnectedToGHServer && watch.Elapsed.TotalSeconds < 10)
		{
			EngineHost.Step();
			Thread.Sleep(2);
		}
		// StageModel polls each second; a stage done in the same poll as the one before it in its list waits a poll.
		EngineHost.Run(2.1f);
	}

	// Long stretches of play on big frames and a coarse physics step: only the stages' timers matter there.
	static void Wait(float iSeconds)
	{
		// The normal physics step is restored in finally, even if a frame throws, so later tests
		// run with it.
		float fixedStep = Time.fixedDeltaTime;
		Time.fixedDeltaTime = 0.1f;
		try
		{
			// Each frame is a quarter second, so Wait(50f) runs 200 frames, and a length that is
			// not a multiple of 0.25 rounds up to one more frame.
			for (float t = 0f; t < iSeconds; t += 0.25f)
				EngineHost.Step(0.25f);
		}
		finally { Time.fixedDeltaTime = fixedStep; }
	}

	[Fact]
	public void ABoughtStageIsBuiltSpedUpOrWaitedForAndTheSelectedOneComesBackAtTheNextStart()
	{
		// Stopped in the finally below, so no later test finds the server running.
		GameServer.Start();
		try
		{
			Play.ReadyBoss();
			// The two tiles tapped below cost 20000 coins together, as the check after them shows.
			// The diamonds pay for the speed-up.
			GameModel.instance.AddCoins(20000f, IncomeType.None);
			GameModel.instance.AddDiamonds(50f, IncomeType.None);
			float coins = Play.Player.GetCoins();
			Play.TapOn(HUD.instance.openMenuButton);
			EngineHost.Run(0.5f);
			Play.TapOn(HUD.instance.mainMenu.tabButtons.First(b => b.GetComponent<EnumHUDTab>().hudTab == HUDTab.Stage));
			Play.TapOn(Tile(StageID.Russia));
			Play.TapOn(Tile(StageID.Aquarium));
			Assert.Equal(coins - 20000f, Play.Player.GetCoins());
			// The status starts with the minutes left: "59:" right after buying, and "29:" once
			// Away has moved the clock 30 minutes.
			Assert.StartsWith("59:", Status(StageID.Russia));
			Assert.True(Tile(StageID.Russia).Find("TimerIcon").gameObject.activeSelf);

			Away(TimeSpan.FromMinutes(30));
			Assert.StartsWith("29:", Status(StageID.Russia));
			// Tapping a tile that is still building speeds it up. The state turns Unlocked, some
			// diamonds are spent, and the timer icon hides. Aquarium stays Constructing until
			// three more hours pass.
			Play.TapOn(Tile(StageID.Russia));
			Assert.Equal(StageState.Unlocked, State(StageID.Russia));
			Assert.True(Play.Player.GetDiamonds() < 50f);
			Assert.False(Tile(StageID.Russia).Find("TimerIcon").gameObject.activeSelf);
			Assert.Equal(StageState.Constructing, State(StageID.Aquarium));
			Away(TimeSpan.FromHours(3));
			Assert.Equal(StageState.Unlocked, State(StageID.Aquarium));

			// Tapping an unlocked tile selects its stage, and that selection must come back after
			// a quit and a reboot.
			Play.TapOn(Tile(StageID.Russia));
			Assert.IsType<StageRussiaScript>(PlayScene.instance.GetCurrentStage());
			EngineHost.Quit();
			GameStart.BootToPlayScene();
			Assert.Equal(StageID.Russia, PlayScene.instance.GetCurrentStageID());
			Assert.Empty(EngineHost.Exceptions);
		}
		finally { GameServer.Stop(); }
	}

	[Fact]
	public void TheOfficeIntroHandsOverToTheTutorialAndTheCoworkersGagAndReactToADeath()
	{
		// The static flag is cleared so the intro plays even if an earlier test in the same
		// process already played it.
		BossScript.alreadyPlayedIntro = false;
		Play.NewGame();
		BossScript boss = PlayScene.instance.GetCurrentBoss();
		// The boss body is kinematic while the intro runs, and it must be free afterwards.
		Assert.True(boss.body.rigidbody.isKinematic);
		GameStart.Tap(480f, 320f);
		HashSet<string> sounds = new HashSet<string>();
		// The loop runs 840 single frames, collecting the clip name of every AudioSource found on
		// any frame.
		for (int i = 0; i < 60 * 14; i++)
		{
			EngineHost.Step();
			sounds.UnionWith(Object.FindObjectsOfType<AudioSource>().Select(s => s.clip.name));
		}
		// Intro0 through Intro5 must each have been heard at least once; other clips may also
		// appear.
		Assert.Subset(sounds, new HashSet<string>(Enumerable.Range(0, 6).Select(i => "Sounds/Stage/Office/Intro" + i)));
		Assert.Null(GameObject.Find("IntroJoe(Clone)"));
		Assert.False(boss.body.rigidbody.isKinematic);
		Assert.StartsWith("This is your boss.", HUD.instance.narrator.messageText.Text);

		StageOfficeScript office = (StageOfficeScript)PlayScene.instance.GetCurrentStage();
		List<string> played = new List<string>();
		// Each finished animation is recorded as the worker's name plus the animation. After 50
		// seconds, every worker must have finished one of Anim4, Anim5 or Anim6.
		foreach (StageObjectLWFScript worker in office.workers)
			worker.RegisterAnimationCompleteDelegate((go, anim) => played.Add(go.name + anim));
		Wait(50f);
		Assert.All(office.workers, w => Assert.Contains(played, p => p == w.name + Anim.Anim4 || p == w.name + Anim.Anim5 || p == w.name + Anim.Anim6));
		boss.KillBoss(false);
		// Right after the kill, with no frame stepped, every worker must be playing Anim1, Anim2
		// or Anim3.
		Assert.All(office.workers, w => Assert.Contains(w.currentAnimation, new[] { Anim.Anim1, Anim.Anim2, Anim.Anim3 }));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RussiaPicksItsCastItsBearsWalkItsSnowStopsAndComesBackAfterKillsAndHardLandingsPuffSnow()
	{
		// The model buys and speeds up Russia directly, skipping the menu, and then selects it.
		// One second lets the stage build.
		BossScript boss = Play.ReadyBoss();
		GameModel.instance.AddCoins(5000f, IncomeType.None);
		GameModel.instance.AddDiamonds(100f, IncomeType.None);
		GameModel.instance.BuyStage(StageID.Russia);
		GameModel.instance.SpeedUpStage(StageID.Russia);
		PlayScene.instance.SelectStage(StageID.Russia);
		EngineHost.Run(1f);
		StageRussiaScript russia = (StageRussiaScript)PlayScene.instance.GetCurrentStage();
		string[] folders = russia.NPCs.Select(n => n.lwfSprite.animationTextureFolder).ToArray();
		// Only the first two NPCs are compared to each other; every folder must be one of Russian1
		// to Russian4.
		Assert.NotEqual(folders[0], folders[1]);
		Assert.All(folders, f => Assert.Matches("^LWFSprites/Stage/Russia/Russian[1-4]/$", f));
		// Sprite ids are compared, so the face may be joeFace1, joeFace2 or _DefaultNone.
		Assert.Contains(russia.joeFaceSprite.spriteId, new[] { "joeFace1", "joeFace2", "_DefaultNone" }.Select(russia.joeFaceSprite.GetSpriteIdByName));
		Assert.Null(GameObject.Find("SnowPuff(Clone)"));

		// No puff exists before the boss is moved up to y 2.5; one must exist 1.5 seconds later.
		boss.MoveBossTo(new Vector3(0f, 2.5f, -0.5f));
		EngineHost.Run(1.5f);
		Assert.NotNull(GameObject.Find("SnowPuff(Clone)"));

		Vector3 smallBear = russia.lwfSmallBear.transform.localPosition;
		// Waits in 12-second chunks, at most 20 of them (240 s), until the snow has stopped and
		// the small bear has moved. Both conditions are then asserted.
		for (int i = 0; i < 20 && (russia.snowPS.emissionRate > 0f || russia.lwfSmallBear.transform.localPosition == smallBear); i++)
			Wait(12f);
		Assert.Equal(0f, russia.snowPS.emissionRate);
		Assert.NotEqual(smallBear, russia.lwfSmallBear.transform.localPosition);
		Vector3 bear = russia.lwfBear.transform.localPosition;
		// Kills and revives the boss up to 20 times until the snow emits again and the big bear
		// has moved. Emission is then expected back at exactly 50.
		for (int i = 0; i < 20 && (russia.snowPS.emissionRate == 0f || russia.lwfBear.transform.localPosition == bear); i++)
		{
			boss.KillBoss(false);
			EngineHost.Run(1f);
			boss.Revive();
		}
		Assert.Equal(50f, russia.snowPS.emissionRate);
		Assert.NotEqual(bear, russia.lwfBear.transform.localPosition);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheEffectScriptsFadePulseTurnFollowPickLayFlatFireAndLightTheWindows()
	{
		Play.NewGame();
		tk2dSprite windowLight = GameObject.Find("WindowLight1").GetComponent<tk2dSprite>();
		// Right after a new game, the first window light is dimmer than half alpha.
		Assert.True(windowLight.color.a < 0.5f);

		// Fades: in from faded on a sprite, a text and an LWF layer together; out; in, hold and out.
		GameObject faded = new GameObject("Faded", typeof(tk2dSprite), typeof(SpriteText), typeof(LWFSprite));
		FadeScript fade = faded.AddComponent<FadeScript>();
		// Set before the first Step, so it is already in place when the component starts.
		fade.startFaded = true;
		EngineHost.Step();
		// A one-second fade to 1 leaves the alphas between 0.4 and 0.6 at 0.5 s and all at 1 by
		// 1.1 s. The script has then removed itself, so each later fade adds a new one.
		fade.FadeObject(1f, 1f);
		EngineHost.Run(0.5f);
		Func<float[]> alphas = () => new[] { faded.GetComponent<tk2dSprite>().color.a, faded.GetComponent<SpriteText>().Color.a, faded.renderer.material.color.a };
		Assert.All(alphas(), a => Assert.InRange(a, 0.4f, 0.6f));
		EngineHost.Run(0.6f);
		Assert.All(alphas(), a => Assert.Equal(1f, a));
		Assert.Null(faded.GetComponent<FadeScript>());
		faded.AddComponent<FadeScript>().FadeObject(0f, 0.5f);
		EngineHost.Run(0.6f);
		Assert.All(alphas(), a => Assert.Equal(0f, a));
		// The test expects full alpha at 1 s and zero by 2.2 s, after which this script too is
		// gone.
		faded.AddComponent<FadeScript>().FadeObject(1f, 0.5f, 1f, 0.5f);
		EngineHost.Run(1f);
		Assert.All(alphas(), a => Assert.Equal(1f, a));
		EngineHost.Run(1.2f);
		Assert.All(alphas(), a => Assert.Equal(0f, a));
		Assert.Null(faded.GetComponent<FadeScript>());

		// These objects are all built bare and checked together after the 60 shared frames below.
		GameObject icon = new GameObject("Icon", typeof(PulsateSpriteScript));
		GameObject spinner = new GameObject("Spinner", typeof(AutoRotateScript));
		GameObject target = new GameObject("Target");
		GameObject follower = new GameObject("Follower", typeof(FollowTransformScript));
		follower.transform.position = new Vector3(1f, 0f, 0f);
		follower.GetComponent<FollowTransformScript>().SetFollowTransform(target.transform);
		GameObject picture = new GameObject("Picture", typeof(tk2dSprite));
		RandomizeImageScript pick = picture.AddComponent<RandomizeImageScript>();
		// With weights 0 and 1, only "always" can be picked, so the result is deterministic.
		pick.allImage = new[] { "never", "always" };
		pick.weighted = true;
		pick.imageWeight = new[] { 0f, 1f };
		GameObject rope = new GameObject("Rope", typeof(RopeNoRotationScript));
		// The rope starts at z 0.3 with a tilt on all three axes. Afterwards only its z rotation
		// of 50 remains, and its z position is 0.
		rope.transform.position = new Vector3(0f, 0f, 0.3f);
		rope.transform.eulerAngles = new Vector3(30f, 40f, 50f);
		GameObject rocket = new GameObject("Rocket");
		FireworkDisplay show = new GameObject("Show").AddComponent<FireworkDisplay>();
		show.fireWorks = new[] { rocket };
		show.explosionSounds = new[] { Resources.Load<AudioClip>("Sounds/Boom") };
		// A spread of 1 is why every rocket clone is expected to have x between -1 and 1.
		show.spreadX = show.spreadY = 1f;
		show.pauseBetween = 0.5f;
		target.transform.position = new Vector3(2f, 3f, 5f);
		// Both extremes start at the unpulsed scale of 1. The pulse must reach 1.1 and 0.93 to two
		// decimals.
		float smallest = 1f, largest = 1f;
		bool boom = false;
		for (int i = 0; i < 60; i++)
		{
			EngineHost.Step();
			smallest = Mathf.Min(smallest, icon.transform.localScale.x);
			largest = Mathf.Max(largest, icon.transform.localScale.x);
			boom |= Object.FindObjectsOfType<AudioSource>().Any(s => s.clip == show.explosionSounds[0]);
		}
		Assert.Equal(1.1f, largest, 2);
		Assert.Equal(0.93f, smallest, 2);
		Assert.Equal(90f, spinner.transform.eulerAngles.z, 0);
		// The follower started at (1,0,0) and the target sits at (2,3,5). The result (3,3,0) is
		// the target's x plus the original offset of 1, the target's y, and z 0.
		Assert.Equal(new Vector3(3f, 3f, 0f), follower.transform.position);
		Assert.Equal(picture.GetComponent<tk2dSprite>().GetSpriteIdByName("always"), picture.GetComponent<tk2dSprite>().spriteId);
		Assert.Equal(0f, Vector3.Distance(new Vector3(0f, 0f, 50f), rope.transform.eulerAngles), 3);
		Assert.Equal(0f, rope.transform.position.z);
		GameObject[] rockets = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Rocket(Clone)").Select(t => t.gameObject).ToArray();
		Assert.NotEmpty(rockets);
		Assert.All(rockets, r => Assert.InRange(r.transform.position.x, -1f, 1f));
		Assert.True(boom);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheOfficeWindowLightsFadeUpAndDownAgainEveryFourSeconds()
	{
		Play.NewGame();
		tk2dSprite windowLight = GameObject.Find("WindowLight1").GetComponent<tk2dSprite>();
		// The light must be bright at 1.9 s, dark at 3.9 s and bright again at 5.9 s, one full
		// cycle in four seconds.
		EngineHost.Run(1.9f);
		Assert.True(windowLight.color.a > 0.9f);
		EngineHost.Run(2f);
		Assert.True(windowLight.color.a < 0.1f);
		EngineHost.Run(2f);
		Assert.True(windowLight.color.a > 0.9f);
	}
}
