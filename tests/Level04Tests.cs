/*
 * Checks Level_04's enemies and pigeons scene by scene. At starts the level, sets Joe's pigeon
 * count and places him at (x, y) for one frame. Each test then waits with Until for a state,
 * animation clip, particle or sound and asserts on what follows. Tests that give Joe pigeons
 * expect a hit to take them all; tests that give none expect a lost life.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Level_04's enemies: jobs E10 to E17, O2, F5 and F7.</summary>
public class Level04Tests : SceneTest
{
	/// <summary>Level_04 after its first second, with Joe placed at (x, y).</summary>
	static void At(float x, float y = 0, int pigeons = 0)
	{
		Start("Level_04");
		Joe.collectedPigeons = pigeons;
		Play("place Joe " + x + " " + y, "frames 1");
	}

	[Fact]
	public void TheHitmanFadesInToShootFromAfarAndCloaksWhenAPlayerComesClose()
	{
		At(10, 0, 1);
		var hitman = Find<Hitman>();
		// Once enabled, the hitman starts with immuneTime 1 and no collision, faded out.
		Assert.True(Until(() => hitman.enabled, 2));
		Assert.Equal(1, hitman.immuneTime);
		Assert.False(hitman.useCollision);
		Assert.True(Until(() => Particles(ParticleType.Bullet).Length > 0, 6));
		// The hitman's bullet flies at 24 either way and plays the Shot sound.
		Assert.Equal(24, Math.Abs(Particles(ParticleType.Bullet)[0].vel.x), 1);
		Assert.Contains("Shot", AudioSource.started);
		Assert.True(Until(() => Joe.collectedPigeons == 0, 1));
		// Moving Joe close, to x 14, must bring back immuneTime 1 with collision off.
		Play("place Joe 14 0");
		Assert.True(Until(() => hitman.immuneTime == 1 && !hitman.useCollision, 4));
	}

	[Fact]
	public void TheBrawlingMafiosoChargesAndItsSlamSendsAShockwave()
	{
		At(31, 0, 1);
		var mafia = Find<MafiaMedium>();
		Assert.True(Until(() => mafia.state == StateType.Attack2, 5));
		Assert.True(Until(() => Particles(ParticleType.Earthquake).Length > 0, 2));
		Assert.True(Until(() => Joe.collectedPigeons == 0, 2));
	}

	[Fact]
	public void TheSmallMafiosoDashPunches()
	{
		At(54, 0, 1);
		var mafia = Find<MafiaSmall>();
		Assert.True(Until(() => Clip(mafia) == "A_MafiaSmall_Hit", 4));
		Assert.True(Until(() => Joe.collectedPigeons == 0, 2));
	}

	[Fact]
	public void TheSmallMafiosoUppercutsAPlayerOnTheLedgeAbove()
	{
		At(50);
		var mafia = Find<MafiaSmall>();
		Assert.True(Until(() => mafia.enabled && mafia.trans.position.x > 54.5f && mafia.trans.position.x < 57, 10));
		Play("place Joe " + (mafia.trans.position.x + 1) + " 2.5");
		Assert.True(Until(() => Clip(mafia) == "A_MafiaSmall_Uppercut", 6));
		Assert.True(mafia.immuneTime > 0);
		Assert.True(Until(() => mafia.trans.position.y > 1, 1));
	}

	[Fact]
	public void TheSwordNinjaSlashesTowardAPlayer()
	{
		At(72, 0, 1);
		var ninja = Find<MediumNinja>();
		// Program.State reads the ninja's current state name. facing -1 points it left, toward
		// Joe.
		Assert.True(Until(() => ninja.aggroPlayer == Joe && Program.State(ninja).ToString() == "AttackGround", 6));
		Assert.Equal(-1, ninja.facing);
		Assert.True(Until(() => Joe.collectedPigeons == 0, 2));
	}

	[Fact]
	public void TheSwordNinjaLeapsAtAPlayerOnTheLedgeAbove()
	{
		At(60);
		var ninja = Find<MediumNinja>();
		// Joe is put on the ledge at 76, 3 after 60 frames. AttackAir sets immuneTime near 1 and
		// lifts the ninja above y 2.
		Play("frames 60", "place Joe 76 3");
		Assert.True(Until(() => Program.State(ninja).ToString() == "AttackAir", 8));
		Assert.Equal(1, ninja.immuneTime, 1);
		Assert.True(Until(() => ninja.trans.position.y > 2, 1));
	}

	[Fact]
	public void TheStarNinjaHopsAndThrowsItsStarWhichHurtsAndPuffs()
	{
		At(90, 0, 1);
		var ninja = Find<SmallNinja>();
		// The star counts as thrown once its renderer shows. Over 6 frames it must travel between
		// 0.95 and 1.05 units.
		Assert.True(Until(() => ninja.star.rend.enabled, 5));
		var star = ninja.star.transform;
		var p = star.position;
		Play("frames 6");
		Assert.Equal(1, Vector3.Distance(p, star.position), 1);
		Assert.True(Until(() => Joe.collectedPigeons == 0, 3));
		// After hurting Joe the star's renderer is off again and a puff remains.
		Assert.False(ninja.star.rend.enabled);
		Assert.NotEmpty(Particles(ParticleType.Simple));
	}

	[Fact]
	public void APigeonIsCountedOnceAndAGoldenOneAlsoScores()
	{
		At(106);
		// Walking right from 106 reaches one pigeon, counted once in stats. Its layer turns
		// ENEMYINACTIVE, so it is not picked up again.
		Play("frames 60", "hold right");
		Assert.True(Until(() => Joe.collectedPigeons == 1, 2));
		var pigeon = Find<Pigeon>("Pigeon");
		Assert.Equal(1, Game.script.stats.pigeons);
		Assert.Equal(Layer.ENEMYINACTIVE, Find<Pigeon>("Pigeon").gameObject.layer);
		// By 3 pigeons one golden pigeon has been taken, adding 100 score and one golden count.
		Assert.True(Until(() => Joe.collectedPigeons == 3, 2));
		Assert.Equal(3, Game.script.stats.pigeons);
		Assert.Equal(1, Game.script.stats.goldenpigeons);
		Assert.Equal(100, Joe.score);
		Assert.Equal(1, Joe.collectedGoldenPigeons);
	}

	[Fact]
	public void APigeonFliesOffWhenAPlayerComesNearAfterItsWait()
	{
		At(104);
		Play("frames 120");
		// The pigeon with the smallest startPos.x is taken; placing Joe 0.95 to its left is near
		// enough for it to fly above y 2.
		var pigeon = UnityEngine.Object.FindObjectsOfType(typeof(Pigeon)).Cast<Pigeon>().OrderBy(e => e.startPos.x).First();
		Play("place Joe " + (pigeon.trans.position.x - 0.95f) + " 0");
		Assert.True(Until(() => Clip(pigeon) == "A_Pigeon_Fly", 2));
		Assert.True(Until(() => pigeon.trans.position.y > 2, 2));
	}

	[Fact]
	public void TheRatSpotsAPlayerThenChasesWithinItsLeash()
	{
		At(122.5f, 0, 3);
		var rat = Find<Rat>();
		Assert.True(Until(() => Clip(rat) == "A_SmallRat_Spot", 3));
		Assert.True(Until(() => rat.state == StateType.Chase, 2));
		Play("hold left");
		for (int i = 0; i < 180; i++)
		{
			Host.Step();
			// The bound is 122 minus 5/60 minus 0.001, about 121.916. The rat must not pass it in
			// 180 frames while Joe runs left.
			Assert.True(rat.trans.position.x > 122 - 5 / 60f - 0.001f);
		}
	}

	[Fact]
	public void TommyFiresBurstsAtAPlayerInFront()
	{
		At(152);
		var tommy = Find<Tommy>();
		Assert.True(Until(() => Particles(ParticleType.Bullet).Length > 1, 6));
		Assert.Equal("Tommy shoot", Clip(tommy));
		// While shooting, the clip plays at speed 2 and every bullet flies at 16 either way.
		Assert.Equal(2, tommy.GetComponent<exSpriteAnimation>().GetCurrentAnimation().speed);
		Assert.All(Particles(ParticleType.Bullet), b => Assert.Equal(16, Math.Abs(b.vel.x), 1));
		Assert.True(Until(() => Joe.lives == 2, 2));
	}

	[Fact]
	public void TommyPatrolsAndTurnsToFireAtAPlayerBehindHim()
	{
		At(139);
		var tommy = Find<Tommy>();
		Assert.True(Until(() => tommy.state == StateType.Patrol, 3));
		Assert.True(Until(() => Particles(ParticleType.Bullet).Length > 0, 4));
		// A negative x velocity shows Tommy turned to fire left, at Joe behind him.
		Assert.True(Particles(ParticleType.Bullet)[0].vel.x < 0);
	}

	[Fact]
	public void TheChopperChasesAboveThePlayerAimsAndFiresARocketThatExplodes()
	{
		At(159);
		var chopper = Find<Chopper>();
		// The chopper settles within half a unit of the camera's x minus 3.5 and within 1.2 of y
		// 6. Its rocket shakes the camera by 0.6 to 0.8, then explodes and costs one life.
		Assert.True(Until(() => Math.Abs(chopper.transform.position.x - (Render.script.trans.position.x - 3.5f)) < 0.5f, 4));
		Assert.InRange(chopper.transform.position.y, 6 - 1.2f, 6 + 1.2f);
		Assert.True(Until(() => Particles(ParticleType.Rocket).Length > 0, 5));
		Assert.Contains("Rocket", AudioSource.started);
		Assert.InRange(CameraManager.script.shakeSpeed.y, 0.6f, 0.8f);
		Assert.True(Until(() => Particles(ParticleType.Explosion).Length > 0, 3));
		Assert.Equal(2, Joe.lives);
	}
}
