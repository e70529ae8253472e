/*
 * Each test here starts a new game and plays the guns with real touches through EngineHost: a
 * finger goes down, the scene runs, the finger lifts. Press holds a finger down without lifting
 * it, and Beside gives a point just left of the body where a finger fires instead of grabbing the
 * boss. The first test follows how a gun is selected and its manager reused, and which finger owns
 * it. The others check each gun's own behavior: bullets while held, darts and nails that stick, a
 * charge-up before firing, and splashes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponsGunsTests
{
	/// <summary>A finger goes down (and stays) on the world point.</summary>
	static void Press(int iFinger, Vector3 iWorld)
	{
		Vector3 p = Play.OnScreen(iWorld);
		// TouchBegin takes screen coordinates, so only x and y of the screen point are passed.
		EngineHost.TouchBegin(iFinger, new Vector2(p.x, p.y));
		// One step so the scene handles the new touch before the test goes on.
		EngineHost.Step();
	}

	/// <summary>A point beside the boss, where a finger fires at it without grabbing it.</summary>
	static Vector3 Beside(BossScript iBoss, float iDistance)
	{
		// A point to the left of the body, so guns fire to the right.
		return iBoss.body.transform.position + Vector3.left * iDistance;
	}

	static GameObject Manager<T>() where T : WeaponManager
	{
		// FindObjectOfType returns the first active manager of that type it finds.
		return Object.FindObjectOfType<T>().gameObject;
	}

	[Fact]
	public void SelectingAGunLoadsItsManagerOnceHintsAndRoutesTheFingerToIt()
	{
		BossScript boss = Play.ReadyBoss();
		WeaponID selected = WeaponID.None;
		// Keeps the last ID the handler announces; removed in finally so the static delegate does
		// not carry it into other tests.
		WeaponManagerHandler.WeaponSelectedDelegate note = iWeaponID => selected = iWeaponID;
		WeaponManagerHandler.weaponSelectedDelegate += note;
		try
		{
			GameObject ak47 = Manager<CustomGunWeaponManager>();
			Assert.Equal(WeaponID.AK47, PlayScene.instance.GetCurrentWeaponID());
			// The start selected the AK-47 once the game was loaded, with the guns' hint.
			Assert.True(GameModel.instance.narratorModel.HasPlayedMessage(NarratorMessageID.IntroGuns));

			PlayScene.instance.SelectWeapon(WeaponID.TaserGun);
			Assert.Equal(WeaponID.TaserGun, selected);
			// Switching weapons turns off the AK-47 manager's object rather than destroying it.
			Assert.False(ak47.activeSelf);

			PlayScene.instance.GetComponent<WeaponManagerHandler>().SwapPreviousWeapon();
			Assert.Equal(WeaponID.AK47, selected);
			// Swapping back brings back that same object, and there is still only one such
			// manager, so it was not loaded again.
			Assert.Same(ak47, Manager<CustomGunWeaponManager>());
			Assert.Single(Object.FindObjectsOfType<CustomGunWeaponManager>());
			Assert.True(ak47.activeSelf);

			// The first finger owns the gun; a second finger is dropped while it holds it, and a
			// finger on the boss drags the boss instead.
			Press(0, Beside(boss, 0.8f));
			Vector3 held = ak47.transform.position;
			// The gun is held 0.2 to 0.4 away from the finger.
			Assert.InRange((held - Beside(boss, 0.8f)).magnitude, 0.2f, 0.4f);
			Press(1, boss.body.transform.position + Vector3.right * 0.8f);
			EngineHost.Run(0.2f);
			// The second finger, 0.8 right of the body, does not pull the gun over to the boss's
			// right.
			Assert.True(ak47.transform.position.x < boss.body.transform.position.x);
			EngineHost.TouchEnd(0);
			EngineHost.TouchEnd(1);
			EngineHost.Step();
			// With no finger down, the gun waits at the off-screen position.
			Assert.Equal(GHConst.POS_OFF_SCREEN, ak47.transform.position);
			Press(0, boss.body.transform.position);
			// A finger on the boss grabs him and leaves the gun off screen.
			Assert.Equal(GHConst.POS_OFF_SCREEN, ak47.transform.position);
			Assert.True(boss.IsBeingDragged());
			Assert.Empty(EngineHost.Exceptions);
		}
		finally { WeaponManagerHandler.weaponSelectedDelegate -= note; }
	}

	[Fact]
	public void TheAK47FiresBulletsAtTheBossWhileTheFingerIsHeld()
	{
		BossScript boss = Play.ReadyBoss();
		float hp = boss.GetBossHP(), coins = Play.Player.GetCoins();

		Press(0, Beside(boss, 0.8f));
		EngineHost.Run(0.3f);
		GunWeaponScript bullet = Object.FindObjectOfType<GunWeaponScript>();
		Assert.NotNull(bullet);
		// Moving right faster than 5, at the boss.
		Assert.True(bullet.rigidbody.velocity.x > 5f, "the bullet flies at the boss");
		EngineHost.Run(1f);
		EngineHost.TouchEnd(0);
		EngineHost.Run(0.5f);

		// After about 1.3 s of holding, the damage must be between 5 and 12.
		Assert.InRange(hp - boss.GetBossHP(), 5f, 12f);
		Assert.True(Play.Player.GetCoins() > coins);
		// Half a second after the finger lifts, every bullet is gone.
		Assert.Empty(Object.FindObjectsOfType<GunWeaponScript>());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ATaserDartSticksInTheBossAndShocksItThenTheTaserReloads()
	{
		BossScript boss = Play.ReadyBoss();
		PlayScene.instance.SelectWeapon(WeaponID.TaserGun);
		float hp = boss.GetBossHP(), coins = Play.Player.GetCoins();

		Play.TapAt(Beside(boss, 0.8f));
		// Two taps at once give only one dart.
		Play.TapAt(Beside(boss, 0.8f));
		EngineHost.Run(0.3f);
		TaserGunWeaponScript dart = Assert.Single(Object.FindObjectsOfType<TaserGunWeaponScript>());
		// The dart's parent is a BodyPart: it stuck in the boss.
		Assert.NotNull(dart.transform.parent.GetComponent<BodyPart>());
		// One shock takes exactly 3 health.
		Assert.Equal(hp - 3f, boss.GetBossHP());
		Assert.True(Play.Player.GetCoins() > coins);
		Assert.Equal(BossExpression.Dazzled, boss.head.GetComponent<BossBodyPartHeadLWF>().currentExpression);

		EngineHost.Run(1.5f);
		Play.TapAt(Beside(boss, 0.8f));
		// After 1.5 s a tap fires again, and the first dart is still stuck, so there are two.
		Assert.Equal(2, Object.FindObjectsOfType<TaserGunWeaponScript>().Length);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void NailsStickInTheBossAndTheMagazineFramesTakeTurns()
	{
		BossScript boss = Play.ReadyBoss();
		PlayScene.instance.SelectWeapon(WeaponID.NailGun);
		NailGunWeaponManager nailGun = Object.FindObjectOfType<NailGunWeaponManager>();
		float hp = boss.GetBossHP();

		Press(0, Beside(boss, 0.8f));
		EngineHost.Run(0.2f);
		// The two magazine frames swap: at 0.2 s only the second shows, at 0.45 s only the first.
		Assert.Equal(new[] { false, true }, nailGun.MagFrame.Select(f => f.renderer.enabled));
		EngineHost.Run(0.25f);
		Assert.Equal(new[] { true, false }, nailGun.MagFrame.Select(f => f.renderer.enabled));
		EngineHost.Run(1f);
		EngineHost.TouchEnd(0);
		EngineHost.Run(0.5f);

		NailGunWeaponScript[] nails = Object.FindObjectsOfType<NailGunWeaponScript>();
		// After about 1.45 s of firing, at least four nails are stuck, each in a body part, taking
		// at least 4 health.
		Assert.True(nails.Length >= 4);
		Assert.All(nails, n => Assert.NotNull(n.transform.parent.GetComponent<BodyPart>()));
		Assert.True(boss.GetBossHP() <= hp - 4f);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheUnicornChargesUpBeforeItPoosRainbowsAtTheBoss()
	{
		BossScript boss = Play.ReadyBoss();
		PlayScene.instance.SelectWeapon(WeaponID.UnicornFart);
		GameObject unicorn = Manager<UnicornFartWeaponManager>();
		// Before any touch, the unicorn waits off screen.
		Assert.Equal(GHConst.POS_OFF_SCREEN, unicorn.transform.position);
		float hp = boss.GetBossHP(), coins = Play.Player.GetCoins();

		Press(0, Beside(boss, 0.8f));
		// 2.5 s of charging: nothing fired and no damage, but the unicorn is already left of the
		// boss.
		EngineHost.Run(2.5f);
		Assert.Empty(Object.FindObjectsOfType<GunWeaponScript>());
		Assert.Equal(hp, boss.GetBossHP());
		Assert.True(unicorn.transform.position.x < boss.body.transform.position.x);

		EngineHost.Run(2f);
		// By 4.5 s its muzzle is emitting and the boss is hurt and paid for.
		Assert.True(unicorn.transform.Find("Muzzle").particleSystem.enableEmission);
		Assert.True(boss.GetBossHP() < hp);
		Assert.True(Play.Player.GetCoins() > coins);
		EngineHost.TouchEnd(0);
		EngineHost.Step();
		// Once the finger lifts it goes back off screen.
		Assert.Equal(GHConst.POS_OFF_SCREEN, unicorn.transform.position);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ASardineSlapsTheBossWithASplashThenFlopsAway()
	{
		BossScript boss = Play.ReadyBoss();
		PlayScene.instance.SelectWeapon(WeaponID.SardineGun);
		Vector3 bodyAt = boss.body.transform.position;

		// Tapped 0.7 left of the body.
		Play.TapAt(Beside(boss, 0.7f));
		EngineHost.Run(0.3f);
		// Instances Unity makes get "(Clone)" added to their name.
		Vector3 splash = GameObject.Find("SardineSplash(Clone)").transform.position;
		// The splash must be within 0.25 of the body in x, and between 0.25 below the body and
		// 0.25 above the head in y.
		Assert.InRange(splash.x, bodyAt.x - 0.25f, bodyAt.x + 0.25f);
		Assert.InRange(splash.y, bodyAt.y - 0.25f, boss.head.transform.position.y + 0.25f);
		Assert.Single(Object.FindObjectsOfType<SardineGunWeaponScript>());

		// Fifteen seconds later the sardine has gone.
		EngineHost.Run(15f);
		Assert.Empty(Object.FindObjectsOfType<SardineGunWeaponScript>());
		Assert.Empty(EngineHost.Exceptions);
	}
}
