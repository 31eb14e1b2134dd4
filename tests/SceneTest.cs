using System;
using System.IO;
using System.Linq;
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

	/// <summary>Starts Level_01 with the character chosen as the menu saves it.</summary>
	protected static void Level(string character = "Joe")
	{
		GameData.SetCharacter(character);
		Start("Level_01");
	}

	/// <summary>Runs example commands ("hold right", "frames 30", "place Joe 10 0", ...).</summary>
	protected static void Play(params string[] commands) { foreach (var c in commands) Program.Run(c); }

	protected static Player Joe { get { return Player.joeScript; } }
	protected static Player Jim { get { return Player.jimScript; } }
	protected static string Clip(Component c)
	{
		var state = c.GetComponent<exSpriteAnimation>().GetCurrentAnimation();
		return state == null ? null : state.name;
	}

	/// <summary>The live particles of a type.</summary>
	protected static ParticleFXClass[] Particles(ParticleType type)
	{
		return System.Array.FindAll(ParticleFX.script.part, p => p.used && p.type == type);
	}

	/// <summary>Steps frames until the condition holds, for at most this many seconds; true if it did.</summary>
	protected static bool Until(Func<bool> condition, float seconds)
	{
		for (int i = 0; i < seconds * 60; i++)
		{
			if (condition()) return true;
			Host.Step();
		}
		return condition();
	}

	protected static T Find<T>(string name = null) where T : Component
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().First(e => name == null || e.name == name);
	}

	protected static GameObject Obj(string name) { return GameObject.Find(name); }

	/// <summary>A zone put into the running level, as a level's file would hold it: w by h about (x, y).</summary>
	protected static Zone AddZone(zoneType type, float x, float y, float w, float h, GameObject animated = null, string clip = null)
	{
		var g = new GameObject("Added Zone");
		g.transform.position = new Vector3(x, y, 0);
		g.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
		var z = g.AddComponent<Zone>();
		z.zone = type;
		z.animObj = animated == null ? new GameObject[0] : new[] { animated };
		z.clipText = clip == null ? new string[0] : new[] { clip };
		return z;
	}
	protected static T Get<T>(string name) where T : Component { return Obj(name).GetComponent<T>(); }
	protected static void Click(string name) { Program.Click(Obj(name)); }
	protected static void Tap(string key) { Program.Run("tap " + key); }

	public void Dispose()
	{
		Assert.Equal(0, Host.errors);
		File.Delete(prefsFile);
	}
}
