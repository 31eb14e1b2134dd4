/*
 * Drives the game without a window from a line-based script. Main points PlayerPrefs at a file,
 * registers the scenes, loads the first one and passes each remaining line to Run, stopping once
 * the game asks to quit. Run turns a command into key presses, touches, object moves or frame
 * steps through Host and Input, so a command's effects appear only after Host.Step advances
 * frames. Show prints a text snapshot of the scene, using public fields, reflection on private
 * ones and object searches. It then clears the started-sound and changed-pref lists, so each call
 * reports only what happened since the previous one.
 */
using System;
using System.Collections.Generic;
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
	/// <summary>
	/// Index 0 is the first player's key and index 1 the second's: "hold left" presses LeftArrow,
	/// while "hold p2 left" presses A.
	/// </summary>
	static readonly Dictionary<string, KeyCode[]> keys = new Dictionary<string, KeyCode[]> {
		{ "left", new[] { KeyCode.LeftArrow, KeyCode.A } }, { "right", new[] { KeyCode.RightArrow, KeyCode.D } },
		{ "up", new[] { KeyCode.UpArrow, KeyCode.W } }, { "down", new[] { KeyCode.DownArrow, KeyCode.S } },
		{ "jump", new[] { KeyCode.Z, KeyCode.G } }, { "special", new[] { KeyCode.X, KeyCode.H } } };

	public static int Main(string[] args)
	{
		// The file is assigned before the first scene loads, so any prefs read or saved by that
		// scene use it; without the variable, runs share one file in the temp folder.
		PlayerPrefs.file = System.Environment.GetEnvironmentVariable("PLAYERPREFS")
			?? Path.Combine(Path.GetTempPath(), "game-playerprefs.txt");
		Scenes.RegisterAll();
		Host.SceneLoaded += name => Console.WriteLine("scene " + name + " loaded");
		Host.Load(args.Length > 0 ? args[0] : "Splash");
		// With no script the default runs 1200 frames, the summary's 20 seconds, then shows. Input
		// from "-" is split on '\n' only, and the Trim below strips any trailing '\r'.
		var lines = args.Length < 2 ? new[] { "frames 1200", "show" }
			: args[1] == "-" ? Console.In.ReadToEnd().Split('\n') : File.ReadAllLines(args[1]);
		// Blank lines and lines starting with # are skipped.
		foreach (var line in lines.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
		{
			Console.WriteLine("> " + line);
			Run(line);
			// Checked after every command, so no line after the quit is run; the exit code is 0
			// either way.
			if (Application.quitRequested)
			{
				Console.WriteLine("the game quit");
				break;
			}
		}
		return 0;
	}

	/// <summary>
	/// Invariant culture makes "0.5" parse the same in every locale. A bad number throws, and
	/// nothing here catches it.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Runs one command of a script.</summary>
	public static void Run(string line)
	{
		var p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Only an exact second word "p2" picks slot 1. The key is always the last word: "tap p2
		// jump" gives slot 1 and "jump", "tap jump" gives slot 0 and "jump". An unknown key name
		// throws KeyNotFoundException.
		int slot = p.Length > 1 && p[1] == "p2" ? 1 : 0;
		string key = p.Length > 1 ? p[p.Length - 1] : "";
		// Everything after the command is kept, so "click Play Button" finds an object whose name
		// contains a space.
		string name = string.Join(" ", p.Skip(1));
		switch (p[0])
		{
			// The cast truncates, so "frames 2.9" steps 2 frames.
			case "frames": Host.Step((int)Number(p[1])); break;
			case "hold": Input.SetKey(keys[key][slot], true); break;
			case "release": Input.SetKey(keys[key][slot], false); break;
			// Pressed for one frame and released for the next, so the game sees the press and the
			// release on separate frames; two frames in all.
			case "tap": Input.SetKey(keys[key][slot], true); Host.Step(1); Input.SetKey(keys[key][slot], false); Host.Step(1); break;
			case "click": Click(Find(name)); break;
			// The last two words are dx and dy and the words between them and the command form the
			// name: "drag Drag A 1.5 -2" moves "Drag A" by (1.5, -2).
			case "drag": Drag(Find(string.Join(" ", p.Skip(1).Take(p.Length - 3))), Number(p[p.Length - 2]), Number(p[p.Length - 1])); break;
			case "place":
				var t = Find(string.Join(" ", p.Skip(1).Take(p.Length - 3))).transform;
				// Only x and y are set; z is kept.
				t.position = new Vector3(Number(p[p.Length - 2]), Number(p[p.Length - 1]), t.position.z);
				break;
			case "show": Show(); break;
			default: Console.WriteLine("unknown command: " + line); break;
		}
	}

	static GameObject Find(string name)
	{
		var g = GameObject.Find(name);
		// Run does not catch this, so a missing or inactive name ends the script.
		if (g == null) throw new ArgumentException("no active object named " + name);
		return g;
	}

	static Vector3 Screen(Vector3 world)
	{
		// Touch positions go through the GUI camera held by Render.script, so clicks and drags
		// need a scene that has a Render.
		return Render.script.guiCamObj.camera.WorldToScreenPoint(world);
	}

	/// <summary>A touch pressed on the object for a frame and let go.</summary>
	public static void Click(GameObject g)
	{
		var at = Screen(g.transform.position);
		Input.SetMouse(at, true);
		Host.Step(1);
		Input.SetMouse(at, false);
		Host.Step(1);
	}

	/// <summary>A touch pressed on the object, moved by (dx, dy) world units over 20 frames and let go.</summary>
	public static void Drag(GameObject g, float dx, float dy)
	{
		var from = g.transform.position;
		// i runs from 0 to 20 inclusive: 21 pressed frames, from the start point to exactly start
		// + (dx, dy). At i = 10 the touch is halfway.
		for (int i = 0; i <= 20; i++)
		{
			Input.SetMouse(Screen(from + new Vector3(dx, dy, 0) * (i / 20f)), true);
			Host.Step(1);
		}
		// Released where the last pressed frame left the pointer, then one more frame: 22 frames
		// per drag.
		Input.SetMouse(Input.mousePosition, false);
		Host.Step(1);
	}

	/// <summary>A field a class keeps to itself, read for show and by the tests.</summary>
	public static T Private<T>(object o, string field)
	{
		// Only private instance fields visible on the runtime type are searched; private fields
		// declared in a base class are not. A wrong name leaves GetField null, and a wrong T fails
		// the cast.
		return (T)o.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);
	}

	/// <summary>An enemy's state: its class's own state enum where it has one (the ninjas, the bosses), else BaseAI's.</summary>
	public static object State(BaseAI e)
	{
		// DeclaredOnly limits the search to fields of the enemy's own class, taking the first enum
		// whose type name ends in "State"; an enemy with none falls back to BaseAI.state.
		var own = e.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)
			.FirstOrDefault(f => f.FieldType.IsEnum && f.FieldType.Name.EndsWith("State"));
		return own == null ? e.state : own.GetValue(e);
	}

	/// <summary>
	/// Two decimals, invariant culture: 0.5f prints "0.50".
	/// </summary>
	static string F(float v) { return v.ToString("0.00", CultureInfo.InvariantCulture); }

	static void Show()
	{
		var line = string.Format(CultureInfo.InvariantCulture, "frame {0} time {1:0.00} scene {2}", Host.frameCount, Time.time, Application.loadedLevelName);
		// Parts for the game, the camera and the environment are added only when their object
		// exists, so a scene without them, such as Splash, prints just frame, time and scene.
		if (Game.script)
		{
			var g = Game.script;
			line += " state " + g.gameState + " paused " + Game.paused + " tint " + F(g.tint.r) + "," + F(g.tint.g) + "," + F(g.tint.b)
				+ " character " + g.character;
			if (g.showHelp) line += " help";
			if (g.slowMo) line += " slow-motion";
			if (g.flash > 0) line += " flash " + F(g.flash);
		}
		if (Render.script)
		{
			var b = Render.script.mainCam.backgroundColor;
			line += " camera " + Render.script.trans.position + " zoom " + F(Render.script.mainCam.orthographicSize) + " background " + F(b.r) + "," + F(b.g) + "," + F(b.b);
		}
		// global:: is needed because using System brings System.Environment into scope.
		if (global::Environment.script && global::Environment.script.environment != EnvironmentType.None) line += " environment " + global::Environment.script.environment;
		if (Highlight.currentHighlight) line += " highlight " + Highlight.currentHighlight.name;
		Console.WriteLine(line);
		// Negative x scale reads as facing left, and a y scale under 0.02 reads as flattened.
		foreach (var p in new[] { Player.joeScript, Player.jimScript })
			if (p && p.gameObject.activeInHierarchy)
			{
				var clip = p.GetComponent<exSpriteAnimation>().GetCurrentAnimation();
				Console.WriteLine(p.name + (p.enabled ? "" : " (hidden)") + " at " + p.trans.position + " state " + p.state + " clip " + (clip == null ? "none" : clip.name)
					+ " facing " + (p.sprite.scale.x < 0 ? "left" : "right") + " lives " + p.lives + " score " + p.score + " pigeons " + p.collectedPigeons + " powerup " + p.powerup
					+ (p.powerup == powerupType.none ? "" : " " + F(p.powerupTime)) + (p.clock.obj.activeSelf ? " clock" : "") + (p.sprite.scale.y < 0.02f ? " flattened" : "") + (Private<bool>(p, "godmode") ? " godmode" : "") + (Private<bool>(p, "virtualControl") ? " scripted" : "") + " colour " + F(p.sprite.color.r) + "," + F(p.sprite.color.g) + "," + F(p.sprite.color.b) + "," + F(p.sprite.color.a));
			}
		foreach (var e in UnityEngine.Object.FindObjectsOfType(typeof(BaseAI)).Cast<BaseAI>())
			if (e.trans) Console.WriteLine(e.type + " " + e.name + (e.enabled ? "" : " (asleep)") + " at " + e.trans.position + " state " + State(e) + " health " + e.health);
		foreach (var b in UnityEngine.Object.FindObjectsOfType(typeof(BossFightController)).Cast<BossFightController>())
			Console.WriteLine("Gary " + (b.garyObj.renderer.enabled ? "alpha " + F(b.garyObj.GetComponent<exSprite>().color.a) : "gone") + " doubles alpha " + F(b.garyNinjaObj1.GetComponent<exSprite>().color.a));
		foreach (var d in UnityEngine.Object.FindObjectsOfType(typeof(DadoBot)).Cast<DadoBot>())
			Console.WriteLine("Dado immune " + F(d.immuneTime) + " rage " + F(Private<float>(d, "rageTime")) + (Private<bool>(d, "laserActive") ? " laser " + F(GameObject.Find("Laser beam").GetComponent<exSprite>().scale.y) : ""));
		foreach (var c in UnityEngine.Object.FindObjectsOfType(typeof(Chopper)).Cast<Chopper>())
			Console.WriteLine("Chopper at " + c.transform.position + " tilt " + F(c.transform.eulerAngles.z) + " aim " + F(c.bazooka.eulerAngles.z));
		var clips = UnityEngine.Object.FindObjectsOfType(typeof(Animation)).Cast<Animation>().SelectMany(a => a.Cast<AnimationState>()
			.Where(st => st.enabled && a.enabled).Select(st => a.name + " " + st.name + " speed " + F(st.speed)))
			.Concat(UnityEngine.Object.FindObjectsOfType(typeof(Zone)).Cast<Zone>().Where(z => z.flagAnim && z.flagAnim.IsPlaying()).Select(z => z.name + " " + z.flagAnim.GetCurrentAnimation().name)).ToArray();
		if (clips.Length > 0) Console.WriteLine("animating: " + string.Join(", ", clips));
		foreach (var (at, m) in Graphics.drawn.Where(d => d.material.shader && d.material.shader.name == "2D Shadow"))
			Console.WriteLine("shadow at " + at + " alpha " + F(m.GetVector("_data").y));
		var fx = new List<string>();
		// Counts the enabled renderers named after the object plus " trail".
		foreach (var t in UnityEngine.Object.FindObjectsOfType(typeof(TrailClass)).Cast<TrailClass>())
			fx.Add(t.name + " trail " + UnityEngine.Object.FindObjectsOfType(typeof(MeshRenderer)).Cast<MeshRenderer>().Count(r => r.name == t.name + " trail" && r.enabled));
		foreach (var r in UnityEngine.Object.FindObjectsOfType(typeof(Ripple)).Cast<Ripple>())
			fx.Add(r.name + (Ripple.rendered ? " rippling" : " still"));
		foreach (var u in UnityEngine.Object.FindObjectsOfType(typeof(UVScroller)).Cast<UVScroller>())
			fx.Add(u.name + " offset " + F(u.renderer.sharedMaterial.mainTextureOffset.x) + "," + F(u.renderer.sharedMaterial.mainTextureOffset.y));
		foreach (var v in UnityEngine.Object.FindObjectsOfType(typeof(VertexColourAdjust)).Cast<VertexColourAdjust>())
			fx.Add(v.name + " colours " + string.Join(" ", v.GetComponent<MeshFilter>().mesh.colors.Select(c => F(c.r) + "," + F(c.g) + "," + F(c.b)).Distinct()));
		foreach (var t in UnityEngine.Object.FindObjectsOfType(typeof(SimpleTransform)).Cast<SimpleTransform>())
			fx.Add(t.name + " angle " + F(t.transform.eulerAngles.z));
		foreach (var p in UnityEngine.Object.FindObjectsOfType(typeof(PercentagePosition)).Cast<PercentagePosition>())
			fx.Add(p.name + " at " + p.transform.localPosition);
		foreach (var p in UnityEngine.Object.FindObjectsOfType(typeof(PercentageScale)).Cast<PercentageScale>())
			fx.Add(p.name + " scale " + p.transform.localScale);
		// Listed only while either shake speed is non-zero.
		if (CameraManager.script && (CameraManager.script.shakeSpeed.x != 0 || CameraManager.script.shakeSpeed.y != 0))
			fx.Add("camera shake " + F(CameraManager.script.shakeSpeed.x) + "," + F(CameraManager.script.shakeSpeed.y) + " roll " + F(CameraManager.script.rollSpeed));
		if (fx.Count > 0) Console.WriteLine("effects: " + string.Join(", ", fx));
		// FindObjectsOfTypeAll also returns inactive objects, so hidden pickups are listed. A
		// shown pickup is on the PICKUP layer. Otherwise the sprite's x scale is divided by 0.04,
		// the full size Scenes gives pickups, so 0.02 prints "regrowing 0.50".
		var pickups = UnityEngine.Resources.FindObjectsOfTypeAll(typeof(Powerup)).Cast<Powerup>().Select(u => u.name + " " + (!u.gameObject.activeSelf ? "hidden"
			: u.gameObject.layer == Layer.PICKUP ? "shown" : "regrowing " + F(u.GetComponent<exSprite>().scale.x / 0.04f)))
			.Concat(UnityEngine.Resources.FindObjectsOfTypeAll(typeof(Oilcan)).Cast<Oilcan>().Select(c => c.name + (c.gameObject.activeSelf ? " shown" : " hidden"))).ToArray();
		if (pickups.Length > 0 && Game.script)
		{
			var st = Game.script.stats;
			Console.WriteLine("pickups: " + string.Join(", ", pickups));
			Console.WriteLine("stats: pigeons " + st.pigeons + " golden " + st.goldenpigeons + " powerups " + st.powerups + " oilcans " + st.oilcans);
		}
		if (EscapingPigeon.pigeon != null && EscapingPigeon.pigeon.Any(e => e && e.gameObject.activeSelf))
			Console.WriteLine("escaping pigeons: " + EscapingPigeon.pigeon.Count(e => e && e.gameObject.activeSelf));
		if (ParticleFX.script && ParticleFX.script.part != null)
		{
			// Particles in use, counted per type, e.g. "Explosion 2".
			var live = ParticleFX.script.part.Where(x => x.used).GroupBy(x => x.type).Select(g => g.Key + " " + g.Count()).ToArray();
			if (live.Length > 0) Console.WriteLine("particles: " + string.Join(", ", live));
		}
		// Only non-empty text on a visible renderer is printed.
		foreach (var f in UnityEngine.Object.FindObjectsOfType(typeof(exSpriteFont)).Cast<exSpriteFont>())
			if (f.text.Length > 0 && f.renderer.isVisible) Console.WriteLine("text " + f.name + ": " + f.text);
		var playing = UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Where(a => a.isPlaying).ToArray();
		if (playing.Length > 0) Console.WriteLine("playing: " + string.Join(", ", playing.Select(a => a.clip.name + " volume " + F(a.volume))));
		if (AudioSource.started.Count > 0) Console.WriteLine("sounds: " + string.Join(", ", AudioSource.started));
		// Cleared after printing, so the next Show lists only sounds started since this one.
		AudioSource.started.Clear();
		if (PlayerPrefs.changed.Count > 0) Console.WriteLine("saved: " + string.Join(", ", PlayerPrefs.changed));
		// Cleared likewise, so each Show reports only the prefs changed since the previous one.
		PlayerPrefs.changed.Clear();
	}
}
