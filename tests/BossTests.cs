/*
 * Plays the Level_05 and Level_06 boss fights through scripted input and checks what each fight
 * does. Each test loads a scene with Start, drives it with Play command strings such as "place Joe
 * x y", "hold right" and "frames N", waits for a condition with Until and a limit in seconds, and
 * then asserts on the fight's objects. NinjaFight and Robot bring a fight to its first playable
 * point and return the boss, so the shorter tests begin there. Hidden state is read through
 * Program.State and Program.Private, and damage is often forced by setting health directly before
 * a single Hit.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The boss fights: jobs O1, E9 (Level_05), E8 (Level_06) and P13's boss-complete mode.</summary>
public class BossTests : SceneTest
{
	/// <summary>
	/// Calls Find on every read, so each use looks the controller up again in the current scene.
	/// </summary>
	static BossFightController Fight { get { return Find<BossFightController>(); } }

	static bool Saying(string text)
	{
		// A line counts as said only while a sprite font holds exactly that text and its renderer
		// is visible, which needs it enabled, active and inside an enabled camera's view; text
		// that is set but hidden does not count.
		return UnityEngine.Object.FindObjectsOfType(typeof(exSpriteFont)).Cast<exSpriteFont>().Any(f => f.text == text && f.renderer.isVisible);
	}

	/// <summary>Level_05 from Joe's walk into the intro zone until Gary has turned into the fat ninja.</summary>
	static FatNinja NinjaFight()
	{
		Start("Level_05");
		// Joe starts at x 10 and walks right for 30 frames into the intro zone; the helper then
		// allows up to 13 seconds for the boss object to become active.
		Play("place Joe 10 0", "hold right", "frames 30", "release right");
		Assert.True(Until(() => Fight.boss.gameObject.activeSelf, 13));
		return Fight.boss;
	}

	/// <summary>Level_06 with Joe by the sleeping robot, until it has woken.</summary>
	static DadoBot Robot()
	{
		Start("Level_06");
		Play("place Joe -3.5 36", "frames 1");
		var dado = Find<DadoBot>();
		// The state is compared by its text, so this waits until the robot's state reads "Idle".
		Assert.True(Until(() => Program.State(dado).ToString() == "Idle", 4));
		return dado;
	}

	[Fact]
	public void GaryTalksVanishesAndTheFatNinjaFightsUntilItsDeathEndsTheLevel()
	{
		Start("Level_05");
		var fight = Fight;
		// Before the intro the boss and the first wave are inactive, and Gary is drawn at half
		// alpha.
		Assert.False(fight.boss.gameObject.activeSelf);
		Assert.False(fight.wave1[0].activeSelf);
		Assert.Equal(0.5f, Get<exSprite>("Gary").color.a);

		Play("place Joe 4 0", "hold right", "frames 90", "release right");
		Assert.Equal(powerupType.shoot, Joe.powerup);
		Assert.True(Until(() => Saying("I am Gary, and this dojo is mine."), 3));
		// While Gary speaks, Joe must be stopped with x between 22 and 23.
		Assert.InRange(Joe.trans.position.x, 22, 23);
		Assert.True(Until(() => Saying("Now face the shadow of the fat ninja!"), 5));
		Assert.True(Until(() => fight.boss.gameObject.activeSelf, 6));
		Assert.False(Obj("Gary").renderer.enabled);

		var ninja = fight.boss;
		// The ninja is hit only once it is no longer immortal; with health set to 1, that one Hit
		// kills it.
		Assert.True(Until(() => !ninja.immortal && ninja.state != StateType.Dead, 3));
		ninja.health = 1;
		// The special button is held before the killing hit so that its release further down can
		// be checked.
		Play("hold special");
		ninja.Hit(Joe);
		Seconds(0.1f);
		Assert.Equal("Dead", Program.State(ninja).ToString());
		Assert.True(Game.script.slowMo);
		Assert.True(Until(() => Program.Private<bool>(Joe, "godmode"), 6));
		// Jim is not in this game: he stays hidden and gets no bonus.
		Assert.False(Jim.enabled);
		Assert.Equal(0, Jim.score);
		// Godmode is on at this point, so a hurt leaves Joe's state at Normal.
		Joe.Hurt(false);
		Assert.Equal(StateType.Normal, Joe.state);
		// Under scripted control the button is not read: no more wrenches once it is let go.
		Play("release special");
		Assert.True(Until(() => Particles(ParticleType.Wrench).Length == 0, 8));
		Seconds(2);
		Assert.Empty(Particles(ParticleType.Wrench));

		Assert.True(Until(() => Game.script.gameState == GameState.UpdateGoalPanel, 12));
		Assert.True(Until(() => !Game.script.slowMo, 3));
		// Winning sets Level_06's stored value to 1 and gives Level_05 a score of at least 200.
		Assert.Equal(1, GameData.GetInt("Level_06"));
		Assert.True(GameData.GetScore("Level_05") >= 200);
		Click("Continue Button");
		Assert.True(Until(() => Application.loadedLevelName == "Level_06", 5));
	}

	[Fact]
	public void EachHealthTheNinjaLosesBringsTheNextWave()
	{
		var ninja = NinjaFight();
		var fight = Fight;
		// Each health value brings its own wave: 4 shows wave1 within 1.5 seconds, and 3 shows
		// wave2 within 0.1 seconds while wave3 stays off.
		ninja.health = 4;
		Assert.True(Until(() => fight.wave1[0].activeSelf, 1.5f));
		Assert.False(fight.wave2[0].activeSelf);
		ninja.health = 3;
		Seconds(0.1f);
		Assert.True(fight.wave2[0].activeSelf);
		Assert.False(fight.wave3[0].activeSelf);
	}

	[Fact]
	public void TheNinjaBlocksAPlayerAboveAndKeepsInsideItsLimits()
	{
		var ninja = NinjaFight();
		Assert.True(Until(() => Program.State(ninja).ToString() == "Idle", 8));
		// Joe is put at the ninja's own x but at height 3, directly above it; the ninja must
		// switch to Block within a second.
		Play("place Joe " + ninja.trans.position.x + " 3");
		Assert.True(Until(() => Program.State(ninja).ToString() == "Block", 1));
		Seconds(0.05f);
		ninja.Hit(Joe);
		// A Hit while blocking takes nothing off, so health is still 5.
		Assert.Equal(5, ninja.health);

		Play("place Joe 2 0");
		// Runs 1200 single steps with Joe at x 2, checking the ninja's x after each one.
		for (int i = 0; i < 60 * 20; i++)
		{
			Host.Step();
			// The limits are enforced before each frame's move, so it may end a frame a step past them.
			Assert.InRange(ninja.trans.position.x, 7.8f, 40.2f);
		}
	}

	[Fact]
	public void ARollingNinjaFlattensThePlayerItRollsOver()
	{
		var ninja = NinjaFight();
		Joe.collectedPigeons = 3;
		Assert.True(Until(() => Program.Private<bool>(ninja, "rolling"), 10));
		// Puts Joe 1.5 times facing ahead of the ninja along x, in the path of its roll.
		Play("place Joe " + (ninja.trans.position.x + ninja.facing * 1.5f) + " 0");
		// Flattening sets the sprite's y scale to 0.01 and its x scale to 0.06 or -0.06, and
		// within 1.5 seconds y grows to 0.04.
		Assert.True(Until(() => Joe.sprite.scale.y == 0.01f, 1));
		Assert.Equal(0.06f, Mathf.Abs(Joe.sprite.scale.x));
		Assert.True(Until(() => Joe.sprite.scale.y == 0.04f, 1.5f));
	}

	[Fact]
	public void TheRobotWakesFightsAndItsDeathEndsTheLevel()
	{
		var dado = Robot();
		// Once the robot wakes, "Initial room limit" is gone and "Room limit" exists.
		Assert.Null(Obj("Initial room limit"));
		Assert.NotNull(Obj("Room limit"));

		// Each pass refills Joe's pigeons, waits for the immunity to run out and hits once, until
		// one health is left; the last hit is made from x 30.
		while (dado.health > 1)
		{
			Joe.collectedPigeons = 3;
			Assert.True(Until(() => dado.immuneTime <= 0, 6));
			dado.Hit(Joe);
			Seconds(0.1f);
		}
		Assert.True(Until(() => dado.immuneTime <= 0, 6));
		Play("place Joe 30 36", "frames 1");
		dado.Hit(Joe);
		Seconds(0.05f);
		Assert.True(Game.script.slowMo);
		Assert.True(Program.Private<bool>(Joe, "godmode"));
		Assert.False(Jim.enabled);

		Assert.True(Until(() => Game.script.gameState == GameState.UpdateGoalPanel, 12));
		// The Level_06 goal panel uses a goal offset of -5, and Continue leads to the Menu scene
		// rather than to another level.
		Assert.Equal(-5, Game.script.goalOffset);
		Assert.True(GameData.GetScore("Level_06") > 0);
		Click("Continue Button");
		Assert.True(Until(() => Application.loadedLevelName == "Menu", 5));
	}

	[Fact]
	public void AHitKnocksThePlayerBackAndEnragesTheRobot()
	{
		var dado = Robot();
		Assert.True(Until(() => dado.immuneTime <= 0, 2));
		dado.Hit(Joe);
		Seconds(0.05f);
		// One hit takes the robot's health to 4, and Joe's velocity points toward negative x.
		Assert.Equal(4, dado.health);
		Assert.True(Joe.vel.x < 0);
		Assert.Equal("Hurt", Program.State(dado).ToString());
		Assert.True(Until(() => Program.State(dado).ToString() == "Rage", 2));
		// When it is enraged the immunity reads 3.5 to one decimal place, so an immediate second
		// Hit leaves health at 4.
		Assert.Equal(3.5f, dado.immuneTime, 1);
		dado.Hit(Joe);
		Assert.Equal(4, dado.health);
		Assert.True(Until(() => Game.script.tint.g < 0.5f, 4));
	}

	[Fact]
	public void TheLaserReachesAPlayerInFrontAndAHitWindsItBackFirst()
	{
		var dado = Robot();
		// Joe stands six units toward negative x from the robot, at the same height of 36.
		Play("place Joe " + (dado.trans.position.x - 6) + " 36", "frames 1");
		Joe.collectedPigeons = 3;
		dado.LaserAttack();
		Assert.True(Until(() => Program.Private<bool>(dado, "laserActive"), 1));
		// The beam has reached Joe once his pigeons drop below the three he was given.
		Assert.True(Until(() => Joe.collectedPigeons < 3, 4));
		Assert.True(Get<exSprite>("Laser beam").scale.y > 0);

		dado.Hit(Joe);
		Seconds(0.05f);
		// A hit during the laser leads to FinishLaserAndHurt and removes the "Laser beam" object,
		// and Rage follows within 3 seconds.
		Assert.Equal("FinishLaserAndHurt", Program.State(dado).ToString());
		Assert.Null(Obj("Laser beam"));
		Assert.True(Until(() => Program.State(dado).ToString() == "Rage", 3));
	}
}
