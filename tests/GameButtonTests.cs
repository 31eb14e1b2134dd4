/*
 * Checks the in-game buttons after Open has entered a level from the menu. Pause must toggle
 * Game.paused and gameState together unless preventPausePanel is set. Help must stay up until Back
 * Help is pressed. Retry, continue and menu must pass through their fade states before loading a
 * scene.
 */
using UnityEngine;
using Xunit;

/// <summary>In-game buttons (M9): commands count only in Normal, UpdateGoalPanel and Paused.</summary>
public class GameButtonTests : SceneTest
{
	/// <summary>
	/// Shortcut to the Game instance; paused is still read from the static global Game.
	/// </summary>
	static Game Game { get { return global::Game.script; } }

	void Open()
	{
		Start("Menu");
		Click("Play Button");
		Seconds(1);
	}

	[Fact]
	public void PauseTogglesUnlessThePanelIsPreventedAndPlayUnpauses()
	{
		Open();
		Click("Pause Button");
		Assert.True(global::Game.paused);
		Assert.Equal(GameState.Paused, Game.gameState);
		Click("Play On Button");
		Assert.False(global::Game.paused);
		Assert.Equal(GameState.Normal, Game.gameState);
		Game.preventPausePanel = true;
		Click("Pause Button");
		Assert.False(global::Game.paused);
	}

	[Fact]
	public void HelpAndBackHelpShowAndHideTheHelp()
	{
		Open();
		Click("Help Button");
		Assert.True(Game.showHelp);
		Click("Skip Button");
		Assert.True(Game.showHelp);
		Click("Back Help Button");
		Assert.False(Game.showHelp);
	}

	[Fact]
	public void MenuRetryAndContinueFadeAndLoadTheirScene()
	{
		Open();
		Click("Retry Button");
		Assert.Equal(GameState.FadeAndReload, Game.gameState);
		Seconds(1.5f);
		Assert.Equal(0, Render.script.trans.position.x);

		Host.Load("Level_01");
		Seconds(1.5f);
		// continue counts only in a command state, so UpdateGoalPanel is set first; from Level_01
		// it loads Level_02.
		Game.gameState = GameState.UpdateGoalPanel;
		PressGameButton.PressGame("continue", "");
		Seconds(1.5f);
		Assert.Equal("Level_02", Application.loadedLevelName);

		Host.Load("Level_01");
		// The first menu press inside a level only starts MenuFadeIn; pressed again after the
		// fade, it becomes FadeAndLoadMenu and loads Menu.
		PressGameButton.PressGame("menu", "");
		Assert.Equal(GameState.MenuFadeIn, Game.gameState);
		Seconds(1.5f);
		PressGameButton.PressGame("menu", "");
		Assert.Equal(GameState.FadeAndLoadMenu, Game.gameState);
		Seconds(1.5f);
		Assert.Equal("Menu", Application.loadedLevelName);
	}
}
