/*
 * Tests Level_01's zones and the effects they drive by placing Joe at each zone, then reading zone
 * fields, the camera, the environment, the sprite colour, drawn shadows and particles. Some tests
 * change zone fields or add a zone with AddZone before playing, to reach cases the level does not
 * set up itself.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Level_01's zones, lights, shadows and particles: jobs Z1 to Z8, R1, R2, R10, F2 and F3.</summary>
public class ZoneTests : SceneTest
{
	[Fact]
	public void EachZoneTypeSetsItsLayerTriggerAndWhoItReactsTo()
	{
		Level();
		Assert.Equal(Layer.PLATFORM, Obj("Ground A").layer);
		Assert.False(Get<Collider>("Ground A").isTrigger);
		Assert.Equal(Layer.PLATFORMPASS, Obj("Ledge Low").layer);
		Assert.False(Get<Collider>("Ledge Low").isTrigger);
		var ladder = Get<Zone>("Ladder");
		Assert.Equal(Layer.ZONE, ladder.gameObject.layer);
		Assert.True(ladder.uCollider.isTrigger);
		Assert.False(ladder.reactToEnemies);
		Assert.True(Get<Zone>("Goal").reactOnce);
		Assert.False(Get<Zone>("Goal").reactToEnemies);
		Assert.True(Get<Zone>("Checkpoint").reactOnce);
		Assert.True(Get<Rigidbody>("Lift").isKinematic);
		var view = Get<Zone>("Camera Zone").bounds;
		// The camera zone's bounds are read as left 82, right 98, top 8, bottom -2.
		Assert.Equal(new[] { 82f, 98f, 8f, -2f }, new[] { view.left, view.right, view.top, view.bottom });
	}

	[Fact]
	public void AResetReenablesTheZonesAndClearsWhatReactedOnce()
	{
		Level();
		var cutScene = Get<Zone>("Cut Scene Zone");
		var light = Get<Zone>("Red Light");
		Play("place Joe 7 0", "frames 180");
		Assert.True(cutScene.doneOnce);
		// The light is disabled and Goal is marked done with noReset. Dying at 65, -1 then resets
		// the level: the cut scene's doneOnce clears and the light's collider is enabled, but Goal
		// keeps doneOnce.
		light.DisableZone();
		Get<Zone>("Goal").noReset = true;
		Get<Zone>("Goal").doneOnce = true;
		Play("place Joe 65 -1", "frames 180");
		Assert.False(cutScene.doneOnce);
		Assert.True(light.uCollider.enabled);
		Assert.True(Get<Zone>("Goal").doneOnce);
	}

	[Fact]
	public void HurtZonesHurtOnlyOutsideInvulnerabilityButDeathZonesKillAnyway()
	{
		Level();
		Joe.collectedPigeons = 1;
		// With 1 pigeon, a hit at 77.8 gives over 2 of immortality, and he stays Normal inside the
		// zone for 60 frames. After 100 more frames a later hit, with no pigeons left, kills him.
		Play("place Joe 77.8 0", "frames 5");
		Assert.True(Joe.immortality > 2);
		Play("frames 60");
		Assert.Equal(StateType.Normal, Joe.state);
		Play("frames 100");
		Assert.Equal(StateType.Dead, Joe.state);

		Level();
		// Even with 3 pigeons and immortality set to 2, the zone at 65, -1 kills him within 20
		// frames.
		Joe.collectedPigeons = 3;
		Joe.immortality = 2;
		Play("place Joe 65 -1", "frames 20");
		Assert.Equal(StateType.Dead, Joe.state);
	}

	[Fact]
	public void TheGoalKeepsTheBestScoreUnlocksTheNextLevelAndContinueAsksForIt()
	{
		Level();
		AudioSource.started.Clear();
		Joe.score = 300;
		Play("place Joe 104.5 0", "hold right", "frames 20", "release right");
		Assert.Equal(GameState.UpdateGoalPanel, Game.script.gameState);
		Assert.Contains("Goal", AudioSource.started);
		Assert.Equal(300, GameData.GetScore("Level_01"));
		Assert.Equal(1, GameData.GetInt("Level_02"));
		Click("Continue Button");
		Seconds(1.5f);
		Assert.Equal("Level_02", Application.loadedLevelName);

		Level();
		// A later run reaching the goal with 100 leaves the stored best score at 300.
		Joe.score = 100;
		Play("place Joe 104.5 0", "hold right", "frames 20", "release right");
		Assert.Equal(GameState.UpdateGoalPanel, Game.script.gameState);
		Assert.Equal(300, GameData.GetScore("Level_01"));
	}

	[Fact]
	public void WindPushesAPlayerWhoStandsInIt()
	{
		Level();
		// With no input, he is pushed from 46 to below 44.5 within 60 frames.
		Play("place Joe 46 0", "frames 60");
		Assert.True(Joe.trans.position.x < 44.5f);
	}

	[Fact]
	public void ASayZoneShowsOneOfItsLinesWhileAPlayerIsInside()
	{
		Level();
		Play("place Joe 4.5 0", "frames 60");
		var say = Get<LingoSay>("Say Zone");
		Assert.Equal(LingoState.Open, say.state);
		Assert.Contains(Get<exSpriteFont>("Language Text(Clone)").text, new[] { "Let's go!", "Mind the gap." });
		Play("place Joe 1 0", "frames 60");
		Assert.Equal(LingoState.Close, say.state);
	}

	[Fact]
	public void AnAnimateZonePlaysItsClipAndRampsItDownOnExitAndUpOnReentry()
	{
		Level();
		// The windmill's own default clip is another one: the ramps still drive the zone's clip.
		var mill = Get<Animation>("Windmill");
		mill.AddClip(mill.clip);
		// The turn clip is kept and a still clip becomes the default. Moving from 41 to 38 ramps
		// the turn speed down to 0, and coming back ramps it up to 1.
		mill.AddClip(mill.clip = new AnimationClip("Windmill Still", 1, WrapMode.Loop));
		var turn = mill["Windmill Turn"];
		Assert.False(Get<Animation>("Windmill").isPlaying);
		Play("place Joe 41 0", "frames 5");
		Assert.True(Get<Animation>("Windmill").isPlaying);
		Play("place Joe 38 0", "frames 10");
		Assert.InRange(turn.speed, 0.1f, 0.9f);
		Play("frames 40");
		Assert.Equal(0, turn.speed);
		Play("place Joe 41 0", "frames 10");
		Assert.InRange(turn.speed, 0.1f, 0.9f);
		Play("frames 40");
		Assert.Equal(1, turn.speed);

		// A sprite clip paused on the way out plays on again on the way back in, tween or not.
		var flag = Get<exSpriteAnimation>("Checkpoint");
		// This adds a 1 by 2 animate zone at 27, 1 for the checkpoint flag, which pauses the clip
		// on exit and ramps it in at 0.25.
		var wave = AddZone(zoneType.animate, 27, 1, 1, 2, flag.gameObject, "Flag_Wave");
		wave.tweenInSpeed = 0.25f;
		wave.exitBehaviour = zoneExitType.pauseAnim;
		Play("place Joe 27 0", "frames 5");
		Assert.True(flag.IsPlaying("Flag_Wave"));
		Play("place Joe 25 0", "frames 5");
		Assert.True(flag.IsPaused("Flag_Wave"));
		Play("place Joe 27 0", "frames 10");
		Assert.True(flag.IsPlaying("Flag_Wave"));
	}

	[Fact]
	public void ACameraZoneZoomsInAndKeepsTheViewInsideItsBounds()
	{
		Level();
		Play("place Joe 90 0", "frames 180");
		// Inside the camera zone at 90 the size settles at 4 with the camera at 90, 2. At 104 the
		// size is back to 5.5.
		Assert.Equal(4, Render.script.mainCam.orthographicSize, 1);
		Assert.Equal(2, Render.script.trans.position.y, 1);
		Assert.Equal(90, Render.script.trans.position.x, 1);
		Play("place Joe 104 0", "frames 180");
		Assert.Equal(5.5f, Render.script.mainCam.orthographicSize, 1);
	}

	[Fact]
	public void AnEnvironmentZoneSetsTheEnvironment()
	{
		Level();
		Play("place Joe 53.5 0", "frames 5");
		Assert.Equal(EnvironmentType.Rain, global::Environment.script.environment);
	}

	static (Vector3 position, Material material)[] Shadows()
	{
		return Graphics.drawn.Where(d => d.material.shader.name == "2D Shadow").ToArray();
	}

	[Fact]
	public void TheSelectedPlayersShadowLiesOnTheGroundAndFadesInTheAir()
	{
		Level();
		// Only one shadow is drawn. It lies at y = 0 with _data.y at 0.6, and 20 frames into a
		// held jump that value is under 0.5.
		var shadow = Assert.Single(Shadows());
		Assert.Equal(0, shadow.position.y, 3);
		Assert.Equal(0.6f, shadow.material.GetVector("_data").y, 2);
		Play("place Joe 9.5 0", "frames 10", "hold jump", "frames 20");
		Assert.True(Shadows()[0].material.GetVector("_data").y < 0.5f);
	}

	[Fact]
	public void ALightZoneTintsThePlayerAndTheTintFadesWhenHeLeaves()
	{
		Level();
		Play("place Joe 50.5 0", "frames 30");
		Assert.Equal(0.9f, Joe.sprite.color.r, 2);
		Assert.Equal(0.4f, Joe.sprite.color.g, 2);
		Play("place Joe 47 0", "frames 30");
		Assert.Equal(0.5f, Joe.sprite.color.r, 2);
		// A point light weighs by distance, and lets go of him once he has left it.
		var light = Get<Zone>("Red Light");
		light.zoneLight = LightClassType.Point;
		light.oldRadius = 6;
		Play("place Joe 50.5 0", "frames 30");
		// As a point light with radius 6, red at the same spot lies between 0.7 and 0.89, and it
		// still returns to 0.5 once he leaves.
		Assert.InRange(Joe.sprite.color.r, 0.7f, 0.89f);
		Play("place Joe 47 0", "frames 30");
		Assert.Equal(0.5f, Joe.sprite.color.r, 2);
	}

	[Fact]
	public void TheMovesCollideWithTheRightPlatformLayers()
	{
		// These mask checks need no level to be loaded.
		Assert.Equal(Mask.PLATFORMSOLID | Mask.PLATFORMPASS, Mask.ALLPLATFORMS);
		Assert.NotEqual(0, Mask.ALLPLATFORMS);
		Assert.Equal(0, Mask.WRENCHESUP & Mask.PLATFORMPASS);
	}

	[Fact]
	public void WaterSplashesOnItsSurfaceNarrowerNearItsEdgeAndBubblesRise()
	{
		Level();
		Play("place Joe 30.6 1", "frames 20");
		// A drop at 30.6 makes one splash at y = -0.3 with an x scale under 0.04. Under water at
		// 33, -1.5, a bubble rises over 10 frames.
		var splash = Assert.Single(Particles(ParticleType.Splash));
		Assert.Equal(-0.3f, splash.trans.position.y, 3);
		Assert.True(splash.sprite.scale.x < 0.04f);
		Play("place Joe 33 -1.5", "frames 60");
		var bubble = Particles(ParticleType.Bubble).First();
		float y = bubble.trans.position.y;
		Play("frames 10");
		Assert.True(bubble.trans.position.y > y);
	}

	[Fact]
	public void RunningKicksUpDustLandingHardTwoPuffsAndADeathStars()
	{
		Level();
		Play("hold right", "frames 40", "release right");
		Assert.NotEmpty(Particles(ParticleType.Dust));
		Play("frames 60", "place Joe 27.5 5", "frames 30", "hold right", "frames 15", "release right");
		// Steps until he is down at y = 0 and then one frame more, so the two landing puffs with x
		// speed 3 exist.
		for (int i = 0; i < 60 && Joe.trans.position.y > 0.001f; i++) Host.Step();
		Host.Step();
		Assert.Equal(2, Particles(ParticleType.Dust).Count(d => Mathf.Abs(d.vel.x) == 3));
		Play("frames 60", "place Joe 76.8 0", "frames 90", "hold right", "frames 15", "release right", "frames 30");
		var stars = Assert.Single(Particles(ParticleType.Stars));
		// The death stars are parented to Joe's transform.
		Assert.Equal(Joe.trans, stars.trans.parent);
	}
}
