/*
 * Explosives and thrown weapons are each used the way a player would: a tap, a swipe or a held,
 * dragged finger. Most tests read health and coins before the throw, check that nothing is hurt
 * while a fuse or a run is still going, then check the damage once the object is destroyed. The
 * static finger holds the current touch point: a test sets it to where the touch begins, then
 * DragTo moves it and the touch together in small steps. Destruction is checked with Unity's
 * overloaded == null, which is true for destroyed objects, and not with Assert.Null. Two tests set
 * up unusual scenes: one with no boss and one with a flammable object that is no weapon.
 */
using UnityEngine;
using Xunit;

/// <summary>The explosives and thrown weapons, each used through the start's scenes as a player uses it.</summary>
public class WeaponsExplosivesTests
{
	static BossScript Ready(WeaponID iWeaponID)
	{
		// A new game and the weapon selected directly, without the menu.
		BossScript boss = Play.ReadyBoss();
		PlayScene.instance.SelectWeapon(iWeaponID);
		return boss;
	}

	static Vector3 Beside(BossScript iBoss, float iX, float iY)
	{
		return iBoss.body.transform.position + new Vector3(iX, iY, 0f);
	}

	/// <summary>
	/// Shared by DragTo and the tests; xUnit runs the tests of one class one at a time, so only one
	/// test uses it at once.
	/// </summary>
	static Vector3 finger;

	/// <summary>Moves the finger that is down to iTo, 0.005 a frame.</summary>
	static void DragTo(Vector3 iTo)
	{
		// Stops within 0.0001 of the target; for example, a 0.1 drag at 0.005 a step takes 20
		// steps.
		while ((iTo - finger).magnitude > 0.0001f)
		{
			finger = Vector3.MoveTowards(finger, iTo, 0.005f);
			// Each point is changed to screen space before it is sent as the touch.
			EngineHost.TouchMove(0, Play.OnScreen(finger));
			EngineHost.Step();
		}
	}

	static void AssertHurtAndPaid(BossScript iBoss, float iHP, float iCoins)
	{
		// Health must drop and coins must rise, and the engine must have raised nothing along the
		// way.
		Assert.True(iBoss.GetBossHP() < iHP);
		Assert.True(Play.Player.GetCoins() > iCoins);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AFlashbangGoesOffWhenItsFuseEndsAndHurtsTheBossBesideIt()
	{
		BossScript boss = Ready(WeaponID.Flashbang);
		float hp = boss.GetBossHP(), coins = Play.Player.GetCoins();

		// Tapped 0.45 units right of the body and 0.1 above it.
		Play.TapAt(Beside(boss, 0.45f, 0.1f));
		FlashbangWeaponScript bang = Object.FindObjectOfType<FlashbangWeaponScript>();
		EngineHost.Run(1.5f);
		// At 1.5 s the flashbang is still there and the boss unhurt; by 2.5 s it has gone off.
		Assert.True(bang != null);
		Assert.Equal(hp, boss.GetBossHP());
		EngineHost.Run(1f);
		Assert.True(bang == null);
		AssertHurtAndPaid(boss, hp, coins);
	}

	[Fact]
	public void ALandmineWaitsOnTheFloorUntilItIsDraggedOntoTheBoss()
	{
		BossScript boss = Ready(WeaponID.Landmine);
		float hp = boss.GetBossHP(), coins = Play.Player.GetCoins();

		// Put down 0.8 left of the body, out of his reach.
		Play.TapAt(Beside(boss, -0.8f, 0f));
		LandmineWeaponScript mine = Object.FindObjectOfType<LandmineWeaponScript>();
		EngineHost.Run(3f);
		// Three seconds on, the mine has neither gone off nor hurt him.
		Assert.True(mine != null);
		Assert.Equal(hp, boss.GetBossHP());

		// The finger must start on the mine for the touch to take hold of it.
		finger = mine.transform.position;
		EngineHost.TouchBegin(0, Play.OnScreen(finger));
		EngineHost.Step();
		// Dragged to just left of and below the body, then held there 1.5 s before the finger
		// lifts.
		DragTo(Beside(boss, -0.12f, -0.2f));
		EngineHost.Run(1.5f);
		EngineHost.TouchEnd(0);
		EngineHost.Step();
		Assert.True(mine == null);
		AssertHurtAndPaid(boss, hp, coins);
	}

	[Fact]
	public void ARatRunsAlongTheFloorToTheBossAndBlowsUpOnHim()
	{
		BossScript boss = Ready(WeaponID.RatExplosive);
		float hp = boss.GetBossHP(), coins = Play.Player.GetCoins();

		Play.TapAt(Beside(boss, -0.9f, 0.3f));
		RatExplosiveWeaponScript rat = Object.FindObjectOfType<RatExplosiveWeaponScript>();
		EngineHost.Run(0.6f);
		// After 0.6 s it is past 0.85 left of the body, having set out from 0.9 left: it ran
		// toward him.
		Assert.True(rat.transform.position.x > Beside(boss, -0.85f, 0f).x, "runs at the boss");
		Assert.Equal(hp, boss.GetBossHP());
		EngineHost.Run(2.4f);
		Assert.True(rat == null);
		AssertHurtAndPaid(boss, hp, coins);
	}

	[Fact]
	public void TheBazookaFiresAnRPGAtTheHeadThatBlowsUpOnIt()
	{
		BossScript boss = Ready(WeaponID.Bazooka);
		float hp = boss.GetBossHP(), coins = Play.Player.GetCoins();

		Play.TapAt(Beside(boss, -1.0f, 0.2f));
		RPGWeaponScript rpg = Object.FindObjectOfType<RPGWeaponScript>();
		// Right after the tap it moves right, toward the boss.
		Assert.True(rpg.rigidbody.velocity.x > 0f, "flies at the boss");
		EngineHost.Run(1f);
		Assert.True(rpg == null);
		AssertHurtAndPaid(boss, hp, coins);
	}

	[Fact]
	public void ASeedBombFliesInOverTheBossBreaksAndRainsSeedsOnHim()
	{
		BossScript boss = Ready(WeaponID.SeedBomb);
		float hp = boss.GetBossHP(), coins = Play.Player.GetCoins();

		Play.TapAt(Beside(boss, -0.9f, 0.5f));
		SeedBombWeaponScript bomb = Object.FindObjectOfType<SeedBombWeaponScript>();
		// It must start more than 1.4 from the middle and move toward the middle (x and its speed
		// have opposite signs).
		Assert.True(Mathf.Abs(bomb.transform.position.x) > 1.4f && bomb.transform.position.x * bomb.rigidbody.velocity.x < 0f, "comes in from the edge of the screen");
		// At most 120 steps; the loop stops as soon as the bomb is destroyed.
		for (int i = 0; i < 120 && bomb != null; i++)
		{
			EngineHost.Step();
		}
		Assert.True(bomb == null);
		// The bomb's break alone does no damage; the three seeds that come out of it do.
		Assert.Equal(hp, boss.GetBossHP());
		Assert.Equal(3, Object.FindObjectsOfType<SeedBombSeedWeaponScript>().Length);
		EngineHost.Run(1.5f);
		Assert.Empty(Object.FindObjectsOfType<SeedBombSeedWeaponScript>());
		AssertHurtAndPaid(boss, hp, coins);
	}

	[Fact]
	public void ASeedBombThrownWhileNoBossStandsBreaksOverTheMiddleOfTheScreen()
	{
		// The scene's boss is taken away; no player step leaves the scene without one.
		BossScript boss = Ready(WeaponID.SeedBomb);
		// Destroying the object is not enough: the scene's private currentBoss is set to null as
		// well.
		Object.Destroy(boss.gameObject);
		typeof(PlayScene).GetField("currentBoss", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(PlayScene.instance, null);
		EngineHost.Step();

		Play.TapAt(new Vector3(-0.9f, 0.5f, 0f));
		SeedBombWeaponScript bomb = Object.FindObjectOfType<SeedBombWeaponScript>();
		// x keeps the position from before each step, so after the loop it is where the bomb was
		// in its last frame.
		float x = bomb.transform.position.x;
		for (int i = 0; i < 120 && bomb != null; i++)
		{
			x = bomb.transform.position.x;
			EngineHost.Step();
		}
		Assert.True(bomb == null);
		// It must break within 0.5 of the middle of the screen.
		Assert.True(Mathf.Abs(x) < 0.5f, "breaks over the middle, at " + x);
		Assert.Equal(3, Object.FindObjectsOfType<SeedBombSeedWeaponScript>().Length);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AMolotovThrownAtTheBossBreaksOnHimIntoBurningShards()
	{
		BossScript boss = Ready(WeaponID.Molotov);
		float hp = boss.GetBossHP(), coins = Play.Player.GetCoins();
		Vector3 from = Play.OnScreen(Beside(boss, -1.0f, 0.1f)), to = Play.OnScreen(Beside(boss, -0.7f, 0.05f));

		// shardCount is static and may carry counts from other tests, so it is compared to this
		// start value.
		int shards = MolotovWeaponManager.shardCount;
		GameStart.Swipe(from.x, from.y, to.x, to.y);
		ShardMakerWeaponScript bottle = Object.FindObjectOfType<ShardMakerWeaponScript>();
		// Right after the swipe the bottle spins clockwise (z below 0).
		Assert.True(bottle.rigidbody.angularVelocity.z < 0f, "spins as it flies");
		EngineHost.Run(0.5f);
		Assert.True(bottle == null);
		// Breaking adds exactly four shards; 3.5 s later they and all the fires are gone.
		Assert.Equal(shards + 4, MolotovWeaponManager.shardCount);
		EngineHost.Run(3.5f);
		Assert.Equal(shards, MolotovWeaponManager.shardCount);
		Assert.Empty(Object.FindObjectsOfType<MolotovFireScript>());
		AssertHurtAndPaid(boss, hp, coins);
	}

	[Fact]
	public void AMolotovSetsAMineOnFireThatSpreadsToTheNextAndBothBlowUp()
	{
		BossScript boss = Ready(WeaponID.Landmine);
		// The first mine goes down 1.1 left of the body, far enough that the boss is not hit.
		Play.TapAt(Beside(boss, -1.1f, -0.1f));
		EngineHost.Run(1f);
		FlammableScript first = Object.FindObjectOfType<FlammableScript>();
		PlayScene.instance.SelectWeapon(WeaponID.Molotov);
		// The Molotov is dropped 0.4 above the mine so that it breaks on it.
		Play.TapAt(first.transform.position + Vector3.up * 0.4f);
		EngineHost.Run(0.5f);
		Assert.True(first.isOnFire);
		Assert.NotEmpty(first.GetComponentsInChildren<MolotovFireScript>());

		EngineHost.Run(2f);
		PlayScene.instance.SelectWeapon(WeaponID.Landmine);
		// The second mine is put 0.45 to the right of the burning one.
		Play.TapAt(first.transform.position + new Vector3(0.45f, 0.1f, 0f));
		FlammableScript second = System.Array.Find(Object.FindObjectsOfType<FlammableScript>(), f => f != first);
		EngineHost.Run(0.3f);
		// Not yet on fire at 0.3 s, but on fire by 2 s: the fire takes a while to spread.
		Assert.False(second.isOnFire);
		EngineHost.Run(1.7f);
		Assert.True(second.isOnFire);

		// Health and coins are read only now, so only the mines' blasts are counted.
		float hp = boss.GetBossHP(), coins = Play.Player.GetCoins();
		EngineHost.Run(1.5f);
		Assert.True(first == null && second == null);
		AssertHurtAndPaid(boss, hp, coins);
	}

	[Fact]
	public void FireSpreadsFromABurningMineToAFlammableObjectThatIsNoWeapon()
	{
		BossScript boss = Ready(WeaponID.Landmine);
		Play.TapAt(Beside(boss, -1.1f, -0.1f));
		EngineHost.Run(1f);
		FlammableScript mine = Object.FindObjectOfType<FlammableScript>();
		GameObject crate = new GameObject("Crate");
		// The crate sits 0.3 right of and 0.05 above the mine, with a small collider so the fire
		// can reach it.
		crate.transform.position = mine.transform.position + new Vector3(0.3f, 0.05f, 0f);
		crate.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0.1f);
		FlammableScript flammable = crate.AddComponent<FlammableScript>();
		// The crate borrows the mine's fire prefab and sound, so its fire looks and sounds like
		// the mine's.
		flammable.FirePrefab = mine.FirePrefab;
		flammable.FireBurningSound = mine.FireBurningSound;
		// fireAmount of 3 is what the test later expects as three fires on the crate; it is
		// removed three seconds after that check.
		flammable.fireAmount = 3;
		flammable.burnTimeUntilDestroy = 3f;

		PlayScene.instance.SelectWeapon(WeaponID.Molotov);
		Play.TapAt(mine.transform.position + Vector3.up * 0.4f);
		EngineHost.Run(2.5f);
		Assert.True(flammable.isOnFire);
		Assert.Equal(3, crate.GetComponentsInChildren<MolotovFireScript>().Length);
		Assert.NotNull(crate.GetComponent<AudioSource>());
		EngineHost.Run(3f);
		Assert.True(crate == null);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FiveCupsHeldAsATowerBlowUpAndBreakIntoShards()
	{
		BossScript boss = Ready(WeaponID.Coffee);
		// The XP is added before any cup is placed.
		GameModel.instance.AddXP(400f);
		for (int i = 0; i < 5; i++)
		{
			// Five cups in a row on the floor, at x = -0.6, -0.8, -1.0, -1.2 and -1.4.
			Play.TapAt(new Vector3(-0.6f - 0.2f * i, -0.55f, 0f));
		}
		EngineHost.Run(0.5f);
		CoffeeWeaponScript[] cups = Object.FindObjectsOfType<CoffeeWeaponScript>();
		// Sorted by x from right to left, so cups[0] is the one at -0.6 and cups[4] the one at
		// -1.4.
		System.Array.Sort(cups, (a, b) => b.transform.position.x.CompareTo(a.transform.position.x));
		float hp = boss.GetBossHP(), coins = Play.Player.GetCoins();

		// Picks up the cup on the right and lowers the hanging stack onto each next cup.
		finger = cups[0].transform.position;
		EngineHost.TouchBegin(0, Play.OnScreen(finger));
		EngineHost.Step();
		for (int i = 1; i < 5; i++)
		{
			// Lifts the stack to y = -0.3 + 0.2·i (-0.1 for the first cup, 0.5 for the last),
			// clear of the cup to be picked up.
			DragTo(new Vector3(finger.x, -0.3f + 0.2f * i, finger.z));
			DragTo(new Vector3(cups[i].transform.position.x, finger.y, finger.z));
			// Lowers 0.005 at a time until the i-th joint forms, or the finger gets down to -0.5
			// and gives up.
			while (Object.FindObjectsOfType<FixedJoint>().Length < i && finger.y > -0.5f)
			{
				DragTo(finger + Vector3.down * 0.005f);
			}
		}
		// Four joints join the five cups into one tower.
		Assert.Equal(4, Object.FindObjectsOfType<FixedJoint>().Length);
		EngineHost.Run(4.8f);
		// All cups still stand at 4.8 s and are gone 0.5 s later, as the finger lifts: twelve
		// shards are left.
		Assert.All(cups, c => Assert.True(c != null));
		EngineHost.Run(0.5f);
		EngineHost.TouchEnd(0);
		EngineHost.Step();
		Assert.Empty(Object.FindObjectsOfType<CoffeeWeaponScript>());
		Assert.Equal(12, Object.FindObjectsOfType<ShardsWeaponScript>().Length);
		AssertHurtAndPaid(boss, hp, coins);
	}

	[Fact]
	public void TheVirusLetsOutMosquitoesThatHomeInBiteAndBurst()
	{
		BossScript boss = Ready(WeaponID.Virus);
		float hp = boss.GetBossHP(), coins = Play.Player.GetCoins();

		Play.TapAt(Beside(boss, -0.6f, 0.3f));
		// The tap lets out ten mosquitoes at once, all carrying the virus's weapon ID.
		Assert.Equal(10, Object.FindObjectsOfType<MosquitoWeaponScript>().Length);
		Assert.All(Object.FindObjectsOfType<MosquitoWeaponScript>(), m => Assert.Equal(WeaponID.Virus, m.weaponID));
		EngineHost.Run(1f);
		// One second in, none has bitten yet.
		Assert.Equal(hp, boss.GetBossHP());
		EngineHost.Run(2f);
		// At 3 s some are children of the body's parent, so they have landed on the boss.
		Assert.NotEmpty(boss.body.transform.parent.GetComponentsInChildren<MosquitoWeaponScript>());
		EngineHost.Run(2f);
		// By 5 s they have all burst.
		Assert.Empty(Object.FindObjectsOfType<MosquitoWeaponScript>());
		AssertHurtAndPaid(boss, hp, coins);
	}
}
