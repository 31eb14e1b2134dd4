using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// dotnet run --project example -- [SCENE] [SCRIPT]: loads SCENE (Splash by default) and runs the
/// commands of SCRIPT (a file, or - for standard input); without a script it runs 20 seconds and
/// shows the result.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		PlayerPrefs.file = System.Environment.GetEnvironmentVariable("PLAYERPREFS")
			?? Path.Combine(Path.GetTempPath(), "game-playerprefs.txt");
		Scenes.RegisterAll();
		Host.SceneLoaded += name => Console.WriteLine("scene " + name + " loaded");
		Host.Load(args.Length > 0 ? args[0] : "Splash");
		var lines = args.Length < 2 ? new[] { "frames 1200", "show" }
			: args[1] == "-" ? Console.In.ReadToEnd().Split('\n') : File.ReadAllLines(args[1]);
		foreach (var line in lines.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
		{
			Run(line);
			if (Application.quitRequested) break;
		}
		return 0;
	}

	public static void Run(string line)
	{
		var p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (p[0])
		{
			case "frames": Host.Step(int.Parse(p[1], CultureInfo.InvariantCulture)); break;
			case "show": Show(); break;
			default: Console.WriteLine("unknown command: " + line); break;
		}
	}

	static void Show()
	{
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "frame {0} time {1:0.00} scene {2}",
			Host.frameCount, Time.time, Application.loadedLevelName));
		if (AudioSource.started.Count > 0) Console.WriteLine("sounds: " + string.Join(", ", AudioSource.started));
		AudioSource.started.Clear();
		if (PlayerPrefs.changed.Count > 0)
			Console.WriteLine("saved: " + string.Join(", ", PlayerPrefs.changed.Distinct()));
		PlayerPrefs.changed.Clear();
	}
}
