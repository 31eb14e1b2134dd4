/*
 * Checks the options and controls panels: sliders moved by drag or by left and right taps, the
 * level selector's messages, the first-run control defaults and their preview, and dragging a
 * control in the layout editor. Each check reads the saved value back through GameData, often
 * after Restart, so a test shows both what was stored and what the menu restores from it.
 */
using UnityEngine;
using Xunit;

/// <summary>The options and controls panels: sliders, digital control, the control preview and the layout editor (M5 to M8).</summary>
public class OptionsTests : SceneTest
{
	void OpenOptions()
	{
		Start("Menu");
		Click("Options Button");
		Seconds(1);
	}

	[Fact]
	public void ADraggedSliderSavesItsValueAndTheVolumeSurvivesARestart()
	{
		OpenOptions();
		// A drag of one unit left leaves a saved SFX volume between 0.7 and 0.8, read back exactly
		// after the restart.
		Program.Drag(Obj("SFX Handle"), -1, 0);
		Seconds(0.5f);
		float saved = GameData.GetSFXVolume();
		Assert.InRange(saved, 0.7f, 0.8f);
		Restart("Menu");
		Assert.Equal(saved, Get<MenuSlider>("SFX Handle").GetValue(), 4);
	}

	[Fact]
	public void ASliderHeldPastItsTrackStopsAtTheEnd()
	{
		OpenOptions();
		// A drag six units left pins the handle at x 18, the end of its track, with volume 0.
		Program.Drag(Obj("Music Handle"), -6, 0);
		Seconds(0.5f);
		Assert.Equal(18, Obj("Music Handle").transform.position.x, 2);
		Assert.Equal(0, GameData.GetMusicVolume(), 2);
	}

	[Fact]
	public void ASnappedSliderSavesOneOfThreeSteps()
	{
		OpenOptions();
		var slider = Get<MenuSlider>("Music Handle");
		// snap 2 gives three steps. The drag of 2.4 left settles on the middle step, saved as
		// integer 1 and read back as 0.5.
		slider.snap = 2;
		Program.Drag(Obj("Music Handle"), -2.4f, 0);
		Seconds(0.5f);
		Assert.Equal(1, GameData.GetInt(GameData.MUSICVOLUME));
		Assert.Equal(0.5f, slider.GetValue(), 3);
	}

	[Fact]
	public void LeftAndRightOnAHighlightedSliderMoveItATenthAndSave()
	{
		OpenOptions();
		Tap("left");
		// One left tap from full volume gives 0.9; two rights bring it back to 1 and no higher.
		Assert.Equal(0.9f, GameData.GetSFXVolume(), 3);
		Tap("right");
		Tap("right");
		Assert.Equal(1f, GameData.GetSFXVolume(), 3);
		// A three-step slider saves the step, as it reads it back.
		Get<MenuSlider>("SFX Handle").snap = 2;
		for (int i = 0; i < 4; i++) Tap("left");
		Assert.Equal(1, GameData.GetInt(GameData.SFXVOLUME));
	}

	/// <summary>Stands in for the level selector that receives the selector's and the bumpers' messages.</summary>
	public class LevelSelect : MonoBehaviour
	{
		/// <summary>
		/// level sums the dir values passed to ChangeLevel; taps counts ExternalTap calls.
		/// </summary>
		public int level;
		public int taps;
		public void ChangeLevel(int dir) { level += dir; }
		public void ExternalTap(Vector3 pos) { taps++; }
	}

	[Fact]
	public void TheLevelSelectorAndBumpersSendChangeLevelAndAPressSendsATap()
	{
		Start("Menu");
		// Added before the Play panel opens, so the selector's messages reach it.
		var select = Obj("Level Selector").AddComponent<LevelSelect>();
		Click("Play Button");
		Seconds(1);
		Tap("right");
		Click("Next Bumper");
		Click("Next Bumper");
		Click("Previous Bumper");
		// Tap right, Next, Next, Previous adds +1 +1 +1 -1, giving 2.
		Assert.Equal(2, select.level);
		Tap("jump");
		Assert.Equal(1, select.taps);
		// The jump tap goes to ExternalTap once and leaves the game in Normal.
		Assert.Equal(GameState.Normal, Game.script.gameState);
	}

	[Fact]
	public void TheFirstRunWritesTheDefaultControlsAndThePreviewFollowsTheType()
	{
		Start("Menu");
		Assert.Equal(1, GameData.GetInt("controltype"));
		Assert.Equal(0.3f, GameData.GetFloat("dpadsize"), 3);
		Assert.True(GameData.GetFloat("dpadx") < 0 && GameData.GetFloat("buttonax") > 0);
		// The default dpad preview has scale 0.032, alpha 0.32 and the D-pad info line.
		Assert.Equal(0.032f, Get<exSprite>("Preview Dpad").scale.x, 4);
		Assert.Equal(0.32f, Get<exSprite>("Preview Dpad").color.a, 3);
		Assert.Equal("D-pad: press the arrows.", Get<exSpriteFont>("Preview Info").text);

		// Switching to type 0 and setting MenuDpad.updateMe hides the dpad preview and shows the
		// stick with its own info line.
		GameData.SetInt("controltype", 0);
		MenuDpad.updateMe = true;
		Seconds(0.1f);
		Assert.Equal(0, Get<exSprite>("Preview Dpad").color.a);
		Assert.Equal(0.32f, Get<exSprite>("Preview Stick").color.a, 3);
		Assert.Equal("Thumbstick: the stick follows your thumb.", Get<exSpriteFont>("Preview Info").text);
	}

	[Fact]
	public void ADraggedControlStaysOnItsHalfAndIsSavedWhereItWasLetGo()
	{
		Start("Menu");
		Click("Options Button");
		Seconds(1);
		Click("Controls Button");
		Seconds(1);
		var start = Obj("Drag Dpad").transform.localPosition;
		Program.Drag(Obj("Drag Dpad"), 3, 2);
		Seconds(0.2f);
		// The saved dpadx equals the handle's local x, and a 2 unit upward drag saves a dpady 1.7
		// to 2.1 higher.
		Assert.Equal(Obj("Drag Dpad").transform.localPosition.x, GameData.GetFloat("dpadx"));
		Assert.InRange(GameData.GetFloat("dpady") - start.y, 1.7f, 2.1f);
		Program.Drag(Obj("Drag Dpad"), 10, 0);
		Seconds(0.2f);
		float half = Obj("Drag Dpad").renderer.bounds.extents.x;
		// A drag ten units right stops at minus the pad's half-width, keeping it on its half, and
		// that spot is restored after Restart.
		Assert.Equal(-half, GameData.GetFloat("dpadx"), 3);
		Restart("Menu");
		Assert.Equal(-half, Obj("Drag Dpad").transform.localPosition.x, 3);
	}
}
