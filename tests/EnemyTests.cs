/*
 * Checks enemy behaviour in Level_03 scene by scene. Each test starts the level, usually through
 * At, which places Joe at an x with a chosen pigeon count. It then finds enemies by type and name,
 * drives frames with Play, Host.Step or Until, and asserts on state, health, layer, score,
 * particles and lives. Pigeons decide which outcome a test can see: when Joe holds some, a hurt is
 * expected to empty collectedPigeons; when he holds none, a life is expected to go. Several tests
 * write enemy fields directly (tp, vel, immuneTime, leash, attackTime) after the level has started
 * and before the frames that should react to them.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>BaseAI's rules and Level_03's enemies: jobs B1 to B4, E1 to E7, P4, F3, F6 and F7.</summary>
public class EnemyTests : SceneTest
{
	/// <summary>Level_03 with Joe placed at x; the camera takes a second or so to reach him.</summary>
	static void At(float x, int pigeons = 0)
	{
		// The pigeon count is written after Start, so it applies to the Joe of the freshly loaded
		// level; the one frame after placement lets the move register before callers read
		// positions.
		Start("Level_03");
		Joe.collectedPigeons = pigeons;
		Play("place Joe " + x + " 0", "frames 1");
	}

	[Fact]
	public void AnEnemySleepsOffCameraAWhileAfterAResetAndWakesWhenTheCameraReachesIt()
	{
		// Uses Start rather than At, so the checks see the level exactly as loaded: the far heavy
		// biker is culled, disabled, unrendered and at its full 3 health, while the nearby dog is
		// already active on the ENEMY layer.
		Start("Level_03");
		var heavy = Find<BikerHeavy>("Biker Heavy");
		Assert.Equal(Layer.CULLONLY, heavy.gameObject.layer);
		Assert.False(heavy.enabled);
		Assert.False(heavy.renderer.enabled);
		Assert.Equal(3, heavy.health);
		var dog = Find<Dog>("Dog");
		Assert.True(dog.enabled);
		Assert.Equal(Layer.ENEMY, dog.gameObject.layer);
		// Moving Joe to 124 and giving 90 frames brings the camera to the heavy biker, which wakes
		// onto the ENEMY layer; moving him back to 60 takes the camera away and it sleeps again.
		Play("place Joe 124 0", "frames 90");
		Assert.True(heavy.enabled);
		Assert.Equal(Layer.ENEMY, heavy.gameObject.layer);
		Play("place Joe 60 0", "frames 90");
		Assert.False(heavy.enabled);
	}

	[Fact]
	public void AResetPutsAKilledEnemyBackAtItsStartWithFullHealth()
	{
		At(20);
		var mini = Find<BikerMini>("Biker Mini");
		// One hit leaves the mini biker Dead, which the health of 1 after the reset accounts for.
		mini.Hit(Joe);
		Assert.Equal(StateType.Dead, mini.state);
		// Joe is moved and hurt with no pigeons; the reset that follows his recovery to Normal is
		// what puts the biker back in Idle at its startPos x with health 1.
		Play("place Joe 65 -10", "frames 5");
		Joe.Hurt(true);
		Assert.True(Until(() => Joe.state == StateType.Normal, 3));
		Assert.Equal(1, mini.health);
		Assert.Equal(StateType.Idle, mini.state);
		Assert.Equal(mini.startPos.x, mini.trans.position.x, 1);
	}

	[Fact]
	public void AnEnemyKilledOnTheRunSlidesToAStop()
	{
		At(29);
		var biker = Find<BikerMini>("Biker Mini");
		// Waits for a running speed above 3 so the killing hit lands mid-run. The biker then keeps
		// sliding more than a unit over 30 frames and is near zero x velocity 150 frames later.
		Assert.True(Until(() => Math.Abs(biker.vel.x) > 3, 5));
		biker.Hit(Joe);
		float x = biker.trans.position.x;
		Play("frames 30");
		Assert.True(Math.Abs(biker.trans.position.x - x) > 1);
		Play("frames 150");
		Assert.Equal(0, biker.vel.x, 2);
	}

	[Fact]
	public void ARespawningEnemyComesBackOnceItsSpawnPointIsOffCamera()
	{
		// Joe at 172 plus 90 frames brings the respawning cop on camera before it is hit.
		At(172);
		Play("frames 90");
		var cop = Find<CopMini>("Cop Mini Respawning");
		cop.Hit(Joe);
		Play("frames 30");
		Assert.Equal(StateType.Dead, cop.state);
		Assert.True(cop.enabled);
		// The cop stays enabled while Dead. Moving Joe back to 140 takes its spawn point off
		// camera, and within 60 frames it is back with health 1 and out of the Dead state.
		Play("place Joe 140 0", "frames 60");
		Assert.Equal(1, cop.health);
		Assert.NotEqual(StateType.Dead, cop.state);
	}

	[Fact]
	public void AnEnemyFallsLandsOnThePlatformBelowAndIsPushedByForces()
	{
		At(27);
		Play("frames 90");
		var mini = Find<BikerMini>("Biker Mini");
		// Idle, the matching tp and transform position, and zero velocity make the drop start at
		// rest from y 4 above the platform.
		mini.Idle();
		mini.tp = mini.trans.position = new Vector3(30, 4, 0);
		mini.vel = Vector3.zero;
		Play("frames 10");
		Assert.True(mini.trans.position.y < 4 && mini.trans.position.y > 0.05f);
		Assert.True(Until(() => mini.grounded, 1));
		// It comes to rest at y 0.05 and is parented to Ground, so it would move with that
		// platform.
		Assert.Equal(0.05f, mini.trans.position.y, 3);
		Assert.Equal(Obj("Ground").transform, mini.trans.parent);
		float x = mini.trans.position.x;
		// A push of 16 moves it more than a unit in 30 frames, by which time the remaining force
		// is between 0 and 3.2, a fifth of the push.
		mini.AddForce(new Vector3(16, 0, 0));
		Play("frames 30");
		Assert.True(mini.trans.position.x > x + 1);
		Assert.InRange(mini.force.x, 0, 16 * 0.2f);
	}

	[Fact]
	public void AStompFromAboveHitsTheEnemyAndBouncesThePlayer()
	{
		At(9);
		var dog = Find<Dog>("Dog");
		dog.Idle();
		// top is the dog's y plus twice its collider height; Joe dropped from y 2.5 straight over
		// the dog must end above it after the bounce.
		float top = dog.trans.position.y + 2 * dog.cCollider.size.y;
		Play("place Joe " + dog.trans.position.x + " 2.5");
		Assert.True(Until(() => dog.state == StateType.Dead, 1));
		Assert.True(Joe.trans.position.y > top);
		// A stomp kill gives 100 score and an upward bounce faster than 5. It leaves Joe Normal
		// and stomping, and puts the dog on ENEMYINACTIVE. It also spawns puffs, one stars
		// particle parented to the dog, and a floating "100" text.
		Assert.Equal(100, Joe.score);
		Assert.True(Joe.vel.y > 5);
		Assert.True(Joe.isStomping);
		Assert.Equal(StateType.Normal, Joe.state);
		Assert.Equal(Layer.ENEMYINACTIVE, dog.gameObject.layer);
		Assert.NotEmpty(Particles(ParticleType.Simple));
		var stars = Assert.Single(Particles(ParticleType.Stars));
		Assert.Equal(dog.trans, stars.trans.parent);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType(typeof(exSpriteFont)).Cast<exSpriteFont>(), f => f.text == "100");
	}

	[Fact]
	public void AFallThatMeetsAnEnemyBelowItsMiddleHurtsRatherThanStomps()
	{
		At(9, 2);
		var dog = Find<Dog>("Dog");
		dog.Idle();
		// Joe starts 0.1 short of one collider height above the dog's position, so his fall meets
		// it too low to count as a stomp. His two pigeons are lost instead, and the dog keeps 1
		// health with no score given.
		Play("place Joe " + dog.trans.position.x + " " + (dog.trans.position.y + dog.cCollider.size.y - 0.1f));
		Assert.True(Until(() => Joe.collectedPigeons == 0, 0.5f));
		Assert.Equal(1, dog.health);
		Assert.Equal(0, Joe.score);
	}

	[Fact]
	public void TouchingAnEnemyFromTheSideHurtsThePlayer()
	{
		// At 10.3 the dog reaches Joe from the side. With two pigeons the touch costs only those:
		// he stays Normal with over half a second of immortality and all 3 lives.
		At(10.3f, 2);
		var dog = Find<Dog>("Dog");
		Assert.True(Until(() => Joe.collectedPigeons == 0, 5));
		Assert.Equal(StateType.Normal, Joe.state);
		Assert.True(Joe.immortality > 0.5f);
		Assert.Equal(3, Joe.lives);
		Assert.Equal(1, dog.health);
	}

	[Fact]
	public void AnEnemyKillsAPlayerWhoHoldsNoPigeons()
	{
		// The same spot with no pigeons must cost a life, taking lives from 3 to 2.
		At(10.3f);
		Assert.True(Until(() => Joe.lives == 2, 5));
	}

	[Fact]
	public void AReactOnceZoneTakesTheFirstEnemyThatEnters()
	{
		At(60);
		var cop = Find<CopMini>("Cop Mini");
		// A 2 by 2 death zone is laid over the cop. reactOnce and reactToEnemies are set right
		// after AddZone, and the cop's death sets doneOnce.
		var trap = AddZone(zoneType.death, cop.trans.position.x, 1, 2, 2);
		trap.reactOnce = true;
		trap.reactToEnemies = true;
		Assert.True(Until(() => cop.state == StateType.Dead, 0.5f));
		Assert.True(trap.doneOnce);
	}

	[Fact]
	public void AnEnemySensesAPlayerInItsBoxAndSeesHimOnlyInFront()
	{
		At(60);
		var cop = Find<CopMini>("Cop Mini");
		// With aggroRangeX 3 and Joe 2 units to the right, he is inside the box; tp is synced to
		// the transform before each sense check.
		cop.aggroRangeX = 3;
		Play("place Joe " + (cop.trans.position.x + 2) + " 0", "frames 1");
		cop.tp = cop.trans.position;
		Assert.True(cop.Aggro());
		Assert.Same(Joe, cop.aggroPlayer);
		// Facing x tp - 1 turns the cop away from Joe, so line of sight fails; FacePlayer sets
		// facing to 1 and it passes.
		cop.FacePosition(cop.tp.x - 1);
		Assert.False(cop.AggroLOS());
		cop.FacePlayer();
		Assert.Equal(1, cop.facing);
		Assert.True(cop.AggroLOS());
		// At 3.5 units Joe is beyond the range of 3, so Aggro returns false.
		Play("place Joe " + (cop.trans.position.x + 3.5f) + " 0", "frames 1");
		cop.tp = cop.trans.position;
		Assert.False(cop.Aggro());
	}

	[Fact]
	public void AnEnemySpeaksALineThatClosesAfterItsTimeUnlessToldToBeQuiet()
	{
		At(60);
		var cop = Find<CopMini>("Cop Mini");
		// A 0.5 duration opens the LingoSay bubble and it must close within the second allowed;
		// with STFU set, the next Say leaves it closed.
		cop.Say(9, 0.5f);
		var say = cop.GetComponent<LingoSay>();
		Assert.Equal(LingoState.Open, say.state);
		Assert.True(Until(() => say.state == LingoState.Close, 1));
		cop.STFU = true;
		cop.Say(10, 1);
		Assert.Equal(LingoState.Close, say.state);
		// An enemy given lines but no speech bubble of its own says nothing.
		cop.STFU = false;
		cop.lingo = null;
		cop.Say(9, 1);
		// No assertion follows: the two frames only have to run through with lingo null.
		Play("frames 2");
	}

	[Fact]
	public void AnImmuneEnemyShrugsOffAHitAndTheLastHealthKillsIt()
	{
		At(60);
		var heavy = Find<BikerMedium>("Biker Medium");
		// While immuneTime is 1 the hit leaves health at 2 and scores nothing; at -1 the next hit
		// takes it to 1.
		heavy.immuneTime = 1;
		heavy.Hit(Joe);
		Assert.Equal(2, heavy.health);
		Assert.Equal(0, Joe.score);
		heavy.immuneTime = -1;
		heavy.Hit(Joe);
		Assert.Equal(1, heavy.health);
		// A landed hit sets flash near 0.8 and the camera shake's y speed to
		// Settings.enemyHitShake.y.
		Assert.Equal(0.8f, heavy.flash, 2);
		Assert.Equal(Settings.enemyHitShake.y, CameraManager.script.shakeSpeed.y, 2);
		// The hit at 1 health kills it. The score reaches 200 and the layer changes so it no
		// longer collides as an enemy.
		heavy.Hit(Joe);
		Assert.Equal(StateType.Dead, heavy.state);
		Assert.Equal(200, Joe.score);
		Assert.Equal(Layer.ENEMYINACTIVE, heavy.gameObject.layer);
	}

	[Fact]
	public void TheHeavyBikersStompSendsAShockwaveAlongTheGroundThatHurts()
	{
		At(127, 1);
		var heavy = Find<BikerHeavy>("Biker Heavy");
		// Joe at 127 with one pigeon draws the heavy biker's stomp; its first wave shows as
		// Earthquake particles with a camera shake above 0.1.
		Assert.True(Until(() => Particles(ParticleType.Earthquake).Length > 0, 5));
		Assert.True(CameraManager.script.shakeSpeed.y > 0.1f);
		// A stomp while the wave still runs starts no second wave behind it: each step lands further on.
		var live = Particles(ParticleType.Earthquake);
		// steps starts with the x of the live wave particles. Each frame appends the x of
		// particles that were not present the frame before, and a second Earthquake call comes at
		// frame 20.
		var steps = live.Select(q => q.trans.position.x).ToList();
		for (int i = 0; i < 60; i++)
		{
			if (i == 20) heavy.Earthquake();
			Host.Step();
			var now = Particles(ParticleType.Earthquake);
			steps.AddRange(now.Except(live).Select(q => q.trans.position.x));
			live = now;
		}
		// Comparing with the descending sort requires the x values in order of appearance never to
		// rise. For example 130, 129, 128 passes, while 130, 129, 131 fails because a new wave
		// started behind.
		Assert.Equal(steps.OrderByDescending(x => x), steps);
		Assert.True(Until(() => Joe.collectedPigeons == 0, 2));
	}

	[Fact]
	public void TheChargingBikerLungesAndPunches()
	{
		At(71.5f);
		var biker = Find<BikerMedium>("Biker Medium");
		// Clip gives the playing animation name; Joe holds no pigeons, so the punch after the
		// attack clip costs a life.
		Assert.True(Until(() => Clip(biker) == "Biker Medium Attack", 6));
		Assert.True(Until(() => Joe.lives == 2, 3));
	}

	[Fact]
	public void TheMiniBikerFleesAndThrowsAKnife()
	{
		At(29);
		var biker = Find<BikerMini>("Biker Mini");
		Assert.True(Until(() => Particles(ParticleType.Shiv).Length > 0, 5));
		// The shiv flies at a speed of 16 either way. Afterwards the biker must end at least 4
		// units from x 29, where Joe was placed, and stand still.
		Assert.Equal(16, Math.Abs(Particles(ParticleType.Shiv)[0].vel.x), 1);
		Assert.True(Until(() => Joe.lives == 2, 2));
		Assert.True(Until(() => Math.Abs(biker.trans.position.x - 29) >= 4 && !biker.Moving(), 4));
	}

	[Fact]
	public void TheMiniCopShootsABulletThatHurtsAndPuffs()
	{
		At(48);
		// Joe has no pigeons, so the bullet costs a life and leaves puff particles.
		Assert.True(Until(() => Particles(ParticleType.Bullet).Length > 0, 5));
		Assert.True(Until(() => Joe.lives == 2, 2));
		Assert.NotEmpty(Particles(ParticleType.Simple));
	}

	[Fact]
	public void TheTearGasCopLobsACanThatHurtsThenGasses()
	{
		At(88, 1);
		var cop = Find<CopTeargas>("Cop Teargas");
		Assert.True(Until(() => Particles(ParticleType.TeargasCan).Length > 0, 5));
		// When the can is thrown the cop is at x 94. The can first takes Joe's one pigeon, then
		// emits gas that grows.
		Assert.Equal(94, cop.trans.position.x, 2);
		Assert.True(Until(() => Joe.collectedPigeons == 0, 3));
		Assert.True(Until(() => Particles(ParticleType.TeargasCanEmit).Length > 0, 4));
		Assert.NotEmpty(Particles(ParticleType.TeargasGrow));
	}

	[Fact]
	public void TheHeavyCopJumpsAtAPlayerAboveAndChargesOneLevelWithIt()
	{
		At(106);
		var cop = Find<CopHeavy>("Cop Heavy");
		// Joe is raised to 112, 2.5 after 60 frames. That brings Attack1, a jump with immuneTime
		// set that lifts the cop above y 1.5.
		Play("frames 60", "place Joe 112 2.5");
		Assert.True(Until(() => cop.state == StateType.Attack1, 6));
		Assert.True(cop.immuneTime > 0);
		Assert.True(Until(() => cop.trans.position.y > 1.5f, 1));

		At(111.5f);
		// The level is restarted, so the cop is looked up again. With Joe level with it, Attack2
		// carries it more than 2 units within a second.
		cop = Find<CopHeavy>("Cop Heavy");
		Assert.True(Until(() => cop.state == StateType.Attack2, 6));
		float x = cop.trans.position.x;
		Assert.True(Until(() => Math.Abs(cop.trans.position.x - x) > 2, 1));
	}

	[Fact]
	public void TheHeavyCopsLeashHoldsItNearItsPost()
	{
		At(111);
		var cop = Find<CopHeavy>("Cop Heavy");
		// The leash is set before the chase. For 180 frames after Joe moves far left to 100, the
		// cop's x must stay within aggroRangeX plus half a unit of startPos.
		cop.leash = true;
		Assert.True(Until(() => cop.state == StateType.Chase, 3));
		Play("place Joe 100 0");
		for (int i = 0; i < 180; i++)
		{
			Host.Step();
			Assert.True(cop.trans.position.x > cop.startPos.x - cop.aggroRangeX - 0.5f);
		}
	}

	[Fact]
	public void AWrenchFromTheFrontMakesTheHeavyCopDefend()
	{
		At(5);
		// Joe walks right from 5 for 20 frames before being placed beside the cop. Idle,
		// FacePlayer and attackTime 5 fix the cop facing him before the throw.
		Play("hold right", "frames 20", "release right");
		Play("place Joe 111.3 0");
		var cop = Find<CopHeavy>("Cop Heavy");
		Assert.True(Until(() => cop.enabled, 2));
		cop.Idle();
		cop.FacePlayer();
		cop.attackTime = 5;
		Play("tap special");
		// Facing the wrench, the cop enters Defend2 and keeps all 3 health.
		Assert.True(Until(() => cop.state == StateType.Defend2, 1));
		Assert.Equal(3, cop.health);
	}

	[Fact]
	public void TheDogBitesAndItsLeashHoldsIt()
	{
		At(9);
		var dog = Find<Dog>("Dog");
		// started is cleared so the Bite check sees only sounds played during this test.
		AudioSource.started.Clear();
		Assert.True(Until(() => Clip(dog) == "A_Dog_Attack", 3));
		Assert.Contains("Bite", AudioSource.started);
		// Joe is moved far left to 2. For 300 frames the dog's x must stay between 10.9 and 17.1.
		Play("place Joe 2 0");
		bool snapped = false;
		for (int i = 0; i < 300; i++)
		{
			var was = dog.state;
			Host.Step();
			Assert.InRange(dog.trans.position.x, 10.9f, 17.1f);
			// snapped records any frame where the dog enters Attack1 while standing still.
			snapped |= was != StateType.Attack1 && dog.state == StateType.Attack1 && !dog.Moving();
		}
		// Standing at the end of its leash, as at a wall, it sometimes snaps instead of backing off.
		Assert.True(snapped);
	}

	[Fact]
	public void TheHeavyCopsAirShieldHurtsAStomper()
	{
		At(106, 2);
		var cop = Find<CopHeavy>("Cop Heavy");
		Assert.True(Until(() => cop.enabled, 2));
		// DefendAir is raised before Joe drops from 2.6 above. His stomp costs his pigeons
		// instead, and the cop keeps 3 health with no score given.
		cop.DefendAir();
		Play("place Joe " + cop.trans.position.x + " 2.6");
		Assert.True(Until(() => Joe.collectedPigeons == 0, 1));
		Assert.Equal(3, cop.health);
		Assert.Equal(0, Joe.score);
	}

	[Fact]
	public void ABlastHitsTheEnemiesWithinTwoForItsThrower()
	{
		At(69);
		var biker = Find<BikerMedium>("Biker Medium");
		Assert.True(Until(() => biker.enabled, 2));
		// The bomb lands one unit right of and half a unit above the biker. It is spawned with no
		// thrower, then given Joe as playerScript, so the blast credits him: health below 2, score
		// 100 and a burn.
		int bomb = ParticleFX.script.SpawnBomb(biker.trans.position + new Vector3(1, 0.5f, 0), Vector2.zero, 0.05f, null);
		ParticleFX.script.part[bomb].playerScript = Joe;
		Assert.True(Until(() => biker.health < 2, 0.5f));
		Assert.Equal(100, Joe.score);
		Assert.True(biker.burnTime > 0);
	}
}
