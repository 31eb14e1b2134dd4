using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program afresh: a new clock, the example's scene builders and its own
/// saved-values file. What the game logs is kept in log.
/// </summary>
public abstract class SceneTest : IDisposable
{
	protected readonly string prefsFile = Path.GetTempFileName();
	protected readonly StringWriter log = new StringWriter();

	protected SceneTest()
	{
		Host.Clear();
		Host.log = log;
		PlayerPrefs.file = prefsFile;
		Scenes.RegisterAll();
	}

	/// <summary>Runs frames for this many seconds of 1/60 s frames.</summary>
	protected static void Seconds(float s) { Host.Step((int)Math.Round(s * 60)); }

	/// <summary>Loads the scene and runs it until its first fade-in is over.</summary>
	protected static void Start(string scene)
	{
		Host.Load(scene);
		Seconds(1.5f);
	}

	/// <summary>Starts the program again on the same saved values.</summary>
	protected void Restart(string scene)
	{
		Host.Clear();
		PlayerPrefs.file = prefsFile;
		Start(scene);
	}

	protected static GameObject Obj(string name) { return GameObject.Find(name); }
	protected static T Get<T>(string name) where T : Component { return Obj(name).GetComponent<T>(); }
	protected static void Click(string name) { Program.Click(Obj(name)); }
	protected static void Tap(string key) { Program.Run("tap " + key); }

	public void Dispose()
	{
		Assert.Equal(0, Host.errors);
		File.Delete(prefsFile);
	}
}
