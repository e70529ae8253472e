/*
 * Each test here summons one helper with a tap and then checks that it moves by itself and hurts
 * the boss. The static fields boss, hp and coins are filled by Ready (or by the Kamikaze test
 * itself) and read by AssertHurtAndPaid; xUnit runs the tests of one class one at a time, so they
 * don't clash. Only<T> also checks that exactly one of the helper exists. Hamster tests read the
 * private static count of held hamsters by reflection, to check it goes back to its value from
 * before the test whether a hamster leaves on its own or is replaced while held.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The summoned helpers: each is made by a tap and then acts on the boss by itself.</summary>
public class WeaponsHelpersTests
{
	static BossScript boss;
	static float hp, coins;
	/// <summary>The hamsters' shared count of held ones, which nothing on screen shows.</summary>
	static readonly System.Reflection.FieldInfo held = typeof(HamsterWeaponScript).GetField("hamstersDragged", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);

	/// <summary>A new game with the boss standing and the weapon in hand.</summary>
	static BossScript Ready(WeaponID iWeaponID)
	{
		// A new game; health and coins are recorded after selecting, for AssertHurtAndPaid.
		boss = Play.ReadyBoss();
		PlayScene.instance.SelectWeapon(iWeaponID);
		hp = boss.GetBossHP();
		coins = Play.Player.GetCoins();
		return boss;
	}

	static void TapAt(float iX, float iY)
	{
		// Every tap is at z = -0.5 and given in world units.
		Play.TapAt(new Vector3(iX, iY, -0.5f));
	}

	static T Only<T>() where T : Object
	{
		// Single throws unless there is exactly one, so a second, unwanted helper fails the test
		// too.
		return Object.FindObjectsOfType<T>().Single();
	}

	static void AssertHurtAndPaid()
	{
		Assert.True(boss.GetBossHP() < hp, "the boss lost no health");
		Assert.True(Play.Player.GetCoins() > coins, "the player earned no coins");
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AnAirTroopParachutesDownAndShootsTheBossHead()
	{
		Ready(WeaponID.AirTroop);
		TapAt(-0.9f, 0.2f);
		AirTroopWeaponScript troop = Only<AirTroopWeaponScript>();
		// It appears at y = 1.5, above the tap at 0.2, to two decimals.
		Assert.Equal(1.5f, troop.transform.position.y, 2);

		EngineHost.Run(3f);
		// After 3 s it has dropped below 1.2 and kept the tap's x of -0.9, to one decimal.
		Assert.True(troop.transform.position.y < 1.2f, "it did not sink");
		Assert.Equal(-0.9f, troop.transform.position.x, 1);
		AssertHurtAndPaid();
	}

	[Fact]
	public void AnAttackDroneFliesInHoversAndLasersTheBoss()
	{
		Ready(WeaponID.AttackDrone);
		TapAt(-0.8f, 0.3f);
		AttackDroneWeaponScript drone = Only<AttackDroneWeaponScript>();
		Assert.True(drone.transform.position.y > 1.4f, "it did not come from above");

		EngineHost.Run(1.2f);
		// By 1.2 s it hovers at the tap point, (-0.8, 0.3) to one decimal.
		Assert.Equal(-0.8f, drone.transform.position.x, 1);
		Assert.Equal(0.3f, drone.transform.position.y, 1);
		EngineHost.Run(3f);
		AssertHurtAndPaid();
	}

	[Fact]
	public void CrabsScuttleAlongTheFloorAndPinchTheBoss()
	{
		Ready(WeaponID.Crabs);
		TapAt(-1.0f, -0.5f);
		CrabsWeaponScript crab = Only<CrabsWeaponScript>();

		EngineHost.Run(0.5f);
		// It walks 0.05 above the stage floor and has moved more than 0.1 from where it was
		// tapped.
		Assert.Equal(PlayScene.instance.getStageFloorY() + 0.05f, crab.transform.position.y, 2);
		Assert.True(Mathf.Abs(crab.transform.position.x + 1.0f) > 0.1f, "it did not walk");
		EngineHost.Run(6.5f);
		AssertHurtAndPaid();
	}

	[Fact]
	public void AHamsterWandersAndBitesTheBossWhileDraggedOntoIt()
	{
		Ready(WeaponID.Hamster);
		TapAt(-1.1f, -0.6f);
		HamsterWeaponScript hamster = Only<HamsterWeaponScript>();
		EngineHost.Run(0.5f);
		// After 0.5 s it has wandered from the tap's x and not yet hurt the boss.
		Assert.NotEqual(-1.1f, hamster.transform.position.x, 2);
		Assert.Equal(hp, boss.GetBossHP());

		EngineHost.TouchBegin(0, Play.OnScreen(hamster.transform.position));
		EngineHost.Step();
		// The finger moves from the hamster onto the body and stays there a second.
		EngineHost.TouchMove(0, Play.OnScreen(boss.body.transform.position));
		EngineHost.Run(1f);
		// While over the boss it plays its third animation.
		Assert.Equal(WeaponLWFSprite.Animations.Anim3, hamster.lwfScript.currentAnimation);
		EngineHost.TouchEnd(0);
		EngineHost.Step();
		AssertHurtAndPaid();
	}

	[Fact]
	public void AHamsterThatLeavesWithoutBeingHeldIsNotCountedOffTheHeldOnes()
	{
		Ready(WeaponID.Hamster);
		int before = (int)held.GetValue(null);
		TapAt(-1.1f, -0.6f);
		// Its lifetime ends after a minute and it jumps off.
		EngineHost.Run(63f);
		Assert.Empty(Object.FindObjectsOfType<HamsterWeaponScript>());
		Assert.Equal(before, (int)held.GetValue(null));
	}

	[Fact]
	public void AHeldHamsterReplacedByANewOneIsCountedOffTheHeldOnes()
	{
		Ready(WeaponID.Hamster);
		int before = (int)held.GetValue(null);
		TapAt(-1.1f, -0.6f);
		HamsterWeaponScript hamster = Only<HamsterWeaponScript>();
		EngineHost.Run(0.5f);
		EngineHost.TouchBegin(0, Play.OnScreen(hamster.transform.position));
		EngineHost.Step();
		// A second finger sets down three more; at most three live, so the held one goes.
		for (int i = 0; i < 3; i++)
		{
			// Each new hamster is tapped with the second finger, at x = -1.5, -1.3 and -1.1, 0.3 s
			// apart, while the first finger still holds the hamster.
			EngineHost.TouchBegin(1, Play.OnScreen(new Vector3(-1.5f + 0.2f * i, -0.6f, -0.5f)));
			EngineHost.Step();
			EngineHost.TouchEnd(1);
			EngineHost.Run(0.3f);
		}
		Assert.True(hamster == null, "the held hamster is still there");
		EngineHost.TouchEnd(0);
		EngineHost.Step();
		// After the release the count is back to its start, so the held hamster that was removed
		// is no longer counted.
		Assert.Equal(before, (int)held.GetValue(null));
	}

	[Fact]
	public void AKamikazeBoughtInTheMenuFliesIntoTheBossWithItsHamsterAboardAndBlowsUp()
	{
		boss = Play.ReadyBoss();
		// Coins are given before the menu pick, rather than marking the weapon bought as in other
		// tests.
		GameModel.instance.AddCoins(4000, IncomeType.None);
		Play.TakeWeaponFromMenu(WeaponID.Kamikaze);
		Assert.Equal(WeaponID.Kamikaze, PlayScene.instance.GetCurrentWeaponID());
		// Health and coins are read after the menu pick, so its cost does not count against the
		// earned coins.
		hp = boss.GetBossHP();
		coins = Play.Player.GetCoins();

		TapAt(-1.1f, -0.45f);
		KamikazeWeaponScript kamikaze = Only<KamikazeWeaponScript>();
		Assert.True(kamikaze.rigidbody.velocity.x > 0f, "it does not fly at the boss");
		Assert.True(kamikaze.hamster.activeInHierarchy, "no hamster aboard");
		// The hamster's sound must be playing from some AudioSource.
		Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.clip == kamikaze.hamsterSound && s.isPlaying);

		EngineHost.Run(1f);
		// One second in it has blown up on the boss.
		Assert.True(kamikaze == null, "it did not blow up");
		AssertHurtAndPaid();
	}

	[Fact]
	public void AToyRobotWalksDropsBombsAndLasersTheBoss()
	{
		Ready(WeaponID.ToyRobot);
		TapAt(-0.9f, -0.55f);
		ToyRobotWeaponScript robot = Only<ToyRobotWeaponScript>();

		EngineHost.Run(0.5f);
		// Half a second in, it has dropped at least one bomb.
		Assert.NotEmpty(Object.FindObjectsOfType<GrenadeWeaponScript>());
		EngineHost.Run(2.5f);
		// By 3 s it has walked from -0.9 past -0.8.
		Assert.True(robot.transform.position.x > -0.8f, "it did not walk");
		AssertHurtAndPaid();
	}

	[Fact]
	public void AToySoldierFacesTheBossAndShootsIt()
	{
		Ready(WeaponID.ToySoldier);
		TapAt(-0.8f, -0.5f);
		ToySoldierWeaponScript soldier = Only<ToySoldierWeaponScript>();

		EngineHost.Run(2.5f);
		// A positive x scale on its image is taken as facing right, toward the boss.
		Assert.True(soldier.image.transform.localScale.x > 0f, "it does not face the boss");
		// It stands 0.12 above the stage floor, to one decimal.
		Assert.Equal(PlayScene.instance.getStageFloorY() + 0.12f, soldier.transform.position.y, 1);
		AssertHurtAndPaid();
	}

	[Fact]
	public void ATubeManFlailsItsArmsIntoTheBoss()
	{
		Ready(WeaponID.TubeMan);
		TapAt(-0.4f, -0.4f);
		TubeManWeaponScript tubeMan = Only<TubeManWeaponScript>();

		EngineHost.Run(2f);
		// At 2 s the right arm is more than 0.3 above the base.
		Assert.True(tubeMan.rightArm.transform.position.y > tubeMan.transform.position.y + 0.3f, "its arms are not blown up");
		EngineHost.Run(2.5f);
		// At 4.5 s the right arm has reached right of -0.2, toward the boss.
		Assert.True(tubeMan.rightArm.transform.position.x > -0.2f, "its arms do not reach for the boss");
		AssertHurtAndPaid();
	}

	[Fact]
	public void ATurretSticksToTheNearestEdgeAndLasersTheBoss()
	{
		Ready(WeaponID.Turret);
		TapAt(-1.3f, -0.2f);
		TurretWeaponScript turret = Only<TurretWeaponScript>();
		// One step is enough for it to move to the edge.
		EngineHost.Step();
		// Tapped at x = -1.3, it goes to -1.35 and turns to 270 degrees: onto the left edge.
		Assert.Equal(-1.35f, turret.transform.position.x, 2);
		Assert.Equal(270f, turret.transform.eulerAngles.z, 1);

		EngineHost.Run(4f);
		AssertHurtAndPaid();
	}

	[Fact]
	public void ASandWormBurstsOutOfTheFloorAndPunchesTheBossUp()
	{
		Ready(WeaponID.SandWorm);
		TapAt(0f, -0.9f);
		SandWormWeaponScript worm = Only<SandWormWeaponScript>();

		EngineHost.Run(0.25f);
		// A quarter second in, the boss's body is moving up faster than 1.
		Assert.True(boss.body.rigidbody.velocity.y > 1f, "the boss was not thrown up");
		AssertHurtAndPaid();
		EngineHost.Run(1.5f);
		// By 1.75 s the worm has gone.
		Assert.True(worm == null, "the worm did not go back down");
	}

	[Fact]
	public void AJackInTheBoxPunchesTheBossToMusicInTheDark()
	{
		Ready(WeaponID.JackBox);
		TapAt(-1.1f, 0.2f);
		AudioSource music = Only<JackBoxWeaponManager>().GetComponent<AudioSource>();
		// A looping tune starts as soon as the jack is tapped in.
		Assert.True(music.isPlaying && music.loop, "no music box tune");

		EngineHost.Run(1f);
		AssertHurtAndPaid();
		EngineHost.Run(2.5f);
		Color dark = PlayScene.instance.whiteLightController.renderer.material.color;
		// At 3.5 s the tint is dark (alpha over 0.75, red under 0.05) and the tune has stopped.
		Assert.True(dark.a > 0.75f && dark.r < 0.05f, "the scene did not go dark");
		Assert.False(music.isPlaying, "the music plays on with no jack out");
	}
}
