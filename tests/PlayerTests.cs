/*
 * Exercises the player controller in Level_01. Each test loads the level through Level, places Joe
 * with "place Joe x y" so he starts next to the feature under test, drives input and time with
 * Play or Host.Step, and then checks Player fields, the current sprite clip, live particles and
 * the names in AudioSource.started. Highest and JumpAfterLeavingTheLedge step frames themselves,
 * so any input they depend on must be set before they are called.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Joe and Jim in Level_01: jobs P1 to P3, P5 to P9, P13 and O3.</summary>
public class PlayerTests : SceneTest
{
	[Theory]
	[InlineData("Joe")]
	[InlineData("Jim")]
	[InlineData("Both")]
	public void TheSelectedCharactersStartIdleAndAnUnselectedOneIsHidden(string character)
	{
		Level(character);
		foreach (var p in new[] { Joe, Jim })
		{
			// "Both" selects each character. Otherwise only the one whose name matches is
			// selected, so with "Joe" Jim must be disabled, his sprite hidden and his zone
			// collider object inactive.
			bool selected = character == "Both" || character == p.name;
			Assert.Equal(selected, p.enabled);
			Assert.Equal(selected, p.sprite.enabled);
			Assert.Equal(selected, p.zoneColliderTrans.gameObject.activeSelf);
			if (selected)
			{
				Assert.Equal(p.name + "_Idle", Clip(p));
				Assert.Equal(StateType.Normal, p.state);
				Assert.Equal(3, p.lives);
			}
		}
		// This runs for every case, including "Jim", so Joe's position is checked even when he is
		// hidden: it must equal his start x and the static joePlayerPos.
		Assert.Equal(Joe.startPos.x, Joe.trans.position.x);
		Assert.Equal(Joe.trans.position, Player.joePlayerPos);
	}

	[Fact]
	public void RunningAcceleratesSkidsOnAReversalAndSettlesToIdle()
	{
		Level();
		// The started list is cleared first so that the Contains check below sees only sounds
		// begun by this run.
		AudioSource.started.Clear();
		Play("hold right", "frames 30");
		Assert.Equal("Joe_Run", Clip(Joe));
		Assert.InRange(Joe.vel.x, 3, 6.5f);
		Assert.Contains("Footstep", AudioSource.started);
		Assert.NotEmpty(Particles(ParticleType.Dust));
		// Reversing after only 3 frames catches the skid while the sprite still faces right
		// (positive x scale). Thirty frames later the scale has turned negative.
		Play("release right", "hold left", "frames 3");
		Assert.Equal("Joe_Skid", Clip(Joe));
		Assert.True(Joe.sprite.scale.x > 0);
		Play("frames 30");
		Assert.True(Joe.sprite.scale.x < 0);
		Play("release left", "frames 60");
		Assert.Equal("Joe_Idle", Clip(Joe));
		// The comparison is to 2 decimal places, so a leftover speed under 0.005 counts as
		// settled.
		Assert.Equal(0, Joe.vel.x, 2);
	}

	[Fact]
	public void AWallStopsTheRunner()
	{
		Level();
		// Starting at 16.5 and running right for a second, Joe must end at 17.6 with a speed of
		// exactly 0.
		Play("place Joe 16.5 0", "hold right", "frames 60");
		Assert.Equal(18 - 0.4f, Joe.trans.position.x, 2);
		Assert.Equal(0, Joe.vel.x);
	}

	[Fact]
	public void APlayerPushedAgainstAWallWalksAwayOnceThePushIsSpent()
	{
		Level();
		Play("place Joe 17 0", "frames 1");
		// The force of 16 pins him at 17.6 for 30 frames. Until then gives holding left 1.5 s (90
		// frames) to bring him under x = 17.
		Joe.AddForce(new Vector3(16, 0, 0));
		Play("frames 30");
		Assert.Equal(18 - 0.4f, Joe.trans.position.x, 2);
		Play("hold left");
		Assert.True(Until(() => Joe.trans.position.x < 17, 1.5f));
	}

	/// <summary>
	/// Steps the given number of frames with the input as it was set before the call, and returns
	/// the greatest y seen, starting from the current height.
	/// </summary>
	static float Highest(int frames)
	{
		float top = Joe.trans.position.y;
		for (int i = 0; i < frames; i++)
		{
			Host.Step();
			top = System.Math.Max(top, Joe.trans.position.y);
		}
		return top;
	}

	[Fact]
	public void AHeldJumpGoesHigherThanATapAndADoubleJumpHigherStill()
	{
		Level();
		// He waits 10 frames after placement before the tap, so the jump starts from where he has
		// settled.
		Play("place Joe 9.5 0", "frames 10", "tap jump");
		float tap = Highest(60);
		Play("hold jump");
		// The held jump is measured in two parts, 12 frames holding and then 50 after release, and
		// the peak is the larger of the two.
		float held = Highest(12);
		Play("release jump");
		held = System.Math.Max(held, Highest(50));
		// This is a double jump: hold for 12 frames, release for 12 frames, then press again. Its
		// peak of 4 to 5 must beat the held jump's 2.5 to 3.
		Play("hold jump", "frames 12", "release jump", "frames 12", "hold jump");
		float twice = Highest(60);
		Assert.InRange(tap, 1.2f, 2.2f);
		Assert.InRange(held, 2.5f, 3);
		Assert.InRange(twice, 4, 5);
	}

	[Fact]
	public void APlayerJumpsUpThroughAPassThroughLedgeAndLandsOnIt()
	{
		Level();
		// From x = 14 he rises through the ledge from below and comes to rest on it at y = 2 with
		// zero vertical speed.
		Play("place Joe 14 0", "frames 5", "hold jump", "frames 20", "release jump", "frames 60");
		Assert.Equal(2, Joe.trans.position.y, 3);
		Assert.Equal(0, Joe.vel.y);
	}

	[Fact]
	public void ACeilingCutsTheJumpShort()
	{
		Level();
		Play("place Joe 19 1", "frames 5", "hold jump");
		// The peak is capped at 3.2 - 1.6 = 1.6. After release he falls back to y = 1, where he
		// was placed.
		Assert.InRange(Highest(30), 1.4f, 3.2f - 1.6f);
		Play("release jump", "frames 30");
		Assert.Equal(1, Joe.trans.position.y, 3);
	}

	/// <summary>Walks off the pass-through ledge's right end and presses jump this long after.</summary>
	static void JumpAfterLeavingTheLedge(int frames)
	{
		// He starts on the ledge at y = 2 and walks right. The loop steps until y first drops
		// below 1.999, so the delay counts from the first falling frame.
		Play("place Joe 16.2 2", "frames 5", "hold right");
		while (Joe.trans.position.y > 1.999f) Host.Step();
		Play("release right", "frames " + frames, "tap jump");
	}

	[Fact]
	public void AJumpPressedJustAfterLeavingALedgeStillCountsButNotLater()
	{
		Level();
		// A press 3 frames after leaving still jumps (upward speed above 5), while one 15 frames
		// after is ignored and he keeps falling. The 90 frames in between let the first jump
		// finish.
		JumpAfterLeavingTheLedge(3);
		Assert.True(Joe.vel.y > 5);
		Play("frames 90");
		JumpAfterLeavingTheLedge(15);
		Assert.True(Joe.vel.y < 0);
	}

	[Fact]
	public void AHurtPlayerHoldingPigeonsLosesThemAndBlinksInvulnerable()
	{
		Level();
		Joe.collectedPigeons = 2;
		// This route is shared by the hit tests below: placed at 76.8, 90 frames of waiting, then
		// 15 frames walking right into a hit. With 2 pigeons he stays Normal, keeps 3 lives and
		// releases 2 escaping pigeons.
		Play("place Joe 76.8 0", "frames 90", "hold right", "frames 15", "release right");
		Assert.Equal(StateType.Normal, Joe.state);
		Assert.Equal(0, Joe.collectedPigeons);
		Assert.InRange(Joe.immortality, 2, 2.5f);
		Assert.Equal("Joe_Got_Hurt", Clip(Joe));
		Assert.Equal(2, EscapingPigeon.pigeon.Count(e => e.gameObject.activeSelf));
		Assert.Equal(3, Joe.lives);
		float alpha = 1;
		// The lowest alpha over 30 frames must fall under 0.3.
		for (int i = 0; i < 30; i++) { Host.Step(); alpha = System.Math.Min(alpha, Joe.sprite.color.a); }
		Assert.True(alpha < 0.3f);
	}

	[Fact]
	public void EscapingPigeonsCanBeCaughtBackOnceTheyAreClearAndGoOffScreen()
	{
		Level();
		Joe.collectedPigeons = 5;
		Play("place Joe 76.8 0", "frames 90", "hold right", "frames 15", "release right", "place Joe 75 0");
		var flying = EscapingPigeon.pigeon.Where(e => e.gameObject.activeSelf).ToArray();
		// Holding 5 pigeons, only 3 escaping pigeons are active after the hit.
		Assert.Equal(3, flying.Length);
		// One pigeon is set on him and one 30 units away. Two frames later the near one has not
		// been caught and the far one is gone.
		flying[0].transform.position = Joe.trans.position + new Vector3(0, 0.5f, 0);
		flying[1].transform.position = Joe.trans.position + new Vector3(30, 0, 0);
		Play("frames 2");
		Assert.Equal(0, Joe.collectedPigeons);
		Assert.False(flying[1].gameObject.activeSelf);
		Play("frames 60");
		// Sixty frames later the same pigeon is caught, adding 1 or 2, and it plays its poof clip.
		// It is inactive 130 frames after that.
		flying[0].transform.position = Joe.trans.position + new Vector3(0, 0.5f, 0);
		Play("frames 2");
		Assert.InRange(Joe.collectedPigeons, 1, 2);
		Assert.Equal("A_Pigeon_Poof", Clip(flying[0]));
		Play("frames 130");
		Assert.False(flying[0].gameObject.activeSelf);
	}

	[Fact]
	public void APlayerWithNoPigeonsDiesLosesALifeAndRespawnsAtTheStart()
	{
		Level();
		Play("place Joe 76.8 0", "frames 90", "hold right", "frames 15", "release right");
		// With no pigeons the hit kills at once: lives go from 3 to 2 and x speed is 0. After 150
		// frames he is back at the origin with the camera x near 0, and lives stay at 2.
		Assert.Equal(StateType.Dead, Joe.state);
		Assert.Equal(2, Joe.lives);
		Assert.Equal(0, Joe.vel.x);
		Play("frames 30");
		Assert.Equal("Joe_Death", Clip(Joe));
		Assert.Single(Particles(ParticleType.Stars));
		Play("frames 120");
		Assert.Equal(StateType.Normal, Joe.state);
		// The vectors are compared as strings, so they only need to match within ToString's
		// formatting.
		Assert.Equal(new Vector3(0, 0, Depth.PLAYER).ToString(), Joe.trans.position.ToString());
		Assert.Equal(0, Render.script.trans.position.x, 1);
		Assert.Equal(2, Joe.lives);
	}

	[Fact]
	public void InTestModeAHitWithNoPigeonsOnlyHurts()
	{
		Level();
		Game.script.testMode = true;
		Play("place Joe 76.8 0", "frames 90", "hold right", "frames 15", "release right");
		Assert.Equal(StateType.Normal, Joe.state);
		Assert.Equal(3, Joe.lives);
		Assert.True(Joe.immortality > 2);
	}

	[Fact]
	public void LosingTheLastLifeReloadsTheLevel()
	{
		Level();
		Joe.lives = 1;
		// At 65, -1 the last life is lost within 30 frames. The game is in FadeAndReload 120
		// frames later, and 60 frames after that the reloaded level starts again with 3 lives at x
		// = 0.
		Play("place Joe 65 -1", "frames 30");
		Assert.Equal(0, Joe.lives);
		Play("frames 120");
		Assert.Equal(GameState.FadeAndReload, Game.script.gameState);
		Play("frames 60");
		Assert.Equal(3, Joe.lives);
		Assert.Equal(0, Joe.trans.position.x);
	}

	[Fact]
	public void ACheckpointMovesBothPlayersRespawnPointsThere()
	{
		Level("Both");
		AudioSource.started.Clear();
		Play("place Joe 54.5 0", "hold right", "frames 20", "release right");
		var checkpoint = Get<Zone>("Checkpoint");
		Assert.True(checkpoint.doneOnce);
		Assert.True(checkpoint.flagAnim.IsPlaying("Flag_Wave"));
		Assert.Contains("Checkpoint", AudioSource.started);
		// After the checkpoint, dying at 65, -1 and waiting 180 frames respawns Joe at 56 and Jim
		// at 56.5, both at y = 0.
		Play("place Joe 65 -1", "frames 180");
		Assert.Equal(56, Joe.trans.position.x, 3);
		Assert.Equal(56.5f, Jim.trans.position.x, 3);
		Assert.Equal(0, Joe.trans.position.y, 3);
	}

	[Fact]
	public void FallingIntoWaterSwimsAndTappingUpHopsOutWet()
	{
		Level();
		AudioSource.started.Clear();
		Play("place Joe 35 1.5", "frames 30");
		Assert.Equal(StateType.Swimming, Joe.state);
		Assert.Equal("Joe_Swim", Clip(Joe));
		Assert.Contains("Splash", AudioSource.started);
		Assert.InRange(Joe.vel.y, -8, 0);
		Play("hold right");
		// Jump is tapped once per command while right is held, for up to 60 tries, stopping as
		// soon as he leaves the water.
		for (int i = 0; i < 60 && Joe.state == StateType.Swimming; i++) Play("tap jump");
		Assert.Equal(StateType.Normal, Joe.state);
		Assert.True(Joe.vel.y > 5);
		Play("frames 60");
		Assert.True(Joe.trans.position.x > 36);
		Assert.InRange(Joe.wetTime, 3, 5);
		bool dripped = false;
		// At least one drip particle must appear within 60 frames while he is wet.
		for (int i = 0; i < 60; i++) { Host.Step(); dripped |= Particles(ParticleType.Drip).Length > 0; }
		Assert.True(dripped);
	}

	[Fact]
	public void ASwimmerThatDiesStaysDeadInTheWaterAndRespawnsOnDryLand()
	{
		Level();
		Play("place Joe 33 -1", "frames 90");
		Assert.Equal(StateType.Waterdead, Joe.state);
		Assert.Equal("Joe_Death", Clip(Joe));
		while (Joe.state != StateType.Normal) Host.Step();
		// Every one of the 60 frames after respawn must show him at y = 0 with no splash particle.
		for (int i = 0; i < 60; i++)
		{
			Host.Step();
			Assert.Equal(0, Joe.trans.position.y, 3);
			Assert.Empty(Particles(ParticleType.Splash));
		}
	}

	[Fact]
	public void ALadderIsClimbedAtThreeHeldStillByItsPauseAndLeftByAJump()
	{
		Level();
		Play("place Joe 23.5 0", "frames 5", "hold up", "frames 20");
		Assert.Equal(StateType.Climbing, Joe.state);
		// Holding up for 20 frames climbs at exactly 3. After release, the height holds for 30
		// frames and the ladder clip's speed is 0.
		Assert.Equal(3, Joe.vel.y);
		Assert.Equal("Joe_Ladder", Clip(Joe));
		Play("release up", "frames 5");
		float y = Joe.trans.position.y;
		Play("frames 30");
		Assert.Equal(y, Joe.trans.position.y, 3);
		Assert.Equal(0, Joe.GetComponent<exSpriteAnimation>().GetCurrentAnimation().speed);
		// A jump with up held leaves the ladder at once, upward faster than 8. He is still Normal
		// 10 frames later, but within 40 more frames he is Climbing again.
		Play("hold up", "tap jump");
		Assert.Equal(StateType.Normal, Joe.state);
		Assert.True(Joe.vel.y > 8);
		Play("frames 10");
		Assert.Equal(StateType.Normal, Joe.state);
		Play("frames 40");
		Assert.Equal(StateType.Climbing, Joe.state);
	}

	[Fact]
	public void ClimbingOutOfTheLadderTopLandsOnTheLedge()
	{
		Level();
		// He climbs for 130 frames, then holds right for 30 to step off the top, and must stand at
		// y = 5.
		Play("place Joe 23.5 0", "frames 5", "hold up", "frames 130", "hold right", "frames 30", "release up", "release right", "frames 30");
		Assert.Equal(StateType.Normal, Joe.state);
		Assert.Equal(5, Joe.trans.position.y, 3);
	}

	[Fact]
	public void TheCutSceneDrivesThePlayerAndHandsControlBack()
	{
		Level();
		// From x = 7 the cut scene moves him with no input: he runs past 8, waves, and by 150
		// frames stands at 14, 2. Holding left afterwards takes him under 13.5, which shows
		// control has returned.
		Play("place Joe 7 0", "frames 30");
		Assert.True(Joe.trans.position.x > 8);
		Assert.Equal("Joe_Run", Clip(Joe));
		Play("frames 60");
		Assert.Equal("Joe_Wave", Clip(Joe));
		Play("frames 60");
		Assert.Equal(14, Joe.trans.position.x, 3);
		Assert.Equal(2, Joe.trans.position.y, 3);
		Play("hold left", "frames 20");
		Assert.True(Joe.trans.position.x < 13.5f);
		Assert.False(Jim.enabled);
	}
}
