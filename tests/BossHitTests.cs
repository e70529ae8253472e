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

		Throw(boss.body, 5f);
		Assert.Equal(boss.GetBossMaxHP(), boss.GetBossHP());

		Throw(boss.body, 20f);
		Assert.Equal(boss.GetBossMaxHP() - 1f, boss.GetBossHP());
		Assert.True(Play.Player.GetCoins() > coins);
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
		BossScript.bossDeathDelegate += count;
		try
		{
			boss.AttackBoss(boss.GetBossMaxHP(), 0.1f, WoundID.NoWound, WeaponID.None, boss.body);
			boss.AttackBoss(10f, 0.1f, WoundID.NoWound, WeaponID.None, boss.body);
			EngineHost.Run(1f);
			Assert.Equal(1, deaths);
			Assert.True(boss.IsBossDead());

			int hearts = Play.Player.GetRevives();
			Play.TapOn(HUD.instance.heartMenuButton);
			EngineHost.Run(0.5f);
			Assert.False(boss.IsBossDead());
			Assert.Equal(boss.GetBossMaxHP(), boss.GetBossHP());
			Assert.Equal(hearts - 1, Play.Player.GetRevives());
		}
		finally { BossScript.bossDeathDelegate -= count; }
	}
}
