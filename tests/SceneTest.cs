using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program afresh: a new clock, the example's scene builders and its own
/// saved-values file.
/// </summary>
public abstract class SceneTest : IDisposable
{
	protected readonly string prefsFile = Path.GetTempFileName();

	protected SceneTest()
	{
		Host.Clear();
		Host.log = TextWriter.Null;
		PlayerPrefs.file = prefsFile;
		Scenes.RegisterAll();
	}

	/// <summary>Runs frames for this many seconds of 1/60 s frames.</summary>
	protected static void Seconds(float s) { Host.Step((int)Math.Round(s * 60)); }

	public void Dispose() { File.Delete(prefsFile); }
}
