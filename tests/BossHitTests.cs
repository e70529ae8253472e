/*
 * Hurts a readied boss three ways, with a thrown rigid sphere, with direct AttackBoss calls and
 * with the game's own weapons driven by touches, then checks HP, pay, revives and wound images.
 * Throw makes a gravity-free sphere on layer 12, 0.6 units left of the target part and moving
 * right, runs 0.1 s and destroys it, so two throws differ only in speed.
 */
using UnityEngine;
using Xunit;

public class BossHitTests
{
	static void Throw(BodyPart iTarget, float iSpeed)
	{
		GameObject fist = new GameObject("Fist", typeof(Rigidbody), typeof(SphereCollider));
		fist.layer = 12;
		fist.rigidbody.useGravity = false;
		fist.GetComponent<SphereCollider>().radius = 0.1f;
		fist.transform.position = iTarget.transform.position + Vector3.left * 0.6f;
		fist.rigidbody.velocity = Vector3.right * iSpeed;
		EngineHost.Run(0.1f);
		Object.Destroy(fist);
	}

	[Fact]
	public void AHardHitOnTheBodyHurtsTheBossAndPays()
	{
		BossScript boss = Play.ReadyBoss();
		float coins = Play.Player.GetCoins(), xp = Play.Player.xp;

		// At speed 5 the hit does no damage; at 20 it takes exactly 1 HP.
		Throw(boss.body, 5f);
		Assert.Equal(boss.GetBossMaxHP(), boss.GetBossHP());

		Throw(boss.body, 20f);
		Assert.Equal(boss.GetBossMaxHP() - 1f, boss.GetBossHP());
		Assert.True(Play.Player.GetCoins() > coins);
		// A level-up can leave xp below its earlier value, so a higher level also counts as paid.
		Assert.True(Play.Player.xp > xp || Play.Player.GetLevel() > 1);
		Assert.NotEqual(BossExpression.Normal, boss.head.GetComponent<BossBodyPartHeadLWF>().currentExpression);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ADeadBossIsAnnouncedOnceAndTheHeartButtonRevivesItForAHeart()
	{
		BossScript boss = Play.ReadyBoss();
		int deaths = 0;
		BossScript.BossDeathDelegate count = (dramatic, weapon, part, crown) => deaths++;
		// The delegate is static, so the counter is taken off in finally, or it would go on
		// counting in later tests' worlds.
		BossScript.bossDeathDelegate += count;
		try
		{
			// A new game's hearts revive the boss again and again.
			for (int kill = 1; kill <= 7; kill++)
			{
				boss.AttackBoss(boss.GetBossMaxHP(), 0.1f, WoundID.NoWound, WeaponID.None, boss.body);
				// A second blow on the dead boss must not announce the death again: after each
				// round deaths equals the round number.
				boss.AttackBoss(10f, 0.1f, WoundID.NoWound, WeaponID.None, boss.body);
				EngineHost.Run(1f);
				Assert.Equal(kill, deaths);
				Assert.True(boss.IsBossDead());

				// Each round costs exactly one heart and brings the boss back at full HP, so a new
				// game must hold at least seven hearts.
				int hearts = Play.Player.GetRevives();
				Play.TapOn(HUD.instance.heartMenuButton);
				EngineHost.Run(0.5f);
				Assert.False(boss.IsBossDead());
				Assert.Equal(boss.GetBossMaxHP(), boss.GetBossHP());
				Assert.Equal(hearts - 1, Play.Player.GetRevives());
			}
		}
		finally { BossScript.bossDeathDelegate -= count; }
	}

	static string WoundImage(WoundScript iWound)
	{
		return iWound.renderer.material.GetTexture("_MainTex").name;
	}

	[Fact]
	public void BulletsWoundTheHeadMoreWithEachHitACrowbarBruiseTakesTheOtherSlotAndBothHeal()
	{
		BossScript boss = Play.ReadyBoss();
		BossBodyPartLWF head = boss.head.GetComponent<BossBodyPartLWF>();
		WoundScript first = head.wound1Script, second = head.wound2Script;

		// The AK-47 of a new game fires at the boss while the finger is held beside him.
		Play.Press(boss.body.transform.position + Vector3.left * 0.8f);
		// Steps until the first bullet lands, at most 60 frames; a fresh wound in slot 1 is level
		// 0 and shows image _0.
		for (int i = 0; i < 60 && first.woundID == WoundID.None; i++)
			EngineHost.Step();
		Assert.Equal(WoundID.Bullet, first.woundID);
		Assert.Equal(0, first.woundLevel);
		Assert.Equal("LWFSprites/Boss/Wounds/Bullet/Bullet_Head_0", WoundImage(first));
		EngineHost.Run(0.4f);
		Play.Release();
		EngineHost.Run(0.3f);
		// Holding fire 0.4 s longer must raise the level, and the image name follows it: level 2
		// shows Bullet_Head_2.
		Assert.True(first.woundLevel > 0, "a repeat hit did not raise the wound");
		Assert.Equal("LWFSprites/Boss/Wounds/Bullet/Bullet_Head_" + first.woundLevel, WoundImage(first));

		// The crowbar, taken from the menu, is dropped beside the boss and swung through his head.
		Play.TakeWeaponFromMenu(WeaponID.Crowbar);
		// The tap drops the crowbar beside the boss; the press picks it up, and the two moves
		// swing it left to right across the head in 0.3 s.
		Play.TapAt(boss.body.transform.position + Vector3.left * 0.8f);
		EngineHost.Run(1f);
		Play.Press(Object.FindObjectOfType<CrowbarMeleeWeaponScript>().transform.position);
		Play.Move(boss.head.transform.position + new Vector3(-0.6f, 0.1f, 0f), 0.2f);
		Play.Move(boss.head.transform.position + new Vector3(0.6f, 0.1f, 0f), 0.1f);
		Play.Release();
		// The bruise goes to the second slot while the bullet wound keeps the first.
		Assert.Equal(WoundID.Bruise, second.woundID);
		Assert.Equal(WoundID.Bullet, first.woundID);

		// After 7 s both slots are empty and the first wound's material is fully transparent.
		EngineHost.Run(7f);
		Assert.Equal(WoundID.None, first.woundID);
		Assert.Equal(WoundID.None, second.woundID);
		Assert.Equal(0f, first.renderer.material.color.a);
		Assert.Empty(EngineHost.Exceptions);
	}
}
