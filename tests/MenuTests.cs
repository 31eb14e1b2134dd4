/*
 * Plays the main menu as a user would, through Click, Tap and Seconds, and checks the Game state
 * machine and saved GameData after each step. A button that targets another panel goes through
 * MenuFadeOutAndMove and returns to Normal at the new camera spot. Commands that load scenes fade
 * first. Restart reloads the menu so a saved value such as the character or the new marker flag
 * can be checked on read-back.
 */
using UnityEngine;
using Xunit;

/// <summary>The main menu as a player uses it: jobs M1 to M10.</summary>
public class MenuTests : SceneTest
{
	static Game Game { get { return global::Game.script; } }

	[Fact]
	public void StartUpPlacesTheCameraHighlightsTheFirstButtonAndTintsTheBackground()
	{
		Start("Menu");
		Assert.Equal(Obj("Start Position").transform.position.x, Render.script.trans.position.x);
		Assert.Equal("Play Button", Highlight.currentHighlight.name);
		Assert.True(Game.showGUI);
		// The first start writes Cutscene 1 as 1 and demo as 0.
		Assert.Equal(1, GameData.GetInt("Cutscene 1"));
		Assert.Equal(0, GameData.GetInt("demo"));
		Assert.NotNull(Obj("Menu").GetComponent<SocialNetworking>());
		Seconds(5);
		var c = Get<Camera>("Main Camera").backgroundColor;
		// After five seconds the background colour's green must be at least 0.75.
		Assert.InRange(c.g, 0.75f, 1f);
	}

	[Fact]
	public void TapsMoveTheHighlightOneNeighbourAtATime()
	{
		Start("Menu");
		Assert.Equal(Layer.UI, Obj("Play Button Text").layer);
		Tap("down");
		Assert.Equal("Jim Button", Highlight.currentHighlight.name);
		Tap("right");
		Assert.Equal("Both Button", Highlight.currentHighlight.name);
		// Both Button has no neighbour to the right, so a second right tap leaves the highlight
		// where it is.
		Tap("right");
		Assert.Equal("Both Button", Highlight.currentHighlight.name);
	}

	[Fact]
	public void AButtonWithATargetFadesOutMovesTheCameraAndFadesBackIn()
	{
		Start("Menu");
		Click("Options Button");
		Assert.Equal(GameState.MenuFadeOutAndMove, Game.gameState);
		// Comparing ToString output avoids exact float equality on the target vector.
		Assert.Equal(new Vector3(20, 0, -10).ToString(), Game.menuTargetPosition.ToString());
		Assert.Equal(0, Render.script.trans.position.x);
		Seconds(1);
		Assert.Equal(20, Render.script.trans.position.x);
		Assert.Equal(GameState.Normal, Game.gameState);
		Assert.Equal("SFX Handle", Highlight.currentHighlight.name);
	}

	[Fact]
	public void TheFadeStandsStillWhilePaused()
	{
		Start("Menu");
		Game.gameState = GameState.MenuFadeIn;
		Game.panelTween = 0;
		global::Game.paused = true;
		// With paused set, one call to UpdateMenuFadeIn leaves panelTween at 0 and the state
		// unchanged.
		UpdateMenuFade.UpdateMenuFadeIn();
		Assert.Equal(0, Game.panelTween);
		Assert.Equal(GameState.MenuFadeIn, Game.gameState);
	}

	[Fact]
	public void MenuCommandsRunOnlyInNormalOrGoalPanel()
	{
		Start("Menu");
		Game.gameState = GameState.Paused;
		global::Game.paused = true;
		// Quit does nothing while Paused. In UpdateGoalPanel it fades toward nextLevel "quit", and
		// after a second Application.quitRequested is set.
		Click("Quit Button");
		Assert.Equal(GameState.Paused, Game.gameState);
		Game.gameState = GameState.UpdateGoalPanel;
		Click("Quit Button");
		Assert.Equal(GameState.FadeAndContinue, Game.gameState);
		Assert.Equal("quit", Game.nextLevel);
		Seconds(1);
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void LoadFadesOutAndLoadsTheLevel()
	{
		Start("Menu");
		Click("Play Button");
		Seconds(1);
		Tap("down");
		Tap("jump");
		Assert.Equal(GameState.FadeAndContinue, Game.gameState);
		Assert.Equal("Menu", Application.loadedLevelName);
		Seconds(1);
		Assert.Equal("Level_01", Application.loadedLevelName);
	}

	[Fact]
	public void TheSelectedCharacterIsSavedAndReadBack()
	{
		Start("Menu");
		// Choosing Both saves the character, and Restart reads it back.
		Click("Both Button");
		Assert.Equal(PlayerType.Both, Game.character);
		Restart("Menu");
		Assert.Equal(PlayerType.Both, Game.character);
	}

	[Fact]
	public void ResetWipesTheSaveAndReloadsTheMenu()
	{
		Start("Menu");
		Click("Jim Button");
		Click("Options Button");
		Seconds(1);
		Click("Reset Button");
		Assert.Equal(GameState.FadeAndReload, Game.gameState);
		// Reset zeroes the saved character, so after the reload the character is Joe and Play
		// Button is highlighted again.
		Assert.Equal(0, GameData.GetInt("character"));
		Seconds(1.5f);
		Assert.Equal(PlayerType.Joe, Game.character);
		Assert.Equal("Play Button", Highlight.currentHighlight.name);
	}

	[Fact]
	public void PingGameCenterAndUpdateDpadButtons()
	{
		Start("Menu");
		AudioSource.started.Clear();
		Click("Ping Button");
		Assert.Contains("Ping", AudioSource.started);
		Click("Game Center Button");
		MenuDpad.updateMe = false;
		Get<MenuButton>("Update Dpad Button").Released();
		Assert.True(MenuDpad.updateMe);
	}

	[Fact]
	public void TheNewMarkerRocksUntilTheControlsMenuIsOpened()
	{
		Start("Menu");
		// The marker's z rotation follows cos(time*10)*10 degrees; Wrap is needed because
		// eulerAngles returns 0 to 360.
		Assert.Equal(Mathf.Cos(Time.time * 10) * 10, Wrap(Obj("New Star").transform.eulerAngles.z), 2);
		Click("Options Button");
		Seconds(1);
		Click("Controls Button");
		// Opening Controls stores newdone 1, and after a restart the New object is gone.
		Assert.Equal(1, GameData.GetInt("newdone"));
		Restart("Menu");
		Assert.Null(Obj("New"));
	}

	/// <summary>
	/// Maps angles above 180 to negative values: 355 becomes -5, so it can match a negative cosine.
	/// </summary>
	static float Wrap(float a) { return a > 180 ? a - 360 : a; }
}
