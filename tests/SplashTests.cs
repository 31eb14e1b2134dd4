/*
 * Tests the splash timer, which loads the Menu scene once it runs out.
 */
using UnityEngine;
using Xunit;

public class SplashTests : SceneTest
{
	[Fact]
	public void LoadsItsSceneOnlyOnceTimeUntilEndHasPassed()
	{
		Host.Load("Splash");
		// The scene is still Splash at 13.9 s and is Menu by 14.1 s.
		Seconds(13.9f);
		Assert.Equal("Splash", Application.loadedLevelName);
		Seconds(0.2f);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void NegativeTimeUntilEndLoadsAtTheFirstTick()
	{
		Host.Load("Splash");
		var splash = GameObject.Find("Splash").GetComponent<Splash>();
		// A negative timer loads Menu on the next frame and reads 0 afterwards.
		splash.timeUntilEnd = -3;
		Host.Step(1);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(0, splash.timeUntilEnd);
	}
}
