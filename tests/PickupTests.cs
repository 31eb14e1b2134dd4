/*
 * Checks Level_02's pickups and the shared particle pool. Most tests use WalkFrom to start the
 * level, place Joe, wait 60 frames and hold right for a set number of frames, so the starting x
 * chooses which pickup he walks into. They then check score, lives, the power-up and its clock,
 * the stats counters, floating texts found by Texts, and the particles from wrenches and bombs.
 * The last test fills the pool directly to see how many particles it lends and what Reset frees.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Level_02's pickups, wrenches, bombs and the particle pool: jobs O4, O5, P10 to P12, F1 and F4.</summary>
public class PickupTests : SceneTest
{
	static GameStats Stats { get { return Game.script.stats; } }

	/// <summary>Starts Level_02 and walks Joe right from x for this many frames.</summary>
	static void WalkFrom(float x, int frames)
	{
		Start("Level_02");
		Play("place Joe " + x + " 0", "frames 60", "hold right", "frames " + frames, "release right");
	}

	static bool Texts(string text)
	{
		// Looks for any exSpriteFont whose text matches exactly, so popups such as score numbers
		// are found wherever they are.
		return Object.FindObjectsOfType(typeof(exSpriteFont)).Cast<exSpriteFont>().Any(f => f.text == text);
	}

	[Fact]
	public void OilCansGiveTheirScoreOnceAndStayGoneAfterADeath()
	{
		// Walking from 1 for 60 frames collects three oil cans worth 10 each, and the first can's
		// object is gone.
		WalkFrom(1, 60);
		Assert.Equal(30, Joe.score);
		Assert.Equal(3, Stats.oilcans);
		Assert.Contains("Oilcan", AudioSource.started);
		Assert.True(Texts("10"));
		Assert.False(Obj("Oil Can 1") != null);
		// After a death at 44 the cans stay gone and the score stays 30.
		Play("place Joe 44 0", "frames 200");
		Assert.Equal(2, Joe.lives);
		Assert.Null(Obj("Oil Can 1"));
		Assert.Equal(30, Joe.score);
	}

	[Fact]
	public void AnExtraLifeCountsAtOnce()
	{
		WalkFrom(6.5f, 20);
		// An extra life raises lives to 4 at once; it sets no powerup and shows no clock.
		Assert.Equal(4, Joe.lives);
		Assert.Equal(powerupType.none, Joe.powerup);
		Assert.False(Joe.clock.obj.activeSelf);
		Assert.Equal(1, Stats.powerups);
		Assert.True(Texts("Extra life!"));
		Assert.Null(Obj("Extra Life"));
	}

	[Fact]
	public void ATakenPowerUpComesBackAfterADeath()
	{
		WalkFrom(6.5f, 20);
		Assert.Null(Obj("Extra Life"));
		// The hourglass is still regrowing, at no size, when he dies.
		Play("place Joe 50 0", "frames 2");
		Assert.Equal(0, Obj("Hourglass").GetComponent<exSprite>().scale.x);
		Play("place Joe 44 0");
		// Once Joe is back in Normal with 3 lives, the extra life has returned and the hourglass
		// is regrown to 0.04 on the PICKUP layer.
		Assert.True(Until(() => Joe.lives == 3 && Joe.state == StateType.Normal, 12));
		Assert.NotNull(Obj("Extra Life"));
		Assert.Equal(Layer.PICKUP, Obj("Hourglass").layer);
		Assert.Equal(0.04f, Obj("Hourglass").GetComponent<exSprite>().scale.x, 3);
	}

	[Fact]
	public void ATimedPowerUpRunsItsClockAboveThePlayerAndEndsWithAPopup()
	{
		WalkFrom(10.5f, 20);
		Play("frames 30");
		Assert.Equal(powerupType.shoot, Joe.powerup);
		// The timed shoot power-up shows 7 to 8 seconds left. Its clock sits 1.8 above Joe,
		// compared as strings, and its animation runs at 9/8, that is 1.125.
		Assert.InRange(Joe.powerupTime, 7, 8);
		Assert.True(Joe.clock.obj.activeSelf);
		Assert.Equal((Joe.trans.position + new Vector3(0, 1.8f, 0)).ToString(), Joe.clock.trans.position.ToString());
		Assert.Equal(9f / 8, Joe.clock.anim.GetCurrentAnimation().speed, 3);
		Seconds(7.5f);
		Assert.Equal(powerupType.none, Joe.powerup);
		Assert.False(Joe.clock.obj.activeSelf);
		Assert.True(Texts("Power-up over"));
	}

	[Fact]
	public void TheHourglassSlowsTimeForItsLengthAndRegrowsBeforeItCountsAgain()
	{
		// The hourglass sets time scale 0.25, adds 50 score and shrinks to 0 on ENEMYINACTIVE.
		WalkFrom(48.5f, 20);
		Assert.Equal(powerupType.slow, Joe.powerup);
		Assert.Equal(0.25f, Time.timeScale);
		Assert.Equal(50, Joe.score);
		var hourglass = Obj("Hourglass");
		Assert.Equal(Layer.ENEMYINACTIVE, hourglass.layer);
		Assert.Equal(0, hourglass.GetComponent<exSprite>().scale.x);
		// It is still slow after 7.5 seconds and over after 8.5, with time scale back to 1.
		Seconds(7.5f);
		Assert.Equal(powerupType.slow, Joe.powerup);
		Seconds(1);
		Assert.Equal(powerupType.none, Joe.powerup);
		Assert.Equal(1, Time.timeScale);
		Seconds(2);
		// Two seconds later it has regrown on the PICKUP layer, and walking over it again takes
		// powerups to 2.
		Assert.Equal(Layer.PICKUP, hourglass.layer);
		Assert.Equal(0.04f, hourglass.GetComponent<exSprite>().scale.x, 3);
		Play("place Joe 48.5 0", "frames 30", "hold right", "frames 20");
		Assert.Equal(2, Stats.powerups);
	}

	[Fact]
	public void AShieldCarriesThePlayerOverSpikesUnhurt()
	{
		WalkFrom(38.5f, 20);
		// The shield gives over 5.5 seconds of immortality, enough to run past x 45 still Normal
		// with 3 lives.
		Assert.Equal(powerupType.invunerable, Joe.powerup);
		Assert.True(Joe.immortality > 5.5f);
		Play("hold right", "frames 60", "release right");
		Assert.True(Joe.trans.position.x > 45);
		Assert.Equal(StateType.Normal, Joe.state);
		Assert.Equal(3, Joe.lives);
	}

	/// <summary>
	/// Alias of Particles, kept for readability.
	/// </summary>
	static ParticleFXClass[] Used(ParticleType type) { return Particles(type); }

	[Fact]
	public void WrenchesFlyAtMostEverySixTenthsBounceAndFade()
	{
		WalkFrom(10.5f, 20);
		AudioSource.started.Clear();
		// Holding special throws one wrench at once, at x speed 12 and owned by Joe. Over the held
		// frames it yields exactly two Wrench sounds.
		Play("hold special", "frames 2");
		var wrench = Assert.Single(Used(ParticleType.Wrench));
		Assert.Equal(12, wrench.vel.x, 1);
		Assert.Same(Joe, wrench.playerScript);
		Play("frames 60", "release special");
		Assert.Equal(2, AudioSource.started.Count(s => s == "Wrench"));
		Assert.Contains("Hit", AudioSource.started);
		Assert.True(wrench.hits > 0);
		// Setting hits to 4 turns the wrench into FinishWrench within 60 steps, and 30 frames
		// later its pool slot is free.
		wrench.hits = 4;
		for (int i = 0; i < 60 && wrench.type == ParticleType.Wrench; i++) Host.Step();
		Assert.Equal(ParticleType.FinishWrench, wrench.type);
		Play("frames 30");
		Assert.False(wrench.used);
	}

	[Fact]
	public void AWrenchThatComesDownOnAPigeonSendsItFlying()
	{
		WalkFrom(10.5f, 20);
		Play("place Joe 16 0", "frames 60", "tap special", "frames 60");
		var pigeon = Object.FindObjectsOfType(typeof(Pigeon)).Cast<Pigeon>().OrderBy(p => p.startPos.x).First();
		Assert.Equal(StateType.Fly, pigeon.state);
	}

	[Fact]
	public void ABombBouncesBlinksAndExplodesAfterItsFuseForItsThrower()
	{
		WalkFrom(26.5f, 25);
		Assert.Equal(powerupType.bomb, Joe.powerup);
		AudioSource.started.Clear();
		// The thrown bomb belongs to Joe and plays Can and Hit as it bounces. Joe is then moved to
		// 20 before the fuse runs.
		Play("hold right", "tap special", "frames 60", "release right");
		var bomb = Assert.Single(Used(ParticleType.Bomb));
		Assert.Same(Joe, bomb.playerScript);
		Assert.Contains("Can", AudioSource.started);
		Assert.Contains("Hit", AudioSource.started);
		Play("place Joe 20 0");
		while (bomb.life > 0.4f) Host.Step();
		// Once life is at or below 0.4, flash jumps by more than 0.2 in a single step, the blink.
		float flash = bomb.flash;
		Host.Step();
		Assert.True(System.Math.Abs(bomb.flash - flash) > 0.2f);
		// When the bomb's slot frees, exactly one explosion owned by Joe exists and Joe still has
		// 3 lives.
		for (int i = 0; i < 60 && bomb.used; i++) Host.Step();
		var blast = Assert.Single(Used(ParticleType.Explosion));
		Assert.Same(Joe, blast.playerScript);
		Assert.Contains("Explosion", AudioSource.started);
		Assert.Equal(3, Joe.lives);
	}

	[Fact]
	public void ABlastHurtsPlayersWithin1Point8PushesAndBurnsThemWithin4AndScaresPigeons()
	{
		Start("Level_02");
		Joe.collectedPigeons = 1;
		Play("place Joe 20.5 0", "frames 60");
		// This bomb lands 2.5 right and 0.5 up, about 2.55 away. That is past 1.8, so Joe is
		// unhurt (immortality under 0.01). He is still pushed left past 20.4 with thrust
		// particles, every pigeon flies, the camera shakes and the screen flashes.
		ParticleFX.script.SpawnBomb(Joe.trans.position + new Vector3(2.5f, 0.5f, 0), Vector2.zero, 0.05f, null);
		Play("frames 6");
		Assert.True(Joe.immortality < 0.01f);
		Assert.True(Joe.trans.position.x < 20.4f);
		Assert.NotEmpty(Used(ParticleType.Thrust));
		Assert.All(Object.FindObjectsOfType(typeof(Pigeon)).Cast<Pigeon>(), p => Assert.Equal(StateType.Fly, p.state));
		Assert.InRange(CameraManager.script.shakeSpeed.x, 0.3f, 0.6f);
		Assert.InRange(Game.script.flash, 1, 1.5f);
		Assert.Null(ParticleFX.explosion);

		Play("place Joe 20.5 0", "frames 60");
		// At 1 unit right he is inside 1.8: his pigeon is lost and his immortality goes above 2.
		ParticleFX.script.SpawnBomb(Joe.trans.position + new Vector3(1, 0.5f, 0), Vector2.zero, 0.05f, null);
		Play("frames 6");
		Assert.True(Joe.immortality > 2);
		Assert.Equal(0, Joe.collectedPigeons);
	}

	[Fact]
	public void ThePoolLendsTwentyEightParticlesDropsTheRestAndAResetFreesThem()
	{
		Start("Level_02");
		// Thirty Thrust requests against the pool leave exactly 28 active, and GetFreeParticle
		// returns -1.
		for (int i = 0; i < 30; i++) ParticleFX.script.Thrust(new Vector3(0, 2, 0), new Vector2(0, 1), 1);
		Assert.Equal(28, ParticleFX.script.part.Count(p => p.used && p.obj.activeSelf));
		Assert.Equal(-1, ParticleFX.script.GetFreeParticle());
		var y = ParticleFX.script.part[0].trans.position.y;
		// While paused, ten frames leave part[0] where it was.
		Game.paused = true;
		Play("frames 10");
		Assert.Equal(y, ParticleFX.script.part[0].trans.position.y);
		Game.paused = false;
		// Reset clears used and deactivates every particle, so GetFreeParticle returns the first
		// slot, 0.
		ParticleFX.script.Reset();
		Assert.DoesNotContain(ParticleFX.script.part, p => p.used || p.obj.activeSelf);
		Assert.Equal(0, ParticleFX.script.GetFreeParticle());
	}
}
