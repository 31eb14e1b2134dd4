/*
 * Tests the menu guide's speech bubble, menu items and texts driven by saved values, and the score
 * reports sent after sign-in.
 */
using UnityEngine;
using Xunit;

/// <summary>The speech bubble (X1), data-driven UI (X2) and score reports (X3).</summary>
public class SpeechAndDataTests : SceneTest
{
	[Fact]
	public void TheGuidesBubbleOpensWithItsLineGrowsToTheTextAndCloses()
	{
		// The scene is loaded without Start's 1.5 s run, so the bubble can be timed from 0: there
		// is none at 0.5 s and it is open by 1.1 s.
		Host.Load("Menu");
		Seconds(0.5f);
		Assert.Null(Obj("SayBox(Clone)"));
		Seconds(0.6f);
		var say = Get<LingoSay>("Guide");
		Assert.Equal(LingoState.Open, say.state);
		Assert.Equal("Welcome back!", Get<exSpriteFont>("Language Text(Clone)").text);
		var box = Get<exSpriteBorder>("SayBox(Clone)");
		Seconds(0.6f);
		// The box's width must equal the text's rendered width times 28, and the box must sit at
		// the guide's position plus say.pos.
		float width = Get<exSpriteFont>("Language Text(Clone)").renderer.bounds.size.x * 28;
		Assert.Equal(width, box.width, 3);
		Assert.Equal((Obj("Guide").transform.position + say.pos).ToString(), box.transform.position.ToString());
		Seconds(4);
		Assert.Equal(LingoState.Close, say.state);
		Assert.False(say.enabled);
		Assert.Null(Obj("SayBox(Clone)"));
	}

	[Fact]
	public void ItemsShowByTheirSavedValueAndTextsJoinLingoAndSavedValues()
	{
		Start("Menu");
		Assert.NotNull(Obj("Level_02 Lock"));
		Assert.Null(Obj("Level_02 Open"));
		Assert.Null(Obj("Level_01 Star"));
		Assert.Equal("Best score: 0", Get<exSpriteFont>("Best Score Text").text);
		GameData.SetLevelUnlocked("Level_02", 1);
		GameData.SetInt("Level_01 score", 1200);
		// Restart keeps the same prefs file, so the reloaded menu reads the values just saved.
		Restart("Menu");
		Assert.Null(Obj("Level_02 Lock"));
		Assert.NotNull(Obj("Level_02 Open"));
		Assert.NotNull(Obj("Level_01 Star"));
		Assert.Equal("Best score: 1200", Get<exSpriteFont>("Best Score Text").text);
	}

	[Fact]
	public void OnlyLevelsWithAScoreAreReportedAfterSignIn()
	{
		Start("Menu");
		Assert.False(SocialNetworking.authenticated);
		GameData.SetInt("Level_01 score", 500);
		GameData.SetInt("Bossfight_02 score", 90);
		SocialNetworking.script.AuthenticateCallback(false);
		Assert.DoesNotContain("Score done", log.ToString());
		// A failed sign-in reports nothing. A successful one logs "Score done" exactly twice, once
		// for each level given a score.
		SocialNetworking.script.AuthenticateCallback(true);
		Assert.Equal(2, log.ToString().Split("Score done").Length - 1);
	}
}
