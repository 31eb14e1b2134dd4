using UnityEngine;

public enum GameState{Normal, UpdateGoalPanel, Paused, FadeAndLoadMenu, FadeAndReload, FadeAndContinue, MenuFadeIn, MenuFadeOutAndMove}

/// <summary>
/// The state of the game in every scene: the menu and in-game panels, the fades between scenes,
/// pause, slow motion, the screen's tint and flash, the selected character and the level's stats.
/// Every scene starts faded out and fades in. The level is reset through a handshake: each
/// object that answers CanReset by setting canReset gets Reset.
/// </summary>
[System.Serializable]
public class Game : MonoBehaviour
{
	[System.NonSerialized]
	public static Game script;

	[System.NonSerialized]
	public static bool canReset;

	[System.NonSerialized]
	public static bool paused;

	/// <summary>
	/// The scene "continue" and the goal lead to; "quit" ends the program.
	/// </summary>
	public string nextLevel;
	public bool testMode;
	public Sound sound;
	public LingoSource powerupLingo;

	[System.NonSerialized] public GameState gameState;
	[System.NonSerialized] public PlayerType character;
	[System.NonSerialized] public GameStats stats;
	[System.NonSerialized] public Color tint;
	[System.NonSerialized] public float flash;
	[System.NonSerialized] public bool slowMo;
	[System.NonSerialized] public float goalOffset;
	[System.NonSerialized] public float panelTween;
	[System.NonSerialized] public float res;
	[System.NonSerialized] public Vector3 menuTargetPosition;
	[System.NonSerialized] public bool preventPausePanel;
	[System.NonSerialized] public bool showGUI;
	[System.NonSerialized] public bool showHelp;

	bool reset;

	public virtual void Awake()
	{
		script = this;
		paused = false;
		Time.timeScale = 1;
		stats = new GameStats();
		character = (PlayerType)GameData.GetInt("character");
		tint = new Color(0, 0, 0, 1);
		panelTween = 0;
		res = 0;
		gameState = GameState.MenuFadeIn;
		// The pigeon pool belongs to the scene it was made in.
		EscapingPigeon.pigeon = null;
	}

	/// <summary>
	/// Runs before the other scripts' Update; the first one resets the level, once every object
	/// has started.
	/// </summary>
	public virtual void Update()
	{
		if (!reset)
		{
			reset = true;
			EscapingPigeon.CreatePool();
			ResetLevel();
		}

		// Slow motion, for a boss's end or while a player holds the slow power-up.
		Time.timeScale = slowMo || Slowed(Player.joeScript) || Slowed(Player.jimScript) ? 0.25f : 1;
		flash -= Settings.flashSpeed * Engine.dt2;
		if (flash < 0)
			flash = 0;

		switch (gameState)
		{
			case GameState.MenuFadeIn:
				UpdateMenuFade.UpdateMenuFadeIn();
				break;
			case GameState.MenuFadeOutAndMove:
				UpdateMenuFade.UpdateMenuFadeOutAndMove();
				break;
			case GameState.Paused:
				// The pause panel stays up while paused is set.
				if (!paused)
					gameState = GameState.Normal;
				break;
			case GameState.FadeAndContinue:
				if (FadedOut())
				{
					if (nextLevel == "quit")
						Application.Quit();
					else
						Loading.LoadLevel(nextLevel);
				}
				break;
			case GameState.FadeAndReload:
				if (FadedOut())
					Loading.LoadLevel(Application.loadedLevelName);
				break;
			case GameState.FadeAndLoadMenu:
				if (FadedOut())
					Loading.LoadLevel("Menu");
				break;
		}

		if (EscapingPigeon.pigeon != null)
			EscapingPigeon.UpdatePigeons();
	}

	static bool Slowed(Player p)
	{
		return p && p.powerup == powerupType.slow;
	}

	/// <summary>
	/// Fades the screen out as UpdateMenuFade does; true once it is black.
	/// </summary>
	bool FadedOut()
	{
		panelTween -= 2.5f * Engine.dt2;
		res = panelTween;
		return panelTween < 0 && Render.script.oldR < 0.01f;
	}

	/// <summary>
	/// Resets every object of the scene that says it can be reset, switched off or not, so a
	/// taken pickup comes back.
	/// </summary>
	public virtual void ResetLevel()
	{
		foreach (GameObject obj in (GameObject[])Resources.FindObjectsOfTypeAll(typeof(GameObject)))
		{
			canReset = false;
			Call(obj, "CanReset");
			if (canReset)
				Call(obj, "Reset");
		}
		if (EscapingPigeon.pigeon != null)
			EscapingPigeon.SoftReset();
	}

	/// <summary>
	/// Calls the method on each script of the object, as SendMessage does for active objects only.
	/// </summary>
	static void Call(GameObject obj, string method)
	{
		foreach (Component c in obj.GetComponents(typeof(MonoBehaviour)))
		{
			System.Reflection.MethodInfo m = c.GetType().GetMethod(method, System.Type.EmptyTypes);
			if (m != null)
				m.Invoke(c, null);
		}
	}

	/// <summary>
	/// After a death (PlayerDied): the level restarts from the checkpoint, or from the beginning
	/// once a selected player has no lives left.
	/// </summary>
	public virtual void RestartFromCheckpoint()
	{
		bool joeOut = Player.joeScript && character != PlayerType.Jim && Player.joeScript.lives <= 0;
		bool jimOut = Player.jimScript && character != PlayerType.Joe && Player.jimScript.lives <= 0;
		if (joeOut || jimOut)
		{
			panelTween = 1;
			gameState = GameState.FadeAndReload;
		}
		else
			ResetLevel();
	}
}
