/*
 * Tests the sound manager's effect slots and its music. Effects play on objects named "Sound: n",
 * reached through Slot, and music plays on the "Music" object. Time moves with Seconds, at 60
 * frames per second.
 */
using UnityEngine;
using Xunit;

/// <summary>Sound effects and music (S1, S2).</summary>
public class SoundTests : SceneTest
{
	static AudioSource Slot(int i) { return Obj("Sound: " + i).GetComponent<AudioSource>(); }

	[Fact]
	public void ASoundTakesAFreeSlotAtItsPositionAndGivesItBackWhenItEnds()
	{
		Start("Level_01");
		// Effect volume is set to 0.5, so the slot plays at 0.5 and at the given x and y with z at
		// 0.
		SoundManager.script.SetVolumePrefs(0.5f, 1);
		Game.script.sound.PlaySound("Pigeon", new Vector3(3, 4, 5));
		var s = Slot(0);
		Assert.True(s.isPlaying);
		Assert.Equal("Pigeon", s.clip.name);
		Assert.Equal(new Vector3(3, 4, 0).ToString(), s.transform.position.ToString());
		Assert.Equal(0.5f, s.volume, 3);
		Assert.True(SoundManager.script.IsPlaying(0));
		// After 0.6 s the clip has ended, the slot is disabled and IsPlaying(0) is false.
		Seconds(0.6f);
		Assert.False(s.enabled);
		Assert.False(SoundManager.script.IsPlaying(0));
	}

	[Fact]
	public void ANinthSoundIsDroppedWhileAllEightSlotsPlay()
	{
		Start("Level_01");
		// Nine requests by index i % 8 fill all eight slots in order, so slots 4 and 7 hold the
		// clips at those indexes.
		for (int i = 0; i < 9; i++) Game.script.sound.PlaySound(i % 8, Vector3.zero);
		Assert.Equal("Explosion", Slot(4).clip.name);
		Assert.Equal("Oilcan", Slot(7).clip.name);
		AudioSource.started.Clear();
		// While all eight still play, a further request starts nothing.
		Game.script.sound.PlaySound(0, Vector3.zero);
		Assert.Empty(AudioSource.started);
	}

	static AudioSource Music() { return Obj("Music").GetComponent<AudioSource>(); }

	[Fact]
	public void TheMenuMusicStartsAfterTwoSecondsAtTheZonesVolume()
	{
		Start("Menu");
		// The music is silent after the first 1.5 s, playing by 3 s, and at 0.5 volume a second
		// later.
		Assert.False(Music().isPlaying);
		Seconds(1.5f);
		Assert.True(Music().isPlaying);
		Assert.Equal("Menu Theme", Music().clip.name);
		Seconds(1);
		Assert.Equal(0.5f, Music().volume, 2);
	}

	[Fact]
	public void ANewClipWaitsForTheOldOneToFadeOutThenFadesIn()
	{
		Start("Level_01");
		var a = new AudioClip("A", 60);
		SoundManager.script.PlayMusic(a, 1, 1, 0.5f, Vector3.zero, true);
		Seconds(2);
		Assert.Equal(1, Music().volume, 2);
		// A fade whose step overshoots the target still settles on it.
		SoundManager.script.PlayMusic(a, 0.5f, 1, 0.1f, Vector3.zero, true);
		Seconds(1);
		Assert.Equal(0.5f, Music().volume, 2);
		SoundManager.script.PlayMusic(a, 1, 1, 0.5f, Vector3.zero, true);
		Seconds(1);
		// B is requested while A plays. A quarter second later A is still mid-fade, and a second
		// after that B plays at 0.5.
		SoundManager.script.PlayMusic(new AudioClip("B", 60), 0.5f, 1, 0.5f, Vector3.zero, true);
		Seconds(0.25f);
		Assert.Equal("A", Music().clip.name);
		Assert.InRange(Music().volume, 0.1f, 0.9f);
		Seconds(1);
		Assert.Equal("B", Music().clip.name);
		Assert.Equal(0.5f, Music().volume, 2);
		// FadeAndStopMusic(-1) returns false and leaves the music stopped.
		Assert.False(SoundManager.script.FadeAndStopMusic(-1));
		Assert.False(Music().isPlaying);
	}
}
