// Stand-in for UnityEngine's Time, Application, PlayerPrefs and Social, written from the game's calls.
// PlayerPrefs keeps its keys in a file the host chooses; Social stands in for a sign-in service that
// is not there, so every report fails.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get { return Host.deltaTime; } }
		public static float unscaledDeltaTime { get { return Host.unscaledDeltaTime; } }
		public static float time { get { return (float)Host.time; } }
		public static float timeScale { get; set; } = 1;
	}

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static string loadedLevelName { get; internal set; } = "";
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>Host hook: set once the game asks to quit.</summary>
		public static bool quitRequested { get; private set; }

		/// <summary>The scene is built from its registered builder at the end of the frame.</summary>
		public static void LoadLevel(string name) { Host.pendingLevel = name; }
		public static void Quit() { quitRequested = true; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string path;

		/// <summary>Host hook: what was written (key=value) or wiped since the example last showed it.</summary>
		public static List<string> changed = new List<string>();

		/// <summary>Host hook: the file that keeps the keys; it is read at once.</summary>
		public static string file
		{
			get { return path; }
			set { path = value; values = null; }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (path != null && File.Exists(path))
					foreach (var line in File.ReadAllLines(path))
					{
						var p = line.Split('\t');
						if (p.Length < 3) continue;
						var text = string.Join("\t", p.Skip(2));
						values[p[1]] = p[0] == "i" ? int.Parse(text, CultureInfo.InvariantCulture)
							: p[0] == "f" ? float.Parse(text, CultureInfo.InvariantCulture) : (object)text;
					}
				return values;
			}
		}

		static void Write(string key, object value)
		{
			Values[key] = value;
			changed.Add(key + "=" + Convert.ToString(value, CultureInfo.InvariantCulture));
			Save();
		}

		public static void Save()
		{
			if (path == null) return;
			File.WriteAllLines(path, Values.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + kv.Key + "\t"
				+ Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
		}

		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { Write(key, value); }
		public static void SetFloat(string key, float value) { Write(key, value); }
		public static void DeleteAll() { changed.Add("all deleted"); Values.Clear(); Save(); }
	}

	/// <summary>The sign-in service is not there: reports fail and the leaderboard UI does nothing.</summary>
	public static class Social
	{
		public static void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }
		public static void ShowLeaderboardUI() { }
	}
}
