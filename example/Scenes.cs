using System.Collections.Generic;
using System.Linq;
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
		Host.Register("Level_01", Level01);
		Host.Register("Level_02", Level02);
		Host.Register("Level_03", Level03);
		Host.Register("Level_04", Level04);
		Host.Register("Level_05", Level05);
		Host.Register("Level_06", Level06);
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

	static exSpriteAnimation Clips(GameObject g, params exSpriteAnimClip[] clips)
	{
		var a = g.AddComponent<exSpriteAnimation>();
		a.animations.AddRange(clips);
		return a;
	}

	static exSpriteAnimClip Frames(string name, int frames, WrapMode mode = WrapMode.Loop)
	{
		return new exSpriteAnimClip(name, frames, 20, mode);
	}

	static Zone Area(string name, zoneType type, float x, float y, float w, float h)
	{
		var g = Make(name, x, y);
		Box(g, w, h);
		var z = g.AddComponent<Zone>();
		z.zone = type;
		return z;
	}

	/// <summary>A platform as its zone sets it up: a box on the platform layers, its top at top.</summary>
	static Zone Platform(string name, float left, float right, float top, float bottom, bool pass = false)
	{
		var z = Area(name, pass ? zoneType.passPlatform : zoneType.solidPlatform, (left + right) / 2, (top + bottom) / 2, right - left, top - bottom);
		z.gameObject.layer = pass ? Layer.PLATFORMPASS : Layer.PLATFORM;
		return z;
	}

	/// <summary>
	/// Joe or Jim: the sprite with the clips Player plays (the run clip's frames call Footstep),
	/// the footstep sound, a shadow of the sprite's mesh, the Flail that moves them and Player; a
	/// legacy Animation holds the cut-scene clips that drive the player through its events.
	/// </summary>
	static Player Hero(string name, float x, AnimationClip cutScene)
	{
		var g = Make(name, x, 0);
		var sprite = Sprite(g, 20, 40);
		sprite.scale = new Vector2(0.04f, 0.04f);
		sprite.anchor = exPlane.Anchor.BotCenter;
		g.AddComponent<MeshFilter>().mesh = new Mesh();
		g.renderer.sharedMaterial = new Material();
		Sounds(g, "Footstep");
		var run = Frames(name + "_Run", 8);
		run.events.Add((2, "Footstep", null));
		run.events.Add((6, "Footstep", null));
		Clips(g, Frames(name + "_Idle", 8), run, Frames(name + "_Skid", 4, WrapMode.ClampForever), Frames(name + "_Jump", 6, WrapMode.ClampForever),
			Frames(name + "_Stomp", 6, WrapMode.ClampForever), Frames(name + "_Swim", 8), Frames(name + "_Ladder", 8), Frames(name + "_Got_Hurt", 10, WrapMode.Once),
			Frames(name + "_Death", 12, WrapMode.ClampForever), Frames(name + "_Wave", 10, WrapMode.Once));
		g.AddComponent<ShadowClass>().type = ShadowType.Manual;
		g.AddComponent<Flail>();
		var cut = g.AddComponent<Animation>();
		cut.playAutomatically = false;
		cut.clip = cutScene;
		var clock = Make(name + " Clock", x, 2);
		Sprite(clock, 30, 30).scale = new Vector2(0.02f, 0.02f);
		// Nine frames a second long: played at 9 / length, it runs for the power-up's length.
		Clips(clock, new exSpriteAnimClip("PowerupClock", 9, 1, WrapMode.ClampForever));
		return g.AddComponent<Player>();
	}

	/// <summary>
	/// What every level holds besides its layout: the game with its sounds, the particle pool and
	/// the pigeon that ParticleFX and EscapingPigeon clone, the speech bubble templates, and Joe
	/// and Jim at the start.
	/// </summary>
	static Game LevelCommon(string nextLevel, AnimationClip joeCutScene = null, AnimationClip jimCutScene = null)
	{
		var game = Core("Splash", "Wrench", "Hit", "Rocket", "Explosion", "Can", "Pigeon", "Oilcan");
		game.nextLevel = nextLevel;
		game.gameObject.AddComponent<ParticleFX>();
		game.powerupLingo = Make("Powerup Lingo Source").AddComponent<LingoSource>();
		game.powerupLingo.items = new[] { "Power-up over", "Extra life!", "Wrenches!", "Invulnerable!", "Slow motion!", "", "Bombs!", "", "", "",
			"", "", "", "", "", "", "", "", "", "" };
		// The GUI camera looks at the in-game buttons, away from the level.
		GameObject.Find("GUI Camera").transform.position = new Vector3(0, 1000, -10);
		GameButtons(-7, 995.5f);

		var pool = Make("Particle Pool", 0, -100);
		Sprite(pool, 50, 50);
		Clips(pool, Frames("Splash", 8, WrapMode.Once), Frames("Bubble", 4), Frames("Bullet", 2), Frames("Trail 1", 6), Frames("Trail 2", 6),
			Frames("Trail 3", 6), Frames("Trail 4", 6), Frames("Explosion", 12, WrapMode.Once), Frames("Rocket", 4), Frames("Bomb", 4),
			Frames("HeroDustParticle", 8, WrapMode.Once), Frames("StompPuff", 6, WrapMode.Once), Frames("Wrench", 4), Frames("Stars", 8),
			Frames("Rain_01", 6, WrapMode.Once), Frames("Rain_02", 6, WrapMode.Once), Frames("Rain_03", 6, WrapMode.Once), Frames("Quake", 6),
			Frames("TeargasCan", 4), Frames("Vertical Smoke", 8), Frames("Shiv", 4));
		pool.AddComponent<Flail>();

		var pigeon = Make("Escaping Pigeon", 0, -100);
		Sprite(pigeon, 40, 40);
		Clips(pigeon, Frames("A_Pigeon_Fly", 6), Frames("A_Pigeon_Poof", 8, WrapMode.Once));
		pigeon.AddComponent<EscapingPigeon>();

		var box = Make("SayBox", 0, -50);
		box.AddComponent<MeshRenderer>();
		box.AddComponent<exSpriteBorder>();
		Font(Make("Language Text", 0, -50));
		Sprite(Make("Tick", 0, -50), 0.5f, 0.5f);

		Hero("Joe", 0, joeCutScene);
		Hero("Jim", 1, jimCutScene);
		return game;
	}

	/// <summary>
	/// Level_01, left to right: a say zone, a cut-scene that drives Joe, a pass-through platform, a
	/// step under a beam, a ladder to a ledge, a water pool with an urchin, an animate zone with a windmill, wind, a light, rain,
	/// a checkpoint with the level music, a pit crossed on a moving platform, pigeons, spikes, a
	/// camera zone and the goal.
	/// </summary>
	public static void Level01()
	{
		LevelCommon("Level_02", CutScene("Joe"), CutScene("Jim"));
		var lingo = Make("Level Lingo Source").AddComponent<LingoSource>();
		lingo.items = new[] { "Let's go!", "Mind the gap.", "Pigeons!", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

		Platform("Wall Left", -4, -3, 10, 0);
		Platform("Ground A", -4, 30, 0, -6);
		var say = Area("Say Zone", zoneType.say, 4.5f, 1, 3, 2);
		say.gameObject.AddComponent<LingoSay>();
		say.lingoSource = "Level Lingo Source";
		say.sayTextNumber = 0;
		say.sayTextNumber2 = 2;
		var cutZone = Area("Cut Scene Zone", zoneType.animate, 7.5f, 1, 1, 2);
		cutZone.reactOnce = true;
		cutZone.animObj = new[] { GameObject.Find("Joe"), GameObject.Find("Jim") };
		cutZone.clipText = new[] { "Joe Cut Scene", "Jim Cut Scene" };
		Platform("Ledge Low", 12, 16, 2, 1.7f, true);
		Platform("Step", 18, 20, 1, 0);
		Platform("Beam", 18, 20, 3.5f, 3.2f);
		Area("Ladder", zoneType.climb, 23.5f, 3, 1, 6);
		Platform("Ledge High", 23.5f, 28, 5, 4.7f, true);

		Platform("Pool Floor", 30, 36, -2.4f, -6);
		var water = Area("Pool", zoneType.water, 33, -1.35f, 6, 2.1f);
		water.splashColour = new Color(0.4f, 0.6f, 0.9f, 0.8f);
		Area("Urchin", zoneType.hurt, 33, -2.2f, 0.6f, 0.4f);
		Platform("Ground B", 36, 60, 0, -6);

		var mill = Make("Windmill", 41, 3);
		Sprite(mill, 2, 2);
		var turn = new AnimationClip("Windmill Turn", 2, WrapMode.Loop);
		var millAnim = mill.AddComponent<Animation>();
		millAnim.clip = turn;
		millAnim.playAutomatically = false;
		var animate = Area("Windmill Zone", zoneType.animate, 41, 1, 2, 2);
		animate.animObj = new[] { mill };
		animate.clipText = new[] { "Windmill Turn" };
		animate.tweenInSpeed = 0.25f;
		animate.exitBehaviour = zoneExitType.pauseAnim;
		animate.tweenOutSpeed = 0.25f;
		Area("Wind", zoneType.force, 46, 1, 4, 2).pushForce = new Vector2(-3, 0);
		var light = Area("Red Light", zoneType.light, 50.5f, 1, 3, 2);
		light.zoneLight = LightClassType.Ambient;
		light.lightColour = new Color(0.9f, 0.4f, 0.4f, 0.5f);
		Area("Rain", zoneType.environment, 53.5f, 1, 3, 2).environment = EnvironmentType.Rain;
		var restart = Area("Checkpoint", zoneType.restart, 56, 1, 1, 2);
		restart.restartPosition = new Vector2(0, -1);
		Sounds(restart.gameObject, "Checkpoint");
		Sprite(restart.gameObject, 20, 60).scale = new Vector2(0.02f, 0.02f);
		var flag = Clips(restart.gameObject, Frames("Flag_Wave", 8));
		flag.defaultAnimation = flag.animations[0];
		var music = Area("Level Music", zoneType.music, 58, 1, 1, 2);
		music.music = new AudioClip("Level Theme", 120);
		music.musicLoop = true;

		Area("Pit", zoneType.death, 65, -4, 10, 4);
		Platform("Pit Floor", 60, 70, -5, -6);
		var lift = Platform("Lift", 61, 63, 0, -0.3f);
		lift.optimiseForMovement = true;
		var slide = new AnimationClip("Lift Slide", 8, WrapMode.Loop) { position = t => new Vector3(61 + 8 * Mathf.Clamp01((t < 4 ? t - 0.5f : 7.5f - t) / 3), -0.15f, 0) };
		var liftAnim = lift.gameObject.AddComponent<Animation>();
		liftAnim.clip = slide;
		Platform("Ground C", 70, 112, 0, -6);
		Pigeon("Pigeon", 72);
		Pigeon("Golden Pigeon", 73.5f).bonus = true;
		Area("Spikes", zoneType.hurt, 78, 0.25f, 1, 0.5f);
		var view = Area("Camera Zone", zoneType.camera, 90, 3, 16, 10);
		view.zoom = 4;
		var goal = Area("Goal", zoneType.goal, 106, 1, 1, 2);
		Sounds(goal.gameObject, "Goal");
		Platform("Wall Right", 111, 112, 10, 0);
	}

	static Powerup Pickup(string name, powerupType type, float x, float y, float duration = 8)
	{
		var g = Make(name, x, y);
		g.layer = Layer.PICKUP;
		Sprite(g, 20, 20).scale = new Vector2(0.04f, 0.04f);
		Box(g, 0.8f, 0.8f);
		Sounds(g, "Powerup");
		var p = g.AddComponent<Powerup>();
		p.powerup = type;
		p.duration = duration;
		return p;
	}

	/// <summary>An object drawn with a quad mesh of its own and a material, as the effects need.</summary>
	static GameObject Quad(string name, float x, float y)
	{
		var g = Make(name, x, y);
		g.AddComponent<MeshFilter>().mesh = Utility.CreateQuadMesh();
		g.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		return g;
	}

	/// <summary>
	/// Level_02, left to right: oil cans, an extra life, the wrenches with crates and pigeons to
	/// throw at, the bombs, a shield before spikes, a slow-motion hourglass that regrows, and the
	/// scenery effects: a ghost with a trail, a rippling pond, a humming generator, a conveyor, a
	/// tinted sign, a fan, the GUI's screen-relative panels, and the goal.
	/// </summary>
	public static void Level02()
	{
		LevelCommon("Level_03");
		Platform("Wall Left", -4, -3, 10, 0);
		Platform("Ground", -4, 90, 0, -6);
		for (int i = 0; i < 3; i++)
		{
			var can = Make("Oil Can " + (i + 1), 3 + i, 0.5f);
			Sprite(can, 20, 30).scale = new Vector2(0.02f, 0.02f);
			Box(can, 0.5f, 0.6f);
			can.AddComponent<Oilcan>();
		}
		Pickup("Extra Life", powerupType.life, 8, 0.5f);
		Pickup("Wrench Box", powerupType.shoot, 12, 0.5f);
		Platform("Crate", 18, 19, 1, 0);
		Pigeon("Pigeon", 22);
		Pigeon("Pigeon", 23.5f);
		Pickup("Bomb Box", powerupType.bomb, 28, 0.5f);
		Platform("Crate Stack", 34, 35, 2, 0);
		Pickup("Shield", powerupType.invunerable, 40, 0.5f, 6);
		Area("Spikes", zoneType.hurt, 44, 0.25f, 2, 0.5f);
		var hourglass = Pickup("Hourglass", powerupType.slow, 50, 0.5f);
		hourglass.respawn = true;
		hourglass.respawnTime = 3;
		hourglass.score = 50;

		var ghost = Quad("Ghost", 56, 1.5f);
		var trail = ghost.AddComponent<TrailClass>();
		trail.type = TrailType.Static;
		trail.stickyFrames = true;
		trail.amount = 3;
		trail.updateDistance = 0.5f;
		var drift = new AnimationClip("Ghost Drift", 4, WrapMode.Loop) { position = t => new Vector3(56 + 2 * (float)System.Math.Sin(t * System.Math.PI / 2), 1.5f, 0) };
		ghost.AddComponent<Animation>().clip = drift;
		Quad("Pond", 60, -0.1f).AddComponent<Ripple>();
		var generator = Make("Generator", 64, 1);
		var rumble = generator.AddComponent<Rumble>();
		rumble.shake = new Vector3(0.2f, 0.5f, 0);
		rumble.roll = 1;
		Quad("Conveyor", 68, 0.1f).AddComponent<UVScroller>().speed = new Vector2(0.5f, 0);
		Quad("Sign", 72, 2).AddComponent<VertexColourAdjust>().colour = new Color(0.8f, 0.6f, 0.2f, 0.5f);
		var fan = Make("Fan", 76, 3);
		Sprite(fan, 40, 40).scale = new Vector2(0.04f, 0.04f);
		fan.AddComponent<SimpleTransform>().speed = 90;
		var scenery = Make("Scenery Animations");
		scenery.AddComponent<ResetAnims>();
		var gui = GameObject.Find("GUI Camera").transform;
		var score = Make("Score Panel", 0, 0, 0, gui);
		Sprite(score, 4, 1);
		score.AddComponent<PercentagePosition>().position = new Vector3(-0.4f, 0.45f, 1);
		var help = Make("Help Backdrop", 0, 1000, 2, gui);
		Sprite(help, 16, 9);
		var fill = help.AddComponent<PercentageScale>();
		fill.behaviour = PercentageBehaviour.ScreenAspect;
		fill.scale = new Vector2(1, 1);
		var goal = Area("Goal", zoneType.goal, 86, 1, 1, 2);
		Sounds(goal.gameObject, "Goal");
		Platform("Wall Right", 89, 90, 10, 0);
	}

	/// <summary>A clip with events at frames: (frame, method) pairs.</summary>
	static exSpriteAnimClip Frames(string name, int frames, WrapMode mode, params (int, string)[] events)
	{
		var clip = Frames(name, frames, mode);
		foreach (var (frame, method) in events) clip.events.Add((frame, method, null));
		return clip;
	}

	/// <summary>A clip with events that pass a value: (frame, method, value).</summary>
	static exSpriteAnimClip Frames(string name, int frames, WrapMode mode, params (int, string, object)[] events)
	{
		var clip = Frames(name, frames, mode);
		clip.events.AddRange(events);
		return clip;
	}

	/// <summary>
	/// An enemy: its sprite and box (w wide, h high, standing on its feet), its clips, its sounds,
	/// a shadow, a speech bubble speaking the enemies' lines, and the script.
	/// </summary>
	static T Enemy<T>(string name, float x, float y, float w, float h, string[] sounds, params exSpriteAnimClip[] clips) where T : BaseAI
	{
		var g = Make(name, x, y);
		Sprite(g, w * 50, h * 50).scale = new Vector2(0.02f, 0.02f);
		Box(g, w, h).center = new Vector3(0, h / 2, 0);
		g.AddComponent<MeshFilter>().mesh = new Mesh();
		g.renderer.sharedMaterial = new Material();
		Clips(g, clips);
		Sounds(g, sounds);
		g.AddComponent<ShadowClass>().type = ShadowType.Manual;
		g.AddComponent<LingoSay>();
		var e = g.AddComponent<T>();
		e.lingoSource = "Enemy Lingo Source";
		return e;
	}

	/// <summary>The lines the enemies speak: idle 0-2, combat 3-8, hurt 9-11, dead 12-14, shouts 15-16.</summary>
	static void EnemyLines()
	{
		Make("Enemy Lingo Source").AddComponent<LingoSource>().items = new[] { "Nice day.", "Hmm.", "Quiet round here.", "Get 'em!", "Hey you!",
			"Stop right there!", "Come here!", "You again!", "Take that!", "Ow!", "Ouch!", "Hey!", "Argh...", "Not fair...", "Ugh...", "Smash!", "Crush!", "", "", "" };
	}

	static BikerHeavy BikerHeavy(float x)
	{
		return Enemy<BikerHeavy>("Biker Heavy", x, 0, 2, 2.2f, new[] { "Biker Hit", "Stomp" },
			Frames("Biker Heavy Idle", 8), Frames("Biker Heavy Walk", 8, WrapMode.Loop, (2, "Vibrate"), (6, "Vibrate")),
			Frames("Biker Heavy Hurt", 6, WrapMode.Once), Frames("Biker Heavy Attack", 16, WrapMode.Once, (10, "Earthquake")),
			Frames("Biker Heavy Death", 10, WrapMode.ClampForever));
	}

	static BikerMedium BikerMedium(float x)
	{
		return Enemy<BikerMedium>("Biker Medium", x, 0, 1.1f, 1.84f, new[] { "Biker Hit", "Swing", "Punch" },
			Frames("Biker Medium Idle 1", 20, WrapMode.Once), Frames("Biker Medium Idle 2", 20, WrapMode.Once), Frames("Biker Medium Run", 8),
			Frames("Biker Medium Attack", 10, WrapMode.Once), Frames("Biker Medium Hurt", 6, WrapMode.Once), Frames("Biker Medium Death", 10, WrapMode.ClampForever));
	}

	static BikerMini BikerMini(float x)
	{
		return Enemy<BikerMini>("Biker Mini", x, 0, 1.2f, 1, new[] { "Biker Hit" },
			Frames("Biker Mini Idle", 20, WrapMode.Once, (12, "Alert")), Frames("Biker Mini Run", 8), Frames("Biker Mini Shoot", 10, WrapMode.Once, (5, "Shoot")),
			Frames("Biker Mini Hurt", 6, WrapMode.Once), Frames("Biker Mini Death", 10, WrapMode.ClampForever));
	}

	static CopHeavy CopHeavy(float x)
	{
		return Enemy<CopHeavy>("Cop Heavy", x, 0, 1.6f, 2, new[] { "Cop Hit", "Effort", "Shout", "Baton" },
			Frames("A_HeavyCop_Idle1", 20, WrapMode.Once, (10, "Alert"), (16, "DefendAir")), Frames("A_HeavyCop_Idle2", 20, WrapMode.Once, (10, "Alert")),
			Frames("A_HeavyCop_Walk", 8), Frames("A_HeavyCop_Attack1", 16, WrapMode.Once), Frames("A_HeavyCop_Attack2", 12, WrapMode.Once),
			Frames("A_HeavyCop_DefendAir", 8, WrapMode.Once), Frames("A_HeavyCop_DefendGround", 8, WrapMode.Once), Frames("A_HeavyCop_Hurt", 6, WrapMode.Once),
			Frames("A_HeavyCop_Death", 10, WrapMode.ClampForever));
	}

	static CopMini CopMini(string name, float x)
	{
		return Enemy<CopMini>(name, x, 0, 1, 1.6f, new[] { "Cop Hit" },
			Frames("A_Cop_Idle", 20, WrapMode.Once, (12, "Alert")), Frames("A_Cop_Run", 8), Frames("A_Cop_Shoot", 10, WrapMode.Once, (5, "Shoot")),
			Frames("A_Cop_Hurt", 6, WrapMode.Once), Frames("A_Cop_Death", 10, WrapMode.ClampForever));
	}

	static CopTeargas CopTeargas(float x)
	{
		return Enemy<CopTeargas>("Cop Teargas", x, 0, 0.6f, 1.8f, new[] { "Can Throw", "Thud" },
			Frames("A_Cop_Teargas_Idle", 8), Frames("A_Cop_Teargas_Hurt", 6, WrapMode.Once), Frames("A_Cop_Teargas_Shoot", 12, WrapMode.Once, (8, "Shoot")),
			Frames("A_Cop_Teargas_Death", 10, WrapMode.ClampForever));
	}

	static Dog Dog(float x)
	{
		return Enemy<Dog>("Dog", x, 0, 1.2f, 1, new[] { "Dog Hit", "Bite" },
			Frames("A_Dog_Idle", 8), Frames("A_Dog_Walk", 8), Frames("A_Dog_Run", 6), Frames("A_Dog_Attack", 8, WrapMode.Once),
			Frames("A_Dog_Stomped", 8, WrapMode.ClampForever));
	}

	static MediumNinja MediumNinja(float x)
	{
		return Enemy<MediumNinja>("Medium Ninja", x, 0, 1.25f, 1.6f, new[] { "Ninja Hit", "EnemyAttack" },
			Frames("Medium ninja idle", 8), Frames("Medium ninja run", 8), Frames("Medium ninja attack 1", 10, WrapMode.Once),
			Frames("Medium ninja attack 2", 12, WrapMode.Once), Frames("Medium ninja hurt", 6, WrapMode.Once), Frames("Medium ninja death", 10, WrapMode.ClampForever));
	}

	/// <summary>A star-throwing ninja with its star, a child it throws.</summary>
	static SmallNinja SmallNinja(float x)
	{
		var ninja = Enemy<SmallNinja>("Small Ninja", x, 0, 1.25f, 1.4f, new[] { "Ninja Hit" },
			Frames("Small ninja idle", 8), Frames("Small ninja attack", 14, WrapMode.Once, (6, "ThrowStar")), Frames("Small ninja death", 10, WrapMode.ClampForever));
		var star = Make("Shuriken", x, 1, 0, ninja.transform);
		Sprite(star, 20, 20).scale = new Vector2(0.02f, 0.02f);
		Box(star, 0.4f, 0.4f).isTrigger = true;
		ninja.star = star.AddComponent<SmallNinjaStar>();
		return ninja;
	}

	/// <summary>
	/// Level_03, left to right: the wrenches, a dog, a knife-throwing mini biker, a shooting mini
	/// cop, a charging biker, a tear-gas cop, a heavy cop below a ledge, the bombs and a heavy biker,
	/// then a dog with a mini biker together, a mini cop that respawns, and the goal.
	/// </summary>
	public static void Level03()
	{
		LevelCommon("Level_04");
		EnemyLines();
		Platform("Wall Left", -4, -3, 10, 0);
		Platform("Ground", -4, 205, 0, -6);
		Pickup("Wrench Box", powerupType.shoot, 5, 0.5f, 60);
		var dog = Dog(14);
		dog.patrolRange = 3;
		dog.leash = true;
		BikerMini(34).aggroRangeX = 6;
		CopMini("Cop Mini", 54).aggroRangeX = 6;
		BikerMedium(74);
		CopTeargas(94).aggroRangeX = 7;
		Platform("Ledge", 110, 116, 2.5f, 2.2f, true);
		CopHeavy(114).aggroRangeY = 3;
		Pickup("Bomb Box", powerupType.bomb, 122, 0.5f, 30);
		BikerHeavy(134).aggroRangeX = 6;
		Dog(156);
		BikerMini(160);
		CopMini("Cop Mini Respawning", 180).respawn = true;
		var goal = Area("Goal", zoneType.goal, 200, 1, 1, 2);
		Sounds(goal.gameObject, "Goal");
		Platform("Wall Right", 204, 205, 10, 0);
	}

	/// <summary>
	/// Level_04, left to right: the wrenches, a cloaking hitman, a brawling mafioso, a small mafioso
	/// under a ledge, a sword ninja under a higher ledge, a star-throwing ninja, pigeons, a rat, a
	/// tommy-gunner, a helicopter with a bazooka, and the goal.
	/// </summary>
	public static void Level04()
	{
		LevelCommon("Level_05");
		EnemyLines();
		Platform("Wall Left", -4, -3, 10, 0);
		Platform("Ground", -4, 195, 0, -6);
		Pickup("Wrench Box", powerupType.shoot, 5, 0.5f, 60);
		Enemy<Hitman>("Hitman", 16, 0, 1, 1.8f, new[] { "Hitman Hit", "Thud", "Shot" },
			Frames("Hitman idle faded 1", 20, WrapMode.Once), Frames("Hitman idle faded 2", 20, WrapMode.Once),
			Frames("Hitman idle fade in", 20, WrapMode.Once, (18, "SetCloak", (object)false)), Frames("Hitman idle fade out", 20, WrapMode.Once, (2, "SetCloak", (object)true)),
			Frames("Hitman idle fade out fast", 10, WrapMode.Once, (1, "SetCloak", (object)true)), Frames("Hitman shoot", 12, WrapMode.Once, (6, "Shoot", null)),
			Frames("Hitman death", 12, WrapMode.ClampForever, (10, "Vibrate", null))).aggroRangeX = 8;
		Enemy<MafiaMedium>("Mafia Medium", 36, 0, 1.24f, 1.3f, new[] { "Mafia Hit", "Slam" },
			Frames("A_Mafia_Medium_Idle", 8), Frames("A_Mafia_Medium_Run", 8), Frames("A_Mafia_Medium_Hit_01", 10, WrapMode.Once),
			Frames("A_Mafia_Medium_Hit_02", 16, WrapMode.Once, (10, "Earthquake")), Frames("A_Mafia_Medium_Hit_03", 10, WrapMode.Once),
			Frames("A_Mafia_Medium_Daze", 10, WrapMode.Once), Frames("A_Mafia_Medium_Death", 10, WrapMode.ClampForever));
		Platform("Low Ledge", 54, 58, 2.5f, 2.2f, true);
		Enemy<MafiaSmall>("Mafia Small", 56, 0, 1, 1.4f, new[] { "Mafia Hit", "Mafia", "EnemyAttack" },
			Frames("A_MafiaSmall_Idle01", 20, WrapMode.Once), Frames("A_MafiaSmall_Idle02", 20, WrapMode.Once), Frames("A_MafiaSmall_Walk", 8),
			Frames("A_MafiaSmall_Run", 8), Frames("A_MafiaSmall_Skid", 6, WrapMode.Once), Frames("A_MafiaSmall_Hit", 10, WrapMode.Once),
			Frames("A_MafiaSmall_Uppercut", 14, WrapMode.Once), Frames("A_MafiaSmall_Daze", 10, WrapMode.Once), Frames("A_MafiaSmall_Death", 10, WrapMode.ClampForever)).aggroRangeY = 4;
		Platform("High Ledge", 73, 79, 3, 2.7f, true);
		MediumNinja(76).aggroRangeY = 5;
		SmallNinja(96).aggroRangeX = 8;
		Pigeon("Pigeon", 110);
		Pigeon("Pigeon", 111.5f);
		Pigeon("Golden Pigeon", 113).bonus = true;
		var rat = Enemy<Rat>("Rat", 126, 0, 1.2f, 1.1f, new[] { "Rat Hit" },
			Frames("A_SmallRat_Idle", 8), Frames("A_SmallRat_Run", 6), Frames("A_SmallRat_Spot", 10, WrapMode.Once), Frames("A_SmallRat_Stomp", 8, WrapMode.ClampForever));
		rat.leash = true;
		rat.patrolRange = 4;
		Enemy<Tommy>("Tommy", 146, 0, 1.2f, 1.8f, new[] { "Tommy Hit", "Tommy Gun" },
			Frames("Tommy idle", 8, WrapMode.Once), Frames("Tommy run", 8), Frames("Tommy shoot", 12, WrapMode.Once, (2, "Shoot"), (5, "Shoot"), (8, "Shoot")),
			Frames("Tommy hurt", 6, WrapMode.Once), Frames("Tommy death", 10, WrapMode.ClampForever)).aggroRangeX = 8;
		var chopper = Make("Chopper", 166, 6);
		Sprite(chopper, 150, 80).scale = new Vector2(0.02f, 0.02f);
		var bazooka = Make("Bazooka", 166, 5.5f, 0, chopper.transform);
		var tip = Make("Bazooka Tip", 167, 5.5f, 0, bazooka.transform);
		var heli = chopper.AddComponent<Chopper>();
		heli.bazooka = bazooka.transform;
		heli.bazookaTip = tip.transform;
		var goal = Area("Goal", zoneType.goal, 186, 1, 1, 2);
		Sounds(goal.gameObject, "Goal");
		Platform("Wall Right", 194, 195, 10, 0);
	}

	/// <summary>
	/// Level_05, the ninja boss: the wrenches, then Gary with his two ninja doubles at x 26, the fat
	/// ninja he turns into (kept between x 8 and 40) and four waves of ninjas held back for the
	/// fight; entering the zone at x 12 plays the controller's intro clip, whose event starts the
	/// fight.
	/// </summary>
	public static void Level05()
	{
		LevelCommon("Level_06");
		EnemyLines();
		Make("Boss Lingo Source").AddComponent<LingoSource>().items = new[] { "So, you made it this far.", "I am Gary, and this dojo is mine.",
			"You fought well. For amateurs.", "Now face the shadow of the fat ninja!", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
		Platform("Wall Left", -4, -3, 10, 0);
		Platform("Ground", -4, 45, 0, -6);
		Platform("Wall Right", 44, 45, 10, 0);
		Pickup("Wrench Box", powerupType.shoot, 5, 0.5f, 60).respawn = true;

		var gary = Make("Gary", 26, 0);
		Sprite(gary, 60, 100).scale = new Vector2(-0.02f, 0.02f);
		gary.AddComponent<MeshFilter>().mesh = new Mesh();
		gary.renderer.sharedMaterial = new Material();
		gary.AddComponent<ShadowClass>().type = ShadowType.Manual;
		var ninja = Enemy<FatNinja>("Fat Ninja", 26, 0, 2.2f, 2, new[] { "Fat Land", "Fat Jump", "Fat Roll" },
			Frames("Fat ninja idle", 8), Frames("Fat ninja jump", 10, WrapMode.Once), Frames("Fat ninja land", 10, WrapMode.Once, (2, "Vibrate")),
			Frames("Fat ninja roll", 60, WrapMode.Once, (6, "StartRolling")), Frames("Fat ninja prepare", 10, WrapMode.Once),
			Frames("Fat ninja block", 8, WrapMode.Once), Frames("Fat ninja death", 30, WrapMode.Once));
		// FatNinja draws at 0.04, as its death pose sets it.
		var look = ninja.GetComponent<exSprite>();
		look.textureSize *= 0.5f;
		look.scale = new Vector2(0.04f, 0.04f);
		ninja.bossLeftLimit = 8;
		ninja.bossRightLimit = 40;

		var fight = Make("Boss Fight", 26, 0);
		fight.AddComponent<LingoSay>();
		var intro = fight.AddComponent<Animation>();
		intro.playAutomatically = false;
		intro.clip = new AnimationClip("Boss Intro", 1, WrapMode.Once);
		intro.clip.events.Add((0.1f, "StartBoss", null));
		var boss = fight.AddComponent<BossFightController>();
		boss.boss = ninja;
		boss.garyObj = gary;
		boss.garyNinjaObj1 = GaryNinja("Gary Ninja 1", 25);
		boss.garyNinjaObj2 = GaryNinja("Gary Ninja 2", 27);
		boss.wave0 = new GameObject[0];
		boss.wave1 = new[] { MediumNinja(18).gameObject };
		boss.wave2 = new[] { SmallNinja(20).gameObject };
		boss.wave3 = new[] { MediumNinja(12).gameObject, SmallNinja(20).gameObject };
		boss.wave4 = new[] { MediumNinja(12).gameObject, MediumNinja(18).gameObject };
		boss.wave5 = new GameObject[0];
		var start = Area("Boss Zone", zoneType.animate, 12, 1, 1, 2);
		start.reactOnce = true;
		start.animObj = new[] { fight };
		start.clipText = new[] { "Boss Intro" };
	}

	/// <summary>
	/// Level_06, the robot boss on a tower's roof (its top at y 36): Joe and Jim at x -16 and -15,
	/// the wrenches, the robot asleep at x 0 behind the initial room limit (x 6), the room limit
	/// that closes the way back once it wakes (x -9), a pit from x 12 to 27.5 with a ladder out, and
	/// the seven waypoints it flies between.
	/// </summary>
	public static void Level06()
	{
		LevelCommon("Menu");
		Make("Dado Lingo Source").AddComponent<LingoSource>().items = new[] { "", "Intruders detected.", "Initiating combat protocol.",
			"You should not be here.", "", "", "Scanning...", "Target acquired.", "Resistance is futile.", "Recalculating...", "Critical failure.",
			"System... shutting... down.", "Error. Error. Error.", "", "", "", "", "", "", "" };
		foreach (var name in new[] { "Joe", "Jim" })
			GameObject.Find(name).transform.position += new Vector3(-16, 36, 0);
		Platform("Wall Left", -22, -21, 50, 36);
		Platform("Roof", -22, 12, 36, 20);
		Platform("Pit Floor", 12, 27.5f, 26, 20);
		Area("Ladder", zoneType.climb, 27.5f, 31.5f, 1, 11);
		Platform("Roof Right", 27.5f, 51, 36, 20);
		Platform("Wall Right", 49, 51, 50, 36);
		Platform("Room limit", -9.5f, -9, 50, 36);
		Platform("Initial room limit", 6, 6.5f, 50, 36);
		Pickup("Wrench Box", powerupType.shoot, -12, 36.5f, 60).respawn = true;
		foreach (var name in new[] { "Laser beam", "Laser trail", "Laser spark" })
			Sprite(Make(name, 0, 36), 10, 20).anchor = exPlane.Anchor.BotCenter;

		var dado = Enemy<DadoBot>("Dado", 0, 36, 3.6f, 4.8f, new[] { "Dado Clang", "Dado Step", "Dado Idle", "Dado Thrust", "Dado Charge", "Dado Whir", "Dado Slide" },
			Frames("Dado idle", 8), Frames("Dado walk", 16, WrapMode.Loop, (4, "Vibrate"), (12, "Vibrate")),
			Frames("Dado fly", 10, WrapMode.ClampForever, (6, "Thrusters")), Frames("Dado stop fly", 6, WrapMode.ClampForever, (2, "FALLC1")),
			Frames("Dado land", 10, WrapMode.Once), Frames("Dado punch up", 16, WrapMode.Once), Frames("Dado punch", 24, WrapMode.Once, (6, "SlidePunch")),
			Frames("Dado rocket", 30, WrapMode.Once, (2, "RC1", null), (10, "FireRocket", 0), (16, "FireRocket", 1), (22, "FireRocket", 2), (24, "RC2", null)),
			Frames("Dado laser", 80, WrapMode.Once, (2, "LC1", null), (4, "LC2", null), (6, "LC3", null), (8, "LC4", null), (10, "LC5", null), (12, "LC6", null),
				(14, "Laser", true), (40, "LC7", null), (60, "LC8", null), (76, "Laser", false)),
			Frames("Dado hurt", 10, WrapMode.Once), Frames("Dado rage", 40, WrapMode.Once), Frames("Dado death", 40, WrapMode.Once));
		dado.lingoSource = "Dado Lingo Source";
		dado.aggroRangeX = 60;
		dado.aggroRangeY = 60;
		dado.rocketTrans = Make("Rocket Launcher", 1.2f, 39.5f, 0, dado.transform).transform;
		dado.laserTrans = Make("Laser Eye", 0.8f, 42.5f, 0, dado.transform).transform;
		dado.thrustSpawn1 = Make("Thruster 1", -0.8f, 36.5f, 0, dado.transform).transform;
		dado.thrustSpawn2 = Make("Thruster 2", 0.8f, 36.5f, 0, dado.transform).transform;
		dado.thrusterClip = new AudioClip("Dado Thrusters", 2);
		dado.laserClip = new AudioClip("Dado Laser", 2);
		dado.waypoint = new[] { -5f, 2, 10, 15, 30, 38, 45 }.Select((x, i) => Make("Waypoint " + i, x, 36).transform).ToArray();
	}

	/// <summary>One of Gary's ninja doubles, a ninja's death played faded as he vanishes.</summary>
	static GameObject GaryNinja(string name, float x)
	{
		var g = Make(name, x, 0);
		Sprite(g, 60, 80).scale = new Vector2(0.02f, 0.02f);
		Clips(g, Frames("Medium ninja death", 10, WrapMode.ClampForever));
		return g;
	}

	/// <summary>
	/// A cut-scene clip that drives a player by its events: walk right, jump, stop, wave, step on
	/// to the ledge and hand control back.
	/// </summary>
	static AnimationClip CutScene(string player)
	{
		var clip = new AnimationClip(player + " Cut Scene", 3, WrapMode.Once);
		clip.events.AddRange(new (float, string, object)[] { (0.1f, "DPad", action.right), (0.6f, "DPad", action.jump),
			(0.8f, "DPad", action.stopjump), (1.2f, "DPad", action.stop), (1.3f, "PlayExAnim", player + "_Wave"), (2f, "StopExAnim", player + "_Wave"),
			(2.1f, "TeleportX", 14f), (2.2f, "StopAnimatingPlayer", null) });
		return clip;
	}

	/// <summary>A pigeon to collect: it sits where it is put and flies off when a player comes close.</summary>
	static Pigeon Pigeon(string name, float x)
	{
		var g = Make(name, x, 0);
		Sprite(g, 40, 40).scale = new Vector2(0.02f, 0.02f);
		Box(g, 0.8f, 0.8f).center = new Vector3(0, 0.4f, 0);
		Clips(g, Frames("A_Pigeon_Sit", 6), Frames("A_Pigeon_Walk", 6), Frames("A_Pigeon_Fly", 6), Frames("A_Pigeon_Poof", 8, WrapMode.Once));
		Sounds(g, "Coo");
		var p = g.AddComponent<Pigeon>();
		p.aggroRangeX = 1;
		p.patrolRange = 0.5f;
		return p;
	}

	/// <summary>The in-game buttons in a row from x: pause, play, retry, menu, continue, help, back from help and skip.</summary>
	static void GameButtons(float x, float y)
	{
		foreach (var (name, command) in new[] { ("Pause Button", "pause"), ("Play On Button", "play"), ("Retry Button", "retry"), ("Menu Button", "menu"),
			("Continue Button", "continue"), ("Help Button", "help"), ("Back Help Button", "backhelp"), ("Skip Button", "skip") })
		{
			var g = Touchable(name, x, y, 1.5f, 0.6f);
			Sounds(g, "Click");
			g.AddComponent<GameButton>().command = command;
			x += 2;
		}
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
		var open = options.gameObject.AddComponent<Animation>();
		open.clip = new AnimationClip("Options Panel Open", 0.5f, WrapMode.Once);
		open.playAutomatically = false;
		optionsButton.resetTargetAnimations = true;
		optionsButton.resetDelay = 0.6f;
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
		foreach (var (name, level, y) in new[] { ("Best Score Text", "Level_01", 3f), ("Level_05 Best Score Text", "Level_05", 3.5f), ("Level_06 Best Score Text", "Level_06", 4f) })
		{
			var best = Make(name, 60, y);
			Font(best);
			var text = best.AddComponent<GameDataText>();
			text.lingoSource = "Menu Lingo Source";
			text.combinedText = "1," + level + " score";
		}
		GameButtons(56, -4.5f);

		var music = Make("Default Music");
		var zone = music.AddComponent<Zone>();
		zone.zone = zoneType.music;
		zone.music = new AudioClip("Menu Theme", 90);
		zone.musicLoop = true;
		Box(music, 1, 1);
	}
}
