/*
 * Every catalogue weapon is checked by family: each one is bought, taken from the menu and used on
 * the boss, and must lower his health. Select marks the weapon bought, takes it through the menu
 * and checks that it is now in hand. EachHurtsTheBoss readies one boss per test and runs the
 * family's weapons one after another on him, so later weapons meet a boss the earlier ones already
 * hit. Each [Fact] gives only the family's list and the gesture, as a tap, a swipe or a drag, and
 * how long to let the scene run.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The catalogue weapons made of their family's generic manager and weapon classes: each family's
/// weapons are picked in the menu and used on the boss of one game.
/// </summary>
public class WeaponsCatalogueTests
{
	/// <summary>Takes an owned weapon into the game through the menu.</summary>
	static void Select(WeaponID iWeaponID)
	{
		// The weapon is marked bought first, so the menu pick only has to select it.
		GameModel.instance.GetWeaponInfo(iWeaponID).SetBought(true);
		Play.TakeWeaponFromMenu(iWeaponID);
		Assert.Equal(iWeaponID, PlayScene.instance.GetCurrentWeaponID());
	}

	/// <summary>Each weapon, picked in the menu and used on the boss as iUse does, hurts him.</summary>
	static void EachHurtsTheBoss(WeaponID[] iWeaponIDs, Action<BossScript> iUse)
	{
		// Only one boss is readied for the whole list, so each weapon is used on the same boss.
		Play.ReadyBoss();
		foreach (WeaponID weaponID in iWeaponIDs)
		{
			Select(weaponID);
			BossScript boss = PlayScene.instance.GetCurrentBoss();
			// Health is read right before each use, so every weapon must cut it on its own and not
			// just the list as a whole.
			float hp = boss.GetBossHP();
			iUse(boss);
			Assert.True(boss.GetBossHP() < hp, weaponID + " did not hurt the boss");
		}
		// Exceptions are checked once, after the last weapon, so a failure names no single weapon.
		Assert.Empty(EngineHost.Exceptions);
	}

	static Vector3 Beside(BossScript iBoss, float iX, float iY)
	{
		// Offsets are taken from the body, not the head; for example, (-0.8, 0) is 0.8 units to
		// the body's left.
		return iBoss.body.transform.position + new Vector3(iX, iY, 0f);
	}

	[Fact]
	public void TheGunsShootTheBossFromBesideHim()
	{
		// Each gun is tapped 0.8 units left of the body and given one second to fire.
		EachHurtsTheBoss(new[] { WeaponID.Slingshot, WeaponID.SnowballGun, WeaponID.SauceGun, WeaponID.SpearGun, WeaponID.PotatoLauncher }, boss =>
		{
			Play.TapAt(Beside(boss, -0.8f, 0f));
			EngineHost.Run(1f);
		});
	}

	[Fact]
	public void TheAimedThrowsFlyAtTheBossAlongASwipeOrAtATap()
	{
		EachHurtsTheBoss(new[] { WeaponID.Toothpick, WeaponID.GlowingDisc, WeaponID.Card }, boss =>
		{
			// A short swipe from 1 to 0.7 units left of the boss, 0.1 above the body, so the throw
			// flies right, at him.
			Vector3 from = Play.OnScreen(Beside(boss, -1f, 0.1f)), to = Play.OnScreen(Beside(boss, -0.7f, 0.1f));
			GameStart.Swipe(from.x, from.y, to.x, to.y);
			EngineHost.Run(1f);
		});
	}

	[Fact]
	public void ThePlatesDroppedOnTheBossSmashOnHim()
	{
		// Tapped 0.4 units above the head, so the object lands on him.
		EachHurtsTheBoss(new[] { WeaponID.MingVase, WeaponID.WoodenCrate }, boss =>
		{
			Play.TapAt(boss.head.transform.position + Vector3.up * 0.4f);
			EngineHost.Run(1f);
		});
	}

	[Fact]
	public void TheGrenadesAndTheNukeGoOffBesideTheBoss()
	{
		EachHurtsTheBoss(new[] { WeaponID.Grenade, WeaponID.Dessert, WeaponID.ForeignFood, WeaponID.PopcornGrenade, WeaponID.StickyBomb,
			WeaponID.Dynamite, WeaponID.TimeBomb, WeaponID.ElectricGrenade, WeaponID.Nuclear }, boss =>
		{
			Play.TapAt(Beside(boss, 0.45f, 0.1f));
			// 4.5 seconds, so the slowest fuse in this list can go off before health is read
			// again.
			EngineHost.Run(4.5f);
		});
	}

	[Fact]
	public void TheSlashWeaponsCutTheBossWhenSwipedAcrossHim()
	{
		EachHurtsTheBoss(new[] { WeaponID.Sharpy, WeaponID.FireExtinguisher, WeaponID.FlameThrowerGun, WeaponID.SamuraiSword,
			WeaponID.Whip, WeaponID.Brander }, boss =>
		{
			// The swipe runs from 0.7 left to 0.7 right of the body, right across him; health is
			// read straight after it, with no Run.
			Vector3 from = Play.OnScreen(Beside(boss, -0.7f, 0f)), to = Play.OnScreen(Beside(boss, 0.7f, 0f));
			GameStart.Swipe(from.x, from.y, to.x, to.y);
		});
	}

	[Fact]
	public void TheMeleeWeaponsDroppedAndSwungIntoTheBossHitHim()
	{
		EachHurtsTheBoss(new[] { WeaponID.Shovel, WeaponID.SpikedBat, WeaponID.LanceSword, WeaponID.Nunchuk }, boss =>
		{
			Play.TapAt(Beside(boss, -0.8f, 0f));
			EngineHost.Run(1f);
			// Single throws unless exactly one dropped melee weapon carries the selected ID, so a
			// weapon left from an earlier pick can't be dragged by mistake.
			MeleeWeaponScript weapon = UnityEngine.Object.FindObjectsOfType<MeleeWeaponScript>().Single(w => w.weaponID == PlayScene.instance.GetCurrentWeaponID());
			// The swipe starts on the dropped weapon and ends 0.6 right of the body, swinging it
			// through him.
			Vector3 from = Play.OnScreen(weapon.transform.position), to = Play.OnScreen(Beside(boss, 0.6f, 0.1f));
			GameStart.Swipe(from.x, from.y, to.x, to.y);
		});
	}

	[Fact]
	public void TheTapToCreateWeaponsGoAfterTheBossByThemselves()
	{
		EachHurtsTheBoss(new[] { WeaponID.Cactus, WeaponID.Snake, WeaponID.Zombie, WeaponID.HomingMissile }, boss =>
		{
			// Tapped a little left of and 0.4 above the head, then three seconds for the made
			// weapon to reach the boss.
			Play.TapAt(boss.head.transform.position + new Vector3(-0.1f, 0.4f, 0f));
			EngineHost.Run(3f);
		});
	}
}
