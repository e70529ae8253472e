/*
 * Drives the melee, slash and held weapons through the play scene much as a player's finger would,
 * and checks what each one does to the boss. Each test readies a boss and gets its weapon in one
 * of two ways. Some drop it with Drop and then pick it up with Press. Others select it and press
 * near the boss, which brings the weapon up under the finger. Touch moves and engine time are then
 * advanced through the Play and EngineHost helpers. Each test finishes with AssertHurtAndPaid
 * against a coin count taken once the weapon is in place.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The melee, slash and held weapons, used on the boss as a player uses them.</summary>
public class WeaponsMeleeTests
{
	static Vector3 Body(BossScript iBoss) { return iBoss.body.transform.position; }

	/// <summary>Selects a dragged weapon and taps where it is dropped; it falls to the floor.</summary>
	static T Drop<T>(WeaponID iWeaponID, Vector3 iWorld) where T : Component
	{
		PlayScene.instance.SelectWeapon(iWeaponID);
		Play.TapAt(iWorld);
		EngineHost.Run(1f);
		return Object.FindObjectOfType<T>();
	}

	/// <summary>Picks the weapon up and swings it through the boss's body, left to right.</summary>
	static void SwingThrough(Component iWeapon, BossScript iBoss)
	{
		Press(iWeapon.transform.position);
		Move(Body(iBoss) + new Vector3(-0.6f, 0.1f, 0f), 0.2f);
		Move(Body(iBoss) + new Vector3(0.6f, 0.1f, 0f), 0.1f);
	}

	/// <summary>
	/// HP is compared with the maximum rather than with an earlier reading, so any damage since
	/// ReadyBoss passes. Coins must rise above the count iCoins taken before the weapon was used.
	/// No engine exception may have been logged.
	/// </summary>
	static void AssertHurtAndPaid(BossScript iBoss, float iCoins)
	{
		Assert.True(iBoss.GetBossHP() < iBoss.GetBossMaxHP(), "the boss is hurt");
		Assert.True(Play.Player.GetCoins() > iCoins, "the hit pays");
		Assert.Empty(EngineHost.Exceptions);
	}

	#region Melee

	[Fact]
	public void CrowbarIsHeldUprightAndHurtsTheBoss()
	{
		BossScript boss = Play.ReadyBoss();
		CrowbarMeleeWeaponScript crowbar = Drop<CrowbarMeleeWeaponScript>(WeaponID.Crowbar, Body(boss) + Vector3.left * 0.8f);
		float coins = Play.Player.GetCoins();

		Press(crowbar.transform.position);
		Move(Body(boss) + new Vector3(-0.6f, 0.1f, 0f), 0.2f);
		// The finger is held still for 0.6 seconds before the angle is read, so the crowbar has
		// time to settle. The range accepts 90 degrees with 5 degrees of slack either side.
		EngineHost.Run(0.6f);
		Assert.InRange(crowbar.transform.eulerAngles.z, 85f, 95f);
		Move(Body(boss) + new Vector3(0.6f, 0.1f, 0f), 0.1f);
		Release();
		AssertHurtAndPaid(boss, coins);
	}

	[Fact]
	public void BlowfishSticksToTheBossPuffsUpAndBlowsUp()
	{
		BossScript boss = Play.ReadyBoss();
		BlowfishWeaponScript fish = Drop<BlowfishWeaponScript>(WeaponID.Blowfish, Body(boss) + Vector3.left * 0.8f);
		float coins = Play.Player.GetCoins();

		Press(fish.transform.position);
		Move(Body(boss) + Vector3.left * 0.6f, 0.2f);
		Move(Body(boss), 0.1f);
		Release();
		// A SpringJoint on the fish is how the test sees that it stuck to the boss when it was let
		// go.
		Assert.NotNull(fish.GetComponent<SpringJoint>());
		// Taken after contact, so the later comparison counts only the blast.
		float hpAfterHit = boss.GetBossHP();

		EngineHost.Run(6f);
		// Unity's overloaded == compares a destroyed object equal to null, so this passes once the
		// fish has been destroyed.
		Assert.True(fish == null, "the fish blew up");
		Assert.True(boss.GetBossHP() < hpAfterHit, "the blast hurts the boss");
		AssertHurtAndPaid(boss, coins);
	}

	[Fact]
	public void LightsaberBladeGrowsWhileHeldCutsAndGoesOut()
	{
		BossScript boss = Play.ReadyBoss();
		LightsaberWeaponScript saber = Drop<LightsaberWeaponScript>(WeaponID.Lightsaber, Body(boss) + Vector3.left * 0.8f);
		float coins = Play.Player.GetCoins();

		Press(saber.transform.position);
		Move(Body(boss) + new Vector3(-0.6f, 0f, 0f), 0.2f);
		EngineHost.Run(1f);
		// The finger is held for one second so the blade can grow. The blade is out when its y
		// scale passes 1, its collider is on and a looping sound plays.
		Assert.True(saber.BladeScale.transform.localScale.y > 1f, "the blade is out");
		Assert.True(saber.BladeScale.collider.enabled);
		Assert.Contains(saber.GetComponents<AudioSource>(), a => a.isPlaying && a.loop);

		Move(Body(boss) + new Vector3(0.6f, 0f, 0f), 0.1f);
		Release();
		// Exactly zero, so the blade is fully retracted once the finger lifts.
		Assert.Equal(0f, saber.BladeScale.transform.localScale.y);
		Assert.DoesNotContain(saber.GetComponents<AudioSource>(), a => a.isPlaying && a.loop);
		AssertHurtAndPaid(boss, coins);
	}

	[Fact]
	public void LightsaberLetGoBeforeItsBladeIsOutTipsOverOnlyOnce()
	{
		BossScript boss = Play.ReadyBoss();
		LightsaberWeaponScript saber = Drop<LightsaberWeaponScript>(WeaponID.Lightsaber, Body(boss) + Vector3.left * 0.8f);

		Press(saber.transform.position);
		Move(saber.transform.position + Vector3.up * 0.3f, 0.1f);
		Release();
		// One frame after release gives the first tip speed, which is the baseline. After a
		// further second, the spin may only have stayed the same or slowed.
		EngineHost.Step();
		float tip = Mathf.Abs(saber.rigidbody.angularVelocity.z);
		EngineHost.Run(1f);
		Assert.Equal(0f, saber.BladeScale.transform.localScale.y);
		Assert.True(Mathf.Abs(saber.rigidbody.angularVelocity.z) <= tip, "the late blade steps pushed it again");
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TennisRacketHitsTheHeadAndThrowsTennisBalls()
	{
		BossScript boss = Play.ReadyBoss();
		TennisRacketWeaponScript racket = Drop<TennisRacketWeaponScript>(WeaponID.TennisRacket, Body(boss) + Vector3.left * 0.8f);
		float coins = Play.Player.GetCoins();
		// Read once before the swings, so all four swings aim at where the head started, 0.12
		// below it.
		Vector3 head = boss.head.transform.position;

		Press(racket.transform.position);
		for (int i = 0; i < 4; i++)
		{
			Move(head + new Vector3(-0.5f, -0.12f, 0f), 0.15f);
			Move(head + new Vector3(0.5f, -0.12f, 0f), 0.1f);
		}
		Release();
		EngineHost.Run(0.3f);
		// Unity names an instantiated copy after its prefab with "(Clone)" appended, which is how
		// thrown balls are found.
		Assert.Contains(Object.FindObjectsOfType<Rigidbody>(), r => r.name == "TennisBall(Clone)");
		AssertHurtAndPaid(boss, coins);
	}

	[Fact]
	public void BitPickAxeChopsTheBossAndKnocksBlocksOut()
	{
		BossScript boss = Play.ReadyBoss();
		// Blocks fly out of players of level 3 and up (ServerVars.minLevelToShowBlood).
		Play.Player.AddXP(Play.Player.GetXPToLevelUp());
		Play.Player.AddXP(Play.Player.GetXPToLevelUp());
		Assert.Equal(3, Play.Player.GetLevel());
		BitPickAxeWeaponScript pickAxe = Drop<BitPickAxeWeaponScript>(WeaponID.BitPickAxe, Body(boss) + Vector3.left * 0.8f);
		float coins = Play.Player.GetCoins();

		SwingThrough(pickAxe, boss);
		Release();
		// One swing must knock out exactly two blocks.
		Assert.Equal(2, Object.FindObjectsOfType<Rigidbody>().Count(r => r.name == "BitCube(Clone)"));
		AssertHurtAndPaid(boss, coins);
	}

	#endregion

	#region Slash and held

	[Fact]
	public void DDDHammerSwingsAtTheBossFromTheFingerAndIsPutAway()
	{
		BossScript boss = Play.ReadyBoss();
		PlayScene.instance.SelectWeapon(WeaponID.DDDHammer);
		float coins = Play.Player.GetCoins();

		Press(Body(boss) + Vector3.left * 0.3f);
		// Looked up straight after the press, because the press itself brings the hammer into the
		// scene.
		DDDHammerWeaponScript hammer = Object.FindObjectOfType<DDDHammerWeaponScript>();
		EngineHost.Run(2.5f);
		Release();
		// Within one unit of the off-screen position means the hammer was moved away after the
		// finger lifted.
		Assert.True(Vector3.Distance(GHConst.POS_OFF_SCREEN, hammer.transform.position) < 1f, "put away");
		AssertHurtAndPaid(boss, coins);
	}

	[Fact]
	public void SqueakyHammerSqueaksOnTheBoss()
	{
		BossScript boss = Play.ReadyBoss();
		PlayScene.instance.SelectWeapon(WeaponID.SqueakyHammer);
		float coins = Play.Player.GetCoins();

		Press(Body(boss) + Vector3.left * 0.3f);
		SqueakyHammerWeaponScript hammer = Object.FindObjectOfType<SqueakyHammerWeaponScript>();
		float hp = boss.GetBossHP();
		bool squeaked = false;
		// Steps one frame at a time and stops at the first frame either squeaker is squashed below
		// its normal x scale. It gives up after 120 frames.
		for (int i = 0; i < 120 && !squeaked; i++)
		{
			EngineHost.Step();
			squeaked = hammer.rightSqueaker.transform.localScale.x < 1f || hammer.leftSqueaker.transform.localScale.x < 1f;
		}
		Assert.True(squeaked, "a squeaker squashed");
		Release();
		AssertHurtAndPaid(boss, coins);
	}

	[Fact]
	public void TelekinesisGrabsTheBossThrowsHimAboutAndHurtsHisHead()
	{
		BossScript boss = Play.ReadyBoss();
		PlayScene.instance.SelectWeapon(WeaponID.Telekinisis);
		float coins = Play.Player.GetCoins();

		Press(new Vector3(-1f, 0f, 0f));
		Move(new Vector3(-0.9f, 0f, 0f), 0.1f);
		Move(new Vector3(-0.7f, 0.2f, 0f), 0.3f);
		EngineHost.Run(2.2f);
		TelekinisisWeaponScript grip = Object.FindObjectOfType<TelekinisisWeaponScript>();
		Assert.True(Vector3.Distance(Body(boss), grip.transform.position) < 0.2f, "the body is held at the grip");
		// The 0.01 allows for float rounding. With damage[0] of 5, HP must be at most max minus
		// 9.99, which is at least two hits in the 2.2 seconds held.
		Assert.True(boss.GetBossHP() <= boss.GetBossMaxHP() - 2f * grip.damage[0] + 0.01f, "a hit a second");
		Release();
		EngineHost.Step();
		// One frame after release, the grip's joint must be gone, so the boss is no longer held.
		Assert.Null(grip.GetComponent<SpringJoint>());
		AssertHurtAndPaid(boss, coins);
	}

	[Fact]
	public void FartSwipedThroughTheBossLeavesACloudThatChokesHimLater()
	{
		BossScript boss = Play.ReadyBoss();
		PlayScene.instance.SelectWeapon(WeaponID.Fart);
		float coins = Play.Player.GetCoins();

		Press(Body(boss) + Vector3.left * 0.7f);
		Move(Body(boss) + Vector3.left * 0.6f, 0.05f);
		Move(Body(boss) + Vector3.right * 0.6f, 0.1f);
		Release();
		float hpAfterSlash = boss.GetBossHP();
		Assert.True(hpAfterSlash < boss.GetBossMaxHP(), "the slash hurts");
		// The cloud object remains after the slash and does the later damage.
		Assert.NotNull(Object.FindObjectOfType<FartWeaponScript>());

		EngineHost.Run(1.5f);
		Assert.True(boss.GetBossHP() < hpAfterSlash, "the cloud chokes him");
		AssertHurtAndPaid(boss, coins);
	}

	[Fact]
	public void HandSlapSlapsTheHeldBossUntilTheFingerLifts()
	{
		BossScript boss = Play.ReadyBoss();
		PlayScene.instance.SelectWeapon(WeaponID.HandSlap);
		float coins = Play.Player.GetCoins();

		Press(boss.head.transform.position);
		EngineHost.Run(1.5f);
		HandSlapWeaponScript hand = Object.FindObjectOfType<HandSlapWeaponScript>();
		// At least two slaps' worth of damage, with 0.01 of slack for rounding.
		Assert.True(boss.GetBossMaxHP() - boss.GetBossHP() >= 2f * hand.damage[0] - 0.01f, "slap after slap");
		Release();
		EngineHost.Run(0.5f);
		Assert.False(hand.lwfScript.gameObject.activeSelf);
		AssertHurtAndPaid(boss, coins);
	}

	[Fact]
	public void SausageSwingsOneOfItsFiveSwingsAtTheBoss()
	{
		BossScript boss = Play.ReadyBoss();
		PlayScene.instance.SelectWeapon(WeaponID.Sausage);
		float coins = Play.Player.GetCoins();

		Press(Body(boss) + Vector3.left * 0.1f);
		SausageWeaponScript sausage = Object.FindObjectOfType<SausageWeaponScript>();
		// Checked on the press frame itself: a swing animation has already started rather than the
		// first animation or none.
		Assert.NotEqual(WeaponLWFSprite.Animations.Anim0, sausage.lwfScript.currentAnimation);
		Assert.NotEqual(WeaponLWFSprite.Animations.None, sausage.lwfScript.currentAnimation);
		EngineHost.Run(1f);
		Release();
		AssertHurtAndPaid(boss, coins);
	}

	#endregion
}
