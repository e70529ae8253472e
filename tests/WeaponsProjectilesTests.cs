/*
 * Fires each projectile weapon at a freshly readied boss through screen-space touches and follows
 * it until it has hit. Ready selects the weapon and records the boss's HP and the player's coins
 * beforehand. Near turns an offset from a body part into a screen point, and Tap and Hold send
 * touches there. Unlike the melee tests, AssertHurtAndPaid compares HP with that recorded value
 * rather than with the maximum. IsStuckInBoss recognises a weapon that has been parented to a body
 * part and has lost its rigidbody.
 */
using UnityEngine;
using Xunit;

/// <summary>The projectile weapons, each used as a player uses it on the boss of a new game.</summary>
public class WeaponsProjectilesTests
{
	static BossScript Ready(WeaponID iWeaponID, out float oHP, out float oCoins)
	{
		BossScript boss = Play.ReadyBoss();
		PlayScene.instance.SelectWeapon(iWeaponID);
		oHP = boss.GetBossHP();
		oCoins = Play.Player.GetCoins();
		return boss;
	}

	/// <summary>Where the point iX, iY away from a part of the boss shows on the screen.</summary>
	static Vector3 Near(Component iPart, float iX, float iY)
	{
		return Play.OnScreen(iPart.transform.position + new Vector3(iX, iY, 0f));
	}

	static void Tap(Vector3 iScreen)
	{
		GameStart.Tap(iScreen.x, iScreen.y);
	}

	static void Hold(Vector3 iScreen, float iSeconds)
	{
		// Uses touch id 0, holds for iSeconds of engine time, then steps one more frame so the
		// lift is handled before the caller asserts.
		EngineHost.TouchBegin(0, iScreen);
		EngineHost.Run(iSeconds);
		EngineHost.TouchEnd(0);
		EngineHost.Step();
	}

	static void AssertHurtAndPaid(BossScript iBoss, float iHP, float iCoins)
	{
		Assert.True(iBoss.GetBossHP() < iHP);
		Assert.True(Play.Player.GetCoins() > iCoins);
		Assert.Empty(EngineHost.Exceptions);
	}

	static bool IsStuckInBoss(Component iWeapon)
	{
		// Needs all three: a parent, a BodyPart on that parent, and no rigidbody left on the
		// weapon.
		return iWeapon.transform.parent != null && iWeapon.transform.parent.GetComponent<BodyPart>() != null && iWeapon.rigidbody == null;
	}

	[Fact]
	public void ABowTappedBesideTheBossShootsAnArrowThatSticksInIt()
	{
		BossScript boss = Ready(WeaponID.BowAndArrow, out float hp, out float coins);
		Tap(Near(boss.head, -1f, 0f));
		EngineHost.Run(0.5f);
		Assert.True(IsStuckInBoss(Object.FindObjectOfType<ArrowWeaponScript>()));
		AssertHurtAndPaid(boss, hp, coins);
	}

	[Fact]
	public void ARocketSwipedAtTheBossFliesAlongTheSwipeAndBlowsUpOnIt()
	{
		BossScript boss = Ready(WeaponID.Rocket, out float hp, out float coins);
		Vector3 from = Near(boss.body, -1.2f, 0f), to = Near(boss.body, -0.9f, 0f);
		GameStart.Swipe(from.x, from.y, to.x, to.y);
		RocketWeaponScript rocket = Object.FindObjectOfType<RocketWeaponScript>();
		// Read on the swipe frame: the swipe runs rightwards, from 1.2 to 0.9 left of the body, so
		// the rocket must already be moving right.
		Assert.True(rocket.rigidbody.velocity.x > 0f);
		EngineHost.Run(0.5f);
		Assert.True(rocket == null);
		// The explosion is recognised as any particle system whose name starts with "Blast".
		Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name.StartsWith("Blast"));
		AssertHurtAndPaid(boss, hp, coins);
	}

	[Fact]
	public void AMissileCalledInByATapCrossesFromTheLeftEdgeAndBlowsUpOnTheHead()
	{
		BossScript boss = Ready(WeaponID.Missile, out float hp, out float coins);
		Tap(Near(boss.head, -0.8f, 0f));
		MissileWeaponScript missile = Object.FindObjectOfType<MissileWeaponScript>();
		// Checked on the tap frame: the missile appears past x = -1.5, left of the point that was
		// tapped.
		Assert.True(missile.transform.position.x < -1.5f);
		EngineHost.Run(2f);
		Assert.True(missile == null);
		AssertHurtAndPaid(boss, hp, coins);
	}

	[Fact]
	public void AFistMissileHoversWhereTappedThenHomesInAndSticksInTheBoss()
	{
		BossScript boss = Ready(WeaponID.FistMissile, out float hp, out float coins);
		Vector3 tapped = boss.body.transform.position + new Vector3(-0.9f, 0.6f, 0f);
		Tap(Play.OnScreen(tapped));
		EngineHost.Run(1f);
		FistMissileWeaponScript fist = Object.FindObjectOfType<FistMissileWeaponScript>();
		// Distance in 2D only, so depth is ignored. Still within 0.2 of the tap and with HP
		// unchanged, the fist is hovering there.
		Assert.True(Vector2.Distance(fist.transform.position, tapped) < 0.2f);
		Assert.Equal(hp, boss.GetBossHP());
		EngineHost.Run(2f);
		Assert.True(IsStuckInBoss(fist));
		AssertHurtAndPaid(boss, hp, coins);
	}

	[Fact]
	public void AFireworksRocketTappedFliesAtTheBossAndBurstsIntoABasicFirework()
	{
		BossScript boss = Ready(WeaponID.Fireworks, out float hp, out float coins);
		Tap(Near(boss.body, -1f, 0.1f));
		string burst = null;
		FireworksWeaponScript rocket = Object.FindObjectOfType<FireworksWeaponScript>();
		// Subscribed before any time passes, so the burst's name is recorded when it happens.
		rocket.fireworksExploded += iName => burst = iName;
		EngineHost.Run(1f);
		Assert.True(rocket == null);
		Assert.Contains(burst, new[] { "FireworkRed", "FireworkGreen" });
		AssertHurtAndPaid(boss, hp, coins);
	}

	[Fact]
	public void ASpikyGloveTappedPunchesTheBossOnceAndFliesOn()
	{
		BossScript boss = Ready(WeaponID.SpikyGlove, out float hp, out float coins);
		Tap(Near(boss.body, -1f, 0.35f));
		EngineHost.Run(1f);
		SpikyGloveWeaponScript glove = Object.FindObjectOfType<SpikyGloveWeaponScript>();
		// Exact equality means exactly one punch landed.
		Assert.Equal(hp - glove.damage[0], boss.GetBossHP());
		Assert.False(glove.collider.enabled);
		Assert.True(glove.transform.position.x > boss.body.transform.position.x);
		AssertHurtAndPaid(boss, hp, coins);
	}

	[Fact]
	public void ACrazyFishClampsOntoTheBossBitesFourTimesAndDropsOff()
	{
		BossScript boss = Ready(WeaponID.CrazyFish, out float hp, out float coins);
		Tap(Near(boss.body, -1f, 0.35f));
		EngineHost.Run(0.8f);
		CrazyFishWeaponScript fish = Object.FindObjectOfType<CrazyFishWeaponScript>();
		Assert.True(IsStuckInBoss(fish));
		EngineHost.Run(3f);
		// Exactly four bites: with damage[0] of 10, HP ends 40 below the start. A rigidbody
		// present again means the fish has come off the boss.
		Assert.Equal(hp - 4f * fish.damage[0], boss.GetBossHP());
		Assert.NotNull(fish.rigidbody);
		AssertHurtAndPaid(boss, hp, coins);
	}

	[Fact]
	public void ATadPoleFrogHeldBesideTheBossKeepsSpittingTadpolesAtItAndHidesWhenLifted()
	{
		BossScript boss = Ready(WeaponID.TadPole, out float hp, out float coins);
		Hold(Near(boss.body, -1.15f, 0.35f), 1.2f);
		// The hold of 1.2 seconds must produce at least two tadpoles, and every one of them must
		// carry the TadPole id.
		Assert.True(Object.FindObjectsOfType<TadPoleWeaponScript>().Length >= 2);
		Assert.All(Object.FindObjectsOfType<TadPoleWeaponScript>(), t => Assert.Equal(WeaponID.TadPole, t.weaponID));
		// Once the finger lifts, the frog's manager is parked off screen.
		Assert.Equal(GHConst.POS_OFF_SCREEN, Object.FindObjectOfType<TadPoleWeaponManager>().transform.position);
		EngineHost.Run(0.5f);
		AssertHurtAndPaid(boss, hp, coins);
	}

	[Fact]
	public void ANinjaStarDroppedByATapWaitsThenDashesThroughTheBossHead()
	{
		BossScript boss = Ready(WeaponID.ThrowingSai, out float hp, out float coins);
		Tap(Near(boss.head, -1f, 0f));
		EngineHost.Run(1f);
		NinjaStarWeaponScript star = Object.FindObjectOfType<NinjaStarWeaponScript>();
		// After one second the star still waits more than 0.8 left of the head and has done no
		// damage.
		Assert.True(star.transform.position.x < boss.head.transform.position.x - 0.8f);
		Assert.Equal(hp, boss.GetBossHP());
		EngineHost.Run(2f);
		Assert.True(star.transform.position.x > boss.head.transform.position.x + 0.8f);
		AssertHurtAndPaid(boss, hp, coins);
	}

	[Fact]
	public void ACrossbowSawHeldBesideTheBossShootsABladeThatCutsItAndBouncesBack()
	{
		BossScript boss = Ready(WeaponID.CrossbowSaw, out float hp, out float coins);
		Hold(Near(boss.head, -1f, 0f), 0.3f);
		Assert.Equal(GHConst.POS_OFF_SCREEN, Object.FindObjectOfType<CrossbowSawWeaponManager>().transform.position);
		CrossbowSawWeaponScript saw = Object.FindObjectOfType<CrossbowSawWeaponScript>();
		EngineHost.Run(0.15f);
		// 0.15 seconds later the blade's x velocity is negative, so it is moving back to the left.
		Assert.True(saw.rigidbody.velocity.x < 0f);
		AssertHurtAndPaid(boss, hp, coins);
	}

	[Fact]
	public void AFruitDroppedAboveTheBossGoesOffAfterItsFuseAndHurtsIt()
	{
		BossScript boss = Ready(WeaponID.Fruit, out float hp, out float coins);
		Tap(Near(boss.head, 0f, 0.5f));
		EngineHost.Run(1f);
		GrenadeWeaponScript fruit = Object.FindObjectOfType<GrenadeWeaponScript>();
		Assert.Equal(WeaponID.Fruit, fruit.weaponID);
		// No damage after one second, so the fruit has not gone off yet; it is gone once another
		// 1.5 seconds have passed.
		Assert.Equal(hp, boss.GetBossHP());
		EngineHost.Run(1.5f);
		Assert.True(fruit == null);
		AssertHurtAndPaid(boss, hp, coins);
	}
}
