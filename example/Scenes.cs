using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds what each scene file would hold: the named objects the game finds, its components with
/// their inspector values, and blank placeholder art and sounds.
/// </summary>
public static class Scenes
{
	public static void RegisterAll()
	{
		Host.Register("Splash", Splash);
		Host.Register("Menu", Menu);
		Host.Register("Level_01", Level);
	}

	static GameObject Make(string name, float x = 0, float y = 0, float z = 0, Transform parent = null)
	{
		var g = new GameObject(name);
		g.transform.position = new Vector3(x, y, z);
		if (parent != null) g.transform.parent = parent;
		return g;
	}

	static SoundData Clip(string name, float seconds)
	{
		return new SoundData { clip = new AudioClip(name, seconds) };
	}

	static Sound Sounds(GameObject g, params string[] names)
	{
		var s = g.AddComponent<Sound>();
		s.sd = new List<SoundData>();
		foreach (var n in names) s.sd.Add(Clip(n, 0.5f));
		s.numSounds = names.Length;
		return s;
	}

	static exSprite Sprite(GameObject g, float width = 1, float height = 1)
	{
		g.AddComponent<MeshRenderer>();
		var s = g.AddComponent<exSprite>();
		s.textureSize = new Vector2(width, height);
		return s;
	}

	static exSpriteFont Font(GameObject g, string text = "")
	{
		g.AddComponent<MeshRenderer>();
		var f = g.AddComponent<exSpriteFont>();
		f.text = text;
		f.scale = new Vector2(0.02f, 0.02f);
		return f;
	}

	static BoxCollider Box(GameObject g, float w, float h)
	{
		var b = g.AddComponent<BoxCollider>();
		b.size = new Vector3(w, h, 1);
		return b;
	}

	/// <summary>Something to touch: a sprite with a box of the same size on the UI layer.</summary>
	static GameObject Touchable(string name, float x, float y, float w, float h, Transform parent = null)
	{
		var g = Make(name, x, y, 0, parent);
		g.layer = Layer.UI;
		Sprite(g, w, h);
		Box(g, w, h);
		return g;
	}

	/// <summary>
	/// What every scene of the game holds: the Game object (Engine first, so every script moves by
	/// this frame's time, then input), the camera rig and the sound manager.
	/// </summary>
	static Game Core(params string[] gameSounds)
	{
		var game = Make("Game");
		game.AddComponent<Engine>();
		game.AddComponent<InputManager>();
		var g = game.AddComponent<Game>();
		game.AddComponent<SoundManager>();
		game.AddComponent<Environment>();
		g.sound = Sounds(game, gameSounds);

		var gui = Make("GUI Camera", 0, 0, -10);
		var guiCam = gui.AddComponent<Camera>();
		guiCam.orthographic = true;
		guiCam.orthographicSize = 5.5f;

		var cam = Make("Main Camera", 0, 0, -10);
		var c = cam.AddComponent<Camera>();
		c.orthographic = true;
		c.orthographicSize = 5.5f;
		c.backgroundColor = Color.black;
		cam.AddComponent<Render>().guiCamObj = gui;
		var cull = Make("Camera Cull", 0, 0, 0, cam.transform);
		cull.layer = Layer.CULL;
		var cullBox = Box(cull, 24, 14);
		cullBox.isTrigger = true;
		cam.AddComponent<CameraManager>().uCollider = cullBox;
		return g;
	}

	/// <summary>The splash art, then the Menu after timeUntilEnd seconds.</summary>
	public static void Splash()
	{
		var cam = Make("Main Camera", 0, 0, -10).AddComponent<Camera>();
		cam.backgroundColor = Color.black;
		Sprite(Make("Splash"), 10, 6).gameObject.AddComponent<Splash>();
	}

	/// <summary>A level's scene; it holds only the parts every scene has until the levels are built.</summary>
	public static void Level()
	{
		var game = Core("Splash", "Wrench", "Hit", "Rocket", "Explosion", "Can", "Pigeon", "Oilcan");
		game.nextLevel = "Menu";
	}

	static MenuButton Button(string name, float x, float y, string command, string parameter = "", Transform target = null)
	{
		var g = Touchable(name, x, y, 2, 0.8f);
		Sounds(g, "Click");
		var b = g.AddComponent<MenuButton>();
		b.command = command;
		b.parameter = parameter;
		b.target = target;
		Font(Make(name + " Text", x, y, -0.01f, g.transform), name.Replace(" Button", ""));
		return b;
	}

	static void Column(params Component[] items)
	{
		for (int i = 0; i < items.Length; i++)
		{
			var up = items[(i + items.Length - 1) % items.Length].transform;
			var down = items[(i + 1) % items.Length].transform;
			if (items[i] is MenuButton b) { b.up = up; b.down = down; }
			if (items[i] is MenuSliderControllerForDigitalInput s) { s.up = up; s.down = down; }
		}
	}

	static MenuSlider Slider(string name, float x, float y, string link, out MenuSliderControllerForDigitalInput control)
	{
		Sprite(Make(name.Replace("Handle", "Track"), x, y, 0.1f), 4, 0.2f);
		var h = Touchable(name, x, y, 0.5f, 0.8f);
		var s = h.AddComponent<MenuSlider>();
		s.range = 2;
		s.gameDataLink = link;
		control = h.AddComponent<MenuSliderControllerForDigitalInput>();
		control.menuSlider = s;
		return s;
	}

	/// <summary>
	/// The main menu: the main panel at x 0, options at x 20 (the volume sliders, reset, the
	/// controls button with its New marker), controls at x 40 (the control preview and the layout
	/// editor) and level select at x 60, each with buttons that move the camera between them.
	/// </summary>
	public static void Menu()
	{
		Core("Splash", "Wrench", "Hit", "Rocket", "Explosion", "Can", "Pigeon", "Oilcan");

		var lingo = Make("Menu Lingo Source").AddComponent<LingoSource>();
		lingo.items = new[] {
			"Welcome back!", "Best score: ", "Pick a level.", "Who is fighting today?", "Sound and music.",
			"Move the controls where your thumbs are.", "Watch out for the mafia.", "", "", "", "", "", "", "", "", "",
			"Thumbstick: the stick follows your thumb.", "D-pad: press the arrows.", "D-pad with swipe jumps.", "" };

		// Templates LingoSay copies for each speech bubble.
		var box = Make("SayBox", 0, -50);
		box.AddComponent<MeshRenderer>();
		box.AddComponent<exSpriteBorder>();
		Font(Make("Language Text", 0, -50));
		Sprite(Make("Tick", 0, -50), 0.5f, 0.5f);

		var start = Make("Start Position", 0, 0);
		var options = Make("Options Panel", 20, 0).transform;
		var controls = Make("Controls Panel", 40, 0).transform;
		var levels = Make("Level Select Panel", 60, 0).transform;

		var menuObj = Make("Menu");
		Sounds(menuObj, "Ping");
		var menu = menuObj.AddComponent<Menu>();
		menu.initialPosition = start.transform;

		// Main panel
		var play = Button("Play Button", 0, 2, "", "", levels);
		var joe = Button("Joe Button", -3, 1, "select character", "Joe");
		var jim = Button("Jim Button", 0, 1, "select character", "Jim");
		var both = Button("Both Button", 3, 1, "select character", "Both");
		var optionsButton = Button("Options Button", 0, 0, "", "", options);
		var ping = Button("Ping Button", 0, -1, "ping");
		var social = Button("Game Center Button", 0, -2, "gamecenter");
		var quit = Button("Quit Button", 0, -3, "quit");
		Column(play, jim, optionsButton, ping, social, quit);
		jim.left = joe.transform; jim.right = both.transform; joe.right = jim.transform; both.left = jim.transform;
		joe.up = both.up = play.transform; joe.down = both.down = optionsButton.transform;
		menu.initialHighlightButton = play.transform;
		var guide = Make("Guide", -6, -3);
		Sprite(guide, 1, 2);
		var say = guide.AddComponent<LingoSay>();
		say.lingoSource = lingo;
		var talk = new AnimationClip("Guide Talk", 8, WrapMode.Loop);
		talk.events.Add((1f, "ApeLingoSay", (object)0));
		talk.events.Add((5f, "ApeLingoSay", (object)(-1)));
		guide.AddComponent<Animation>().clip = talk;

		// Options panel
		MenuSliderControllerForDigitalInput sfxControl, musicControl;
		Slider("SFX Handle", 20, 2, GameData.SFXVOLUME, out sfxControl);
		Slider("Music Handle", 20, 1, GameData.MUSICVOLUME, out musicControl);
		var controlsButton = Button("Controls Button", 20, 0, "controls", "", controls);
		var reset = Button("Reset Button", 20, -1, "reset");
		var back = Button("Back Button", 20, -3, "", "", start.transform);
		Column(sfxControl, musicControl, controlsButton, reset, back);
		optionsButton.destinationFirstHighlight = sfxControl.transform;
		back.destinationFirstHighlight = play.transform;
		var marker = Make("New", 21.5f, 0.3f, -0.02f);
		var star = Make("New Star", 21.5f, 0.3f, -0.02f, marker.transform);
		Sprite(star, 0.4f, 0.4f);
		marker.AddComponent<New>().starObj = star;
		Sprite(Make("Options Box (do not rename)", 24, 0, 0.1f), 3, 4);

		// Controls panel: the preview of the on-screen controls and the layout editor
		var info = Make("Preview Info", 40, 3.5f);
		Font(info);
		info.AddComponent<LingoText>().lingoSource = "Menu Lingo Source";
		var dpad = Make("Preview Dpad", 36, 2);
		var preview = dpad.AddComponent<MenuDpad>();
		preview.dpadObject = dpad;
		Sprite(dpad, 3, 3);
		preview.nippleBaseObject = Make("Preview Stick Base", 36, 2);
		Sprite(preview.nippleBaseObject, 3, 3);
		preview.nippleObject = Make("Preview Stick", 36, 2);
		Sprite(preview.nippleObject, 1.5f, 1.5f);
		preview.aObject = Make("Preview A", 44, 2);
		Sprite(preview.aObject, 1.5f, 1.5f);
		preview.bObject = Make("Preview B", 42, 2);
		Sprite(preview.bObject, 1.5f, 1.5f);
		preview.infoTextObject = info;
		var editor = Make("Layout Editor", 40, 0).transform;
		foreach (var (name, link, side) in new[] { ("Drag Dpad", "dpad", -1), ("Drag A", "buttona", 1), ("Drag B", "buttonb", 1) })
		{
			var d = Touchable(name, 40, 0, 1.5f, 1.5f, editor);
			var drag = d.AddComponent<MenuDpadDrag>();
			drag.gameDataLink = link;
			drag.constrainSide = side;
		}
		var updateDpad = Button("Update Dpad Button", 40, -3, "updatedpad");
		var controlsBack = Button("Controls Back Button", 43, -3, "", "", options);
		Column(updateDpad, controlsBack);
		controlsButton.destinationFirstHighlight = updateDpad.transform;
		controlsBack.destinationFirstHighlight = sfxControl.transform;

		// Level select panel: a selector moved by left and right or by the bumpers, the levels'
		// locks and best score, and the in-game buttons
		var selector = Touchable("Level Selector", 60, 1, 4, 2);
		selector.AddComponent<SwipeLevels>();
		var selectorControl = selector.AddComponent<MenuSliderControllerForDigitalInput>();
		selectorControl.levelSelectTarget = selector;
		foreach (var (name, id, x) in new[] { ("Previous Bumper", 0, 57f), ("Next Bumper", 1, 63f) })
		{
			var g = Touchable(name, x, 1, 1, 1);
			var bumper = g.AddComponent<Bumper>();
			bumper.id = id;
			bumper.target = selector;
		}
		var load = Button("Load Button", 60, -1, "load", "Level_01");
		var levelsBack = Button("Levels Back Button", 60, -3, "", "", start.transform);
		Column(selectorControl, load, levelsBack);
		play.destinationFirstHighlight = selectorControl.transform;
		levelsBack.destinationFirstHighlight = play.transform;
		foreach (var (name, link, op, n) in new[] { ("Level_02 Lock", "Level_02", GameDataVisibleOperand.LessThan, 1),
			("Level_02 Open", "Level_02", GameDataVisibleOperand.Equals, 1), ("Level_01 Star", "Level_01 score", GameDataVisibleOperand.GreaterThan, 0) })
		{
			var g = Make(name, 62, 0);
			Font(g, name);
			var show = g.AddComponent<GameDataShow>();
			show.gameDataLink = link;
			show.showIf = op;
			show.number = n;
		}
		var best = Make("Best Score Text", 60, 3);
		Font(best);
		var text = best.AddComponent<GameDataText>();
		text.lingoSource = "Menu Lingo Source";
		text.combinedText = "1,Level_01 score";
		foreach (var (name, command, x) in new[] { ("Pause Button", "pause", 56f), ("Play On Button", "play", 58f), ("Retry Button", "retry", 60f),
			("Menu Button", "menu", 62f), ("Continue Button", "continue", 64f), ("Help Button", "help", 66f), ("Back Help Button", "backhelp", 68f), ("Skip Button", "skip", 70f) })
		{
			var g = Touchable(name, x, -4.5f, 1.5f, 0.6f);
			Sounds(g, "Click");
			g.AddComponent<GameButton>().command = command;
		}

		var music = Make("Default Music");
		var zone = music.AddComponent<Zone>();
		zone.zone = zoneType.music;
		zone.music = new AudioClip("Menu Theme", 90);
		zone.musicLoop = true;
		Box(music, 1, 1);
	}
}
