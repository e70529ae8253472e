/*
 * Each test here starts a new game, puts one elemental weapon in hand with PlayScene.SelectWeapon
 * rather than through the menu, and fires it once. TapAboveBoss records health and coins just
 * before the tap, so AssertHurtAndPaid can check both changed. Beyond damage, the tests pin what
 * each weapon leaves in the scene: the boss's face, floor effects, particle rates, the scene tint,
 * moving parts and when the weapon's objects are gone. Timing matters: each check is done after a
 * set EngineHost.Run, so the numbers bound how long each effect lasts.
 */
using UnityEngine;
using Xunit;

public class WeaponsElementsTests
{
	/// <summary>A new game with the weapon in hand, tapped once in the air above the boss's head.</summary>
	static BossScript TapAboveBoss(WeaponID iWeaponID, out float oHP, out float oCoins)
	{
		// ReadyBoss gives a new game, so health and coins start fresh for every test.
		BossScript boss = Play.ReadyBoss();
		PlayScene.instance.SelectWeapon(iWeaponID);
		oHP = boss.GetBossHP();
		oCoins = Play.Player.GetCoins();
		// 0.5 units above the head, where the weapon starts from in the air.
		Play.TapAt(boss.head.transform.position + Vector3.up * 0.5f);
		return boss;
	}

	static void AssertHurtAndPaid(BossScript iBoss, float iHP, float iCoins)
	{
		// Health must drop and coins must rise, and the engine must have raised nothing along the
		// way.
		Assert.True(iBoss.GetBossHP() < iHP);
		Assert.True(Play.Player.GetCoins() > iCoins);
		Assert.Empty(EngineHost.Exceptions);
	}

	static BossExpression Expression(BossScript iBoss)
	{
		// The head's expression is how the tests see that the boss was shocked (Dazzled).
		return iBoss.head.GetComponent<BossBodyPartHeadLWF>().currentExpression;
	}

	[Fact]
	public void LightningStrikesThroughTheBossElectrifiesHimAndFlashesOnTheFloor()
	{
		BossScript boss = TapAboveBoss(WeaponID.Lightning, out float hp, out float coins);
		EngineHost.Run(0.5f);

		AssertHurtAndPaid(boss, hp, coins);
		Assert.Equal(BossExpression.Dazzled, Expression(boss));
		float floorY = PlayScene.instance.getStageFloorY();
		// The flash is found as a timed effect within 0.01 of the stage floor's height.
		Assert.Contains(Object.FindObjectsOfType<destroyThisTimed>(), effect => Mathf.Abs(effect.transform.position.y - floorY) < 0.01f);
		EngineHost.Run(2f);
		// FindObjectOfType gives a true null once no bolt is left, so Assert.Null works here.
		Assert.Null(Object.FindObjectOfType<LightningWeaponScript>());
	}

	[Fact]
	public void ALightningBoltShocksTheBossOnceOnItsWayThroughHisParts()
	{
		BossScript boss = TapAboveBoss(WeaponID.Lightning, out float hp, out float coins);
		EngineHost.Run(0.5f);

		// One hit of the bolt's level 0 damage (3, its prefab), however many parts it passes.
		Assert.Equal(hp - 3f, boss.GetBossHP(), 3);
	}

	[Fact]
	public void ForceLightningRainsBoltsAlongTheSweepingFinger()
	{
		BossScript boss = Play.ReadyBoss();
		PlayScene.instance.SelectWeapon(WeaponID.ForceLightning);
		float hp = boss.GetBossHP(), coins = Play.Player.GetCoins();
		Vector3 above = boss.head.transform.position + Vector3.up * 0.5f;
		System.Collections.Generic.HashSet<LightningWeaponScript> bolts = new System.Collections.Generic.HashSet<LightningWeaponScript>();
		// The finger goes down 0.6 left of the point above the head.
		EngineHost.TouchBegin(0, Play.OnScreen(above + Vector3.left * 0.6f));
		// Twelve rounds of 0.1 s each; after round i the finger is at -0.6 + 0.1·i, so it ends 0.6
		// right of where it started (i = 12).
		for (int i = 1; i <= 12; i++)
		{
			EngineHost.Run(0.1f);
			// UnionWith keeps bolts already seen, even ones destroyed by now.
			bolts.UnionWith(Object.FindObjectsOfType<LightningWeaponScript>());
			EngineHost.TouchMove(0, Play.OnScreen(above + Vector3.left * 0.6f + Vector3.right * 0.1f * i));
		}
		// Each bolt bursts on the floor, so they are counted as they come.
		Assert.True(bolts.Count >= 3);
		EngineHost.TouchEnd(0);
		EngineHost.Run(0.5f);

		AssertHurtAndPaid(boss, hp, coins);
		Assert.Equal(BossExpression.Dazzled, Expression(boss));
	}

	[Fact]
	public void AMeteorHitsTheBossAndShattersIntoChunksThatCoolOff()
	{
		BossScript boss = TapAboveBoss(WeaponID.Meteor, out float hp, out float coins);
		EngineHost.Run(0.5f);

		AssertHurtAndPaid(boss, hp, coins);
		Assert.Null(Object.FindObjectOfType<MeteorWeaponScript>());
		// Half a second in, the meteor itself is gone and at least three chunks remain.
		Assert.True(Object.FindObjectsOfType<MeteorChunkWeaponScript>().Length >= 3);
		EngineHost.Run(3f);
		// After three more seconds all chunks are gone.
		Assert.Empty(Object.FindObjectsOfType<MeteorChunkWeaponScript>());
	}

	[Fact]
	public void TheBlizzardSnowsAWhileHailsOnTheBossAndSnowsAgainAfterAKill()
	{
		BossScript boss = TapAboveBoss(WeaponID.Blizzard, out float hp, out float coins);
		ParticleSystem snow = Object.FindObjectOfType<BlizzardWeaponManager>().BlizzardPS;
		// Just after the tap the snow falls at 300.
		Assert.Equal(300f, snow.emissionRate);
		EngineHost.Run(0.5f);
		AssertHurtAndPaid(boss, hp, coins);

		EngineHost.Run(4f);
		// By 4.5 s after the tap the snow has stopped.
		Assert.Equal(0f, snow.emissionRate);
		// A blow equal to the boss's max health kills him; one step later the snow is back at 300.
		boss.AttackBoss(boss.GetBossMaxHP(), 1f, WoundID.NoWound, WeaponID.Blizzard, boss.body);
		EngineHost.Step();
		Assert.Equal(300f, snow.emissionRate);
	}

	[Fact]
	public void TheTeslaCoilDarkensTheSceneWhileInHandAndShootsArcsAtTheBoss()
	{
		BossScript boss = TapAboveBoss(WeaponID.TeslaCoil, out float hp, out float coins);
		// The scene's white light renderer is the tint the coil turns dark.
		Renderer tint = PlayScene.instance.whiteLightController.renderer;
		EngineHost.Run(1f);

		AssertHurtAndPaid(boss, hp, coins);
		Assert.Equal(BossExpression.Dazzled, Expression(boss));
		Assert.True(tint.enabled);
		// Alpha 0.7 and red 0, to two decimals: a dark tint over the scene.
		Assert.Equal(0.7f, tint.material.color.a, 2);
		Assert.Equal(0f, tint.material.color.r, 2);

		// Switching the weapon away must turn the tint off within 1.1 s.
		PlayScene.instance.SelectWeapon(WeaponID.Meteor);
		EngineHost.Run(1.1f);
		Assert.False(tint.enabled);
	}

	[Fact]
	public void TheDefibComesUpToTheBossSpreadsItsPaddlesAndShocksHimOnce()
	{
		BossScript boss = TapAboveBoss(WeaponID.Defib, out float hp, out float coins);
		DefibWeaponScript defib = Object.FindObjectOfType<DefibWeaponScript>();
		EngineHost.Run(1.2f);

		AssertHurtAndPaid(boss, hp, coins);
		Assert.Equal(BossExpression.Dazzled, Expression(boss));
		// After 1.2 s the right pad sits at 0.12 and the left pad is scaled to 1.5, to two
		// decimals.
		Assert.Equal(0.12f, defib.rightPad.transform.localPosition.x, 2);
		Assert.Equal(1.5f, defib.leftPad.transform.localScale.x, 2);
		float shockedHP = boss.GetBossHP();
		EngineHost.Run(2f);
		// Two more seconds leave health unchanged, so the shock came only once.
		Assert.Equal(shockedHP, boss.GetBossHP());
		// Unity's == null is true for a destroyed object, which Assert.Null would not see; the
		// defib has removed itself.
		Assert.True(defib == null);
	}

	[Fact]
	public void TheSpinningBladeDropsOnTheBossAndKeepsCuttingAsItSpinsUp()
	{
		BossScript boss = TapAboveBoss(WeaponID.SpinningBlade, out float hp, out float coins);
		// The spinning part is the child found by that name; its rigidbody is the one that spins.
		Rigidbody spinner = Object.FindObjectOfType<SpinningBladeWeaponScript>().transform.FindChild("SpinningTorchSpinner").rigidbody;
		EngineHost.Run(0.5f);

		AssertHurtAndPaid(boss, hp, coins);
		// Half a second in, it spins faster than 4 around z.
		Assert.True(spinner.angularVelocity.z > 4f);
		float cutHP = boss.GetBossHP();
		EngineHost.Run(2f);
		// Health is read again two seconds later and must have dropped further, so the blade keeps
		// cutting.
		Assert.True(boss.GetBossHP() < cutHP);
	}
}
